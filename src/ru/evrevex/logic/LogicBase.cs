namespace ru.evrevex.logic
{
    /// <summary>
    /// A logic state with no behaviour of its own.
    /// </summary>
    public class LogicBase : ILogic
    {
        public LogicBase()
        {
        }

        public virtual ILogicController Parent { get; set; }
        public virtual bool Active { get; set; }

        public virtual void OnEnter(params object[] args)
        {
        }

        public virtual void OnExit(params object[] args)
        {
        }

        public virtual void Do(params object[] args)
        {
        }
    }
}
