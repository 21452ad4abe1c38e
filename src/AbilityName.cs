/// <summary>
/// One per ability; a level's AvailableAbilities holds them as bits (1 << value).
/// </summary>
public enum AbilityName
{
    AirStrike,
    ElectricStorm,
    SniperShot,
    OrbitalStrike
}
