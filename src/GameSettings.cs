using UnityEngine;

/// <summary>
/// Player options kept in PlayerPrefs: sound and music on by default, god mode off, sensitivity
/// 0 (low) or 2 (high). Each read goes to PlayerPrefs, so a new start sees what was saved; each
/// change is written at once.
/// </summary>
public static class GameSettings
{
	/// <summary>
	/// Saves the defaults of settings never set yet.
	/// </summary>
	public static void Init()
	{
		if (!PlayerPrefs.HasKey("Sound")) SetSound(true);
		if (!PlayerPrefs.HasKey("Music")) SetMusic(true);
	}

	public static bool GetSound() { return PlayerPrefs.GetInt("Sound", 1) == 1; }
	public static bool GetMusic() { return PlayerPrefs.GetInt("Music", 1) == 1; }
	public static bool GetGodMode() { return PlayerPrefs.GetInt("GodMode", 0) == 1; }
	public static int GetSensitivity() { return PlayerPrefs.GetInt("Sensitivity", 0); }

	public static void SetSound(bool on) { Save("Sound", on ? 1 : 0); }
	public static void SetMusic(bool on) { Save("Music", on ? 1 : 0); }
	public static void SetGodMode(bool on) { Save("GodMode", on ? 1 : 0); }
	public static void SetSensitivity(int value) { Save("Sensitivity", value); }

	static void Save(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}
}
