/// <summary>
/// Names of a level's targets, as LevelBase lists them.
/// </summary>
public enum SpawnAirTargetName
{
    SpawnAir_01,
    SpawnAir_02,
    SpawnAir_03,
    SpawnAir_04
}
