/*
 * Tests the static Weapons catalogue after Fresh.Start. It covers the tier tables, lookup by name,
 * rank unlocks, tier-by-tier upgrades, UpgradeAll and the power ratings. The flags and levels live
 * in Weapons statics and in PlayerPrefs and UserPrefs, so each test first resets them through
 * Fresh.Start.
 */
using System;
using UnityEngine;
using Xunit;

public class WeaponsTests
{
    // Thirteen weapons, tables priced by tier, default flags, Find/FindId, current/next/max of Weapons.current.
    [Fact]
    public void CatalogueBuildsTieredTablesAndSelectsByCurrent()
    {
        Fresh.Start();
        Assert.Equal(13, Weapons.weapons.Length);
        UpgradeClass pistol = Weapons.weapons[0].accuracy[2];
        // Weapon 0 accuracy tier 2: value 50, 100 XP, 750 coins, 7 cash.
        Assert.Equal(new int[] { 50, 100, 750, 7 }, new int[] { pistol.value, pistol.earnXp, pistol.priceCoin, pistol.priceCash });
        UpgradeClass sniper = Weapons.weapons[12].accuracy[2];
        Assert.Equal(new int[] { 76, 800, 6000, 60 }, new int[] { sniper.value, sniper.earnXp, sniper.priceCoin, sniper.priceCash });
        Assert.Equal(5000, Weapons.weapons[12].ammoLimit[1].priceCoin);
        // Ammo limit tier 1 costs 5000 coins but earns no XP; tier 0 costs nothing.
        Assert.Equal(0, Weapons.weapons[12].ammoLimit[1].earnXp);
        Assert.Equal(0, Weapons.weapons[12].accuracy[0].priceCoin);
        Assert.True(Weapons.weapons[0].available && !Weapons.weapons[0].locked);
        // Weapon 1 is neither owned nor locked, while weapon 2 starts locked.
        Assert.False(Weapons.weapons[1].available || Weapons.weapons[1].locked);
        Assert.True(Weapons.weapons[2].locked);

        Assert.Same(Weapons.weapons[3], Weapons.Find("uzi"));
        Assert.Equal(3, Weapons.FindId("uzi"));
        // An unknown name gives null from Find and -1 from FindId.
        Assert.Null(Weapons.Find("none"));
        Assert.Equal(-1, Weapons.FindId("none"));

        Weapons.current = 3;
        // The current, next and max properties read the weapon at Weapons.current, here the uzi at
        // index 3.
        Assert.Equal(new int[] { 400, 450, 550 }, new int[] { Weapons.currentAmmoLimit.value, Weapons.nextAmmoLimit.value, Weapons.maxAmmoLimit.value });
        Weapons.UpgradeClipSize(3);
        Assert.Equal(new int[] { 20, 23, 29 }, new int[] { Weapons.currentClipSize.value, Weapons.nextClipSize.value, Weapons.maxClipSize.value });
        // Damage is not changed by the clip-size upgrade.
        Assert.Equal(new int[] { 15, 20, 35 }, new int[] { Weapons.currentDamage.value, Weapons.nextDamage.value, Weapons.maxDamage.value });
    }

    // Each CheckRank unlocks the first locked weapon in rank; unlock, seen and buy flags in memory and saved.
    [Fact]
    public void RankUnlocksOneWeaponPerCheckAndFlagsAreSaved()
    {
        Fresh.Start();
        Rank.rank = 8;
        // At rank 8 each call unlocks one weapon, 2 then 3 then 4, and returns -1 once none is
        // left.
        Assert.Equal(2, Weapons.CheckRank());
        Assert.Equal(3, Weapons.CheckRank());
        Assert.Equal(4, Weapons.CheckRank());
        Assert.Equal(-1, Weapons.CheckRank());
        Assert.True(Weapons.weapons[2].unlocked && !Weapons.weapons[2].locked);
        Assert.Equal(0, PlayerPrefs.GetInt("Weapon2_Locked", 1));
        Assert.Equal(1, PlayerPrefs.GetInt("Weapon2_Unlocked", 0));
        Weapons.UnlockWeapon(1);
        // Weapon 1 was never locked, so UnlockWeapon leaves its unlocked flag off.
        Assert.False(Weapons.weapons[1].unlocked);

        // FirstUnlockedWeaponId returns the lowest id still flagged unlocked; seeing or buying a
        // weapon clears the flag for that weapon.
        Assert.Equal(2, Weapons.FirstUnlockedWeaponId());
        Weapons.SeenWeapon(2);
        Assert.Equal(0, PlayerPrefs.GetInt("Weapon2_Unlocked", 1));
        Assert.Equal(3, Weapons.FirstUnlockedWeaponId());
        Weapons.BuyWeapon(3);
        Assert.True(Weapons.weapons[3].available);
        Assert.Equal(1, PlayerPrefs.GetInt("Weapon3_Available", 0));
        Assert.True(UserPrefs.HasKey("uzi_AmmoTimeInterval"));
        Assert.Equal(4, Weapons.FirstUnlockedWeaponId());
        Weapons.SeenWeapon(4);
        Assert.Equal(-1, Weapons.FirstUnlockedWeaponId());

        UserPrefs.SetLong("mk23_AmmoTimeInterval", 5);
        Weapons.BuyWeapon(0);
        // Buying a weapon keeps an ammo interval key that already exists, here 5.
        Assert.Equal(5, UserPrefs.GetLong("mk23_AmmoTimeInterval", 0));
    }

