// Stand-in for the EncryptedPlayerPrefs script: the same calls, kept plainly in UnityEngine.PlayerPrefs (no encryption).
using UnityEngine;

public static class EncryptedPlayerPrefs
{
	public static string GetString(string key, string defaultValue = "") { return PlayerPrefs.GetString(key, defaultValue); }
	public static int GetInt(string key, int defaultValue = 0) { return PlayerPrefs.GetInt(key, defaultValue); }
	public static float GetFloat(string key, float defaultValue = 0f) { return PlayerPrefs.GetFloat(key, defaultValue); }
	public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
	public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
	public static void SetFloat(string key, float value) { PlayerPrefs.SetFloat(key, value); }
}
