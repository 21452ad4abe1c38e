/// <summary>
/// A plain notification.
/// </summary>
public delegate void Callback();
