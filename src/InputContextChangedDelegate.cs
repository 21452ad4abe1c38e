/// <summary>
/// Told the new input type when it changes.
/// </summary>
public delegate void InputContextChangedDelegate(InputType inputType);
