namespace ru.evrevex.logic
{
    /// <summary>
    /// A logic state that takes per-frame updates.
    /// </summary>
    public interface IUnityLogic : ILogic
    {
        void OnUpdate(params object[] args);
    }
}
