/*
 * Drives the title-screen character: it instantiates costume prefabs as children of itself, keeps
 * the title music in step with the music setting, and eases the model's rotation every frame.
 * InitShort must run first, because it allocates the costume and animator arrays and builds only
 * slot 0. InitFull then builds the remaining slots once, and both methods forward to the weapon
 * preview. Look, TurnCharacter and ResetTurn set a target yaw and whether it is used, and Update
 * blends toward that target.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleScreenCharacter : MonoBehaviour {
	public GameObject[] costumeSource;
	public GameObject[] costume;
	public Animator[] animator;
	public int currentCharacter = 0;
	public RuntimeAnimatorController controller;
	public AudioSource music;
	public GameObject scarf;
	public GameObject weapon;
	public TitleScreenWeaponPreview titleScreenWeaponPreview;
	/// <summary>
	/// Rotation captured in Awake; Update eases back to it whenever turnCharacter is false.
	/// </summary>
	Quaternion originalRot;
	/// <summary>
	/// Target yaw used while turning; ResetTurn restores this 270 default.
	/// </summary>
	Vector3 turnRot = new Vector3(0,270,0);
	public bool turnCharacter = false;
	/// <summary>
	/// Makes InitFull run its work only on the first call.
	/// </summary>
	bool init = false;
	
	public void Awake()
	{
		originalRot = transform.localRotation;
		if(GameSettings.GetMusic())
		{
			music.Play();
		}
	}
	public void TurnCharacter(bool toggle)
	{
		turnCharacter = toggle;
	}
	
	public void Look( bool forward )
	{
		turnCharacter = true;
		// Forward gives a yaw of 180, otherwise 0; Update reads only the y component of turnRot.
		if(forward)
			turnRot = new Vector3(0,180,0);
		else
			turnRot = new Vector3(0,0,0);
	}

	public void ResetTurn()
	{
		turnCharacter = false;
		turnRot = new Vector3(0,270,0);

		try
		{
			if(transform != null)
				transform.localRotation = Quaternion.identity;
		}
		catch(MissingReferenceException ex)
		{
			return;
		}
		catch(System.NullReferenceException ex)
		{
		}
	}
	
	public void Update()
	{
		// Only the yaw is replaced, so the current x and z angles are kept.
		Vector3 cur = transform.localRotation.eulerAngles;
		cur.y = turnRot.y;
		
		var rotation = originalRot;
		
		if(turnCharacter)
			rotation = Quaternion.Euler(cur);
		
		// Lerp with t = deltaTime * 10 closes a fraction of the gap each frame; at 60 fps t is
		// about 0.17, so roughly a sixth of the remaining angle is covered per frame.
		transform.localRotation = Quaternion.Lerp( transform.localRotation, rotation, Time.deltaTime * 10);
	}
	
	public void FixedUpdate()
	{
		// Checked every physics step, so a changed music setting starts or stops the track without
		// a restart.
		if(GameSettings.GetMusic())
		{
			if(!music.isPlaying)
				music.Play();
		}
		else if (music.isPlaying)
			music.Stop();
	}
	
	public Animator GetAnimator()
	{
		return animator[currentCharacter];
	}
	
	public void InitShort()
	{
		costume = new GameObject[costumeSource.Length];
		animator = new Animator[costumeSource.Length];
		
		// Only index 0 is built here; InitFull covers the indices from 1 upward.
		for( int i=0; i<1; ++i)
		{
			if(costumeSource[i] == null)
				continue;
			
			costume[i] = (GameObject)GameObject.Instantiate(costumeSource[i]);
			animator[i] = costume[i].GetComponent<Animator>();
			animator[i].runtimeAnimatorController = controller;
			
			PlayerCostume playerCostume = costume[i].GetComponent<PlayerCostume>();
			// The PlayerCostume component is disabled, but MoveEquips and GetCharacter still read
			// its fields.
			playerCostume.enabled = false;
			
			costume[i].transform.parent = transform;
			costume[i].transform.localPosition = Vector3.zero;
			costume[i].transform.localRotation = Quaternion.identity;
			costume[i].transform.localScale = new Vector3(1,1,1);
		}
		
		titleScreenWeaponPreview.InitShort();
	}
	
	public void InitFull()
	{
		if( init )
			return;
		
		init = true;
		// Relies on the arrays InitShort allocated; starts at 1 because slot 0 already exists.
		for( int i=1; i<costumeSource.Length; ++i)
		{
			if(costumeSource[i] == null)
				continue;
			
			costume[i] = (GameObject)GameObject.Instantiate(costumeSource[i]);
			animator[i] = costume[i].GetComponent<Animator>();
			animator[i].runtimeAnimatorController = controller;
			
			PlayerCostume playerCostume = costume[i].GetComponent<PlayerCostume>();
			playerCostume.enabled = false;
			
			costume[i].transform.parent = transform;
			costume[i].transform.localPosition = Vector3.zero;
			costume[i].transform.localRotation = Quaternion.identity;
			costume[i].transform.localScale = new Vector3(1,1,1);
		}
		
		titleScreenWeaponPreview.InitFull();
	}
	
	public void MoveEquips( int costumeId )
	{
		// The scarf moves only for costumes flagged hasScarf, while the weapon is always
		// reparented to the upper body.
		if(costume[costumeId].GetComponent<PlayerCostume>().hasScarf)
			CharacterEquipments.EquipToPlayer(scarf, costume[costumeId].GetComponent<PlayerCostume>().scarfParent );
		
		CharacterEquipments.EquipToPlayer(weapon, costume[costumeId].GetComponent<PlayerCostume>().characterUpperBody );
	}
	
	public PlayerCostume GetCharacter()
	{
		return costume[currentCharacter].GetComponent<PlayerCostume>();
	}
}
