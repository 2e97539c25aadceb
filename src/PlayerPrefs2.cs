using UnityEngine;

public static class PlayerPrefs2
{
    /// <summary>
    /// Saved as one string with a '1' or '0' for each entry.
    /// </summary>
    public static void SetBoolArray(string key, bool[] values)
    {
        string s = "";
        for (int i = 0; i < values.Length; i++)
            s += values[i] ? "1" : "0";
        PlayerPrefs.SetString(key, s);
    }
}
