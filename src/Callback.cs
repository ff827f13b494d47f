/// <summary>
/// Event listener signature, taking the one data object EventHandler.TriggerEvent passes.
/// </summary>
public delegate void Callback(object data);
