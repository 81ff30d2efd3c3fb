/*
 * Keeps a two-level control sensitivity, stored as 0 for low and 2 for high, in step with a toggle
 * whose on state means high. Awake loads the stored value into the toggle. UpdateSensitivity saves
 * the toggle's state, while ChangeSensitivity flips the value and saves it. Both play a sound and
 * post a tooltip.
 */
using UnityEngine;
using UnityEngine.UI;

public class SensitivityController:MonoBehaviour
{
	public Toggle toggle;

	int sensitivity;
	
	public void Awake()
	{
		sensitivity = GameSettings.GetSensitivity();
		
		if(sensitivity == 2)
		{
			toggle.isOn = true;
		}
		else
		{
			toggle.isOn = false;
		}
	}
	
	public void ChangeToggle(int val)
	{
		// Any nonzero value is treated as high; for example, 1 or 5 becomes 2.
		if(val != 0)
			val = 2;
		
		
		bool isHigh = false;
		if(val == 2)
		{
			isHigh = true;
		}
		if(toggle.isOn != isHigh)
		{
			toggle.isOn = isHigh;
		}
		sensitivity = val;
	}
	
	public void UpdateSensitivity()
	{
		sensitivity = toggle.isOn ? 2 : 0;
		GameSettings.SetSensitivity(sensitivity);
		UISoundLibrary.PlayDown();
		SettingsTooltip.ChangeText("Control sensitivity is set to "+ (toggle.isOn ? "High" : "Low"));
	}
	
	/// <summary>
	/// Flips 0 to 2 and anything else to 0, then updates the toggle before reading it for the
	/// tooltip text.
	/// </summary>
	public void ChangeSensitivity()
	{
		if(sensitivity == 0)
		{
			sensitivity = 2; 
		}
		else
		{
			sensitivity = 0;
		}
		ChangeToggle(sensitivity);
		GameSettings.SetSensitivity(sensitivity);
		UISoundLibrary.PlayDown();
		SettingsTooltip.ChangeText("Control sensitivity is set to "+ (toggle.isOn ? "High" : "Low"));
	}
}
