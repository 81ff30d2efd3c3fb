using UnityEngine;

/// <summary>
/// Player options kept in PlayerPrefs: sound and music on by default, god mode off, sensitivity
/// 0 (low) or 2 (high). They are read once (Init, or on first use) and written on every change.
/// </summary>
public static class GameSettings
{
	private static bool loaded;
	private static bool sound;
	private static bool music;
	private static bool godMode;
	private static int sensitivity;

	public static void Init()
	{
		loaded = true;
		sound = PlayerPrefs.GetInt("Sound", 1) == 1;
		music = PlayerPrefs.GetInt("Music", 1) == 1;
		godMode = PlayerPrefs.GetInt("GodMode", 0) == 1;
		sensitivity = PlayerPrefs.GetInt("Sensitivity", 0);
	}

	static void Load()
	{
		if (!loaded)
			Init();
	}

	public static bool GetSound() { Load(); return sound; }
	public static bool GetMusic() { Load(); return music; }
	public static bool GetGodMode() { Load(); return godMode; }
	public static int GetSensitivity() { Load(); return sensitivity; }

	public static void SetSound(bool on) { Load(); sound = on; Save("Sound", on ? 1 : 0); }
	public static void SetMusic(bool on) { Load(); music = on; Save("Music", on ? 1 : 0); }
	public static void SetGodMode(bool on) { Load(); godMode = on; Save("GodMode", on ? 1 : 0); }
	public static void SetSensitivity(int value) { Load(); sensitivity = value; Save("Sensitivity", value); }

	static void Save(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}
}
