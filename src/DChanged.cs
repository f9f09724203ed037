/// <summary>
/// Handler of a model or view change; each event documents its own arguments.
/// </summary>
public delegate void DChanged(params object[] args);
