/*
 * Starts a campaign mission. It reports a level start to tracking, stores the mission and resets
 * buff, settings and score state. It copies the costume shown on the title screen when one is
 * available, then loads a gameplay scene chosen by the mission's area number. Open reads the
 * mission from the icon that MissionWindow.current is showing.
 */
using UnityEngine;
using System.Collections;

public class MissionPlay : MonoBehaviour {
	public void Open(){
		OpenMission( MissionWindow.current.GetMissionLevelIcon().missionSettings);
	}
	public static void OpenMission(MissionMapSettings mission){
		if (mission == null){
			return;
		}

		// When a replay key exists for this mission id, a plain level start is reported; otherwise
		// a unique start is reported.
		if (PlayerPrefs.HasKey("Replays Mission ID " + mission.missionId)) {
			System.Collections.Hashtable hash = new System.Collections.Hashtable();
			FuseboxxTracking.Instance.LevelStart(mission.missionId, hash);
		} else {
			FuseboxxTracking.Instance.LevelStartUnique(mission.missionId);
		}

		TutorialObject.tutorialSkip = true;
		RunnerHero.SelectedMission = mission;
		BuffSkill.Init();
		GameSettings.Init();
		ScoreTable.Init();

		try{
			if (TitleScreen.sceneAtTitleScreen  && TitleScreen.current != null && TitleScreen.current.character != null){
				MainCharacterModel.selectedCostume = TitleScreen.current.character.costumeSource[TitleScreen.current.character.currentCharacter].GetComponent<PlayerCostume>();
			}
		}
		catch (System.NullReferenceException){
			//No biggie, just means we're not at the main title screen.
		}

		int loadId = (int)LoadingScreen.LoadList.CampaignGameplay_3;

		// Later checks override earlier ones. Area 4 passes the 8 and 5 tests and loads
		// CampaignGameplay_5, area 7 loads _4, and areas up to 2 or above 8 load _3.
		if (mission.GetAreaNumber() <= 8){
			loadId = (int)LoadingScreen.LoadList.CampaignGameplay_4;
		}

		if (mission.GetAreaNumber() <= 5){
			loadId = (int)LoadingScreen.LoadList.CampaignGameplay_5;
		}

		if (mission.GetAreaNumber() <= 2){
			loadId = (int)LoadingScreen.LoadList.CampaignGameplay_3;
		}
		LoadingScreen.LoadScene(loadId);
	}
}
