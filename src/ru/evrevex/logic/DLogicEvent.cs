namespace ru.evrevex.logic
{
    /// <summary>
    /// Handler of global logic events and of view results.
    /// </summary>
    public delegate void DLogicEvent(object sender, LogicEventArgs args);
}
