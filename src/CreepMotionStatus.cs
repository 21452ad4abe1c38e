/// <summary>
/// Leg of a creep's route: to the mine, then out to the goal.
/// </summary>
public enum CreepMotionStatus
{
    GoToResources,
    GoToGoal
}
