/*
 * Holds the game's fixed table of thirteen weapons and the player's saved progress on them. Each
 * weapon has six stat upgrade ladders: ammo limit, accuracy, damage, reload, fire rate and clip
 * size. The static constructor fills the slots in turn. For each one it writes per-weapon base
 * figures into shared private fields, then calls SetFeatures, which builds the ladders from those
 * fields and loads saved levels, ammo and flags from UserPrefs. Once every slot exists it runs
 * CheckRank. The public methods then read or advance levels, ammo and lock state, and write every
 * change back to UserPrefs under index-based keys.
 */
using UnityEngine;
using System;

/// <summary>
/// All members are static, so the table is built on first use of the class and shared by every
/// caller.
/// </summary>
public static class Weapons {
	/// <summary>
	/// One slot per weapon, and the static constructor fills indices 0 to 12. Saved prefs are keyed
	/// by this index, so moving a weapon to another slot makes it read that slot's saved record.
	/// </summary>
	public static WeaponClass[] weapons = new WeaponClass[13];

	/// <summary>
	/// Picks the weapon behind currentWeapon and all the current, next and max stat properties. The
	/// static constructor declares a local of the same name, so building the table leaves this
	/// field at 0.
	/// </summary>
	public static int current = 0;

	/// <summary>
	/// The setter replaces the whole slot object, and its ladders and levels come with it. Nothing
	/// is written to UserPrefs here.
	/// </summary>
	public static WeaponClass currentWeapon {
		get { return weapons[current]; }
		set { weapons[current] = value; }
	}

  /// <summary>
  /// Passes through to the WeaponClass member of the same name on the selected weapon.
  /// </summary>
  public static UpgradeClass currentAmmoLimit {
    get { return weapons[current].currentAmmoLimit; }
  }

  /// <summary>
  /// Reads the tier one above the saved level. At the top level that index is past the end of the
  /// array, so callers must first check that the level is below Length - 1. Every next property
  /// below follows the same rule.
  /// </summary>
  public static UpgradeClass nextAmmoLimit {
    get { return weapons[current].ammoLimit[weapons[current].ammoLimitLevel + 1]; }
  }

  /// <summary>
  /// Always the last tier of the ladder, whatever the current level.
  /// </summary>
  public static UpgradeClass maxAmmoLimit {
    get { return weapons[current].ammoLimit[weapons[current].ammoLimit.Length - 1]; }
  }

    /// <summary>
    /// Accuracy version of the three properties above: the value at the saved level, the value one
    /// tier up, and the top tier.
    /// </summary>
    public static UpgradeClass currentAccuracy {
        get { return weapons[current].currentAccuracy; }
    }

    public static UpgradeClass nextAccuracy {
        get { return weapons[current].accuracy[weapons[current].accuracyLevel + 1]; }
    }

    public static UpgradeClass maxAccuracy {
        get { return weapons[current].accuracy[weapons[current].accuracy.Length - 1]; }
    }
	
	/// <summary>
	/// Damage version; nextDamage needs the damage level to be below its top tier.
	/// </summary>
	public static UpgradeClass currentDamage {
		get { return weapons[current].currentDamage; }
	}
	
	public static UpgradeClass nextDamage {
		get { return weapons[current].damage[weapons[current].damageLevel + 1]; }
	}
	
	public static UpgradeClass maxDamage {
		get { return weapons[current].damage[weapons[current].damage.Length - 1]; }
	}

	/// <summary>
	/// Reload version, with the same rule on nextReload.
	/// </summary>
	public static UpgradeClass currentReload {
		get { return weapons[current].currentReload; }
	}
	
	public static UpgradeClass nextReload {
		get { return weapons[current].reload[weapons[current].reloadLevel + 1]; }
	}
	
	public static UpgradeClass maxReload {
		get { return weapons[current].reload[weapons[current].reload.Length - 1]; }
	}

  /// <summary>
  /// Fire-rate version, with the same rule on nextFireRate.
  /// </summary>
  public static UpgradeClass currentFireRate {
    get { return weapons[current].currentFireRate; }
  }

  public static UpgradeClass nextFireRate {
    get { return weapons[current].fireRate[weapons[current].fireRateLevel + 1]; }
  }

  public static UpgradeClass maxFireRate {
    get { return weapons[current].fireRate[weapons[current].fireRate.Length - 1]; }
  }

    /// <summary>
    /// Clip-size version, with the same rule on nextClipSize.
    /// </summary>
    public static UpgradeClass currentClipSize {
        get { return weapons[current].currentClipSize; }
    }

    public static UpgradeClass nextClipSize {
        get { return weapons[current].clipSize[weapons[current].clipSizeLevel + 1]; }
    }

    public static UpgradeClass maxClipSize {
        get { return weapons[current].clipSize[weapons[current].clipSize.Length - 1]; }
    }

	/// <summary>
	/// Scratch inputs for SetFeatures. The constructor overwrites them for each weapon and
	/// SetFeatures reads them, so they must be set before that weapon's SetFeatures call. Upgrade
	/// is the number of tiers, Incrase is the step added per tier, and BaseValue is the tier-0
	/// value.
	/// </summary>
	private static int ammoLimitUpgrade;
	private static int ammoLimitIncrase;
	private static int ammoLimitBaseValue;

	/// <summary>
	/// Accuracy, damage, reload, fire rate and clip size use the same three roles as the ammo-limit
	/// group.
	/// </summary>
	private static int accuracyUpgrade;
	private static int accuracyIncrase;
	private static int accuracyBaseValue;
	
	private static int damageUpgrade;
	private static int damageIncrase;
	private static int damageBaseValue;
	
	private static int reloadUpgrade;
	private static int reloadIncrase;
	private static int reloadBaseValue;

    private static int fireRateUpgrade;
    private static int fireRateIncrase;
    private static int fireRateBaseValue;

    private static int clipSizeUpgrade;
    private static int clipSizeIncrase;
    private static int clipSizeBaseValue;

	/// <summary>
	/// Coin-price multiplier for ammo-limit tiers. These tiers have no XP factor, and their earnXp
	/// is set to 0.
	/// </summary>
	private const int ammoLimitFactor = 100;

