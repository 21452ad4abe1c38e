/// <summary>
/// Who the pointer input belongs to this frame.
/// </summary>
public enum InputType
{
    None,
    UI,
    World,
    Turret
}
