/// <summary>
/// An equipment slot: the weapon in it (-1 when empty), and the rank that unlocks it.
/// </summary>
[System.Serializable]
public class EquipmentClass
{
    public int weaponId = -1;
    public bool locked;
    public int unlockRank;
}
