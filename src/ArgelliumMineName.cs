/// <summary>
/// Names of a level's targets, as LevelBase lists them.
/// </summary>
public enum ArgelliumMineName
{
    ArgelliumMine_01,
    ArgelliumMine_02,
    ArgelliumMine_03,
    ArgelliumMine_04
}
