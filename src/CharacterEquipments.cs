using UnityEngine;

/// <summary>
/// The hero's gear: attaches the selected weapon and scarf to the costume and holds the
/// selected shuriken and the attack particles.
/// </summary>
public class CharacterEquipments : MonoBehaviour
{
	public GameObject[] weapons;
	public ScarfSystem[] scarves;
	public GameObject[] shurikenSets;
	public ScarfSystem scarf;
	public ParticleSystem deathParticle;
	public GameObject slashParticle;
	public GameObject quickParticle;

	static int Pick(int id, int count)
	{
		return Mathf.Clamp(id, 0, count - 1);
	}

	/// <summary>
	/// The weapon goes on the upper body, the scarf on the scarf bone; a costume without a scarf
	/// hides it.
	/// </summary>
	public void Init(PlayerCostume costume)
	{
		if (weapons.Length > 0)
			EquipToPlayer((GameObject)Instantiate(weapons[Pick(RunnerHero.selectedWeaponSelect, weapons.Length)]), costume.characterUpperBody);
		if (scarves.Length > 0)
			scarf = (ScarfSystem)Instantiate(scarves[Pick(RunnerHero.selectedScarfSelect, scarves.Length)]);
		if (scarf == null)
			return;
		if (costume.hasScarf)
			EquipToPlayer(scarf.gameObject, costume.scarfParent);
		else
			scarf.gameObject.SetActive(false);
	}

	public GameObject GetShurikenSet()
	{
		return shurikenSets[Pick(RunnerHero.selectedShurikenSelect, shurikenSets.Length)];
	}

	/// <summary>
	/// Puts equip under bone with the same local position, rotation and scale it had before.
	/// </summary>
	public static void EquipToPlayer(GameObject equip, Transform bone)
	{
		if (equip == null || bone == null)
			return;
		Vector3 position = equip.transform.localPosition;
		Quaternion rotation = equip.transform.localRotation;
		Vector3 scale = equip.transform.localScale;
		equip.transform.parent = bone;
		equip.transform.localPosition = position;
		equip.transform.localRotation = rotation;
		equip.transform.localScale = scale;
	}
}
