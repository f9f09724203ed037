namespace ru.evrevex.logic
{
    /// <summary>
    /// A controller of named logic states that raises global events.
    /// </summary>
    public interface ILogicControllerAdvanced : ILogicController
    {
        event DLogicEvent OnGlobalEvent;

        void DoGlobalEvent(System.Object sender, LogicEventArgs args);
        void DoGlobalEvent(System.Object sender, string event_name);
        void DoGlobalEvent(System.Object sender, string event_name, params object[] args);

        void SetActiveLogic(string name, params object[] args);

        void Init();
        void OnUpdate(params object[] args);
    }
}
