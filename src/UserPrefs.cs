/*
 * Wraps Unity's PlayerPrefs in static methods. Each getter returns the stored value, or the given
 * default when the key is missing. Bool and long values are encoded on top of the int and string
 * stores.
 */
using UnityEngine;

/// <summary>
/// The game's saved settings, over PlayerPrefs. A bool is stored as 1 or 0, a long as its decimal
/// string.
/// </summary>
public static class UserPrefs
{
    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static float GetFloat(string key, float defaultValue)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public static string GetString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static bool GetBool(string key, bool defaultValue)
    {
        // The default becomes 1 or 0, so a missing key reads back as that default. Any stored int
        // other than 1 reads as false.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static long GetLong(string key, long defaultValue)
    {
        // The default goes in as a string, so a missing key parses back to it. A stored string
        // that is not a decimal long makes long.Parse throw.
        return long.Parse(PlayerPrefs.GetString(key, defaultValue.ToString()));
    }

    public static void SetLong(string key, long value)
    {
        PlayerPrefs.SetString(key, value.ToString());
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static void DeleteAll()
    {
        // Removes every PlayerPrefs key, not only the ones written through this class.
        PlayerPrefs.DeleteAll();
    }
}
