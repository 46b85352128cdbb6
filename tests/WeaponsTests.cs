using UnityEngine;
using Xunit;

public class WeaponsTests
{
    [Fact]
    public void CatalogueRatesMk23AtBase()
    {
        PlayerPrefs.DeleteAll();
        Assert.Equal(13, Weapons.weapons.Length);
        Assert.Equal("mk23", Weapons.weapons[0].weaponKey);
        Assert.Equal(248, Weapons.Power(0));
        Assert.Equal(1000, Weapons.LastPower());
    }
}
