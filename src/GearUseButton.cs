using UnityEngine;

/// <summary>
/// A gear (weapon set) in the store, unlocked by the saved item "GEAR_" + costumeId. Pressing it
/// previews the gear and equips it if unlocked.
/// </summary>
public class GearUseButton : MonoBehaviour
{
	public int costumeId;
	/// <summary>
	/// The "+XP" label, hidden once the gear is unlocked; may be null.
	/// </summary>
	public GameObject additionalExperience;

	public void Use()
	{
		GearUseSystem.currentGearId = costumeId;
		if (!WeaponExperienceText.IsUnlocked(costumeId))
			return;
		RunnerHero.selectedWeaponSelect = costumeId;
		PlayerPrefs.SetInt("EQUIPPED_" + Equipment.Sword, costumeId);
		PlayerPrefs.Save();
	}
}
