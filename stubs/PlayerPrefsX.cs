// Stand-in for the community PlayerPrefsX add-on: bool and bool-array preferences stored through
// PlayerPrefs. Written from its callers; not the add-on's code.
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX {
	public static void SetBool(string name, bool value) {
		PlayerPrefs.SetInt(name, value ? 1 : 0);
	}

	public static bool GetBool(string name, bool defaultValue) {
		return PlayerPrefs.HasKey(name) ? PlayerPrefs.GetInt(name) == 1 : defaultValue;
	}

	/// <summary>
	/// Stored as a string of 1s and 0s, one per element.
	/// </summary>
	public static void SetBoolArray(string key, bool[] boolArray) {
		PlayerPrefs.SetString(key, new string(boolArray.Select(value => value ? '1' : '0').ToArray()));
	}

	public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize) {
		if (!PlayerPrefs.HasKey(key)) {
			return Enumerable.Repeat(defaultValue, defaultSize).ToArray();
		}

		return PlayerPrefs.GetString(key).Select(c => c == '1').ToArray();
	}
}
