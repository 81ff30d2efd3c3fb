/*
 * Runs the title scene. On load it restores saved equipment picks and the selected character; on
 * its first frame it ends the intro, deactivates its own object and opens the store if a flag asks
 * for it. Characters are costume ids in groups of ten: group and costume buttons step through
 * them, ChangeCharacter shows one, Confirm saves it, and Revert returns to the saved one. Store
 * mode swaps object sets, fog and the store camera's background, while Update eases that camera's
 * field of view.
 */
using UnityEngine;

public class TitleScreen : MonoBehaviour {
	
	public static TitleScreen current;
	
	public static bool sceneAtTitleScreen = false;
	public static bool FromDiorama = false;
	public static bool GotoStore = false;
	
	public TitleScreenCharacter character;
	public ChangeCharacterButton characterButton;
		
	public TitleScreenStoreButton titleScreenStoreButton;
	
	[HideInInspector] public bool allowSkip = false;
	public int currentCharacterId = 0;
	private bool introEnded = false;
	
	public TitleScreenWeaponPreview titleScreenWeaponPreview;
	
	public GameObject[] hideOnStore;
	public GameObject[] showOnStore;
	
	public GameObject[] hideAtFirst;
	public GameObject[] hideOnIntro;
	public GameObject[] hideIfFromDiorama;
	
	public MenuCategorySliderButton dioramaMenuCategory;
	
	public Camera cameraForStore;
	private bool init = true;
	private static int adrallyCount = 2;
	
	/// <summary>
	/// The constructed instance becomes the static current one and marks the scene as being at the
	/// title screen.
	/// </summary>
	public TitleScreen() {
		current = this;
		sceneAtTitleScreen = true;
	}
	
	public void UIenableDisable (bool set) {
		MissionLevelIcon.UIactive = set;
	}
	
	/// <summary>
	/// True when either neighbouring costume id holds a costume.
	/// </summary>
	public bool HasAlternateCostume () {
		if (currentCharacterId+1 < character.costume.Length && character.costume[currentCharacterId+1] != null) {
			return true;
		}
		
		if (currentCharacterId-1 >= 0) {
			if (character.costume[currentCharacterId-1] != null) {
				return true;
			}
		}
		
		return false; 
	}
	
	/// <summary>
	/// Steps a whole group of ten: id 23 is group 2, so a move of +1 gives 30. Groups wrap from 60
	/// to 0 and from below 0 to 50.
	/// </summary>
	public void ChangeCharacterMove(int move) {
		int basenum = (int)(currentCharacterId*0.1f);
		
		basenum += move;
		
		basenum *= 10;
		
		if (RunnerHero.DebugMode) {
			Debug.Log(basenum);
		}
		
		if (basenum >= 60) {
			basenum = 0;
		}
		if (basenum < 0) {
			basenum = 50;
		}
		
		ChangeCharacter(basenum);
	}
	
	/// <summary>
	/// Steps within the group and wraps. Past the last filled costume it returns to the group's
	/// first id. When the id before is empty, it scans up from the group's first id to the last
	/// filled one, so costumes 20 to 22 give 22.
	/// </summary>
	public void ChangeCharacterCostumeMove(int move) {
		int newId = currentCharacterId+move;
		
		if (move == -1) {
			if ((newId < 0 || character.costume[newId] == null)) {
				
				// The group is the current id's: from its first id, newId is already in the group before.
				int lastNum = (int)(currentCharacterId*0.1f) * 10;
				
				while (character.costume[lastNum] != null) {
					lastNum ++;
				}
				
				newId = lastNum-1;
			}
		} else if (move == 1) {
			if (newId >= character.costume.Length || character.costume[newId] == null) {
				
				int groupFirstId = (int)(currentCharacterId*0.1f) * 10;
				
				newId = groupFirstId;
			}
		}
		
		ChangeCharacter(newId);
	}
	
	private void HideAllCostumes () {
		for (int i=0;i <character.costume.Length;i++) {
			if (i==currentCharacterId) continue;
			if (character.costume[i] == null) continue;
			
			character.costume[i].gameObject.SetActive(false);
		}
	}
	
	public void ReplayAnimation () {
		animation.Stop();
		animation.Play();
	}
	
	/// <summary>
	/// Only InitFull runs when the id holds no costume. currentCharacterId is set before
	/// HideAllCostumes, which skips that id.
	/// </summary>
	public void ChangeCharacter(int newCharacterId) {
		character.InitFull();
		
		if (character.costume[newCharacterId] == null) {
			return;
		} 
		
		ReplayAnimation();
		
		
		if (newCharacterId >= character.costume.Length) newCharacterId = character.costume.Length-1;
		if (newCharacterId < 0) newCharacterId = 0;
		
		currentCharacterId = newCharacterId;
		HideAllCostumes();
		
		character.currentCharacter = newCharacterId;
		character.costume[newCharacterId].transform.localPosition = new Vector3(0,0,0);
		character.costume[newCharacterId].gameObject.SetActive(true);
		
		character.MoveEquips(newCharacterId);
		
		character.titleScreenWeaponPreview.ReEquip();
	}
	
	public void RevertCharacterChange() {
		ReplayAnimation();
		ChangeCharacter(RunnerHero.selectedCharacterId);
	}
	
	/// <summary>
	/// Stores the choice in PlayerPrefs and saves it immediately.
	/// </summary>
	public void ConfirmCharacterChange() {
		ReplayAnimation();
		RunnerHero.selectedCharacterId = currentCharacterId;
		
		PlayerPrefs.SetInt("EQUIPPED_Character",currentCharacterId);
		PlayerPrefs.Save();
	}
	
	public void Animate (string anim) {
		animation.Play(anim);
	}
	
