/*
 * Covers the timed ammo refill, direct ammo additions and the push notifications that share the
 * ammo timer. Everything runs on the static MainManager, Weapons and prefs state that Fresh.Start
 * puts back to a first start before each case. Refill writes a backdated stamp into weapon 0's
 * timer key and then refills, so each case sets the elapsed time exactly. One case runs the
 * program twice in a temporary directory to check what a restart keeps.
 */
using System;
using UnityEngine;
using Xunit;
using Push = GarnodorTools.Notification;

public class AmmoTests
{
    /// <summary>
    /// Whole seconds since the Unix epoch in UTC, the same unit as the value stored under the ammo
    /// timer key.
    /// </summary>
    private static long Now()
    {
        return (long)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
    }

    /// <summary>
    /// Stores a stamp that lies ago seconds in the past, runs the refill, and returns the stamp so
    /// the caller can see how far the refill moved it. A negative ago puts the stamp in the future.
    /// </summary>
    private static long Refill(long ago)
    {
        long stamp = Now() - ago;
        UserPrefs.SetLong("mk23_AmmoTimeInterval", stamp);
        MainManager.RefillAmmo();
        return stamp;
    }

    /// <summary>
    /// Checks one pending push by its id: the tag, the delay in seconds, and that the message is
    /// the localized text for key.
    /// </summary>
    private static void AssertPush(int id, string tag, long delay, string key)
    {
        Assert.Equal(tag, Push.pending[id].tag);
        Assert.Equal(delay, Push.pending[id].delay);
        Assert.Equal(Localization.Get(key), Push.pending[id].message);
    }

    // 50 saved rounds per whole 600 s, the stamp moved by whole periods; a clock set back adds nothing; capped.
    [Fact]
    public void RefillAmmoAddsWholePeriodsAndCarriesTheRemainder()
    {
        Fresh.Start();
        int added = 0;
        MainManager.weaponsAmmoAdded += delegate () { added++; };
        Weapons.SetAmmo(0, 10);
        // 1750 s hold two whole 600 s periods, so 2 × 50 = 100 rounds raise 10 to 110. The stamp
        // moves forward 1200 s, leaving the other 550 s to count toward the next period. The event
        // is raised once.
        long stamp = Refill(1750);
        Assert.Equal(110, Weapons.weapons[0].ammo);
        Assert.Equal(110, PlayerPrefs.GetInt("Weapon0_Ammo", 0));
        Assert.Equal(stamp + 1200, UserPrefs.GetLong("mk23_AmmoTimeInterval", 0));
        Assert.Equal(1, added);

        // A stamp 700 s ahead of now, as when the clock is set back, gives no rounds, leaves the
        // stamp where it was and raises no event.
        stamp = Refill(-700);
        Assert.Equal(110, Weapons.weapons[0].ammo);
        Assert.Equal(stamp, UserPrefs.GetLong("mk23_AmmoTimeInterval", 0));
        Assert.Equal(1, added);

        // 6000 s are 10 periods, or 500 rounds, but the total stops at the 200 limit. The stamp
        // still moves forward the full 6000 s.
        stamp = Refill(6000);
        Assert.Equal(200, Weapons.weapons[0].ammo);
        Assert.Equal(stamp + 6000, UserPrefs.GetLong("mk23_AmmoTimeInterval", 0));
        Assert.Equal(2, added);
    }

    // AddAmmo and the full refill raise the event, the full refill restarts the timer; totals count owned weapons.
    [Fact]
    public void AddAmmoAndFullRefillRaiseTheEventAndTotalsCountOwnedWeapons()
    {
        Fresh.Start();
        int added = 0;
        MainManager.weaponsAmmoAdded += delegate () { added++; };
        Weapons.SetAmmo(0, 40);
        MainManager.AddAmmo(0, 10);
        Assert.Equal(50, PlayerPrefs.GetInt("Weapon0_Ammo", 0));
        Assert.Equal(1, added);
        int ammo;
        int limit;
        // 50 of 200 is 0.25. These totals are weapon 0's own figures, the only owned weapon on a
        // first start.
        Assert.Equal(0.25f, Weapons.TotalAmmoPercent(out ammo, out limit));
        Assert.Equal(50, ammo);
        Assert.Equal(200, limit);

        // A stamp of 5 lies far in the past. The range check below shows that the full refill sets
        // the stamp to now instead of moving it by periods.
        UserPrefs.SetLong("mk23_AmmoTimeInterval", 5);
        MainManager.RefillAllWeaponsAmmo();
        Assert.Equal(200, Weapons.weapons[0].ammo);
        // The one-second window allows the clock to tick between the refill and this read.
        Assert.InRange(UserPrefs.GetLong("mk23_AmmoTimeInterval", 0), Now() - 1, Now());
        Assert.Equal(2, added);
    }

