/*
 * Covers MainManager's equipment slots: adding, swapping, removing, and saving then reloading.
 * Also covers the checks and weapon lookups that read those slots, and the ChangeEventValue
 * formula. Fresh.Start leaves only slot 0 unlocked, so slot cases unlock slot 1 first and keep
 * slot 2 locked throughout. Ev feeds ChangeEventValue a fixed start of 100, so each expected
 * figure can be traced by hand.
 */
using System.Reflection;
using Xunit;

public class EquipmentTests
{
    /// <summary>
    /// Weapon id held in slot i. -1 means empty, as the reload below shows.
    /// </summary>
    private static int Slot(int i)
    {
        return MainManager.equipments[i].weaponId;
    }

    // A locked slot refuses, an equipped weapon swaps places, and the slots are saved and loaded back.
    [Fact]
    public void SlotsSavedAndLoaded()
    {
        Fresh.Start();
        Assert.Equal(0, MainManager.firstEquipmentId);
        Assert.False(MainManager.AddEquipment(3, 1));
        MainManager.UnlockSlot(1);
        Assert.True(MainManager.AddEquipment(3, 0));
        Assert.True(MainManager.AddEquipment(5, 1));
        // Weapon 3 already sits in slot 0, so placing it in slot 1 swaps the two: 5 moves to slot
        // 0 and 3 to slot 1.
        Assert.True(MainManager.AddEquipment(3, 1));
        Assert.Equal(5, Slot(0));
        Assert.Equal(3, Slot(1));
        // Slot 2 is still locked, so both swapping into it and adding to it fail.
        Assert.False(MainManager.SwapEquipment(1, 2));
        Assert.False(MainManager.AddEquipment(3, 2));
        Assert.True(MainManager.SwapEquipment(0, 1));
        // After the swap, 3 is in slot 0 and 5 in slot 1. Removing slot 0 leaves 5 as the first
        // equipped id.
        Assert.True(MainManager.RemoveEquipment(0));
        Assert.Equal(5, MainManager.firstEquipmentId);
        // An id written straight into the locked slot 2 is saved, then the private GetEquipments
        // reloads it through reflection. The locked slot comes back empty and still locked, and
        // slot 1 stays unlocked.
        MainManager.equipments[2].weaponId = 7;
        MainManager.SetEquipments();
        typeof(MainManager).GetMethod("GetEquipments", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        Assert.Equal(new int[] { -1, 5, -1 }, new int[] { Slot(0), Slot(1), Slot(2) });
        Assert.False(MainManager.equipments[1].locked);
        Assert.True(MainManager.equipments[2].locked);
    }

    // Each check is true and false at its bound, and skips empty slots.
    [Fact]
    public void EquipmentChecks()
    {
        Fresh.Start();
        // Every check fails on a first start, before weapon 0 is placed in slot 1.
        Assert.False(MainManager.CheckEquipmentTier(WeaponTypes.Pistol));
        Assert.False(MainManager.CheckEquipmentPower(0));
        Assert.False(MainManager.CheckEquipmentAmmo());
        Assert.False(MainManager.CheckEquipmentEnoughAmmo());
        Assert.False(MainManager.CheckEquipmentDamage(0));
        MainManager.UnlockSlot(1);
        MainManager.AddEquipment(0, 1);
        Assert.True(MainManager.CheckEquipmentTier(WeaponTypes.Pistol));
        Assert.False(MainManager.CheckEquipmentTier(WeaponTypes.Rifle));
        // Weapon 0 passes at power 248 but not 249, and at damage 10 but not 11. The enough-ammo
        // check needs 100 rounds, while the plain ammo check needs more than zero.
        Assert.True(MainManager.CheckEquipmentPower(248));
        Assert.False(MainManager.CheckEquipmentPower(249));
        Assert.True(MainManager.CheckEquipmentDamage(10));
        Assert.False(MainManager.CheckEquipmentDamage(11));
        Weapons.SetAmmo(0, 100);
        Assert.True(MainManager.CheckEquipmentEnoughAmmo());
        Weapons.SetAmmo(0, 99);
        Assert.False(MainManager.CheckEquipmentEnoughAmmo());
        Assert.True(MainManager.CheckEquipmentAmmo());
        Weapons.SetAmmo(0, 0);
        Assert.False(MainManager.CheckEquipmentAmmo());
    }

    // EquipWeapon relaxes ammo, then power, puts the last match in slot 0, and fails for a type not owned.
    [Fact]
    public void EquipWeaponRelaxes()
    {
        Fresh.Start();
        Weapons.BuyWeapon(2);
        Weapons.SetAmmo(2, 0);
        // Only the bought weapon 2 reaches power 300, but it has no ammo, so the ammo rule is
        // relaxed and weapon 2 is chosen. At power 0 weapon 0 qualifies with ammo and wins. At
        // 1000 neither reaches the power, so it is relaxed too and the last match, weapon 2, is
        // chosen. No owned sniper means failure, and slot 0 is left as it was.
        Assert.True(MainManager.EquipWeapon(WeaponTypes.Pistol, 300));
        Assert.Equal(2, Slot(0));
        Assert.True(MainManager.EquipWeapon(WeaponTypes.Pistol, 0));
        Assert.Equal(0, Slot(0));
        Assert.True(MainManager.EquipWeapon(WeaponTypes.Pistol, 1000));
        Assert.Equal(2, Slot(0));
        Assert.False(MainManager.EquipWeapon(WeaponTypes.Sniper, 0));
        Assert.Equal(2, Slot(0));
    }

    // FindWeaponByTier falls back from unlocked, to buyable, to any of the type, to weapon 0.
    [Fact]
    public void FindWeaponByTierFallsBack()
    {
        Fresh.Start();
        Assert.Equal(1, MainManager.FindWeaponByTier(WeaponTypes.Pistol));
        Assert.Equal(8, MainManager.FindWeaponByTier(WeaponTypes.Shotgun));
        // Clearing weapon 8's unlock cash moves the shotgun result to 9. A type value with no
        // weapons gives 0.
        Weapons.weapons[8].unlockCash = 0;
        Assert.Equal(9, MainManager.FindWeaponByTier(WeaponTypes.Shotgun));
        Assert.Equal(0, MainManager.FindWeaponByTier((WeaponTypes)5));
    }

    /// <summary>
    /// Builds a ValueClass with value 7, start 100, and the given change type, factor and limit,
    /// then returns what ChangeEventValue makes of it for evnt, diff and round.
    /// </summary>
    private static int Ev(ChangeTypes type, float factor, int limit, int evnt, int diff, int round)
    {
        ValueClass v = new ValueClass();
        v.changeType = type;
        v.value = 7;
        v.start = 100;
        v.changeFactor = factor;
        v.limit = limit;
        return MainManager.ChangeEventValue(v, evnt, diff, round);
    }

    // Every ChangeTypes branch, truncation, rounding halves to even before clamping at the limit.
    [Fact]
    public void ChangeEventValueBranches()
    {
        Assert.Equal(7, Ev(ChangeTypes.None, 2f, 0, 3, 1, 50));
        // The figures fit these rules. Linear types add or subtract factor × (evnt + diff) from
        // 100. Curve types multiply or divide 100 by factor to the power (evnt + diff). Difficulty
        // types use factor × diff alone. The result is truncated, or rounded to the nearest
        // multiple of round with halves to even, then held at the limit. For example, 100 + 5 × 5
        // = 125 gives 2.5 fifties, which rounds to 2, so 100.
        Assert.Equal(110, Ev(ChangeTypes.LinearIncrease, 2.5f, 1000, 3, 1, 0));
        Assert.Equal(100, Ev(ChangeTypes.LinearIncrease, 5f, 1000, 4, 1, 50));
        Assert.Equal(200, Ev(ChangeTypes.LinearIncrease, 5f, 1000, 10, 5, 50));
        Assert.Equal(110, Ev(ChangeTypes.LinearIncrease, 10f, 110, 3, 0, 50));
        // 100 × 1.5³ = 337.5 truncates to 337. With round 50 it is 6.75 fifties, giving 350. With
        // limit 300 it is held to 300.
        Assert.Equal(337, Ev(ChangeTypes.CurveIncrease, 1.5f, 1000, 2, 1, 0));
        Assert.Equal(350, Ev(ChangeTypes.CurveIncrease, 1.5f, 1000, 2, 1, 50));
        Assert.Equal(300, Ev(ChangeTypes.CurveIncrease, 1.5f, 300, 2, 1, 0));
        Assert.Equal(150, Ev(ChangeTypes.DifficultyIncrease, 17.5f, 1000, 9, 2, 50));
        Assert.Equal(110, Ev(ChangeTypes.DifficultyIncrease, 10f, 110, 0, 2, 0));
        Assert.Equal(100, Ev(ChangeTypes.LinearDecrease, 25f, 0, 0, 1, 50));
        // 100 - 10 × 4 = 60 lies below the limit of 70, so a decrease is held at 70. 100 / 2³ =
        // 12.5 truncates to 12, and 100 / 1.6² ≈ 39.06 rounds to 40.
        Assert.Equal(70, Ev(ChangeTypes.LinearDecrease, 10f, 70, 3, 1, 0));
        Assert.Equal(12, Ev(ChangeTypes.CurveDecrease, 2f, 0, 2, 1, 0));
        Assert.Equal(40, Ev(ChangeTypes.CurveDecrease, 1.6f, 0, 1, 1, 10));
        Assert.Equal(20, Ev(ChangeTypes.CurveDecrease, 2f, 20, 2, 1, 0));
        Assert.Equal(100, Ev(ChangeTypes.DifficultyDecrease, 12.5f, 0, 9, 2, 50));
        Assert.Equal(90, Ev(ChangeTypes.DifficultyDecrease, 10f, 90, 0, 2, 0));
    }
}
