/// <summary>
/// One per gun class; a level's AvailableGuns holds them as bits (1 << value).
/// </summary>
public enum GunName
{
    Machine_Gun,
    Flame_Thrower,
    Bio_Gun,
    Laser,
    Missile_Turret,
    Blaster
}
