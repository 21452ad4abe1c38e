/// <summary>
/// Kind of a level.
/// </summary>
public enum LevelType
{
    Campaign,
    Survival
}
