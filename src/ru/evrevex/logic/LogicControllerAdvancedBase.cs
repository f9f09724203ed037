/*
 * Extends the base controller with a registry of named logics, switching of the active logic by
 * name, and a global event that assigners subscribe to. Add registers a logic under a unique name
 * and makes this controller its Parent. SetActiveLogic(name) looks the logic up and hands it to
 * the base switch.
 */
using System;
using System.Collections.Generic;

namespace ru.evrevex.logic
{
    public abstract class LogicControllerAdvancedBase : LogicControllerBase, System.Collections.IEnumerable, ILogicControllerAdvanced
    {
        protected LogicControllerAdvancedBase()
        {
        }

        public virtual event DLogicEvent OnGlobalEvent;

        public virtual void DoGlobalEvent(System.Object sender, LogicEventArgs args)
        {
            // Handlers run synchronously in subscription order, so an assigner's Do calls finish
            // before DoGlobalEvent returns.
            OnGlobalEvent(sender, args);
        }

        public virtual void DoGlobalEvent(System.Object sender, string event_name)
        {
            this.DoGlobalEvent(sender, new LogicEventArgs(event_name));
        }

        public virtual void DoGlobalEvent(System.Object sender, string event_name, params object[] args)
        {
            this.DoGlobalEvent(sender, new LogicEventArgs(event_name, args));
        }

        private Dictionary<string, ILogic> logics = new Dictionary<string, ILogic>();

        public void SetActiveLogic(string name, params object[] args)
        {
            Debug.LogWarning(name);
            // An empty name deactivates the current logic without a replacement; a name that was
            // never added throws KeyNotFoundException.
            ILogic logic = (name == string.Empty ? null : logics[name]);
            SetActiveLogic(logic, args);
        }

        public virtual ILogic this[string name]
        {
            get
            {
                return logics[name];
            }
        }

        public void Remove(string name)
        {
            this.logics.Remove(name);
        }

        public void Add(string name, ILogic logic)
        {
            logic.Parent = this;
            // A duplicate name makes Dictionary.Add throw, after Parent has already been set.
            this.logics.Add(name, logic);
        }

        public IUnityLogic UnityActive
        {
            get
            {
                // Null when the active logic does not implement IUnityLogic.
                return Active as IUnityLogic;
            }
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            // Yields each entry of the dictionary.
            return logics.GetEnumerator();
        }

        public virtual void Do(params object[] args)
        {
        }

        public virtual void Init()
        {
        }

        public virtual void OnUpdate(params object[] args)
        {
        }

        public virtual void Refresh()
        {
        }
    }
}