    /// <summary>
    /// Coin-price multipliers. A tier's priceCoin is factor × step × tier index × the weapon's tier
    /// value.
    /// </summary>
    private const int accuracyPriceFactor = 75;
    private const int damagePriceFactor = 200;
    private const int reloadPriceFactor = 125;
    private const int fireRatePriceFactor = 50;
    private const int clipSizePriceFactor = 350;

    /// <summary>
    /// earnXp multipliers, applied the same way as the price factors.
    /// </summary>
    private const int accuracyXpFactor = 10;
    private const int damageXpFactor = 30;
    private const int reloadXpFactor = 18;
    private const int fireRateXpFactor = 7;
    private const int clipSizeXpFactor = 20;

    /// <summary>
    /// Weights used by Power and its variants. They sum to 100, so LastPower's all-100 case comes
    /// to 100 × 100 / 10 = 1000.
    /// </summary>
    private const int accuracyPowerFactor = 10;
    private const int damagePowerFactor = 60;
    private const int reloadPowerFactor = 15;
    private const int fireRatePowerFactor = 10;
    private const int clipSizePowerFactor = 5;

    /// <summary>
    /// Builds the slots in index order. Each block sets the weapon's fixed fields, then the shared
    /// stat inputs, then calls SetFeatures. The three flags passed to SetFeatures are the defaults
    /// used when nothing is saved: available, locked, and whether ammo starts at the full limit.
    /// </summary>
    static Weapons () {
      // This local hides the static field of the same name, so each assignment below only chooses
      // which slot is being filled.
      int current = 0;

	  weapons[current] = new WeaponClass ();
      weapons[current].weaponName = "MK23";
      weapons[current].weaponKey = "mk23";
      weapons[current].weaponType = WeaponTypes.Pistol;
      weapons[current].shotType = ShotTypes.Semi;
	  weapons[current].unlockRank = 1;
	  weapons[current].unlockCash = 0;
	  weapons[current].earnXp = 0;
	  weapons[current].priceCash = 0;
	  weapons[current].priceCoin = 0;

      // With these inputs, MK23's ammo-limit ladder is 200, 240, 280, 320.
      ammoLimitUpgrade = 4;
      ammoLimitIncrase = 40;
      ammoLimitBaseValue = 200;

      accuracyUpgrade = 6;
      accuracyIncrase = 5;
      accuracyBaseValue = 40;

      damageUpgrade = 5;
      damageIncrase = 5;
      damageBaseValue = 10;

      reloadUpgrade = 6;
      reloadIncrase = 5;
      reloadBaseValue = 70;

      fireRateUpgrade = 4;
      fireRateIncrase = 10;
      fireRateBaseValue = 40;

      clipSizeUpgrade = 4;
      clipSizeIncrase = 2;
      clipSizeBaseValue = 7;

      // MK23 is the only weapon whose default is available. It is also not locked and starts with
      // full ammo.
      SetFeatures(current, true, false, true);
	  
	  current = 1;
	  weapons[current] = new WeaponClass ();
      weapons[current].weaponName = "B93R";
      weapons[current].weaponKey = "b93r";
      weapons[current].weaponType = WeaponTypes.Pistol;
      weapons[current].shotType = ShotTypes.Auto;
	  weapons[current].unlockRank = 1;
	  weapons[current].unlockCash = 0;
	  // earnXp and the two prices here are whole-weapon values. They are separate from the
	  // per-tier figures that SetFeatures computes.
	  weapons[current].earnXp = 450;
	  weapons[current].priceCash = 0;
	  weapons[current].priceCoin = 5000;

      ammoLimitUpgrade = 4;
      ammoLimitIncrase = 40;
      ammoLimitBaseValue = 250;

      accuracyUpgrade = 5;
      accuracyIncrase = 5;
      accuracyBaseValue = 70;

      damageUpgrade = 5;
      damageIncrase = 5;
      damageBaseValue = 15;

      reloadUpgrade = 4;
      reloadIncrase = 5;
      reloadBaseValue = 60;

      fireRateUpgrade = 6;
      fireRateIncrase = 10;
      fireRateBaseValue = 40;

      clipSizeUpgrade = 5;
      clipSizeIncrase = 3;
      clipSizeBaseValue = 9;

      // B93R defaults to neither available nor locked. CheckRank only acts on locked weapons, so
      // it never changes this one.
      SetFeatures(current, false, false, true);

      current = 2;
      weapons[current] = new WeaponClass();
      weapons[current].weaponName = "EAGLE";
      weapons[current].weaponKey = "eagle";
      weapons[current].weaponType = WeaponTypes.Pistol;
      weapons[current].shotType = ShotTypes.Semi;
      weapons[current].unlockRank = 4;
      weapons[current].unlockCash = 200;
      weapons[current].earnXp = 1250;
      weapons[current].priceCash = 100;
      weapons[current].priceCoin = 10000;

      ammoLimitUpgrade = 4;
      ammoLimitIncrase = 35;
      ammoLimitBaseValue = 200;

      accuracyUpgrade = 6;
      accuracyIncrase = 5;
      accuracyBaseValue = 10;

      damageUpgrade = 5;
      damageIncrase = 4;
      damageBaseValue = 30;

      reloadUpgrade = 6;
      reloadIncrase = 5;
      reloadBaseValue = 60;

      fireRateUpgrade = 6;
      fireRateIncrase = 7;
      fireRateBaseValue = 40;

      clipSizeUpgrade = 4;
      clipSizeIncrase = 3;
      clipSizeBaseValue = 7;

      // From here on, every weapon defaults to locked and waits for CheckRank to reach its
      // unlockRank.
      SetFeatures(current, false, true, true);
	  
      current = 3;
      weapons[current] = new WeaponClass();
      weapons[current].weaponName = "UZI";
      weapons[current].weaponKey = "uzi";
      weapons[current].weaponType = WeaponTypes.Smg;
      weapons[current].shotType = ShotTypes.Auto;
      weapons[current].unlockRank = 6;
      weapons[current].unlockCash = 0;
      weapons[current].earnXp = 1400;
      weapons[current].priceCash = 70;
      weapons[current].priceCoin = 7000;

      ammoLimitUpgrade = 4;
      ammoLimitIncrase = 50;
      ammoLimitBaseValue = 400;

      accuracyUpgrade = 5;
      accuracyIncrase = 5;
      accuracyBaseValue = 75;

      damageUpgrade = 5;
      damageIncrase = 5;
      damageBaseValue = 15;

      reloadUpgrade = 5;
      reloadIncrase = 5;
      reloadBaseValue = 70;

      fireRateUpgrade = 6;
      fireRateIncrase = 5;
      fireRateBaseValue = 50;

      clipSizeUpgrade = 5;
      clipSizeIncrase = 3;
      clipSizeBaseValue = 17;

      SetFeatures(current, false, true, true);
	  
      current = 4;
      weapons[current] = new WeaponClass();
      weapons[current].weaponName = "MSMC";
      weapons[current].weaponKey = "msmc";
      weapons[current].weaponType = WeaponTypes.Smg;
      weapons[current].shotType = ShotTypes.Auto;
      weapons[current].unlockRank = 8;
      weapons[current].unlockCash = 300;
      weapons[current].earnXp = 3000;
      weapons[current].priceCash = 150;
      weapons[current].priceCoin = 15000;

      ammoLimitUpgrade = 4;
      ammoLimitIncrase = 50;
      ammoLimitBaseValue = 500;

      accuracyUpgrade = 5;
      accuracyIncrase = 5;
      accuracyBaseValue = 75;

      damageUpgrade = 6;
      damageIncrase = 5;
      damageBaseValue = 20;

      reloadUpgrade = 6;
      reloadIncrase = 5;
      reloadBaseValue = 70;

      fireRateUpgrade = 6;
      fireRateIncrase = 4;
      fireRateBaseValue = 60;

      clipSizeUpgrade = 5;
      clipSizeIncrase = 3;
      clipSizeBaseValue = 20;

      // The last flag is false, so with no saved ammo MSMC starts empty rather than at its limit.
      // G36C, STR12 and AS50 do the same.
      SetFeatures(current, false, true, false);
	  
      current = 5;
      weapons[current] = new WeaponClass();
      weapons[current].weaponName = "UMP45";
      weapons[current].weaponKey = "ump45";
      weapons[current].weaponType = WeaponTypes.Rifle;
      weapons[current].shotType = ShotTypes.Auto;
      weapons[current].unlockRank = 20;
      weapons[current].unlockCash = 0;
      weapons[current].earnXp = 4500;
      weapons[current].priceCash = 225;
      weapons[current].priceCoin = 25000;

      ammoLimitUpgrade = 4;
      ammoLimitIncrase = 60;
      ammoLimitBaseValue = 500;

      accuracyUpgrade = 6;
      accuracyIncrase = 5;
      accuracyBaseValue = 60;

      damageUpgrade = 6;
      damageIncrase = 6;
      damageBaseValue = 20;

      reloadUpgrade = 6;
      reloadIncrase = 4;
      reloadBaseValue = 75;

      fireRateUpgrade = 6;
      fireRateIncrase = 10;
      fireRateBaseValue = 50;

      clipSizeUpgrade = 6;
      clipSizeIncrase = 3;
      clipSizeBaseValue = 20;

      SetFeatures(current, false, true, true);
	  
      current = 6;
      weapons[current] = new WeaponClass();
      weapons[current].weaponName = "L86";
      weapons[current].weaponKey = "l86";
      weapons[current].weaponType = WeaponTypes.Rifle;
      weapons[current].shotType = ShotTypes.Auto;
      weapons[current].unlockRank = 23;
      weapons[current].unlockCash = 800;
      weapons[current].earnXp = 6000;
      weapons[current].priceCash = 400;
      weapons[current].priceCoin = 50000;

      ammoLimitUpgrade = 4;
      ammoLimitIncrase = 60;
      ammoLimitBaseValue = 600;

      accuracyUpgrade = 6;
      accuracyIncrase = 6;
      accuracyBaseValue = 70;

      damageUpgrade = 5;
      damageIncrase = 7;
      damageBaseValue = 30;

      reloadUpgrade = 6;
      reloadIncrase = 4;
      reloadBaseValue = 70;

      fireRateUpgrade = 5;
      fireRateIncrase = 7;
      fireRateBaseValue = 72;

      clipSizeUpgrade = 6;
      clipSizeIncrase = 2;
      clipSizeBaseValue = 24;

      SetFeatures(current, false, true, true);
	  
      current = 7;
      weapons[current] = new WeaponClass();
      weapons[current].weaponName = "G36C";
      weapons[current].weaponKey = "g36c";
      weapons[current].weaponType = WeaponTypes.Rifle;
      weapons[current].shotType = ShotTypes.Auto;
      weapons[current].unlockRank = 25;
      weapons[current].unlockCash = 1000;
      weapons[current].earnXp = 10000;
      weapons[current].priceCash = 600;
      weapons[current].priceCoin = 75000;

      ammoLimitUpgrade = 4;
      ammoLimitIncrase = 60;
      ammoLimitBaseValue = 600;

      accuracyUpgrade = 6;
      accuracyIncrase = 5;
      accuracyBaseValue = 75;

      damageUpgrade = 6;
      damageIncrase = 5;
      damageBaseValue = 40;

      reloadUpgrade = 6;
      reloadIncrase = 4;
      reloadBaseValue = 70;

      fireRateUpgrade = 5;
      fireRateIncrase = 10;
      fireRateBaseValue = 60;

      clipSizeUpgrade = 5;
      clipSizeIncrase = 3;
      clipSizeBaseValue = 25;

      SetFeatures(current, false, true, false);
	  
      current = 8;
      weapons[current] = new WeaponClass();
      weapons[current].weaponName = "SPA12";
      weapons[current].weaponKey = "spas12";
      weapons[current].weaponType = WeaponTypes.Shotgun;
      weapons[current].shotType = ShotTypes.Semi;
      weapons[current].unlockRank = 28;
      weapons[current].unlockCash = 900;
      weapons[current].earnXp = 13500;
      weapons[current].priceCash = 500;
      weapons[current].priceCoin = 60000;

      ammoLimitUpgrade = 4;
      ammoLimitIncrase = 20;
      ammoLimitBaseValue = 100;

      accuracyUpgrade = 6;
      accuracyIncrase = 7;
      accuracyBaseValue = 10;

      damageUpgrade = 8;
      damageIncrase = 6;
      damageBaseValue = 45;

      reloadUpgrade = 6;
      reloadIncrase = 5;
      reloadBaseValue = 30;

      // A step of 1 on a base of 3 gives SPA12 fire-rate tiers of 3 through 8.
      fireRateUpgrade = 6;
      fireRateIncrase = 1;
      fireRateBaseValue = 3;

      clipSizeUpgrade = 6;
      clipSizeIncrase = 1;
      clipSizeBaseValue = 5;
      
      SetFeatures(current, false, true, true);
	  
      current = 9;
      weapons[current] = new WeaponClass();
      weapons[current].weaponName = "STR12";
      weapons[current].weaponKey = "striker12";
      weapons[current].weaponType = WeaponTypes.Shotgun;
      weapons[current].shotType = ShotTypes.Semi;
      weapons[current].unlockRank = 30;
      weapons[current].unlockCash = 0;
      weapons[current].earnXp = 15000;
      weapons[current].priceCash = 800;
      weapons[current].priceCoin = 100000;

      ammoLimitUpgrade = 4;
      ammoLimitIncrase = 20;
      ammoLimitBaseValue = 150;

      accuracyUpgrade = 6;
      accuracyIncrase = 6;
      accuracyBaseValue = 15;

      damageUpgrade = 8;
      damageIncrase = 6;
      damageBaseValue = 45;

      reloadUpgrade = 6;
      reloadIncrase = 4;
      reloadBaseValue = 20;

      fireRateUpgrade = 6;
      fireRateIncrase = 2;
      fireRateBaseValue = 20;

      clipSizeUpgrade = 6;
      clipSizeIncrase = 2;
      clipSizeBaseValue = 7;
      
      SetFeatures(current, false, true, false);
	  
      current = 10;
      weapons[current] = new WeaponClass();
      weapons[current].weaponName = "M98B";
      weapons[current].weaponKey = "m98b";
      weapons[current].weaponType = WeaponTypes.Sniper;
      weapons[current].shotType = ShotTypes.Semi;
      weapons[current].unlockRank = 35;
      weapons[current].unlockCash = 2200;
      weapons[current].earnXp = 20000;
      weapons[current].priceCash = 1200;
      weapons[current].priceCoin = 150000;

      ammoLimitUpgrade = 4;
      ammoLimitIncrase = 10;
      ammoLimitBaseValue = 50;

      accuracyUpgrade = 6;
      accuracyIncrase = 7;
      accuracyBaseValue = 50;

      damageUpgrade = 6;
      damageIncrase = 7;
      damageBaseValue = 60;

      reloadUpgrade = 6;
      reloadIncrase = 6;
      reloadBaseValue = 55;

      // Only three fire-rate tiers here: 3, 4 and 5.
      fireRateUpgrade = 3;
      fireRateIncrase = 1;
      fireRateBaseValue = 3;

      clipSizeUpgrade = 6;
      clipSizeIncrase = 1;
      clipSizeBaseValue = 3;
      
      SetFeatures(current, false, true, true);
	  
      current = 11;
      weapons[current] = new WeaponClass();
      weapons[current].weaponName = "L86S";
      weapons[current].weaponKey = "l86s";
      weapons[current].weaponType = WeaponTypes.Sniper;
      weapons[current].shotType = ShotTypes.Semi;
      weapons[current].unlockRank = 38;
      weapons[current].unlockCash = 0;
      weapons[current].earnXp = 22500;
      weapons[current].priceCash = 2000;
      weapons[current].priceCoin = 210000;

      ammoLimitUpgrade = 4;
      ammoLimitIncrase = 25;
      ammoLimitBaseValue = 100;

      accuracyUpgrade = 6;
      accuracyIncrase = 6;
      accuracyBaseValue = 56;

      damageUpgrade = 6;
      damageIncrase = 7;
      damageBaseValue = 55;

      reloadUpgrade = 6;
      reloadIncrase = 5;
      reloadBaseValue = 60;

      fireRateUpgrade = 6;
      fireRateIncrase = 5;
      fireRateBaseValue = 40;

      clipSizeUpgrade = 6;
      clipSizeIncrase = 3;
      clipSizeBaseValue = 10;
      
      SetFeatures(current, false, true, true);
	  
      current = 12;
      weapons[current] = new WeaponClass();
      weapons[current].weaponName = "AS50";
      weapons[current].weaponKey = "as50";
      weapons[current].weaponType = WeaponTypes.Sniper;
      weapons[current].shotType = ShotTypes.Semi;
      weapons[current].unlockRank = 40;
      weapons[current].unlockCash = 5000;
      weapons[current].earnXp = 26000;
      weapons[current].priceCash = 2400;
      weapons[current].priceCoin = 250000;

      ammoLimitUpgrade = 4;
      ammoLimitIncrase = 10;
      ammoLimitBaseValue = 60;

      accuracyUpgrade = 6;
      accuracyIncrase = 8;
      accuracyBaseValue = 60;

      damageUpgrade = 6;
      damageIncrase = 5;
      damageBaseValue = 65;

      reloadUpgrade = 6;
      reloadIncrase = 5;
      reloadBaseValue = 60;

      fireRateUpgrade = 6;
      fireRateIncrase = 8;
      fireRateBaseValue = 45;

      clipSizeUpgrade = 6;
      clipSizeIncrase = 2;
      clipSizeBaseValue = 6;
      
      SetFeatures(current, false, true, false);

      // Runs after all thirteen slots exist, because it reads fields of every slot. It can unlock
      // one weapon, based on Rank.rank at the moment the class is first used.
      CheckRank();
    }

