/// <summary>
/// Scaled power requirement and three prizes of one range mission.
/// </summary>
[System.Serializable]
public class MissionClass
{
    public ValueClass requirePower;
    public ValueClass prizeXp;
    public ValueClass prizeCash;
    public ValueClass prizeCoin;
}
