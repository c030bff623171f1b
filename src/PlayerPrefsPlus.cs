/*
 * Stores a Vector3 as three PlayerPrefs floats, under the key with X, Y or Z appended (key "pos"
 * gives posX, posY and posZ), and reads them back.
 */
using UnityEngine;

/// <summary>
/// PlayerPrefs for Vector3 values: one float a component.
/// </summary>
public static class PlayerPrefsPlus
{
    public static void SetVector3(string key, Vector3 value)
    {
        PlayerPrefs.SetFloat(key + "X", value.x);
        PlayerPrefs.SetFloat(key + "Y", value.y);
        PlayerPrefs.SetFloat(key + "Z", value.z);
    }

    public static Vector3 GetVector3(string key)
    {
        return GetVector3(key, Vector3.zero);
    }

    public static Vector3 GetVector3(string key, Vector3 defaultValue)
    {
        // Only the X entry is checked. If a key has X but lacks Y or Z, PlayerPrefs.GetFloat gives
        // 0 for the missing component.
        if (!PlayerPrefs.HasKey(key + "X"))
            return defaultValue;

        return new Vector3(PlayerPrefs.GetFloat(key + "X"), PlayerPrefs.GetFloat(key + "Y"), PlayerPrefs.GetFloat(key + "Z"));
    }
}
