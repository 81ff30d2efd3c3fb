/*
 * Binds one toggle to the boolean setting chosen in settings. Awake loads the stored value into
 * the toggle. ChangeSettings saves the toggle's current state and posts a tooltip. PlaySound gives
 * okay or wrong feedback depending on whether the toggle is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsBool:MonoBehaviour
{
	public Toggle toggle;
	
	public enum BoolSettings:int {Sound,Music,GodMode,Sensitivity}
	public BoolSettings settings;
	
	public void Awake()
	{
		// Sensitivity has no case here or in ChangeSettings, so choosing it leaves both the toggle
		// and the stored setting untouched.
		switch(settings)
		{
		case BoolSettings.Sound:
			toggle.isOn = GameSettings.GetSound();
			break;
		case BoolSettings.Music:
			toggle.isOn = GameSettings.GetMusic();
			break;
		case BoolSettings.GodMode:
			toggle.isOn = GameSettings.GetGodMode();
			break;
		}
	}
	
	public void ChangeSettings()
	{
		switch(settings)
		{
		case BoolSettings.Sound:
			GameSettings.SetSound(toggle.isOn);
			SettingsTooltip.ChangeText("Sound Effects are now "+ (toggle.isOn ? "On" : "Off"));
			break;
		case BoolSettings.Music:
			GameSettings.SetMusic(toggle.isOn);
			SettingsTooltip.ChangeText("Music is now "+ (toggle.isOn ? "On" : "Off"));
			break;
		case BoolSettings.GodMode:
			GameSettings.SetGodMode(toggle.isOn);
			SettingsTooltip.ChangeText("God mode is now "+ (toggle.isOn ? "On" : "Off"));
			break;
		}
	}
	
	public void PlaySound()
	{
		if(toggle.isOn)
		{
			UISoundLibrary.PlayOkay();
		}
		else
		{
			UISoundLibrary.PlayWrong();
		}
	}
}
