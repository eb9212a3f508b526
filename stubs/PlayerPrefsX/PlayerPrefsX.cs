// Stands in for the PlayerPrefsX script (global class): arrays kept in PlayerPrefs as JSON under the
// caller's own key, so PlayerPrefs.HasKey answers for them. A missing key reads as an empty array.
using Newtonsoft.Json;
using UnityEngine;

public static class PlayerPrefsX
{
    public static int[] GetIntArray(string key) { return Get<int>(key); }
    public static bool SetIntArray(string key, int[] intArray) { return Set(key, intArray); }
    public static string[] GetStringArray(string key) { return Get<string>(key); }
    public static bool SetStringArray(string key, string[] stringArray) { return Set(key, stringArray); }
    public static bool[] GetBoolArray(string key) { return Get<bool>(key); }
    public static bool SetBoolArray(string key, bool[] boolArray) { return Set(key, boolArray); }

    static T[] Get<T>(string key)
    {
        return (PlayerPrefs.HasKey(key) ? JsonConvert.DeserializeObject<T[]>(PlayerPrefs.GetString(key)) : null) ?? new T[0];
    }

    static bool Set<T>(string key, T[] array)
    {
        PlayerPrefs.SetString(key, JsonConvert.SerializeObject(array));
        return true;
    }
}
