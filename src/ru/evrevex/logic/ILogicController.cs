namespace ru.evrevex.logic
{
    /// <summary>
    /// Holds the active logic state.
    /// </summary>
    public interface ILogicController
    {
        ILogic Active { get; set; }

        void SetActiveLogic(ILogic logic, params object[] args);
    }
}
