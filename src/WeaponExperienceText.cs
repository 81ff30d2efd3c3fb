/*
 * Computes an experience bonus from unlocked gear and shows it as "+N% XP". GetExperience caches
 * the result in a static field, where -1 means stale. RefreshExperience marks the cache stale; the
 * next Update then recomputes it, hides the extra-experience marker of each unlocked gear and
 * rewrites the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponExperienceText : MonoBehaviour
{
	public Text text;

	public GearUseButton[] gears;

	private static int currentExp = -1;

	public static int GetExperience()
	{
		if (currentExp >= 0)
		{
			return currentExp;
		}
		int experience = 0;
		// Counts ids 1 to 19 at 10 each, so gear 0, which is always unlocked, adds nothing; three
		// unlocked ids give 30.
		for (int i = 1; i < 20; i++)
		{
			if (WeaponExperienceText.IsUnlocked(i))
			{
				experience += 10;
			}
		}
		currentExp = experience;
		return experience;
	}

	public static bool IsUnlocked(int id)
	{
		if (id == 0)
		{
			return true;
		}
		string key = "GEAR_" + id;
		// Unlock state is only the presence of a PlayerPrefs key; the stored value is ignored.
		return PlayerPrefs.HasKey(key);
	}

	private void Awake()
	{
		WeaponExperienceText.RefreshExperience();
		// Runs the refresh at once so the text is correct before the first frame.
		this.Update();
	}

	public static void RefreshExperience()
	{
		WeaponExperienceText.currentExp = -1;
	}

	private void Update()
	{
		// Skips all work while the cached value is valid, so the text changes only after
		// RefreshExperience.
		if (WeaponExperienceText.currentExp < 0)
		{
			for (int i = 0; i < this.gears.Length; i++)
			{
				GearUseButton gearUseButton = this.gears[i];
				if (WeaponExperienceText.IsUnlocked(gearUseButton.costumeId) && gearUseButton.additionalExperience != null)
				{
					gearUseButton.additionalExperience.gameObject.SetActive(false);
				}
			}
			this.text.text = "+" + WeaponExperienceText.GetExperience() + "% XP";
		}
	}
}
