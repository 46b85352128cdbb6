using System.Diagnostics;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// MainManager and Weapons hold static game state that every test shares.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Puts the game back as a first start on a new device leaves it, and builds levels as the program does.
/// </summary>
public static class Fresh
{
    private static bool registered;
    private static WeaponClass[] firstStart;
    private const BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Static;

    /// <summary>
    /// No objects, cleared prefs, notifications and sign-in, the catalogue as a first start reads
    /// it, and the profile to be read anew from the cleared prefs. The static constructors of
    /// Weapons and MainManager run once a process, after the first clearing. The levels are
    /// registered, so a test may save settings and then load one.
    /// </summary>
    public static void Start()
    {
        if (!registered)
        {
            Levels.Register();
            registered = true;
        }
        foreach (Transform t in Resources.FindObjectsOfTypeAll(typeof(Transform)))
        {
            if (t.parent == null)
            {
                Object.Destroy(t.gameObject);
            }
        }
        PlayerPrefs.DeleteAll();
        GarnodorTools.Notification.pending.Clear();
        Prime31.PlayGameServices.achievementSteps.Clear();
        if (Prime31.PlayGameServices.isSignedIn())
        {
            Prime31.PlayGameServices.signOut();
        }
        Localization.language = "English";
        MessageBox.visible = false;
        Application.quitRequested = false;
        Application.isPlaying = true;
        Time.timeScale = 1f;
        Input.ClearTouches();
        if (firstStart == null)
        {
            firstStart = new WeaponClass[Weapons.weapons.Length];
            for (int i = 0; i < firstStart.Length; i++)
            {
                firstStart[i] = Copy(Weapons.weapons[i]);
            }
        }
        for (int i = 0; i < firstStart.Length; i++)
        {
            Weapons.weapons[i] = Copy(firstStart[i]);
            if (Weapons.weapons[i].available)
            {
                // A first start seeds the ammo timer of an owned weapon.
                UserPrefs.SetLong(Weapons.weapons[i].weaponKey + "_AmmoTimeInterval", (long)System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds);
            }
        }
        Weapons.current = 0;
        foreach (FieldInfo f in typeof(MainManager).GetFields(hidden))
        {
            if (f.FieldType == typeof(int))
            {
                f.SetValue(null, -1);
            }
        }
        typeof(MainManager).GetField("_pushToken", hidden).SetValue(null, null);
        typeof(MainManager).GetField("weaponsAmmoAdded", hidden).SetValue(null, null);
        typeof(MainManager).GetField("equipmentsChanged", hidden).SetValue(null, null);
        typeof(MainManager).GetMethod("GetEquipments", hidden).Invoke(null, null);
        MainManager.tmpCash = MainManager.playerCash;
        MainManager.tmpCoin = MainManager.playerCoin;
    }

    private static WeaponClass Copy(WeaponClass weapon)
    {
        return (WeaponClass)typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(weapon, null);
    }

    /// <summary>
    /// A fresh start, then the level loaded as the program loads it.
    /// </summary>
    public static void Load(string level)
    {
        Start();
        Application.LoadLevel(level);
        Levels.RunUntilIdle();
    }

    /// <summary>
    /// Starts the program in dir with the lines as the player's input and returns what it prints.
    /// </summary>
    public static string Run(string dir, params string[] lines)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(System.AppContext.BaseDirectory, "Example.dll"));
        start.WorkingDirectory = dir;
        start.RedirectStandardInput = true;
        start.RedirectStandardOutput = true;
        using (Process p = Process.Start(start))
        {
            p.StandardInput.Write(string.Join("\n", lines) + "\n");
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }
    }
}
