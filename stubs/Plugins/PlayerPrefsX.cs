// Stand-in for the third-party PlayerPrefsX script: int arrays and bools kept through PlayerPrefs,
// so the prefs file holds them too.
using UnityEngine;

public class PlayerPrefsX {

	/// <summary>
	/// An empty array when the key is missing.
	/// </summary>
	public static int[] GetIntArray(string key) {
		string value = PlayerPrefs.GetString(key);
		return value == "" ? new int[0] : System.Array.ConvertAll(value.Split(','), int.Parse);
	}

	public static void SetIntArray(string key, int[] values) {
		PlayerPrefs.SetString(key, string.Join(",", values));
	}

	public static bool GetBool(string key) {
		return PlayerPrefs.GetInt(key) == 1;
	}

	public static bool GetBool(string key, bool defaultValue) {
		return PlayerPrefs.HasKey(key) ? GetBool(key) : defaultValue;
	}

	public static void SetBool(string key, bool value) {
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}
}
