/*
 * Shows the end-of-run summary. On enable it snapshots the run's score from the HUD and restores
 * the time scale, then a coroutine chain counts the run's totals up on screen. The chain folds
 * those totals into the saved overall totals and high scores, then animates the three mission
 * slots in turn. Mission progress is drawn out of the snapshot field by field. When all three
 * slots reach their goals, a reward alert appears, the reward is added and the next preset is
 * loaded, at most once for this component. Counting runs on real time and halts while the alert is
 * visible.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class EndScreen : MonoBehaviour {
	public Text scoreText, distanceCurrent, leaderScore, leaderDistance;
	public ProgressGui levelGui ;
	public ProgressGui[] missionGui;
	public AlertGui alertGui;
	public AudioClip audioReward;
	public Transform MissionsOn, MissionsOff;
	public Text sakuraText, keysText, rubiesText;
	public GameObject gameCenterButtonApple;
	public GameObject gameCenterButtonGoogle;

	/// <summary>
	/// Snapshot of the finished run. GetAddNumber drains its fields to zero as missions use them,
	/// and AlertCollectable replaces it with an empty table.
	/// </summary>
	ScoreTable endScore;

	bool skipScoreTransition = false;
	/// <summary>
	/// Set once a mission set completes on this screen, so later mission animations add no run
	/// progress.
	/// </summary>
	bool justCompleted = false;
	/// <summary>
	/// Stays true once set, so RenewMissions advances the preset at most once for this component.
	/// </summary>
	bool missionRenewed = false;

	void MissionSetActive(bool active) {
	}

	void OnEnable() {
		gameCenterButtonGoogle.gameObject.SetActive(true);

		MissionSetActive(!MissionDetail.MissionMax());

		// Pausing the listener silences game audio while the summary is up.
		AudioListener.pause = true;

		// A separate table is filled field by field, so GetAddNumber can zero its fields without
		// changing the HUD's currentScore.
		endScore = new ScoreTable();
		endScore.collectableCount = RunnerHero.current.hudSystem.currentScore.collectableCount;
		endScore.sakuraCount = RunnerHero.current.hudSystem.currentScore.sakuraCount;
		endScore.currentScore = RunnerHero.current.hudSystem.currentScore.currentScore;
		endScore.killCount = RunnerHero.current.hudSystem.currentScore.killCount;
		endScore.bossCount = RunnerHero.current.hudSystem.currentScore.bossCount;
		endScore.jumpCount = RunnerHero.current.hudSystem.currentScore.jumpCount;
		endScore.distanceCount = RunnerHero.current.hudSystem.currentScore.distanceCount;
		endScore.slideCount = RunnerHero.current.hudSystem.currentScore.slideCount;
		endScore.runWithoutRubies = RunnerHero.current.hudSystem.currentScore.runWithoutRubies;
		endScore.evadeEnemies = RunnerHero.current.hudSystem.currentScore.evadeEnemies;
		endScore.multiplierRecord = RunnerHero.current.hudSystem.currentScore.multiplierRecord;
		endScore.bashed = RunnerHero.current.hudSystem.currentScore.bashed;
		endScore.powerups = RunnerHero.current.hudSystem.currentScore.powerups;
		endScore.revive = RunnerHero.current.hudSystem.currentScore.revive;
		UpdateHighscore();

		// Time returns to normal speed after any pause. StopAllCoroutines cancels animations left
		// from an earlier showing, so two chains don't write the same labels.
		Time.timeScale = 1;
		StopAllCoroutines();
		// Labels start at the saved totals from before this run, and ChangeText counts them up by
		// the run's amounts.
		rubiesText.text = ScoreTable.GetOverallScore().collectableCount.ToString();
		sakuraText.text = ScoreTable.GetOverallScore().sakuraCount.ToString();
		keysText.text = ScoreTable.GetKeys().ToString();
		StartCoroutine(ChangeText());
	}

	void Awake() {
		// Saved data is loaded before the mission slots read it, and Awake runs before OnEnable
		// starts the counting.
		ScoreTable.LoadData();
		InitScreen();
	}

	/// <summary>
	/// Replaces the header with fixed text for Tutorial and Upgrade missions. Other types keep the
	/// header already written.
	/// </summary>
	void HasSpecialText(Text text, MissionDetail mission) {
		switch(mission.missionType) {
			case MissionType.Tutorial:
				text.text = "Finish Tutorial";
				break;
			case MissionType.Upgrade:
				text.text = "Upgrade ";
				switch(mission.missionTypeSecondary) {
					case MissionType_Secondary.BuffMagnet:
						text.text += "Magnetic Shield";
						break;
					case MissionType_Secondary.BuffMultiplier:
						text.text += "Multiplier";
						break;
					case MissionType_Secondary.BuffShuriken:
						text.text += "Shuriken";
						break;
					case MissionType_Secondary.BuffSpeed:
						text.text += "Speed";
						break;
				}
				break;
		}
	}

	void InitScreen(int i) {
		MissionDetail mission = MissionDetail.GetMission(i);
		missionGui[i].headerText.text = MissionScreen.GetHeaderText(mission);

		// Progress is a fraction of the goal. For example, 45 of 60 gives 0.75, shown as 75%, and
		// at 100 or more the percent sign is dropped.
		float percent = (float)mission.currentValue / (float)mission.goalValue;
		missionGui[i].UpdateBar(percent);
		percent *= 100;
		missionGui[i].secondaryText.text = ((int)percent).ToString();
		if((int)percent < 100) {
			missionGui[i].secondaryText.text += "%";
		}
		HasSpecialText(missionGui[i].headerText, mission);

		// Missions already complete at load pay the reward and move to the next preset right away,
		// once per screen and not past the last preset.
		bool isComplete = !missionRenewed && !MissionDetail.MissionMax() && AllMissionsComplete();
		if(isComplete) {
			AlertCollectable();
			RenewMissions();
		}
	}

	void InitScreen() {
		for(int i=0; i<3; i++) {
			InitScreen(i);
		}
	}

	void UpdateHighscore() {
		// The n0 format groups digits with no decimals, e.g. 12345 becomes 12,345 in an English
		// culture.
		leaderScore.text = ScoreTable.HighScore.ToString("n0");

		leaderDistance.text = ScoreTable.HighDistance.ToString();
	}

	public IEnumerator ChangeText() {
		// Delays are measured on real time, so they don't depend on Time.timeScale.
		float endTime = Time.realtimeSinceStartup + 0.3f;
		while(Time.realtimeSinceStartup<endTime) {
			yield return new WaitForEndOfFrame();
		}

		// Start and end values are read before the overall totals are increased below, so rubies
		// and sakura count from the pre-run total to the new one.
		StartCoroutine(TransitionText(rubiesText, ScoreTable.GetOverallScore().collectableCount, ScoreTable.GetOverallScore().collectableCount + endScore.collectableCount, "", "", 3, false, false));
		StartCoroutine(TransitionText(sakuraText, ScoreTable.GetOverallScore().sakuraCount, ScoreTable.GetOverallScore().sakuraCount + endScore.sakuraCount, "", "", 400, false, false));

		if(distanceCurrent!=null)
		StartCoroutine(TransitionText(distanceCurrent, 0, (int)endScore.distanceCount, "", "", 30, false, true));
		
		// Both checks compare against the stored records before they are overwritten.
		bool newHighscore = (ScoreTable.HighScore < endScore.currentScore);
		bool newHighdistance = (ScoreTable.HighDistance < endScore.distanceCount);
		
		StartCoroutine(TransitionText(scoreText, 0, (int)endScore.currentScore, "", newHighscore ? ("") : (""), 400, false, true));
		
		if(newHighscore) {
			ScoreTable.HighScore = (int)endScore.currentScore;
		}
		if(newHighdistance) {
			ScoreTable.HighDistance = (int)endScore.distanceCount;
		}
		if(newHighscore || newHighdistance) {
			UpdateHighscore();
		}

		// Folds the run into the saved overall totals and writes them out. The counters already
		// started hold their own start and end values.
		ScoreTable.GetOverallScore().earnedCountOverall += endScore.collectableCount;
		ScoreTable.GetOverallScore().collectableCount += endScore.collectableCount;
		ScoreTable.GetOverallScore().sakuraCount += endScore.sakuraCount;
		ScoreTable.GetOverallScore().currentScore += endScore.currentScore;
		ScoreTable.GetOverallScore().distanceCount += endScore.distanceCount;
		ScoreTable.GetOverallScore().killCount += endScore.killCount;
		ScoreTable.GetOverallScore().bossCount += endScore.bossCount;
		ScoreTable.GetOverallScore().jumpCount += endScore.jumpCount;
		ScoreTable.GetOverallScore().slideCount += endScore.slideCount;
		ScoreTable.GetOverallScore().runWithoutRubies += endScore.runWithoutRubies;
		ScoreTable.GetOverallScore().evadeEnemies += endScore.evadeEnemies;
		ScoreTable.GetOverallScore().multiplierRecord += endScore.multiplierRecord;
		ScoreTable.GetOverallScore().bashed += endScore.bashed;
		ScoreTable.GetOverallScore().powerups += endScore.powerups;
		ScoreTable.GetOverallScore().revive += endScore.revive;
		ScoreTable.SaveData();

		// Two 0.1 s waits come before slot 0 and one before each later slot, staggering the three
		// mission animations.
		endTime = Time.realtimeSinceStartup + 0.1f;
		while(Time.realtimeSinceStartup<endTime) {
			yield return new WaitForEndOfFrame();
		}
		endTime = Time.realtimeSinceStartup + 0.1f;
		while(Time.realtimeSinceStartup<endTime) {
			yield return new WaitForEndOfFrame();
		}
		UpdateMission(0);

		endTime = Time.realtimeSinceStartup + 0.1f;
		while(Time.realtimeSinceStartup<endTime) {
			yield return new WaitForEndOfFrame();
		}
		UpdateMission(1);

		endTime = Time.realtimeSinceStartup + 0.1f;
		while(Time.realtimeSinceStartup<endTime) {
			yield return new WaitForEndOfFrame();
		}
		UpdateMission(2);

		yield return new WaitForEndOfFrame();
	}

	public void UpdateMission(int i) {
		// Once the last preset is reached, mission slots are not animated.
		if(MissionDetail.MissionMax()) {
			return;
		}

		StartCoroutine(TransitionMission(i));
	}

	/// <summary>
	/// Moves the bar toward endNumber at a tenth of speed per real second, e.g. speed 5 adds 0.5
	/// per second. It then sets the exact end value and triggers the hero's heavy attack quake.
	/// </summary>
	IEnumerator UpdateBar(ProgressGui bar, float startingNumber, float endNumber, float speed) {
		
		speed*=0.1f;
		float realTime = Time.realtimeSinceStartup;
		float currentNumber = startingNumber;
		float delta = 0;

		while(currentNumber<endNumber) {
			delta = Time.realtimeSinceStartup - realTime;

			bar.UpdateBar(currentNumber);
			currentNumber += delta*speed;
			
			realTime = Time.realtimeSinceStartup;

			yield return new WaitForEndOfFrame();
		}

		
		bar.UpdateBar(endNumber);
		RunnerHero.current.HeavyAttackQuake();
	}

	IEnumerator TransitionText(Text text, int startingNumber, int endNumber, string prefix, string suffix, float speed, bool reverse, bool hasDigits) {
		// The speed argument is replaced by one and a half times the range, so any count takes
		// about two thirds of a second. For example, 0 to 300 climbs 450 per second.
		speed = (endNumber-startingNumber)*1.5f;
		float realTime = Time.realtimeSinceStartup;
		float currentNumber = startingNumber;
		float delta = 0;
		int number = 0;

		while(currentNumber<endNumber) {
			// The count halts while the reward alert is visible, and the clock restarts afterwards
			// so the hidden time isn't added in one jump.
			if(alertGui.gameObject.activeSelf) {
				while(alertGui.gameObject.activeSelf) {
					yield return new WaitForEndOfFrame();
				}
				realTime = Time.realtimeSinceStartup;
			}
			delta = Time.realtimeSinceStartup - realTime;
			currentNumber += delta*speed;
			if(currentNumber<0)
				currentNumber = 0;
			// A percent suffix is dropped once the count reaches 100.
			if(currentNumber >= 100 && suffix == "%") {
				suffix = "";
			}

				if(reverse) {
					number = (int)(endNumber-currentNumber);
				}
				else {
					number = (int)currentNumber;
				}
				if(hasDigits) {
					text.text = prefix + number.ToString("n0") + suffix;
				}
				else {
					text.text = prefix + number.ToString() + suffix;
				}

			realTime = Time.realtimeSinceStartup;

			yield return new WaitForEndOfFrame();
		}

			// After the loop the label snaps to the exact end value, since frame steps overshoot;
			// with reverse it shows the remaining difference instead. If the end is not above the
			// start, only this runs.
			if(reverse) {
				number = (int)(endNumber-currentNumber);
			}
			else {
				number = endNumber;
			}
			if(hasDigits) {
				text.text = prefix + number.ToString("n0") + suffix;
			}
			else {
				text.text = prefix + number.ToString() + suffix;
			}
	}

	/// <summary>
	/// Returns the run's amount for the mission's type and zeroes that field in the snapshot, so
	/// two slots of the same type can't count the same amount twice. Keys and unlisted types add 0.
	/// </summary>
	int GetAddNumber(MissionDetail mission) {
		int addNumber = 0;

		switch(mission.missionType) {
			case MissionType.Collect:
				addNumber += endScore.collectableCount;
				endScore.collectableCount = 0;
				break;
			case MissionType.Bash:
				addNumber += endScore.bashed;
				endScore.bashed = 0;
				break;
			case MissionType.PowerUp:
				addNumber += endScore.powerups;
				endScore.powerups = 0;
				break;
			case MissionType.Revive:
				addNumber += endScore.revive;
				endScore.revive = 0;
				break;
			case MissionType.Sakura:
				addNumber += endScore.sakuraCount;
				endScore.sakuraCount = 0;
				break;
			case MissionType.Keys:
				break;
			case MissionType.Kill:
				addNumber += endScore.killCount;
				endScore.killCount = 0;
				break;
			case MissionType.Score:
				addNumber += (int)endScore.currentScore;
				endScore.currentScore = 0;
				break;
			case MissionType.Distance:
				addNumber += (int)endScore.distanceCount;
				endScore.distanceCount = 0;
				break;
			case MissionType.Multiplier:
				addNumber += endScore.multiplierRecord;
				endScore.multiplierRecord = 0;
				break;
			case MissionType.EvadeEnemies:
				addNumber += endScore.evadeEnemies;
				endScore.evadeEnemies = 0;
				break;
			case MissionType.RunWithoutRubies:
				addNumber += (int)endScore.runWithoutRubies;
				endScore.runWithoutRubies = 0;
				break;
			case MissionType.Boss:
				addNumber += endScore.bossCount;
				endScore.bossCount = 0;
				break;
			case MissionType.Jump:
				addNumber += endScore.jumpCount;
				endScore.jumpCount = 0;
				break;
			case MissionType.Slide:
				addNumber += endScore.slideCount;
				endScore.slideCount = 0;
				break;
			// Upgrade missions return the buff level gained since the stored value, which
			// TransitionMission adds to currentValue.
			case MissionType.Upgrade:
				switch(mission.missionTypeSecondary) {
					case MissionType_Secondary.BuffMagnet:
					return BuffSkill.GetBuffLevel(BuffSkills.Magnet) - mission.currentValue;
					
					case MissionType_Secondary.BuffMultiplier:
					return BuffSkill.GetBuffLevel(BuffSkills.ComboMaker) - mission.currentValue;

					case MissionType_Secondary.BuffShuriken:
					return BuffSkill.GetBuffLevel(BuffSkills.UnlimitedShuriken) - mission.currentValue;

					case MissionType_Secondary.BuffSpeed:
					return BuffSkill.GetBuffLevel(BuffSkills.SpeedUp) - mission.currentValue;
				}
				break;
		}

		return addNumber;
	}

	IEnumerator TransitionMission(int id) {
		MissionDetail mission = MissionDetail.GetMission(id);
		int startingNumber = mission.currentValue;
		int addNumber = GetAddNumber(mission);

		// After a completed set is renewed, the new missions start without this run's progress.
		if(justCompleted) 
			addNumber = 0;

		// Score, Multiplier and RunWithoutRubies animate up from zero rather than from stored
		// progress, while Tutorial always adds exactly one.
		switch(mission.missionType) {
			case MissionType.Score:
			case MissionType.Multiplier:
			case MissionType.RunWithoutRubies:
				startingNumber = 0;
				break;

			case MissionType.Unlock:

			break;

			case MissionType.Tutorial:
					addNumber = 1;
				startingNumber = 1;
				break;
		}

		// A negative amount, which can happen for Upgrade when the buff level is below the stored
		// value, skips the update entirely.
		if(addNumber >= 0) {
			int endNumber = mission.currentValue + addNumber;
			string prefix = mission.GetPrefix() + " <color=#ff0000>";
			string suffix = "</color> " + mission.GetSuffix();


			// Three times the climb per second lets any increase play out in about 1/3 s, e.g. +30
			// rises 90 per second.
			float speed = (endNumber-startingNumber)*3;

			int goal = mission.goalValue;

			// Speed was computed before this cap. With stored 50, add 30 and goal 60, the count
			// climbs 90 per second and stops at 60 after about a ninth of a second.
			if(endNumber>goal)
				endNumber = goal;

			float realTime = Time.realtimeSinceStartup;
			float currentNumber = startingNumber;
			float delta = 0;
			float percent = 0;
			while(currentNumber<endNumber && currentNumber<goal) {
				if(alertGui.gameObject.activeSelf) {
					while(alertGui.gameObject.activeSelf) {
						yield return new WaitForEndOfFrame();
					}
					realTime = Time.realtimeSinceStartup;
				}
				delta = Time.realtimeSinceStartup - realTime;

				if(currentNumber<0)
					currentNumber = 0;
				currentNumber += delta*speed;
				if(currentNumber>endNumber) {
					currentNumber = endNumber;
				}

				// The header shows what remains to the goal, e.g. goal 60 at 45 shows 15.
				missionGui[id].headerText.text = prefix + (goal-((int)currentNumber)).ToString() + suffix;
				HasSpecialText(missionGui[id].headerText, mission);

				realTime = Time.realtimeSinceStartup;

				percent = currentNumber/goal;

				missionGui[id].UpdateBar(percent);


				if(percent<0) {
					percent = 0;
				}
				percent *= 100;
				missionGui[id].secondaryText.text = ((int)percent) + (percent >= 100 ? "" : "%");


				yield return new WaitForEndOfFrame();
				// Checked again after the yield, so an alert shown during the frame stops this
				// count before its next step.
				if(alertGui.gameObject.activeSelf) {
					while(alertGui.gameObject.activeSelf) {
						yield return new WaitForEndOfFrame();
					}
					realTime = Time.realtimeSinceStartup;
				}
			}

			// The capped value is stored and saved before the completion check, so
			// AllMissionsComplete sees this slot's new progress.
			mission.currentValue = endNumber;
			mission.Save();
			bool isComplete = AllMissionsComplete();
			if(isComplete) {
				AlertCollectable();
			}

			// After a half-second real-time pause, the slot is redrawn from the saved value.
			float endTime = Time.realtimeSinceStartup + 0.5f;
			while(Time.realtimeSinceStartup<endTime) {
				yield return new WaitForEndOfFrame();
			}

			percent = (float)mission.currentValue / (float)goal;
			missionGui[id].UpdateBar(percent);
			percent *= 100;

			missionGui[id].headerText.text = prefix + (goal-endNumber) + suffix;
			missionGui[id].secondaryText.text = ((int)percent) + (percent >= 100 ? "" : "%");

			HasSpecialText(missionGui[id].headerText, mission);

			// Renewal happens after this slot's final display, and justCompleted makes the new
			// missions' animations add nothing.
			if(isComplete) {

				justCompleted = true;
				RenewMissions();
			}
		}

		yield return true;
		
	}

	void RenewMissions() {
		if(missionRenewed) {
			return;
		}

		missionRenewed = true;

		// Advances to the next preset. When that reaches the maximum, MissionSetActive(false) is
		// called instead of refilling the slots.
		MissionDetail.NextPreset();

		if(MissionDetail.MissionMax()) {
			MissionSetActive(false);
		}
		else {
			// Each slot gets a new mission and animates it once.
			for(int i=0; i<3; i++) {
				MissionDetail.GetNewMission(i);
				UpdateMission(i);
			}
		}
	}

	/// <summary>
	/// True only when each of the three slots has currentValue at or above its goal.
	/// </summary>
	bool AllMissionsComplete() {
		for(int i=0; i<3; i++) {
			MissionDetail mission = MissionDetail.GetMission(i);
			if(mission.goalValue > mission.currentValue) {
				return false;
			}
		}

		return true;
	}

	void Update() {
		// In debug mode, F5 triggers the mission reward.
		if(RunnerHero.DebugMode && Input.GetKeyUp(KeyCode.F5)) {
			AlertCollectable();
		}
	}

	/// <summary>
	/// Replaces the snapshot with an empty table so missions animated afterwards receive no run
	/// amounts. It then shows the reward alert, which halts all counting coroutines, and adds the
	/// preset's reward to the collectables.
	/// </summary>
	void AlertCollectable() {
		endScore = new ScoreTable();

		alertGui.ChangePrice(MissionDetail.GetPresetMissionReward(MissionDetail.MissionLevel));
		alertGui.gameObject.SetActive(true);
		RunnerHero.current.PlayOneShot(audioReward);
		ScoreTable.ForceAddCollectable(MissionDetail.GetPresetMissionReward());
	}
}
