// Stands in for the engine's scene files of the gameplay scenes: the pause, revive, slot machine and end screens, built in code.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class EndScene
{
	public const int RevivePrice = 20;

	// The HUD's pause button and the pause screen prefab (also the mission pause screen): the mission
	// bars and the resume button with its countdown.
	public static Transform Pause(HudSystem hud)
	{
		Parts.Make<PauseButton>("Pause", hud.pivot).gameObject.Add<BoxCollider>();
		GameObject p = Parts.Prefab("Pause Screen");
		Parts.Text("Paused", p.transform, "Paused");
		p.Add<MissionPauseScreen>(m =>
		{
			m.missionText = Parts.Text("Mission Level", p.transform);
			m.missionGui = new[] { 1, 2, 3 }.Select(i => Bar("Mission Bar " + i, p.transform)).ToArray();
		});
		Button resume = Parts.Button("Resume", p.transform, null, null);
		resume.gameObject.Add<Text>(t => t.text = "Resume");
		resume.gameObject.Add<AudioSource>();
		ContinueButton c = resume.gameObject.Add<ContinueButton>(b =>
		{
			b.countDown = Parts.Go("Count Down", p.transform, false).Add<Image>();
			b.startCountDown = new[] { "1", "2", "3" }.Select(Parts.Sprite).ToArray();
			b.countDownSound = new[] { "Count 1", "Count 2", "Count 3" }.Select(n => Parts.Clip(n)).ToArray();
		});
		resume.onClick.AddPersistentListener(c, "ResumeGame");
		return p.transform;
	}

	// A bar: its header, its percentage and its slider.
	static ProgressGui Bar(string name, Transform parent)
	{
		return Parts.Make<ProgressGui>(name, parent, g =>
		{
			g.headerText = Parts.Text(name + " Goal", g.transform);
			g.secondaryText = Parts.Text(name + " Percent", g.transform);
			g.thisSlider = g.gameObject.Add<Slider>();
		});
	}

	// The revive HUD: the price, the saved sakura, the revive button and the one that gives up (hides
	// the HUD, which ends the death).
	public static GameObject Revive(RunnerHero hero)
	{
		GameObject r = Parts.Prefab("Revive Hud");
		Parts.Text("Revive Price", r.transform, "Revive for " + RevivePrice + " sakura?");
		Parts.Go("Sakura", r.transform).Add<Text>().gameObject.Add<SakuraText>();
		Parts.Button("Revive", r.transform, hero, "ReviveCharacter", RevivePrice).gameObject.Add<Text>(t => t.text = "Revive");
		Closer("Give Up", r.transform, r, "Give up");
		return r;
	}

	// The slot machine screen, hidden in the scene until a run that found a token ends; its rewards are
	// the kinds the next run gets.
	static void SlotMachine(RunnerHero hero, Transform root)
	{
		GameObject s = hero.slotMachineScreen = Parts.Go("Slot Machine", root, false);
		Parts.Text("Slot Title", s.transform, "Bonus spin!");
		s.Add<AudioSource>();
		s.Add<SlotMachine>(m =>
		{
			m.bonusScreen = s;
			m.spriteRenderer = Parts.Go("Reel", s.transform).Add<Image>();
			m.reward = new[] { SlotMachineRewardType.Sakura, SlotMachineRewardType.Rubies, SlotMachineRewardType.Keys }
				.Select(t => new SlotMachineReward { rewardType = t, rewardAmount = 1, rewardSprite = Parts.Sprite(t.ToString()) }).ToArray();
			m.audioRoll = Parts.Clip("Roll");
			m.audioBonusWin = Parts.Clip("Win");
			m.audioBonusLose = Parts.Clip("Lose");
			m.rewardText = Parts.Text("Tap To Stop", s.transform, "Tap to stop!").gameObject;
		});
	}

	// The end screen prefab (with the hero's end-screen camera window and the slot machine): the detailed
	// results, then the score, best, currencies, level, the mission's stars and goals, the buttons and the
	// popups. Its clip ends the detailed results and then lets the score, level and stars change, in that order.
	public static Transform End(RunnerHero hero, Transform root)
	{
		SlotMachine(hero, root);
		GameObject w = Parts.Prefab("End Screen Window");
		hero.endScreenWindow = w.Add<QuickPlaySystem>(q =>
		{
			q.introCamera = Parts.Make<Camera>("Intro Camera", w.transform).gameObject;
			q.spinningCamera = Parts.Make<AutoRotateObject>("Spinning Camera", w.transform).gameObject;
		});

		GameObject e = Parts.Prefab("End Screen");
		Transform t = e.transform;
		e.Add<AudioSource>();
		GameObject detailed = Parts.Go("Detailed Results", t), after = Parts.Go("Results", t, false);
		Transform d = detailed.transform, a = after.transform;
		MissionMapSettings[] missions = Missions.All();
		MissionIconSet icons = Parts.Make<MissionIconSet>("Icons", t, s => s.icons = missions.Select(m => m.GetMissionType()).Distinct()
			.Select(k => new MissionIconData { missionType = k, sprite = Parts.Sprite(k + " Icon") }).ToArray());
		var clip = Parts.Clip("End Screen", 6.5f, WrapMode.Once, "2:DetailedResultsFinished");
		string[] flags = { "allowChangeScore", "allowChangeLevel", "allowChangeMission" };
		for (int i = 0; i < 3; i++) clip.SetCurve("", typeof(EndScreenMission), flags[i], new AnimationCurve(new Keyframe(5.49f + i / 2f, 0), new Keyframe(5.5f + i / 2f, 1)));
		e.Add<Animation>(n => n.clip = clip);
		var transition = Parts.Make<TransitionAnimation>("Transition", t);
		transition.gameObject.Add<Animation>(n => n.clip = Parts.Clip("Transition", 0.5f, WrapMode.Once, "0.5:SendMessageUpwards"));
		transition.gameObject.SetActive(false);

		EndScreenMission end = e.Add<EndScreenMission>(s =>
		{
			s.scoreText2 = Parts.Text("Run Score", d);
			s.distanceText = Parts.Text("Distance", d);
			s.beatenText = Parts.Text("Beaten", d);
			s.maxComboText = Parts.Text("Max Combo", d);
			s.activeSkillText = Parts.Text("Skills Used", d);
			s.boostUseText = Parts.Text("Boosts Used", d);
			s.detailedResults = detailed;
			s.afterDetailedResults = after;
			s.scoreText = Parts.Text("Final Score", a);
			s.leaderScore = Parts.Text("Record", a);
			s.rubiesText = Parts.Go("Rubies", a).Add<Text>().gameObject.Add<CurrencyText>();
			s.sakuraText = Parts.Go("Sakura", a).Add<Text>().gameObject.Add<SakuraText>();
			s.endScreenLevelSystem = Parts.Make<LevelSystemPanel>("Level Panel", t, l => { l.bar = l.gameObject.Add<Slider>(); l.levelText = Parts.Text("Level", l.transform); });
			s.textLevelArea = Parts.Text("Area", a);
			s.textMissionLevel = Parts.Text("Mission", a);
			s.textMissionLevel2 = Parts.Text("Mission Title", d);
			s.textMissionMain = Parts.Text("Goal Type", a);
			s.textMissionSecondary = Parts.Text("Goal", a);
			s.textMissionSpecial = Parts.Text("Special", a);
			s.imageMission = Parts.Make<MissionIcon>("Goal Icon", a, c => { c.iconSet = icons; c.image = c.gameObject.Add<Image>(); });
			s.textStars = Enumerable.Range(1, 3).Select(i => Parts.Text("Star " + i + " Goal", a)).ToArray();
			s.sliderStars = Enumerable.Range(1, 3).Select(i => Parts.Make<Slider>("Star " + i, a)).ToArray();
			s.imageStars = s.sliderStars.Select(k => Parts.Make<Image>(k.name + " Image", k.transform)).ToArray();
			s.recordedStarImage = Parts.Sprite("Recorded Star");
			s.shurikenQuotaObject = Parts.Go("Quota", a, false);
			s.shurikenQuotaMissionText = Parts.Text("Quota Mission", s.shurikenQuotaObject.transform);
			s.shurikenQuotaShurikenText = Parts.Text("Quota Stars", s.shurikenQuotaObject.transform);
			s.highscorePopup = Popup("New Best Popup", t, "New best score!");
			s.highscorePopupText = Parts.Text("New Best Score", s.highscorePopup.transform);
			s.levelUpPopup = Popup("Level Up Popup", t, "Level up!");
			s.levelUpPopup1st = Popup("First Level Up Popup", t, "Level up!");
			s.levelUpPopup2nd = Popup("Second Level Up Popup", t, "Level up!");
			s.missionUnlockPopup = Popup("Unlock Popup", t, "New mission unlocked!");
			s.missionUnlockPopup1st = Popup("First Unlock Popup", t, "You unlocked your first new mission!");
			s.missionUnlockInsufficientPopup = Popup("Not Enough Rubies", t, "Not enough rubies");
			s.missionPlayLatest = Parts.Make<MissionPlayLatest>("Next Mission", a, l =>
			{
				l.text = l.gameObject.Add<Text>();
				l.gameObject.Add<Button>().onClick.AddPersistentListener(l, "Open");
				l.missionList = l.gameObject.Add<MissionFullList>(f => f.mission = missions);
				l.unlockedNewMissionObject = Parts.Go("New Mission", l.transform, false);
				l.lockedPopup = Popup("Locked Popup", t, "Earn more stars to unlock this mission");
			});
		});
		// The buttons: replay and menu go through the transition; their animators wait out the detailed results.
		Button replay = Parts.Button("Replay", a, null, null);
		replay.onClick.AddPersistentListener(transition, "PressReplayButton", replay.gameObject.Add<ReplayButton>());
		Button menu = Parts.Button("Main Menu", a, null, null);
		menu.onClick.AddPersistentListener(transition, "PressReturnToMenuButton", menu.gameObject.Add<ReturnToMenuButton>());
		replay.gameObject.Add<Text>(x => x.text = "Replay");
		menu.gameObject.Add<Text>(x => x.text = "Menu");
		end.buttonAnimators = new[] { replay.gameObject.Add<Animator>(), menu.gameObject.Add<Animator>() };
		end.unlockAllButton = Parts.Button("Get 3 Stars", a, end, "UnlockAllStars").gameObject;
		end.unlockAllButton.Add<Text>(x => x.text = "Get 3 stars: 5,000 rubies");
		ServicesScene.Results(t, after, end.highscorePopup);
		return t;
	}

	// A popup, hidden, with its text and the button that closes it.
	static GameObject Popup(string name, Transform parent, string text)
	{
		GameObject p = Parts.Go(name, parent, false);
		Parts.Text(name + " Text", p.transform, text);
		Closer(name + " OK", p.transform, p, "OK");
		return p;
	}

	// A button that hides an object, as the scene's inspector wires GameObject.SetActive(false).
	static void Closer(string name, Transform parent, GameObject target, string label)
	{
		Button b = Parts.Button(name, parent, null, null);
		b.onClick.AddPersistentListener(target, "SetActive", false);
		b.gameObject.Add<Text>(t => t.text = label);
	}
}
