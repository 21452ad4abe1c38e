/// <summary>
/// Names of a level's targets, as LevelBase lists them.
/// </summary>
public enum ResourceTargetName
{
    Resource_01,
    Resource_02,
    Resource_03,
    Resource_04
}
