/// <summary>
/// One weapon of the catalogue: its prices, saved flags, ammo and the upgrade table of each stat
/// with the level reached in it.
/// </summary>
[System.Serializable]
public class WeaponClass
{
    public string weaponName;
    public string weaponKey;
    public WeaponTypes weaponType;
    public ShotTypes shotType;
    public int unlockRank;
    public int unlockCash;
    public int earnXp;
    public int priceCash;
    public int priceCoin;

    public bool available;
    public bool locked;
    public bool unlocked;
    public bool newly;
    public bool autoFire;
    public int ammo;

    public UpgradeClass[] ammoLimit;
    public int ammoLimitLevel;
    public UpgradeClass[] accuracy;
    public int accuracyLevel;
    public UpgradeClass[] damage;
    public int damageLevel;
    public UpgradeClass[] reload;
    public int reloadLevel;
    public UpgradeClass[] fireRate;
    public int fireRateLevel;
    public UpgradeClass[] clipSize;
    public int clipSizeLevel;

    /// <summary>
    /// 1 for a pistol up to 5 for a sniper rifle; prices and XP multiply by it.
    /// </summary>
    public int tier
    {
        get { return (int)weaponType + 1; }
    }

    public UpgradeClass currentAmmoLimit
    {
        get { return ammoLimit[ammoLimitLevel]; }
    }

    public UpgradeClass currentAccuracy
    {
        get { return accuracy[accuracyLevel]; }
    }

    public UpgradeClass currentDamage
    {
        get { return damage[damageLevel]; }
    }

    public UpgradeClass currentReload
    {
        get { return reload[reloadLevel]; }
    }

    public UpgradeClass currentFireRate
    {
        get { return fireRate[fireRateLevel]; }
    }

    public UpgradeClass currentClipSize
    {
        get { return clipSize[clipSizeLevel]; }
    }
}
