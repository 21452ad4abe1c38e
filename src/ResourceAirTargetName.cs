/// <summary>
/// Names of a level's targets, as LevelBase lists them.
/// </summary>
public enum ResourceAirTargetName
{
    ResourceAir_01,
    ResourceAir_02,
    ResourceAir_03,
    ResourceAir_04
}
