/*
 * Keeps copies of the weapon-set prefabs for the title screen and shows the selected one, either
 * held by the character in preview mode or parked under this object. InitShort allocates the array
 * and builds only the current gear; InitFull builds the rest, shows set 0 and switches Update on.
 * Update takes the gear id from GearUseSystem in preview mode and from RunnerHero otherwise, and
 * ChangePreview swaps the sets. The source prefabs also supply each copy's reference local
 * position, rotation and scale.
 */
using UnityEngine;

public class TitleScreenWeaponPreview : MonoBehaviour {
	public WeaponSet[] weaponSetsSource;
	public WeaponSet[] weaponSets;
	public TitleScreenCharacter titleScreenCharacter;
	public bool equipToHands;
	/// <summary>
	/// Whether the weapon is shown in the character's hand; changed only through Preview.
	/// </summary>
	bool preview = false;
	/// <summary>
	/// Set at the end of InitFull; Update returns at once until then.
	/// </summary>
	bool initted = false;
	int currentGear = 0;

	public bool isPreview()
	{
		return preview;
	}

	public void ReEquip()
	{
		ChangePreview(currentGear);
	}

	public void Preview( bool toggle )
	{
		// Acts only on a real change: it replays the animation, sets the animator flag, then
		// re-places the current gear for the new mode.
		if( preview != toggle )
		{
			TitleScreen.current.ReplayAnimation();
			titleScreenCharacter.GetAnimator().SetBool("Weapon Preview", toggle);
			preview = toggle;
			ReEquip();
		}
	}
	
	public static void ResetEquipToPlayer( GameObject equip, GameObject origEquip, Transform toParent )
	{
		if(equip == null)
			return;
		
		if(toParent == null)
		{
			return;
		}
		
		var localPos = origEquip.transform.localPosition;
		var localRot = origEquip.transform.localRotation;

		var scale = origEquip.transform.localScale;
		// An inactive equip is switched on and off again before reparenting, so its active state
		// ends unchanged.
		if(!equip.activeSelf)
		{
			equip.SetActive(true);
			equip.SetActive(false);
		}
		
		equip.transform.parent = toParent;
		
		equip.transform.localPosition = localPos;
		equip.transform.localRotation = localRot;
		equip.transform.localScale = scale;
		
	}
	
	public static void EquipToPlayer( GameObject equip, GameObject origEquip, Transform toParent, int rotY )
	{
		if(equip == null)
			return;
		
		if(toParent == null)
		{
			return;
		}
		
		var localPos = origEquip.transform.localPosition;
		var localRot = origEquip.transform.localRotation.eulerAngles;
		// rotY is added to the source yaw; ChangePreview passes 90, so a source yaw of 10 becomes
		// 100.
		localRot.y += rotY;

		var scale = origEquip.transform.localScale;
		if(!equip.activeSelf)
		{
			equip.SetActive(true);
			equip.SetActive(false);
		}
		
		equip.transform.parent = toParent;
		
		equip.transform.localPosition = localPos;
		equip.transform.localRotation = Quaternion.Euler(localRot);
		equip.transform.localScale = scale;
		
	}
	
	void ResetTransform(WeaponSet set, WeaponSet origSet)
	{
		// A NullReferenceException is caught and ignored, so any steps done before it stay
		// applied.
		try
		{
			// The set goes back under this object with an identity local transform, and its
			// weapons return under the set at the source's offsets.
			set.transform.parent = transform;
			set.transform.localPosition = Vector3.zero;
			set.transform.localScale = Vector3.one;
			set.transform.localRotation = Quaternion.identity;
			
			if(set.weaponLeft != null)
				ResetEquipToPlayer(set.weaponLeft.gameObject, origSet.weaponLeft.gameObject, set.transform);
			
			if(set.weaponRight != null)
				ResetEquipToPlayer(set.weaponRight.gameObject, origSet.weaponRight.gameObject, set.transform);
		}
		catch(System.NullReferenceException ex)
		{
		}
	}

	public void InitShort()
	{
		weaponSets = new WeaponSet[weaponSetsSource.Length];
		// Only the current gear, 0 at start, is built; the other slots stay null until InitFull.
		int i = currentGear;
		{
			var instantiated = (GameObject)GameObject.Instantiate(weaponSetsSource[i].gameObject);
			instantiated.SetActive(false);
			weaponSets[i] = instantiated.GetComponent<WeaponSet>();
			
			if(weaponSets[i].weaponRight != null)
			{
				var rotation = weaponSets[i].weaponRight.transform.localRotation.eulerAngles;
				weaponSets[i].weaponRight.transform.localRotation = Quaternion.Euler(rotation);
			}
			
			if(weaponSets[i].weaponLeft != null)
			{
				var rotation = weaponSets[i].weaponLeft.transform.localRotation.eulerAngles;
				weaponSets[i].weaponLeft.transform.localRotation = Quaternion.Euler(rotation);
			}
		}
	}

	public void InitFull()
	{
		for( int i=0; i<weaponSetsSource.Length; ++i)
		{
			// Skips the slot InitShort built, so each prefab is instantiated once.
			if(i == currentGear)
				continue;

			var instantiated = (GameObject)GameObject.Instantiate(weaponSetsSource[i].gameObject);
			instantiated.SetActive(false);
			weaponSets[i] = instantiated.GetComponent<WeaponSet>();
			
			if(weaponSets[i].weaponRight != null)
			{
				var rotation = weaponSets[i].weaponRight.transform.localRotation.eulerAngles;
				weaponSets[i].weaponRight.transform.localRotation = Quaternion.Euler(rotation);
			}
			
			if(weaponSets[i].weaponLeft != null)
			{
				var rotation = weaponSets[i].weaponLeft.transform.localRotation.eulerAngles;
				weaponSets[i].weaponLeft.transform.localRotation = Quaternion.Euler(rotation);
			}
		}

		// Shows set 0 before initted lets Update start comparing selections.
		ChangePreview(0);
		initted = true;
	}
	
	void ChangePreview( int id )
	{
		// The shown set is reset and hidden first, then the new one is placed and shown; when id
		// equals currentGear, the same set is re-placed.
		ResetTransform(weaponSets[currentGear], weaponSetsSource[currentGear]);
		weaponSets[currentGear].gameObject.SetActive(false);
		if(preview)
		{
			// In preview mode only the right weapon moves, into the current costume's right hand
			// with a 90 degree yaw offset; the left weapon stays under the set.
			if(weaponSets[id].weaponRight != null)
				EquipToPlayer(weaponSets[id].weaponRight.gameObject, weaponSetsSource[id].weaponRight.gameObject, titleScreenCharacter.costume[titleScreenCharacter.currentCharacter].GetComponent<PlayerCostume>().rightHand, 90 );
		}
		else
		{
			ResetTransform(weaponSets[id], weaponSetsSource[id]);
		}
		weaponSets[id].gameObject.SetActive(true);
		currentGear = id;
	}
	
	void Update()
	{
		if(!initted)
			return;

		int selectGear = 0;
		if(preview)
			selectGear = GearUseSystem.currentGearId;
		else
			selectGear = RunnerHero.selectedWeaponSelect;
		
		// ChangePreview runs only when the selection differs, so each swap happens once per
		// change.
		if(selectGear != currentGear)
			ChangePreview(selectGear);
	}
}