    // A full refill, an upgrade, a purchase and an unlock are loaded after a restart.
    [Fact]
    public void FullRefillUpgradeAndFlagsSurviveARestart()
    {
        string dir = System.IO.Directory.CreateTempSubdirectory().FullName;
        // The first run changes state and exits. The second run, in the same directory, only
        // queries, so its output reflects what was saved: full ammo on both owned weapons, power
        // after one damage upgrade, and weapon 2 as the first unlocked.
        Fresh.Run(dir, "Weapons.SetAmmo 0 10", "Weapons.UpgradeDamage 0", "Weapons.BuyWeapon 4", "Weapons.UnlockWeapon 2", "MainManager.RefillAllWeaponsAmmo");
        string second = Fresh.Run(dir, "Weapons.Power 0", "Weapons.FirstUnlockedWeaponId");
        System.IO.Directory.Delete(dir, true);
        Assert.Contains("ammo: MK23 200/200, MSMC 500/500\n", second);
        Assert.Contains("> Weapons.Power 0\n= 278\n", second);
        Assert.Contains("> Weapons.FirstUnlockedWeaponId\n= 2\n", second);
    }

    // The settings toggle schedules push1-4 with their delays; off cancels all, and the pref off schedules none.
    [Fact]
    public void NotificationToggleSchedulesPushesAndCancelsThem()
    {
        Fresh.Load("Menu");
        DayOfWeek today = DateTime.Today.DayOfWeek;
        // Days until the next Saturday, 0 on a Saturday. For example, a Wednesday (3) gives (6 - 3
        // + 7) % 7 = 3. A result of 0 is expected as a 7-day delay, because Next never returns the
        // same day.
        int days = ((int)DayOfWeek.Saturday - (int)today + 7) % 7;
        // On Thursday and Friday the next Saturday is one or two days away, and the case then
        // expects no Saturday push, so 3 are pending instead of 4.
        bool saturday = today != DayOfWeek.Thursday && today != DayOfWeek.Friday;
        Assert.Equal(saturday ? 4 : 3, Push.pending.Count);
        AssertPush(MainManager.dailyBonusPushID, "push1", 86400, "DailyBonusPushMessage");
        AssertPush(MainManager.recall1PushID, "push2", 259200, "Recall1PushMessage");
        AssertPush(MainManager.recall2PushID, "push3", 604800, "Recall2PushMessage");
        if (saturday)
        {
            AssertPush(MainManager.saturdayPushID, "push4", (days == 0 ? 7 : days) * 86400L, "SaturdayPushMessage");
        }

        UIToggle toggle = GameObject.Find("NotificationToggle").GetComponent<UIToggle>();
        // Switching the toggle off cancels every push and zeroes the stored ids. With the
        // preference off, setup schedules nothing. Switching the toggle on reschedules them and
        // saves the preference as true.
        toggle.value = false;
        Assert.Empty(Push.pending);
        Assert.Equal(0, MainManager.dailyBonusPushID);
        MainManager.SetupAllNotifications();
        Assert.Empty(Push.pending);
        toggle.value = true;
        Assert.Equal(saturday ? 4 : 3, Push.pending.Count);
        Assert.True(UserPrefs.GetBool("Notifications", false));
    }

    // Next gives the following such weekday, never the same day.
    [Fact]
    public void NextSkipsToTheFollowingWeekday()
    {
        DateTime saturday = new DateTime(2024, 1, 6);
        // The base day is a Saturday, so asking for Saturday jumps a full week. The Wednesday
        // three days earlier lands on the base day, and Monday is two days after it.
        Assert.Equal(new DateTime(2024, 1, 13), MainManager.Next(saturday, DayOfWeek.Saturday));
        Assert.Equal(saturday, MainManager.Next(new DateTime(2024, 1, 3), DayOfWeek.Saturday));
        Assert.Equal(new DateTime(2024, 1, 8), MainManager.Next(saturday, DayOfWeek.Monday));
    }

    // An owned weapon below its limit schedules push5 at the wait until full; CancelAll and the pref off cancel it.
    [Fact]
    public void AmmoFullPushIsScheduledAndCancelled()
    {
        Fresh.Start();
        // 100 of 200 rounds need 100 more, that is 2 periods of 600 s, or 1200 s from the stamp.
        // With the stamp 100 s old the push waits 1100 s. The lower bound of 1099 allows for a
        // clock tick.
        Weapons.SetAmmo(0, 100);
        UserPrefs.SetLong("mk23_AmmoTimeInterval", Now() - 100);
        MainManager.SetupAllNotifications();
        Assert.Equal("push5", Push.pending[MainManager.ammoPushID].tag);
        Assert.Equal(Localization.Get("AmmoPushMessage"), Push.pending[MainManager.ammoPushID].message);
        Assert.InRange(Push.pending[MainManager.ammoPushID].delay, 1099, 1100);
        MainManager.CancelAllNotifications();
        Assert.Empty(Push.pending);
        // Cancelling stores 0 as the ammo push id.
        Assert.Equal(0, PlayerPrefs.GetInt("ammoPushID", -1));

        // Scheduling again and then setting the preference off shows that setup also clears a push
        // already pending.
        MainManager.SetupAllNotifications();
        UserPrefs.SetBool("Notifications", false);
        MainManager.SetupAllNotifications();
        Assert.Empty(Push.pending);
    }
}