    // Each stat goes up one tier a call, saved, and is refused at the top.
    [Fact]
    public void UpgradesGoOneTierAtATimeUntilTheTop()
    {
        Fresh.Start();
        Func<int, bool>[] upgrade = { Weapons.UpgradeAmmoLimit, Weapons.UpgradeAccuracy, Weapons.UpgradeDamage, Weapons.UpgradeReload, Weapons.UpgradeFireRate, Weapons.UpgradeClipSize };
        string[] stat = { "AmmoLimit", "Accuracy", "Damage", "Reload", "FireRate", "ClipSize" };
        // The top tier for each stat, in the same order as the upgrade and stat arrays.
        int[] top = { 3, 5, 4, 5, 3, 3 };
        for (int s = 0; s < stat.Length; s++)
        {
            for (int level = 1; level <= top[s]; level++)
            {
                Assert.True(upgrade[s](0));
                Assert.Equal(level, PlayerPrefs.GetInt("Weapon0_" + stat[s] + "Level", 0));
            }
            // At the top the call returns false and the saved level does not move.
            Assert.False(upgrade[s](0));
            Assert.Equal(top[s], PlayerPrefs.GetInt("Weapon0_" + stat[s] + "Level", 0));
        }
        Assert.Equal(320, Weapons.weapons[0].currentAmmoLimit.value);
        Assert.Equal(Weapons.MaxPower(0), Weapons.Power(0));
    }

    // UpgradeAll tops every stat, refills to the new limit, returns the XP of the tiers bought only.
    [Fact]
    public void UpgradeAllCountsOnlyTheTiersBought()
    {
        Fresh.Start();
        Weapons.UpgradeDamage(0);
        Weapons.SetAmmo(0, 10);
        // Damage already has one tier, so only the remaining tiers count: 750+1350+1350+420+240 =
        // 4110 XP.
        Assert.Equal(750 + 1350 + 1350 + 420 + 240, Weapons.UpgradeAll(0));
        Assert.Equal(Weapons.MaxPower(0), Weapons.Power(0));
        // Ammo is refilled from 10 to the new limit of 320, in memory and in prefs.
        Assert.Equal(320, Weapons.weapons[0].ammo);
        Assert.Equal(320, PlayerPrefs.GetInt("Weapon0_Ammo", 0));
        Assert.Equal(3, PlayerPrefs.GetInt("Weapon0_ClipSizeLevel", 0));
        // Nothing is left to buy, so the second call earns 0.
        Assert.Equal(0, Weapons.UpgradeAll(0));
    }

    // MK23 rates 248 at base; NextPower raises the one stat named; min, max and the 1000 scale.
    [Fact]
    public void PowerRatesMk23AtBase()
    {
        Fresh.Start();
        // The base rating is 248 on a scale whose last value is 1000.
        Assert.Equal(248, Weapons.Power(0));
        Assert.Equal(1000, Weapons.LastPower());
        int[] next = new int[6];
        for (int prefId = 0; prefId < next.Length; prefId++)
        {
            next[prefId] = Weapons.NextPower(0, prefId);
        }
        // prefId 0 gives the base 248 unchanged; prefId 2 gives 278, the same as Power after one
        // damage upgrade.
        Assert.Equal(new int[] { 248, 253, 278, 256, 258, 249 }, next);
        Weapons.UpgradeDamage(0);
        Assert.Equal(278, Weapons.Power(0));
        Assert.Equal(308, Weapons.NextPower(0, 2));
        Assert.Equal(248, Weapons.MinPower(0));
        // MinPower equals the base rating of 248, and MaxPower is 464 with every stat at the top.
        Assert.Equal(464, Weapons.MaxPower(0));
    }
}
