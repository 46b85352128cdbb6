/// <summary>
/// Weapon shot mode, one of two members: Semi or Auto.
/// </summary>
public enum ShotTypes
{
    Semi,
    Auto
}
