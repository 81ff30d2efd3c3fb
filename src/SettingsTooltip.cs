/*
 * Shows settings feedback text. The most recently constructed instance registers itself as
 * current, so any code can change the text through the static ChangeText.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsTooltip:MonoBehaviour
{
	public static SettingsTooltip current;
	public Text text;
	public SettingsTooltip()
	{
		current = this;
	}
	
	public void Awake()
	{
		text.text = "Tap icons to toggle settings";
	}
	
	public static void ChangeText(string tooltip)
	{
		// If current or its text is null, the exception is swallowed and the call does nothing.
		try
		{
			current.ChangeTextNonStatic(tooltip);
		}
		catch(System.NullReferenceException)
		{
		}
	}
	
	public void ChangeTextNonStatic(string tooltip)
	{
		text.text = tooltip;
	}
}
