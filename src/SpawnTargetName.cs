/// <summary>
/// Names of a level's targets, as LevelBase lists them.
/// </summary>
public enum SpawnTargetName
{
    Spawn_01,
    Spawn_02,
    Spawn_03,
    Spawn_04
}
