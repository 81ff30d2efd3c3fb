/*
 * Fills and shows the mission detail window: area and mission names, high score, one star slider
 * per goal, the hardest goal in red, a special-rule line and a skip button. When titleScreen is
 * set, opening swaps the campaign map for the title screen scene and moves the camera pivot to the
 * mission camera's pose; Close swaps back. UnlockStars spends skipPrice to record three stars,
 * through the selected icon when it matches the shown mission and otherwise straight into
 * PlayerPrefs. Other code reaches the window through the static current.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionWindow : MonoBehaviour {
	public static MissionWindow current;
	public MissionLevelIcon missionLevelIconDefault;
	private MissionLevelIcon missionLevelIcon;
	private MissionMapSettings missionLevelSettings;
	public Text textLevelArea;
	public Text textMissionLevel;
	public Text textHighscore;
	public Text textMissionMain;
	public Text textMissionSecondary;
	public Text textMissionSpecial;

	public MissionIcon imageMission;
	public GameObject skipButton;
	public Text skipButtonText;
	private int skipPrice = 5000;

	public Text[] textStars;
	public Slider[] sliderStars;

	public bool titleScreen = true;
	public GameObject missionCameras;
	public TitleScreen titleScreenSystem;
	public GameObject[] titleScreenObject;
	public GameObject campaignMap;
	public MissionMapUI missionMapUI;
	public GameObject missionUnlockInsufficientPopup;
	public GameObject lockedWindow;

	/// <summary>
	/// Each constructed window overwrites current, so MissionPlay.Open reads the last one built.
	/// </summary>
	public MissionWindow(){
		current = this;
	}

	void Awake () {

	}

	public MissionLevelIcon GetMissionLevelIcon(){
		return missionLevelIcon;
	}

	/// <summary>
	/// Area numbers 0 to 8 have names; any other number gives "Level n".
	/// </summary>
	public static string GetAreaName(int level){
		switch (level){
		case 00: return "Catacombs";
		case 01: return "Encampment";
		case 02: return "Forest";
		case 03: return "Grass Fields";
		case 04: return "Feudal Town";
		case 05: return "Waterfront";
		case 06: return "Trenches";
		case 07: return "Ramparts";
		case 08: return "Castle Keep";
		}
		return "Level " + level;
	}

	/// <summary>
	/// Kill missions take their label from the secondary type, defaulting to "Beat". Types with no
	/// case fall back to the enum name.
	/// </summary>
	public static string GetMissionMainName(MissionType missionType, MissionType_Secondary missionTypeSecondary){
		switch (missionType){
		case MissionType.Collect: return "Collect";
		case MissionType.Bash: return "Bash";
		case MissionType.PowerUp: return "Get Boost";
		case MissionType.Kill: {
			if (missionTypeSecondary == MissionType_Secondary.Berserker){
				return "Berserker";
			}
			if (missionTypeSecondary == MissionType_Secondary.Jumper){
				return "Jumper";
			}
			if (missionTypeSecondary == MissionType_Secondary.SuddenMook){
				return "Sudden Ninjas";
			}
			return "Beat";
		}
		case MissionType.Boss: return "Boss";
		case MissionType.Jump: return "Jump";
		case MissionType.Slide: return "Slide";
		case MissionType.Score: return "Score";
		case MissionType.UseMoney: return "Spend";
		case MissionType.SurviveTime: return "Survive";
		case MissionType.Shuriken: return "Shuriken";
		case MissionType.SwipeKill: return "Swipe Kill";
		case MissionType.Distance: return "Distance";
		case MissionType.EvadeEnemies: return "Avoid";
		case MissionType.Multiplier: return "Combo";
		case MissionType.Sakura: return "Sakura";
		case MissionType.UseSkill: return "Use Skill";
	}
		return missionType.ToString();
	}

	/// <summary>
	/// Reopens the last icon opened through this window, or the map's newest icon when none has
	/// been opened.
	/// </summary>
	public void OpenLast(){
		if (missionLevelIcon == null){
			missionLevelIcon = missionMapUI.GetNewestIcon();
		}
		missionLevelIcon.HackOpen();
	}

	public void Open(MissionLevelIcon icon){
		missionLevelIcon = icon;
		Open(icon.missionSettings);
	}

	/// <summary>
	/// Returns 0 when the mission has no saved star value.
	/// </summary>
	public static float GetSavedStars(int missionNumber){
		float missionStars = 0.00f;

		string key = "Star Mission " + missionNumber;
		if (PlayerPrefs.HasKey(key)){
			missionStars = PlayerPrefs.GetFloat(key);
		}

		return missionStars;
	}


	public void Open (MissionMapSettings missionSettings){
		textLevelArea.text = GetAreaName(missionSettings.GetAreaNumber());
		textMissionLevel.text =  "Mission " + missionSettings.missionNumber;

		ScoreTable.Init();
		textHighscore.text = ScoreTable.HighScore.ToString("n0");


		textMissionMain.text = GetMissionMainName(missionSettings.GetMissionType(), missionSettings.GetMissionTypeSecondary());

		MissionDetail[] missions = new MissionDetail[missionSettings.GetMissionGoal().Length];
		float missionStars = GetSavedStars(missionSettings.missionNumber);

		//Save the original missionStars value since we're decrementing it for the 'for' loop below.
		float missionStarsOriginal = missionStars;

		// Each goal fills one slider from a running star total. With 1.5 saved stars, slider 0 is
		// full, slider 1 is half full and slider 2 is empty. textStars and sliderStars need at
		// least one entry per goal.
		for (int i = 0; i < missions.Length; ++i){
			textStars[i].text = missionSettings.GetMissionGoal()[i].ToString("n0");
			if (missionStars >= 1.0f){
				sliderStars[i].value = 1.0f;
			} else if (missionStars > 0.0f){
				sliderStars[i].value = missionStars;
			} else {
				sliderStars[i].value = 0;
			}

			missionStars -= 1.0f;

			missions[i] = new MissionDetail(missionSettings.GetMissionType(), missionSettings.GetMissionTypeSecondary(), 0, missionSettings.GetMissionGoal()[i],false);
		}

		// The last goal counts as the hardest and is the one spelled out in red.
		MissionDetail hardestMission = missions[missionSettings.GetMissionGoal().Length-1];

		imageMission.ChangeIcon(missionSettings.GetMissionType(), missionSettings.GetMissionTypeSecondary());

		string prefix = hardestMission.GetPrefix() + " <color=#ff0000>";
		string postfix = "</color> " + hardestMission.GetSuffix();

		// Survival goals show as minutes:seconds; 125 gives 2:05.
		if (hardestMission.missionType == MissionType.SurviveTime){
			int seconds = hardestMission.goalValue;
			int minutes = Mathf.FloorToInt(seconds / 60f);
			int remainingSeconds = Mathf.FloorToInt(seconds - minutes*60);
			string timeText = string.Format("{0:0}:{1:00}", minutes, remainingSeconds );

			textMissionSecondary.text = prefix + timeText + postfix;
		} else {
			textMissionSecondary.text = prefix + hardestMission.goalValue.ToString("n0") + postfix;
		}

		if (missionCameras != null){
			missionCameras.SetActive(false);
		}

		// The skip button stays available until a full three stars is saved.
		if (missionStarsOriginal < 3.0f){
			if (skipButton != null){
				skipButton.SetActive(true);
			}
		} else {
			if (skipButton != null){
				skipButton.SetActive(false);
			}
		}

		if (skipButtonText != null){
			skipButtonText.text = skipPrice.ToString("n0");
		}

		if (missionSettings.missionMapDetails.special != null) {
			textMissionSpecial.gameObject.SetActive(true);
		} else {
			textMissionSpecial.gameObject.SetActive(false);
		}

		if (missionSettings.missionMapDetails.special != null){
			textMissionSpecial.text = missionSettings.missionMapDetails.special.description;
		}

		// The camera pivot copies the mission camera's pose, which is still readable after that
		// object was deactivated above. Snap also stops the map scroll's inertia and puts the
		// character on its spot.
		if (titleScreen){
			titleScreenSystem.gameObject.SetActive(true);
			foreach (GameObject obj in titleScreenObject){
				obj.SetActive(true);
			}
			campaignMap.SetActive(false);
			TitleScreenMainCameraPivot.current.transform.position = missionCameras.transform.position;
			TitleScreenMainCameraPivot.current.transform.rotation = missionCameras.transform.rotation;

			missionMapUI.gameObject.SetActive(false);
			missionMapUI.SetActive(false);
			missionMapUI.Snap();
		}

		missionLevelSettings = missionSettings;
	}

	public void Close(){
		missionMapUI.SetActive(true);
		missionMapUI.gameObject.SetActive(true);
		missionCameras.SetActive(true);
		titleScreenSystem.gameObject.SetActive(false);
		foreach (GameObject obj in titleScreenObject){
			obj.SetActive(false);
		}
		campaignMap.SetActive(true);
	}

	/// <summary>
	/// If spending fails, the wrong sound plays, the insufficient-funds popup opens and nothing
	/// else changes. On success, the matching icon records the stars itself; otherwise 3.0 is
	/// written under the mission's star key and ScoreTable.loadedKeys is cleared.
	/// </summary>
	public void UnlockStars(){
		if (!ScoreTable.SpendCurrency(skipPrice)){
			UISoundLibrary.PlayWrong();
			missionUnlockInsufficientPopup.SetActive(true);
			return;
		}
		UISoundLibrary.PlayOkay();

		if (missionLevelIcon != null && missionLevelIcon.missionSettings == missionLevelSettings){
			missionLevelIcon.unplayedEffect.SetActive(false);
			missionLevelIcon.UnlockStars();
		} else {
			string key = "Star Mission " + missionLevelSettings.missionNumber;
			PlayerPrefs.SetFloat(key, 3.00f);
			ScoreTable.loadedKeys = false;
		}

		skipButton.SetActive(false);
		for (int i = 0; i < sliderStars.Length; ++i){
			sliderStars[i].value = 1.0f;
		}
	}

	public void OpenLocked(){
		lockedWindow.SetActive(true);
	}
}