    /// <summary>
    /// Turns the shared stat inputs into this weapon's ladders and loads its saved state. Each
    /// saved value falls back to the given default, or to false or 0, when its key is absent.
    /// </summary>
    private static void SetFeatures(int weaponId, bool avaiable, bool locked, bool ammoFull) {
	    // Keys have the form Weapon{index}_Name, so they follow the slot index rather than
	    // weaponKey.
	    weapons[weaponId].available = UserPrefs.GetBool("Weapon" + weaponId + "_Available", avaiable);
	    weapons[weaponId].locked = UserPrefs.GetBool("Weapon" + weaponId + "_Locked", locked);
	    weapons[weaponId].unlocked = UserPrefs.GetBool("Weapon" + weaponId + "_Unlocked", false);
	    weapons[weaponId].newly = UserPrefs.GetBool("Weapon" + weaponId + "_Newly", false);

      // The array length is the tier count. Tier 0 has an increase of 0, so it costs nothing.
      weapons[weaponId].ammoLimit = new UpgradeClass[ammoLimitUpgrade];

      for (int upgradeId = 0; upgradeId < weapons[weaponId].ammoLimit.Length; upgradeId++) {
        int increase = ammoLimitIncrase * upgradeId;
        weapons[weaponId].ammoLimit[upgradeId] = new UpgradeClass();
        weapons[weaponId].ammoLimit[upgradeId].value = ammoLimitBaseValue + increase;
        weapons[weaponId].ammoLimit[upgradeId].earnXp = 0;
        // Example: MK23 tier 2 has an increase of 80, so priceCoin is 100 × 80 × tier value, which
        // is 8000 × tier value. The cash price is then derived from that coin price through
        // MainManager.CoinToCash.
        weapons[weaponId].ammoLimit[upgradeId].priceCoin = ammoLimitFactor * increase * weapons[weaponId].tier;
        weapons[weaponId].ammoLimit[upgradeId].priceCash = MainManager.CoinToCash(weapons[weaponId].ammoLimit[upgradeId].priceCoin);
      }
	  
	    // A saved level above the top index is pulled down to it; for example, a stored 7 on a
	    // four-tier ladder becomes 3.
	    weapons[weaponId].ammoLimitLevel = UserPrefs.GetInt("Weapon" + weaponId + "_AmmoLimitLevel", 0);
  		if (weapons[weaponId].ammoLimitLevel > weapons[weaponId].ammoLimit.Length - 1)
		  weapons[weaponId].ammoLimitLevel = weapons[weaponId].ammoLimit.Length - 1;

        // Placed after the ammo-limit ladder and level are set, because it reads currentAmmoLimit.
        // A stored ammo value replaces this default as it is; it is not capped here.
        int ammo = ammoFull ? weapons[weaponId].currentAmmoLimit.value : 0;
        weapons[weaponId].ammo = UserPrefs.GetInt("Weapon" + weaponId + "_Ammo", ammo);

        // The default follows the shot type: true for Auto, false for Semi.
        weapons[weaponId].autoFire = UserPrefs.GetBool("Weapon" + weaponId + "_AutoFire", weapons[weaponId].shotType == ShotTypes.Auto);

        // Seeds the ammo timer only once, for an owned weapon with no stored stamp. The stamp is
        // whole Unix-epoch seconds taken from the UTC clock. This key is built from weaponKey,
        // not from the array index like the other per-weapon keys.
        if (weapons[weaponId].available && !UserPrefs.HasKey(weapons[weaponId].weaponKey + "_AmmoTimeInterval")) {
            UserPrefs.SetLong(weapons[weaponId].weaponKey + "_AmmoTimeInterval", (long)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
        }

        // Same pattern as the ammo-limit ladder, with earnXp added. MK23 accuracy has base 40,
        // step 5 and six tiers, giving 40 to 65. Tier 3 has an increase of 15, so its earnXp is
        // 150 × tier value and its priceCoin is 1125 × tier value.
        weapons[weaponId].accuracy = new UpgradeClass[accuracyUpgrade];
		
		for (int upgradeId = 0; upgradeId < weapons[weaponId].accuracy.Length; upgradeId++) {
			int increase = accuracyIncrase * upgradeId;
			weapons[weaponId].accuracy[upgradeId] = new UpgradeClass();
			weapons[weaponId].accuracy[upgradeId].value = accuracyBaseValue + increase;
			weapons[weaponId].accuracy[upgradeId].earnXp = accuracyXpFactor * increase * weapons[weaponId].tier;
			weapons[weaponId].accuracy[upgradeId].priceCoin = accuracyPriceFactor * increase * weapons[weaponId].tier;
            weapons[weaponId].accuracy[upgradeId].priceCash = MainManager.CoinToCash(weapons[weaponId].accuracy[upgradeId].priceCoin);
		}
		
		weapons[weaponId].accuracyLevel = UserPrefs.GetInt("Weapon" + weaponId + "_AccuracyLevel", 0);
		if (weapons[weaponId].accuracyLevel > weapons[weaponId].accuracy.Length - 1)
			weapons[weaponId].accuracyLevel = weapons[weaponId].accuracy.Length - 1;

		// MK23 damage has five tiers: 10, 15, 20, 25, 30. Tier 4's increase of 20 gives a
		// priceCoin of 4000 × tier value.
		weapons[weaponId].damage = new UpgradeClass[damageUpgrade];
		
		for (int upgradeId = 0; upgradeId < weapons[weaponId].damage.Length; upgradeId++) {
			int increase = damageIncrase * upgradeId;
			weapons[weaponId].damage[upgradeId] = new UpgradeClass();
			weapons[weaponId].damage[upgradeId].value = damageBaseValue + increase;
			weapons[weaponId].damage[upgradeId].earnXp = damageXpFactor * increase * weapons[weaponId].tier;
			weapons[weaponId].damage[upgradeId].priceCoin = damagePriceFactor * increase * weapons[weaponId].tier;
            weapons[weaponId].damage[upgradeId].priceCash = MainManager.CoinToCash(weapons[weaponId].damage[upgradeId].priceCoin);
		}
		
		weapons[weaponId].damageLevel = UserPrefs.GetInt("Weapon" + weaponId + "_DamageLevel", 0);
		if (weapons[weaponId].damageLevel > weapons[weaponId].damage.Length - 1)
			weapons[weaponId].damageLevel = weapons[weaponId].damage.Length - 1;

		// Reload, fire rate and clip size are built the same way, and each then clamps its saved
		// level to the top index.
		weapons[weaponId].reload = new UpgradeClass[reloadUpgrade];
		
		for (int upgradeId = 0; upgradeId < weapons[weaponId].reload.Length; upgradeId++) {
			int increase = reloadIncrase * upgradeId;
			weapons[weaponId].reload[upgradeId] = new UpgradeClass();
			weapons[weaponId].reload[upgradeId].value = reloadBaseValue + increase;
			weapons[weaponId].reload[upgradeId].earnXp = reloadXpFactor * increase * weapons[weaponId].tier;
			weapons[weaponId].reload[upgradeId].priceCoin = reloadPriceFactor * increase * weapons[weaponId].tier;
            weapons[weaponId].reload[upgradeId].priceCash = MainManager.CoinToCash(weapons[weaponId].reload[upgradeId].priceCoin);
		}
		
		weapons[weaponId].reloadLevel = UserPrefs.GetInt("Weapon" + weaponId + "_ReloadLevel", 0);
		if (weapons[weaponId].reloadLevel > weapons[weaponId].reload.Length - 1)
			weapons[weaponId].reloadLevel = weapons[weaponId].reload.Length - 1;

        weapons[weaponId].fireRate = new UpgradeClass[fireRateUpgrade];

        for (int upgradeId = 0; upgradeId < weapons[weaponId].fireRate.Length; upgradeId++) {
            int increase = fireRateIncrase * upgradeId;
            weapons[weaponId].fireRate[upgradeId] = new UpgradeClass();
            weapons[weaponId].fireRate[upgradeId].value = fireRateBaseValue + increase;
            weapons[weaponId].fireRate[upgradeId].earnXp = fireRateXpFactor * increase * weapons[weaponId].tier;
            weapons[weaponId].fireRate[upgradeId].priceCoin = fireRatePriceFactor * increase * weapons[weaponId].tier;
            weapons[weaponId].fireRate[upgradeId].priceCash = MainManager.CoinToCash(weapons[weaponId].fireRate[upgradeId].priceCoin);
        }

        weapons[weaponId].fireRateLevel = UserPrefs.GetInt("Weapon" + weaponId + "_FireRateLevel", 0);
        if (weapons[weaponId].fireRateLevel > weapons[weaponId].fireRate.Length - 1)
            weapons[weaponId].fireRateLevel = weapons[weaponId].fireRate.Length - 1;

        // MK23 clip sizes are 7, 9, 11, 13. Tier 1 costs 350 × 2 × tier value, which is 700 × tier
        // value.
        weapons[weaponId].clipSize = new UpgradeClass[clipSizeUpgrade];

        for (int upgradeId = 0; upgradeId < weapons[weaponId].clipSize.Length; upgradeId++) {
            int increase = clipSizeIncrase * upgradeId;
            weapons[weaponId].clipSize[upgradeId] = new UpgradeClass();
            weapons[weaponId].clipSize[upgradeId].value = clipSizeBaseValue + increase;
            weapons[weaponId].clipSize[upgradeId].earnXp = clipSizeXpFactor * increase * weapons[weaponId].tier;
            weapons[weaponId].clipSize[upgradeId].priceCoin = clipSizePriceFactor * increase * weapons[weaponId].tier;
            weapons[weaponId].clipSize[upgradeId].priceCash = MainManager.CoinToCash(weapons[weaponId].clipSize[upgradeId].priceCoin);
        }

        weapons[weaponId].clipSizeLevel = UserPrefs.GetInt("Weapon" + weaponId + "_ClipSizeLevel", 0);
        if (weapons[weaponId].clipSizeLevel > weapons[weaponId].clipSize.Length - 1)
            weapons[weaponId].clipSizeLevel = weapons[weaponId].clipSize.Length - 1;
    }

  /// <summary>
  /// Walks the slots in order and unlocks only the first locked weapon whose unlockRank is at or
  /// below Rank.rank; the res == -1 test skips later matches. Returns that index, or -1 if none
  /// qualified. Each call unlocks at most one weapon, so several eligible weapons take several
  /// calls.
  /// </summary>
  public static int CheckRank() {
    int res = -1;

    for (int i = 0; i < weapons.Length; i++) {
      if (Rank.rank >= weapons[i].unlockRank && res == -1 && weapons[i].locked) {
        res = i;
        UnlockWeapon(i);
      }
    }

    return res;
  }

  /// <summary>
  /// Linear search by weaponKey that returns the first match, or null if there is none.
  /// </summary>
  public static WeaponClass Find(string key) {
    for (int i = 0; i < weapons.Length; i++)
      if (weapons[i].weaponKey == key)
        return weapons[i];
    return null;
  }

  /// <summary>
  /// Same search, but returns the slot index or -1. That index is what the index-based methods and
  /// the UserPrefs keys use.
  /// </summary>
  public static int FindId(string key) {
    for (int i = 0; i < weapons.Length; i++)
      if (weapons[i].weaponKey == key)
        return i;
    return -1;
  }
  
  /// <summary>
  /// Caps the amount at the current ammo limit, with no lower bound; for example, 500 on a limit of
  /// 200 stores 200. The result is always true.
  /// </summary>
  public static bool SetAmmo(int weaponId, int ammo) {
    weapons[weaponId].ammo = ammo;
    if (weapons[weaponId].ammo > weapons[weaponId].currentAmmoLimit.value)
      weapons[weaponId].ammo = weapons[weaponId].currentAmmoLimit.value;
	
    UserPrefs.SetInt("Weapon" + weaponId + "_Ammo", weapons[weaponId].ammo);	
    return true;
  }

  /// <summary>
  /// Sums ammo and current limits over available weapons only. Returns their ratio and also hands
  /// back both sums.
  /// </summary>
  public static float TotalAmmoPercent(out int ammo, out int ammoLimit) {
    ammo = 0;
    ammoLimit = 0;
    for (int weaponId = 0; weaponId < weapons.Length; weaponId++) {
      if (weapons[weaponId].available) {
        ammo += weapons[weaponId].ammo;
        ammoLimit += weapons[weaponId].currentAmmoLimit.value;
      }
    }
    // If no weapon is available, both sums are 0 and this float division yields NaN.
    return (float)ammo / ammoLimit;
  }

  /// <summary>
  /// Does nothing for a weapon that is already available. Otherwise it marks the weapon available
  /// and not locked, and saves both flags. It then resets the ammo timer to the current Unix
  /// second, overwriting any stored stamp. Finally it clears the newly and unlocked flags through
  /// SeenWeapon.
  /// </summary>
  public static void BuyWeapon(int weaponId) {
    if (weapons[weaponId].available)
      return;

    weapons[weaponId].available = true;
    weapons[weaponId].locked = false;

    UserPrefs.SetBool("Weapon" + weaponId + "_Available", true);
    UserPrefs.SetBool("Weapon" + weaponId + "_Locked", false);

    UserPrefs.SetLong(weapons[weaponId].weaponKey + "_AmmoTimeInterval", (long)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);

    SeenWeapon(weaponId);
  }

  /// <summary>
  /// Does nothing unless the weapon is locked. Otherwise it sets the unlocked flag, which
  /// FirstUnlockedWeaponId looks for, saves it, and also stores _Newly as false.
  /// </summary>
  public static void UnlockWeapon(int weaponId) {
    if (!weapons[weaponId].locked)
      return;

    weapons[weaponId].locked = false;
    weapons[weaponId].unlocked = true;

    UserPrefs.SetBool("Weapon" + weaponId + "_Locked", false);
    UserPrefs.SetBool("Weapon" + weaponId + "_Unlocked", true);
    UserPrefs.SetBool("Weapon" + weaponId + "_Newly", false);
  }

  /// <summary>
  /// Returns the lowest index whose unlocked flag is set, that is, unlocked through UnlockWeapon
  /// and not yet cleared by SeenWeapon or BuyWeapon. Returns -1 if there is none.
  /// </summary>
  public static int FirstUnlockedWeaponId() {
    for (int weaponId = 0; weaponId < weapons.Length; weaponId++)
      if (weapons[weaponId].unlocked)
        return weaponId;
    return -1;
  }

  /// <summary>
  /// Clears newly and unlocked, both in memory and in UserPrefs.
  /// </summary>
  public static void SeenWeapon(int weaponId) {
    weapons[weaponId].newly = false;

    weapons[weaponId].unlocked = false;

    UserPrefs.SetBool("Weapon" + weaponId + "_Newly", false);
    UserPrefs.SetBool("Weapon" + weaponId + "_Unlocked", false);
  }

  /// <summary>
  /// Weighted sum of the five current stat values, with ammo limit not counted, divided by 10 using
  /// integer truncation.
  /// </summary>
  public static int Power (int weaponId) {
    int res = 0;
    res += weapons[weaponId].currentAccuracy.value * accuracyPowerFactor;
    res += weapons[weaponId].currentDamage.value * damagePowerFactor;
    res += weapons[weaponId].currentReload.value * reloadPowerFactor;
    res += weapons[weaponId].currentFireRate.value * fireRatePowerFactor;
    res += weapons[weaponId].currentClipSize.value * clipSizePowerFactor;
    return res / 10;
  }

  /// <summary>
  /// prefId picks one stat to preview one tier up: 1 accuracy, 2 damage, 3 reload, 4 fire rate, 5
  /// clip size. Any other value reads every stat at its saved level. The chosen stat must be below
  /// its top tier, or the index runs past the array.
  /// </summary>
  public static int NextPower (int weaponId, int prefId) {
    int res = 0;
    res += weapons[weaponId].accuracy[weapons[weaponId].accuracyLevel + (prefId == 1 ? 1 : 0)].value * accuracyPowerFactor;
    res += weapons[weaponId].damage[weapons[weaponId].damageLevel + (prefId == 2 ? 1 : 0)].value * damagePowerFactor;
    res += weapons[weaponId].reload[weapons[weaponId].reloadLevel + (prefId == 3 ? 1 : 0)].value * reloadPowerFactor;
    res += weapons[weaponId].fireRate[weapons[weaponId].fireRateLevel + (prefId == 4 ? 1 : 0)].value * fireRatePowerFactor;
    res += weapons[weaponId].clipSize[weapons[weaponId].clipSizeLevel + (prefId == 5 ? 1 : 0)].value * clipSizePowerFactor;
    return res / 10;
  }

  /// <summary>
  /// Every stat at its top tier. For MK23 that is 65×10 + 30×60 + 95×15 + 70×10 + 13×5 = 4640,
  /// giving 464.
  /// </summary>
  public static int MaxPower(int weaponId) {
    int res = 0;
    res += weapons[weaponId].accuracy[weapons[weaponId].accuracy.Length - 1].value * accuracyPowerFactor;
    res += weapons[weaponId].damage[weapons[weaponId].damage.Length - 1].value * damagePowerFactor;
    res += weapons[weaponId].reload[weapons[weaponId].reload.Length - 1].value * reloadPowerFactor;
    res += weapons[weaponId].fireRate[weapons[weaponId].fireRate.Length - 1].value * fireRatePowerFactor;
    res += weapons[weaponId].clipSize[weapons[weaponId].clipSize.Length - 1].value * clipSizePowerFactor;
    return res / 10;
  }

  /// <summary>
  /// Every stat at tier 0. For MK23 that is 40×10 + 10×60 + 70×15 + 40×10 + 7×5 = 2485, truncated
  /// to 248.
  /// </summary>
  public static int MinPower(int weaponId) {
    int res = 0;
    res += weapons[weaponId].accuracy[0].value * accuracyPowerFactor;
    res += weapons[weaponId].damage[0].value * damagePowerFactor;
    res += weapons[weaponId].reload[0].value * reloadPowerFactor;
    res += weapons[weaponId].fireRate[0].value * fireRatePowerFactor;
    res += weapons[weaponId].clipSize[0].value * clipSizePowerFactor;
    return res / 10;
  }

  /// <summary>
  /// A fixed ceiling with every stat at 100, independent of any weapon: 10000 / 10 = 1000.
  /// </summary>
  public static int LastPower() {
    int res = 0;
    res += 100 * accuracyPowerFactor;
    res += 100 * damagePowerFactor;
    res += 100 * reloadPowerFactor;
    res += 100 * fireRatePowerFactor;
    res += 100 * clipSizePowerFactor;
    return res / 10;
  }

	/// <summary>
	/// Sets every stat to its top tier, saves each level and refills ammo to the new limit. Returns
	/// the summed earnXp of the tiers bought, from the one above each stat's current level through
	/// its top entry. Ammo-limit tiers add nothing because their earnXp is 0.
	/// </summary>
	public static int UpgradeAll (int weaponId) {
    int res = 0;

    weapons[weaponId].ammoLimitLevel = weapons[weaponId].ammoLimit.Length - 1;
    UserPrefs.SetInt("Weapon" + weaponId + "_AmmoLimitLevel", weapons[weaponId].ammoLimitLevel);
		
		// Starting at level + 1 skips tiers already owned, so a stat already at its top adds 0.
		// For example, MK23 damage at level 2 adds tiers 3 and 4: 450 + 600 = 1050 × tier value.
		for (int i = weapons[weaponId].accuracyLevel + 1; i < weapons[weaponId].accuracy.Length; i++)
			res += weapons[weaponId].accuracy[i].earnXp;
		weapons[weaponId].accuracyLevel = weapons[weaponId].accuracy.Length - 1;
		UserPrefs.SetInt("Weapon" + weaponId + "_AccuracyLevel", weapons[weaponId].accuracyLevel);
		
		for (int i = weapons[weaponId].damageLevel + 1; i < weapons[weaponId].damage.Length; i++)
			res += weapons[weaponId].damage[i].earnXp;
		weapons[weaponId].damageLevel = weapons[weaponId].damage.Length - 1;
		UserPrefs.SetInt("Weapon" + weaponId + "_DamageLevel", weapons[weaponId].damageLevel);
		
		for (int i = weapons[weaponId].reloadLevel + 1; i < weapons[weaponId].reload.Length; i++)
			res += weapons[weaponId].reload[i].earnXp;
		weapons[weaponId].reloadLevel = weapons[weaponId].reload.Length - 1;
		UserPrefs.SetInt("Weapon" + weaponId + "_ReloadLevel", weapons[weaponId].reloadLevel);

        for (int i = weapons[weaponId].fireRateLevel + 1; i < weapons[weaponId].fireRate.Length; i++)
            res += weapons[weaponId].fireRate[i].earnXp;
        weapons[weaponId].fireRateLevel = weapons[weaponId].fireRate.Length - 1;
        UserPrefs.SetInt("Weapon" + weaponId + "_FireRateLevel", weapons[weaponId].fireRateLevel);

        for (int i = weapons[weaponId].clipSizeLevel + 1; i < weapons[weaponId].clipSize.Length; i++)
            res += weapons[weaponId].clipSize[i].earnXp;
        weapons[weaponId].clipSizeLevel = weapons[weaponId].clipSize.Length - 1;
        UserPrefs.SetInt("Weapon" + weaponId + "_ClipSizeLevel", weapons[weaponId].clipSizeLevel);

        // The refill runs after all levels are saved. SetAmmo caps the amount to currentAmmoLimit
        // and saves the ammo.
        SetAmmo(weaponId, weapons[weaponId].currentAmmoLimit.value);

		return res;
	}

    /// <summary>
    /// Below the top tier, raises the level by one and saves it. At the top it returns false and
    /// changes nothing. No price or earnXp is read here.
    /// </summary>
    public static bool UpgradeAmmoLimit (int weaponId) {
      if (weapons[weaponId].ammoLimitLevel < weapons[weaponId].ammoLimit.Length - 1) {
        weapons[weaponId].ammoLimitLevel++;
        UserPrefs.SetInt("Weapon" + weaponId + "_AmmoLimitLevel", weapons[weaponId].ammoLimitLevel);
        return true;
      }
      return false;
    }

	/// <summary>
	/// Same single step for accuracy. The damage, reload, fire-rate and clip-size methods below
	/// work the same way on their own ladders and keys.
	/// </summary>
	public static bool UpgradeAccuracy (int weaponId) {
		if (weapons[weaponId].accuracyLevel < weapons[weaponId].accuracy.Length - 1) {
			weapons[weaponId].accuracyLevel++;
			UserPrefs.SetInt("Weapon" + weaponId + "_AccuracyLevel", weapons[weaponId].accuracyLevel);
			return true;
		}
		return false;
	}

	public static bool UpgradeDamage (int weaponId) {
		if (weapons[weaponId].damageLevel < weapons[weaponId].damage.Length - 1) {
			weapons[weaponId].damageLevel++;
			UserPrefs.SetInt("Weapon" + weaponId + "_DamageLevel", weapons[weaponId].damageLevel);
			return true;
		}
		return false;
	}

	public static bool UpgradeReload (int weaponId) {
		if (weapons[weaponId].reloadLevel < weapons[weaponId].reload.Length - 1) {
			weapons[weaponId].reloadLevel++;
			UserPrefs.SetInt("Weapon" + weaponId + "_ReloadLevel", weapons[weaponId].reloadLevel);
			return true;
		}
		return false;
	}

    /// <summary>
    /// Fire-rate step; it returns false once fireRateLevel is at the last tier.
    /// </summary>
    public static bool UpgradeFireRate(int weaponId) {
        if (weapons[weaponId].fireRateLevel < weapons[weaponId].fireRate.Length - 1) {
            weapons[weaponId].fireRateLevel++;
            UserPrefs.SetInt("Weapon" + weaponId + "_FireRateLevel", weapons[weaponId].fireRateLevel);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clip-size step; it returns false once clipSizeLevel is at the last tier.
    /// </summary>
    public static bool UpgradeClipSize(int weaponId) {
        if (weapons[weaponId].clipSizeLevel < weapons[weaponId].clipSize.Length - 1) {
            weapons[weaponId].clipSizeLevel++;
            UserPrefs.SetInt("Weapon" + weaponId + "_ClipSizeLevel", weapons[weaponId].clipSizeLevel);
            return true;
        }
        return false;
    }
}
