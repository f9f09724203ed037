/*
 * Routes a logic state's messages by their first argument. Do reads args[0] as the action name and
 * passes the whole array, action included, to one of five overridable handlers chosen by its
 * prefix. The DoGlobalEvent helpers forward to the parent controller's DoGlobalEvent. Subclasses
 * override only the handlers they need, because the base handlers do nothing.
 */
namespace ru.evrevex.logic
{
    /// <summary>
    /// A per-frame logic state of an advanced controller: Do hands each message to the handler
    /// its prefix names (end_, btn_, mod_, socket_, response_).
    /// </summary>
    public class UnityLogicAdvanced : UnityLogicBase
    {
        public UnityLogicAdvanced()
        {
        }

        /// <summary>
        /// Null when Parent is unset or is only an ILogicController. Both DoGlobalEvent helpers
        /// need it to be non-null.
        /// </summary>
        public ILogicControllerAdvanced ParentAdvanced
        {
            get { return Parent as ILogicControllerAdvanced; }
        }

        public override void Do(params object[] args)
        {
            string action = args[0] as string;
            // A first argument that is null or not a string makes Do return without calling any
            // handler.
            if (action == null)
            {
                return;
            }
            // Prefixes are tested in this order and the first match wins. "btn_ok" goes to Btn,
            // and an action with no known prefix is dropped.
            if (action.StartsWith("end_"))
            {
                End(args);
            }
            else if (action.StartsWith("btn_"))
            {
                Btn(args);
            }
            else if (action.StartsWith("mod_"))
            {
                Mod(args);
            }
            else if (action.StartsWith("socket_"))
            {
                Socket(args);
            }
            else if (action.StartsWith("response_"))
            {
                Response(args);
            }
        }

        public virtual void End(params object[] args)
        {
        }

        public virtual void Btn(params object[] args)
        {
        }

        public virtual void Mod(params object[] args)
        {
        }

        public virtual void Socket(params object[] args)
        {
        }

        public virtual void Response(params object[] args)
        {
        }

        public void DoGlobalEvent(string event_name, params object[] args)
        {
            ParentAdvanced.DoGlobalEvent(this, event_name, args);
        }

        public void DoGlobalEvent(System.Object sender, string event_name, params object[] args)
        {
            ParentAdvanced.DoGlobalEvent(sender, event_name, args);
        }
    }
}
