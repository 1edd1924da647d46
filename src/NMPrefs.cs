using UnityEngine;

public class NMPrefs
{

    /// <summary>
    /// Used to check if a value is true/false and change it to the opposite, like on/off of a light switch
    /// </summary>
    public static bool PingPong(string key)
    {
        // Returns the value from before the toggle. An unset key reads as true, so the first call
        // returns true and stores false. Nothing here calls Save.
        bool result = GetBool(key, true);

        SetBool(key, !result);

        return result;
    }

    /// <summary>
    /// Get a bool from PlayerPrefs
    /// </summary>
    public static bool GetBool(string key, bool defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    /// <summary>
    /// Set a bool to PlayerPrefs
    /// </summary>
    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    /// <summary>
    /// Checks if it's the first time a key is used called
    /// </summary>
    public static bool FirstTime(string key)
    {
        return First(key, 1);
    }

    /// <summary>
    /// Returns true the specified amount of times a key variable is called, after that it'll always return false
    /// </summary>
    public static bool First(string key, int times)
    {
        // A missing key counts as 1. With times 3, the calls return true, true, true, then false,
        // and the stored count stops at 4.
        int value = PlayerPrefs.GetInt(key, 1);

        if (value > times)
        {
            return false;
        }

        PlayerPrefs.SetInt(key, value + 1);

        return true;
    }
}
