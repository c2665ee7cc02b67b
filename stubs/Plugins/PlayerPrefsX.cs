// Stand-in for the PlayerPrefsX helper (bool arrays in PlayerPrefs, kept as a string of 0/1 under the same key), for FuguKit's headless run.
using UnityEngine;

public static class PlayerPrefsX
{
	public static bool SetBoolArray(string key, bool[] values)
	{
		char[] c = new char[values.Length];
		for (int i = 0; i < values.Length; i++) c[i] = values[i] ? '1' : '0';
		PlayerPrefs.SetString(key, new string(c));
		return true;
	}

	public static bool[] GetBoolArray(string key)
	{
		string s = PlayerPrefs.GetString(key);
		bool[] values = new bool[s.Length];
		for (int i = 0; i < s.Length; i++) values[i] = s[i] == '1';
		return values;
	}
}