	/// <summary>
	/// A return from the diorama becomes a store request, which the first Update handles.
	/// </summary>
	private void OnEnable() {
		if (FromDiorama == true) {
			FromDiorama = false;
			GotoStore = true;
		}
	}
	
	/// <summary>
	/// Replaces the intro list with the diorama list, so EndIntro shows those objects instead.
	/// </summary>
	private void ReturnFromDiorama () {
		hideOnIntro = hideIfFromDiorama;
		
		dioramaMenuCategory.ChangeToPivot();
		EndIntro();
		
		FromDiorama = false;
	}

	/// <summary>
	/// Ad and notification calls are guarded against NullReferenceException, which is logged only
	/// in debug mode. InitShort runs before RevertCharacterChange shows the saved character. If the
	/// animation does not play automatically, the intro ends at once.
	/// </summary>
	private void Awake () {
		if (!PlayerPrefs.HasKey("TimesAppOpened")) {
			RunnerHero.FirstPlay = true;
		}
		if (!GameCenterSingleton.Instance.IsUserAuthenticated()) {
			GameCenterSingleton.Instance.Initialize();
		}

		MissionLevelIcon.UIactive = false;
		//setup Title Screen
		try
		{
			ChartboostScript.Instance.ChartboostAds(false);
			if (RunnerHero.FirstPlay == false){
				FuseboxxTracking.Instance.DisplayNotifications();
			}
		}
		catch (System.NullReferenceException e) {
			if (RunnerHero.DebugMode) {
				Debug.LogError(e);
			}
		}
		
		if (RunnerHero.DebugMode) { Debug.Log("time"+Time.realtimeSinceStartup); }
		if (PlayerPrefs.HasKey("EQUIPPED_"+Equipment.Scarf)) {
			RunnerHero.selectedScarfSelect = PlayerPrefs.GetInt("EQUIPPED_"+Equipment.Scarf);
		}
		if (PlayerPrefs.HasKey("EQUIPPED_"+Equipment.Shuriken)) {
			RunnerHero.selectedShurikenSelect = PlayerPrefs.GetInt("EQUIPPED_"+Equipment.Shuriken);
		}
		if (PlayerPrefs.HasKey("EQUIPPED_"+Equipment.Sword)) {
			RunnerHero.selectedWeaponSelect = PlayerPrefs.GetInt("EQUIPPED_"+Equipment.Sword);
		}
		
		character.InitShort();
		RevertCharacterChange();
		
		SetVisibilty(false);
		
		AudioListener.pause = false;
		
		if (animation.playAutomatically == false) {
			EndIntro();		
		}
		
		foreach (GameObject hideAtStart in hideAtFirst) {
			hideAtStart.SetActive(false);
		}
	}
	
	private void SkipIntro () {
		
	}
	
	private void SetVisibilty(bool visibility) {
		foreach (GameObject vis in hideOnIntro) {
			vis.SetActive(visibility);
		}
	}
	
	public void EndIntro () {
		SetVisibilty(true);
		SkipIntro();
		introEnded = true;
	}
	
	public void AllowSkip () {
		allowSkip = true;
	}
	
	private void Update() {
		// The time scale is forced back to 1 every frame.
		Time.timeScale = 1;
		
		// On the first frame only, hideAtFirst objects are switched on and then off, the intro
		// ends, and this object deactivates itself, so later frames run only after it is enabled
		// again.
		if (init) {
			init = false;
			
			SetVisibilty(false);
			foreach (GameObject hideAtStart in hideAtFirst) {
				hideAtStart.SetActive(true);
			}
			foreach (GameObject hideAtStart in hideAtFirst) {
				hideAtStart.SetActive(false);
			}
			EndIntro();
			gameObject.SetActive(false);

			// handling a notification
			if (GotoStore) {
				GotoStore = false;
				titleScreenStoreButton.Open();
			}

			return;
		}

		// Lerping by deltaTime each frame eases the view toward 55 degrees while previewing and
		// toward 76 otherwise, faster on the way back.
		if (titleScreenWeaponPreview.isPreview()) {
			cameraForStore.fieldOfView = Mathf.Lerp(cameraForStore.fieldOfView,55,Time.deltaTime*3);
		} else {
			cameraForStore.fieldOfView = Mathf.Lerp(cameraForStore.fieldOfView,76,Time.deltaTime*6);
		}
		// A mouse press ends the intro only after AllowSkip has been called and while the intro is
		// still running.
		if (allowSkip == false) return;
		if (introEnded) return;

		if (RunnerHero.DebugMode) {
			if (Input.GetKeyDown(KeyCode.A)) {
				EndIntro();
			}
		}
		
		if (Input.GetMouseButton(0)) {
			EndIntro();
		}
	}
	
	private Color originalCameraColor = Color.black;
	/// <summary>
	/// The camera colour is captured only while the stored value is still black; it is restored
	/// when store mode turns off.
	/// </summary>
	public void TurnStoreMode (bool mode) {
		if (mode) {
			
			if (originalCameraColor == Color.black) {
				originalCameraColor = cameraForStore.backgroundColor;
			}
			
			cameraForStore.backgroundColor = Color.black;
			
			foreach (GameObject hideStore in hideOnStore) {
				hideStore.SetActive(false);
			}
			foreach (GameObject showStore in showOnStore) {
				showStore.SetActive(true);
			}
			
			RenderSettings.fog = true;
		} else {
			foreach (GameObject hideStore in hideOnStore) {
				hideStore.SetActive(true);
			}
			foreach (GameObject showStore in showOnStore) {
				showStore.SetActive(false);
			}
			
			cameraForStore.backgroundColor = originalCameraColor;
			
			RenderSettings.fog = false;
		}
	}
}
