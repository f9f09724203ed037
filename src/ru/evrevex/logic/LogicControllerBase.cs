/*
 * Holds the active logic and switches it, notifying both the outgoing and the incoming logic.
 */
namespace ru.evrevex.logic
{
    public abstract class LogicControllerBase : ILogicController
    {
        protected LogicControllerBase()
        {
        }

        public virtual ILogic Active { get; set; }

        /// <summary>
        /// The old logic is marked inactive and exits before the new one is stored and entered.
        /// Both receive the same args, and passing null just clears the slot.
        /// </summary>
        public void SetActiveLogic(ILogic logic, params object[] args)
        {
            if (this.Active != null)
            {
                this.Active.Active = false;
                this.Active.OnExit(args);
            }
            this.Active = logic;
            if (this.Active != null)
            {
                this.Active.Active = true;
                this.Active.OnEnter(args);
            }

        }

    }
}
