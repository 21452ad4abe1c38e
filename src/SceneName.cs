/// <summary>
/// Scenes the menus load by name; the level scenes come in campaign order.
/// </summary>
public enum SceneName
{
    MainMenu,
    Campaign,
    Survival,
    Level_A01,
    Level_A02,
    Level_A03,
    Level_A04,
    Level_A05,
    Level_A06,
    Level_A07,
    Level_A08,
    Level_A09,
    Level_A10,
    Level_A11,
    Level_A12,
    Level_A13,
    Level_A14,
    Level_A15,
    Level_A16,
    Level_A17
}
