namespace ru.evrevex.logic
{
    /// <summary>
    /// A named logic state kept by a controller.
    /// </summary>
    public interface ILogic
    {
        ILogicController Parent { get; set; }
        bool Active { get; set; }

        void OnEnter(params object[] args);
        void OnExit(params object[] args);
        void Do(params object[] args);
    }
}
