/// <summary>
/// Names of a level's targets, as LevelBase lists them.
/// </summary>
public enum GoalTargetName
{
    Goal_01,
    Goal_02,
    Goal_03,
    Goal_04
}
