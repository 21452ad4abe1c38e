/// <summary>
/// A notification carrying the object it is about.
/// </summary>
public delegate void CallbackObject(object obj);
