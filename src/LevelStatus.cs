/// <summary>
/// Saved per level under "<SceneName>_LevelStatus"; a level unlocked by a win is ready to go, which the map shows as Enabled.
/// </summary>
public enum LevelStatus
{
    Disabled = 1,
    Enabled = 2,
    Completed = 3,
    ReadyToGo = Enabled
}
