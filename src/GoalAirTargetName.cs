/// <summary>
/// Names of a level's targets, as LevelBase lists them.
/// </summary>
public enum GoalAirTargetName
{
    GoalAir_01,
    GoalAir_02,
    GoalAir_03,
    GoalAir_04
}
