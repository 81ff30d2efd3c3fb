/*
 * Finds and launches the newest unlocked mission, unlocking missions along the way. Init must run
 * first. It scans the list, unlocking each mission that MissionLevelIcon.IsUnlockable accepts, and
 * stores the highest-numbered unlocked one. Once that mission has a saved star, the next mission
 * becomes the unlock target. Init then reports whether the stored mission differs from
 * RunnerHero's current one, and Open waits 1.5 seconds before OpenMission starts it. Unlock flags
 * and stars live in PlayerPrefs under per-mission keys.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;



public class MissionPlayLatest : MonoBehaviour {
	public Text text;
	public MissionFullList missionList;
	public GameObject unlockedNewMissionObject;
	public GameObject lockedPopup;
	// For the Top Slot
	public Text skipMissionPriceText;

	private MissionMapSettings missionLatest;

	public bool justUnlocked;

	private int skipPrice;

	/// <summary>
	/// Highest mission number seen by GetLatestMissionMapSettingsWithUnlock; because it is a field,
	/// its value carries over between calls.
	/// </summary>
	int lastestId = -1;

	public bool playedLatestMission;
	public MissionMapSettings missionToUnlock;

	public void Open(){
		TutorialObject.tutorialSkip = true;
		RunnerHero.FirstPlay = false;
		StartCoroutine(Animate());
	}

	/// <summary>
	/// missionLatest is whatever the last Init stored.
	/// </summary>
	IEnumerator Animate(){
		yield return new WaitForSeconds(1.50f);
		MissionPlay.OpenMission(missionLatest);
	}

	public bool Unlock(MissionMapSettings mission){
		if (!MissionLevelIcon.IsUnlockable(mission)){
			return false;
		}
		ForceUnlock(mission, false);
		return true;
	}

	/// <summary>
	/// A null mission falls back to the one numbered 1. With buyStars, a 3.0 star record is written
	/// under the mission that RunnerHero.current returns. The given mission's unlock flag is then
	/// set to 1, and justUnlocked is raised for AlertUnlock.
	/// </summary>
	public void ForceUnlock(MissionMapSettings mission, bool buyStars) {
		if(mission == null) {
			foreach(MissionMapSettings currentMission in missionList.mission) {
				if(currentMission.missionNumber == 1) {
					mission = currentMission;
					break;
				}
			}
		}

		justUnlocked = true;
		string key = "Star Mission " + RunnerHero.current.GetMission().missionNumber;
		if (buyStars){
			PlayerPrefs.SetFloat(key, 3.00f);
		}

		key = "Unlocked Mission " + mission.missionNumber;
		if (RunnerHero.DebugMode){
			Debug.Log(key);
		}
		PlayerPrefs.SetInt(key, 1);
	}

	/// <summary>
	/// Shows the unlock notice only after an unlock through this object has set justUnlocked;
	/// nothing here clears the flag.
	/// </summary>
	public bool AlertUnlock(){
		if (!justUnlocked){
			return false;
		}
		unlockedNewMissionObject.SetActive(true);
		UISoundLibrary.PlayOkay();
		return true;
	}

	/// <summary>
	/// Returns the highest-numbered mission whose unlock flag is 1. It returns mission 1 if no
	/// unlocked mission has been found by the time mission 1 is reached. Mission 1's flag is
	/// written as 1 when it has no key yet.
	/// </summary>
	public static MissionMapSettings GetLatestMissionMapSettings(MissionFullList missionList){
		MissionMapSettings preferedMission = null;

		PlayerPrefs.Save();
		string key;

		int idLatest = -1;
		foreach (MissionMapSettings mission in missionList.mission){
			key = "Unlocked Mission " + mission.missionNumber;
			if (mission.missionNumber == 1 && !PlayerPrefs.HasKey(key)){
				PlayerPrefs.SetInt(key, 1);
			}

			bool unlocked = false;
			if (PlayerPrefs.HasKey(key)){
				unlocked = PlayerPrefs.GetInt(key) == 1 ? true : false;
			}

			//Well Duh
			if (unlocked && mission.missionNumber > idLatest){
				idLatest = mission.missionNumber;
				preferedMission = mission;
			}

			//Attempt to give him mission 1
			if (mission.missionNumber == 1 && preferedMission == null){
				idLatest = mission.missionNumber;
				preferedMission = mission;
			}
		}
		return preferedMission;
	}

	/// <summary>
	/// Same scan as GetLatestMissionMapSettings, except that each locked mission is passed to
	/// Unlock, which writes its flag when IsUnlockable allows. The maximum is compared against the
	/// lastestId field rather than a local.
	/// </summary>
	public MissionMapSettings GetLatestMissionMapSettingsWithUnlock(MissionFullList missionList){
		MissionMapSettings preferedMission = null;

		PlayerPrefs.Save();
		string key;

		foreach (MissionMapSettings mission in missionList.mission){

			key = "Unlocked Mission " + mission.missionNumber;
			if (mission.missionNumber == 1 && !PlayerPrefs.HasKey(key)){
				PlayerPrefs.SetInt(key, 1);
			}

			bool unlocked = false;
			if (PlayerPrefs.HasKey(key)){
				unlocked = PlayerPrefs.GetInt(key) == 1 ? true : false;
			}

			//Unlock a new mission

			if (!unlocked){
				unlocked = Unlock(mission);
			}

			//Well Duh
			if (unlocked && mission.missionNumber > lastestId){
				lastestId = mission.missionNumber;
				preferedMission = mission;
			}

			//Attempt to give him mission 1
			if (mission.missionNumber == 1 && preferedMission == null){
				lastestId = mission.missionNumber;
				preferedMission = mission;
			}
		}
		return preferedMission;
	}

	public bool Init(){
		ScoreTable.loadedKeys = false;
		missionLatest = GetLatestMissionMapSettingsWithUnlock(missionList);
		missionToUnlock = missionLatest;

		string key = "Star Mission " + missionToUnlock.missionNumber;

		playedLatestMission = false;
		// One or more saved stars counts as played. The target then moves to the mission numbered
		// one higher, or stays on the latest if no such mission exists.
		if (PlayerPrefs.HasKey(key) && PlayerPrefs.GetFloat(key) >= 1.0f) {
			playedLatestMission = true;
		}

		if (playedLatestMission){
			foreach(MissionMapSettings currentMission in missionList.mission) {
				if(currentMission.missionNumber == (missionLatest.missionNumber+1)) {
					missionToUnlock = currentMission;
					break;
				}
			}
		}

		skipPrice = 5000;
		if (skipMissionPriceText != null){
			// N0 adds group separators, so 5000 shows as 5,000 in cultures that group with commas.
			skipMissionPriceText.text = skipPrice.ToString("N0");
		}
		
		if (RunnerHero.DebugMode){
			Debug.Log("hello 233");
		}
		PlayerPrefs.Save();

		// Returns false when there is no latest mission or RunnerHero is already on it; the button
		// text is then left unchanged.
		if (missionLatest == null || missionLatest == RunnerHero.current.GetMission()){
			if (RunnerHero.DebugMode){
				Debug.Log("hello 233zs");
			}
			return false;
		}
		text.text = "Play\nMission " + missionLatest.missionNumber;
		return true;
	}
}
