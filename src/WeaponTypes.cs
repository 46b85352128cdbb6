/// <summary>
/// Weapon categories. WeaponClass.tier adds one to the position, so Pistol gives 1 and Sniper gives
/// 5.
/// </summary>
public enum WeaponTypes
{
    Pistol,
    Smg,
    Rifle,
    Shotgun,
    Sniper
}
