/*
 * Carries an event name and its argument array between components, assigners and the controller.
 */
using System;

namespace ru.evrevex.logic
{
    public class LogicEventArgs : EventArgs
    {
        public LogicEventArgs(string eventName, params object[] args)
        {
            this.EventName = eventName;
            // The array is kept as given, so the indexer reads and writes the caller's array; with
            // no extra arguments it is zero-length.
            this.Args = args;
        }
        public LogicEventArgs(): this(string.Empty, new Object[0])
        {
        }

        public object[] Args { get; set; }
        public string EventName { get; set; }

        public object this[int index]
        {
            get
            {
                return Args[index];
            }
            set
            {
                Args[index] = value;
            }
        }
    }
}
