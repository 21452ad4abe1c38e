/// <summary>
/// Resources of a level.
/// </summary>
public enum ResourceType
{
    Credits,
    Argellium
}
