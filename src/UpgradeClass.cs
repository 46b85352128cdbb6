/// <summary>
/// One tier of a weapon stat: its value, the XP it earns and its price.
/// </summary>
[System.Serializable]
public class UpgradeClass
{
    public int value;
    public int earnXp;
    public int priceCoin;
    public int priceCash;
}
