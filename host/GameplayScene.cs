// Stands in for the engine's scene files of the gameplay scenes, built in code.
using System.Reflection;
using UnityEngine;

public static class GameplayScene
{
	// A campaign gameplay scene: the run, starting in the selected mission's area (the tile canvas adds
	// the chapter's other areas as the run reaches them).
	public static void Build()
	{
		RunnerHero hero = Run(null);
		AreaScene.Build(hero.GetMission().GetAreaNumber());
	}

	// The first-play scene: the run under an inactive root ("Intro Start") and the additive load
	// system, which adds the area; the tutorial's intro turns the root on once the area is in.
	public static void BuildFirstPlay()
	{
		TutorialScene.FirstPlay(Run(Parts.Go("Intro Start", null, false).transform));
		Parts.Make<AdditiveLoadSystem>("Additive Load System");
	}

	// The hero is created first: its constructor sets RunnerHero.current, which the other parts read.
	static RunnerHero Run(Transform root)
	{
		RunnerHero hero = Parts.Make<RunnerHero>("Hero", root);
		hero.gameObject.Add<AudioSource>();
		// The mission played when none was selected (a scene loaded directly).
		hero.missionMapSettings = Missions.All()[0];
		Player(hero);
		Lanes(hero);
		Camera(hero);
		Hud(hero, root);
		Controls(hero);
		Particles(hero, root);
		Effects(hero);
		PickupsScene.Skill(hero);
		// The canvas's enemy pool starts empty; its loot pools hold the pickups.
		hero.tileCanvas = Parts.Make<TileCanvas>("TileCanvas", root, c =>
		{
			c.tileSet = new PivotTileSets[3];
			c.genericEnemySpawn = new SpawnableData { amount = 0 };
			PickupsScene.Pools(c);
		});
		EnemiesScene.Hero(hero, root);
		// The intro: its clip ends by calling EndIntro.
		Parts.Make<RunnerIntro>("Intro", root).gameObject.Add<Animation>(a => a.clip = Parts.Clip("Intro", 2, WrapMode.Once, "2:EndIntro"));
		ServicesScene.BuildRun();
		Parts.Make<UISoundLibrary>("UI Sounds", root).gameObject.Add<AudioSource>();
		return hero;
	}

	// The player model: controller, legacy animation, sounds, equipment and the default costume.
	static void Player(RunnerHero hero)
	{
		GameObject model = Parts.Go("Player Model", hero.transform);
		model.Add<CharacterController>();
		model.Add<Animation>();
		model.Add<AudioSource>();
		CharacterEquipments gear = model.Add<CharacterEquipments>(e =>
		{
			e.weapons = new[] { Parts.Prefab("Sword") };
			e.scarves = new[] { Parts.Prefab("Scarf").Add<ScarfSystem>() };
			e.shurikenSets = new[] { ShurikenSet() };
			e.deathParticle = Fx("Death Particle", model.transform).GetComponent<ParticleSystem>();
			e.slashParticle = Fx("Slash Particle", model.transform);
			e.quickParticle = Fx("Quick Particle", model.transform);
		});
		ActionSoundLibrary sounds = Sounds<ActionSoundLibrary>(model);
		hero.playerModel = model.Add<MainCharacterModel>(m => { m.equipments = gear; m.soundLibrary = sounds; m.defaultCostume = Costume("Ninja"); });
	}

	// A costume prefab: bones, shadow, body renderer, voices and the animator with the moves' states.
	public static PlayerCostume Costume(string name)
	{
		GameObject c = Parts.Prefab(name);
		PlayerSoundLibrary voices = Sounds<PlayerSoundLibrary>(c);
		Animator animator = c.Add<Animator>(a => a.runtimeAnimatorController = HeroController());
		SkinnedMeshRenderer body = Parts.Go("Body", c.transform).Add<SkinnedMeshRenderer>(r => r.material = Parts.Material(name));
		return c.Add<PlayerCostume>(p =>
		{
			p.animator = animator;
			p.activeSkill = PickupsScene.SkillOf(name);
			p.soundLibrary = voices;
			p.modelObject = body;
			p.characterUpperBody = Parts.Go("Upper Body", c.transform).transform;
			p.characterUpperBody.localPosition = new Vector3(0, 1, 0);
			p.leftHand = Parts.Go("Left Hand", p.characterUpperBody).transform;
			p.rightHand = Parts.Go("Right Hand", p.characterUpperBody).transform;
			p.scarfParent = Parts.Go("Scarf Bone", p.characterUpperBody).transform;
			p.shurikenSpawn = Parts.Go("Shuriken Spawn", p.rightHand).transform;
			p.shadowObject = Parts.Go("Shadow", c.transform).transform;
		});
	}

	// The costume's states: each move sets the costume's state at its start and clears it at its end.
	static RuntimeAnimatorController HeroController()
	{
		var c = new RuntimeAnimatorController();
		c.triggers.AddRange(new[] { "Jump", "Slide" });
		c.State("Locomotion", 1, true);
		foreach (string move in new[] { "Jump", "Slide" })
		{
			c.State(move + " 2", 0.7f).When(move).And("Double " + move).From(move).Then("Locomotion").Event(0, "StateToDouble" + move).Event(0.7f, "StateDouble" + move + "ToNone");
			c.State(move, 0.7f).When(move).Then("Locomotion").Event(0, "StateTo" + move).Event(0.7f, "State" + move + "ToNone");
		}
		string[] stuns = { "Stun Left", "Stun", "Stun Right" };
		for (int i = 0; i < 3; i++) c.State(stuns[i], 1).When("Stun", AnimatorConditionMode.Equals, i + 1).Then("Locomotion").Event(1, "StateToNone");
		c.State("Death", 1, true).When("Death");
		PickupsScene.SkillStates(c);
		c.State("EndScreen", 1, true, 3);
		return c;
	}

	// Every AudioClip[] field of a sound library gets one placeholder clip named after the field.
	static T Sounds<T>(GameObject go) where T : Component
	{
		return go.Add<T>(lib =>
		{
			foreach (FieldInfo f in typeof(T).GetFields())
				if (f.FieldType == typeof(AudioClip[])) f.SetValue(lib, new[] { Parts.Clip(f.Name) });
		});
	}

	static GameObject ShurikenSet()
	{
		GameObject s = Parts.Prefab("Shuriken");
		s.Add<Shuriken>(k => { k.shurikenMesh = Parts.Go("Mesh", s.transform).transform; k.trailParticle = Parts.Make<ScarfSystem>("Trail", s.transform); k.shurikenHit = Parts.Clip("shurikenHit"); });
		return s;
	}

	// The lane spots: left, middle at exactly 0, right.
	static void Lanes(RunnerHero hero)
	{
		string[] names = { "Left", "Middle", "Right" };
		hero.laneSpot = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			hero.laneSpot[i] = Parts.Go("Lane " + names[i], hero.transform).transform;
			hero.laneSpot[i].localPosition = new Vector3(3 * (i - 1), 0, 0);
		}
	}

	// The runner camera on its animated pivot.
	static void Camera(RunnerHero hero)
	{
		GameObject pivot = Parts.Go("Main Camera Pivot", hero.transform);
		hero.MainCameraPivot = pivot;
		hero.cameraAnimator = pivot.Add<Animator>(a => a.runtimeAnimatorController = CameraController());
		GameObject cam = Parts.Go("Main Camera", pivot.transform);
		cam.tag = "MainCamera";
		cam.transform.localPosition = new Vector3(0, 5, -9);
		cam.transform.localRotation = Quaternion.Euler(8.3f, 0, 0);
		cam.Add<Camera>(c => c.fieldOfView = 90);
		GameObject lower = Parts.Go("Hud Camera Lower", cam.transform, false);
		lower.Add<Camera>(c => c.depth = 1);
		hero.cameraRunner = cam.Add<CameraRunner3DSystem>(c => c.hudCameraLower = lower);
		hero.cinematicCamera = Parts.Make<CinematicCamera>("Cinematic Camera", pivot.transform);
		hero.cinematicCamera.gameObject.SetActive(false);
	}

	// Layer 0 follows the camera angle; layers 1-4 play the one-shot moves the hero's triggers ask for.
	static RuntimeAnimatorController CameraController()
	{
		var c = new RuntimeAnimatorController();
		c.State("Default", 1, true).When("Angle", AnimatorConditionMode.Equals, 0).From("Backward").When("Revive");
		c.State("Backward", 1, true).When("Angle", AnimatorConditionMode.Equals, 1);
		c.State("Death", 1, true).When("Death");
		string[][] layers = {
			new[] { "Jump", "Slide", "Speedup Dash", "Cinematic Cam", "Win Mission" },
			new[] { "Sway Left", "Sway Right", "Slash Sway Up", "Slash Sway Down", "Slash Sway Left", "Slash Sway Right", "Slash Sway Forward" },
			new[] { "Pre Turn Left", "Pre Turn Right", "Turn Left", "Turn Right" },
			new[] { "Slash Zoom", "Zoom Quake" } };
		for (int layer = 1; layer <= 4; layer++)
		{
			c.State("None", 1, true, layer);
			foreach (string s in layers[layer - 1]) c.State(s, 0.5f, false, layer).When(s).Then("None");
		}
		return c;
	}

	// The HUD: its own camera, score and mission texts, bars, charms, buff icon, leaders and grids.
	static void Hud(RunnerHero hero, Transform root)
	{
		GameObject cam = Parts.Go("Hud Camera", root);
		cam.transform.position = new Vector3(0, 500, 0);
		HudSystem hud = Parts.Make<HudSystem>("Hud", Parts.Go("Hud Holder", cam.transform).transform);
		hud.gameObject.Add<AudioSource>();
		hero.hudSystem = hud;
		hud.hudCamera = cam.Add<Camera>(c => c.depth = 2);
		Transform pivot = hud.pivot = Parts.Go("Hud Pivot", Parts.Go("Hud Panel", hud.transform).transform).transform;
		hud.scoreText = Text("Score", pivot, "0");
		hud.bonusMultiplierText = Text("Multiplier", pivot);
		hud.playerLevelText = Text("Player Level", pivot);
		hud.leaderHighscore = Text("Leader", pivot);
		hud.alertHud = Text("Alert", pivot);
		hud.comboText = Text("Combo", Parts.Go("Combo Pivot", Parts.Go("Combo Holder", pivot).transform).transform);
		Anim(hud.comboText.gameObject, "ComboAdd2", "comboanimation");
		hud.quotaParent = Anim(Parts.Go("Quota", pivot), "QuotaStart", "QuotaLoop").transform;
		hud.charmHud = new[] { Anim(Parts.Go("Charm 1", pivot), "CharmStart1", "CharmIdle").transform, Anim(Parts.Go("Charm 2", pivot), "CharmStart", "CharmIdle2").transform };
		hud.missionIcons = new MissionIcon[0];
		Mission(hud, pivot);
		Transform charge = Parts.Go("Charge", pivot).transform;
		hud.chargeSpriteFull = Parts.Go("Charge Full", charge, false);
		hud.chargeSpriteEmpty = Parts.Go("Charge Empty", charge);
		hud.chargeBar = Parts.Go("Charge Bar", Parts.Go("Charge Bar Pivot", charge).transform).Add<SpriteRenderer>();
		hero.rubySkillParticle = new[] { Parts.Go("Ruby Skill Particle", charge, false) };
		hud.useSkillButton = Parts.Go("Use Skill", pivot, false);
		hud.useSkillText = Text("Skill", hud.useSkillButton.transform);
		hud.buffHudContainer = Parts.Make<HudBuffContainer>("Buff", pivot, b =>
		{
			b.icons = new GameObject[System.Enum.GetValues(typeof(BuffSkills)).Length];
			for (int i = 1; i < b.icons.Length; i++) b.icons[i] = Parts.Go(((BuffSkills)i) + " Icon", b.transform, false);
			b.text = Text("Buff Level", b.transform);
		});
		hud.leaderBoard = PickupsScene.Leaders(hud.transform);
		TutorialScene.Hud(hero);
		hud.pauseScreen = hud.pauseMissionScreen = EndScene.Pause(hud);
		hud.endScreen = EndScene.End(hero, root);
		hud.ninpoEffectObjectOriginal = Ninpo("Ninpo Effect");
		hud.starMissionObjectOriginal = Ninpo("Star Mission Effect");
		hud.bossBattleEffectObjectOriginal = Ninpo("Boss Battle Effect");
		// The lane grids and their alerts lie on the road ahead of the hero.
		hud.movementGrids = new Transform[3];
		hud.movementGridsAlert = new GridAlert[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject grid = Parts.Go("Grid " + i, hero.transform, false);
			grid.transform.localPosition = new Vector3(3 * (i - 1), 0.1f, 6);
			grid.Add<MeshRenderer>(r => r.material = Parts.Material("Grid"));
			hud.movementGrids[i] = grid.transform;
			hud.movementGridsAlert[i] = Parts.Make<GridAlert>("Grid Alert " + i, grid.transform, g => g.sprite = Parts.Go("Alert Sprite", g.transform).Add<SpriteRenderer>());
			hud.movementGridsAlert[i].gameObject.SetActive(false);
		}
	}

	// The mission part of the HUD: goal texts, one slider and shuriken per star, and the end canvas.
	static void Mission(HudSystem hud, Transform pivot)
	{
		hud.missionCanvas = Parts.Go("Mission Canvas", pivot);
		hud.missionSliderCanvas = Parts.Go("Mission Sliders", pivot);
		hud.missionEndCanvas = Parts.Go("Mission Complete", pivot, false);
		hud.missionCompleteText = Text("Mission Number", hud.missionCanvas.transform);
		hud.missionText = Text("Mission", hud.missionCanvas.transform);
		hud.missionGoalText = Text("Goal", hud.missionCanvas.transform);
		hud.missionSlidersParent = Parts.Make<MeshProgressBarParent>("Slider Parent", hud.missionSliderCanvas.transform);
		hud.missionSliders = new MeshProgressBar[3];
		hud.missionShuriken = new SpriteRenderer[3];
		hud.missionProgressStars = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			Transform star = hud.missionSlidersParent.transform;
			hud.missionSliders[i] = Parts.Make<MeshProgressBar>("Slider " + i, star, b =>
			{
				b.parent = hud.missionSlidersParent;
				b.meshRenderer = Parts.Go("Fill", b.transform).Add<MeshRenderer>(r => r.material = Parts.Material("Slider"));
				b.meshRenderer2 = Parts.Go("Fill 2", b.transform).Add<MeshRenderer>(r => r.material = Parts.Material("Slider"));
			});
			hud.missionShuriken[i] = Parts.Go("Star Shuriken " + i, star).Add<SpriteRenderer>();
			hud.missionProgressStars[i] = Parts.Go("Progress Star " + i, star, i == 0);
		}
	}

	// A cut-in prefab: its animator runs in real time while the game is slowed and ends it.
	static NinpoEffect Ninpo(string name)
	{
		GameObject go = Parts.Prefab(name);
		var c = new RuntimeAnimatorController();
		c.State("Cut In", 1.5f).Event(0.9f, "SlowdownStop").Event(1.5f, "End");
		Animator animator = go.Add<Animator>(a => { a.runtimeAnimatorController = c; a.updateMode = AnimatorUpdateMode.UnscaledTime; });
		return go.Add<NinpoEffect>(n =>
		{
			n.animator = animator;
			n.mainText = Text("Cut In Title", go.transform);
			n.secondaryText = Text("Cut In Subtitle", go.transform);
			n.thirdText = Text("Cut In Note", go.transform);
			n.icon = Parts.Go("Cut In Icon", go.transform).Add<SpriteRenderer>();
		});
	}

	// The on-screen move buttons (left, middle, right lane) and the button back to the menu.
	static void Controls(RunnerHero hero)
	{
		Parts.Make<GotoMenuButton>("Menu Button", hero.hudSystem.pivot).gameObject.Add<BoxCollider>();
		string[] names = { "Left Lane", "Middle Lane", "Right Lane" };
		for (int i = 0; i < 3; i++)
		{
			int lane = i;
			Parts.Make<NinjaGuiNewButtons>(names[i], hero.hudSystem.pivot, b => { b.moveButton = true; b.buttonParameter = lane; }).gameObject.Add<BoxCollider>();
		}
	}

	// The particle singletons: run dust follows the model, the others are placed where they play.
	static void Particles(RunnerHero hero, Transform root)
	{
		Fx("Run Dust", hero.playerModel.transform, true).Add<RunDustParticle>();
		Fx("Locomotion Dust", root).Add<LocomotionDustParticle>();
		Fx("Locomotion Dust Small", root).Add<LocomotionDustSmallParticle>();
		Fx("Attack Spark", root).Add<AttackSparkParticle>();
		Fx("Attack Dust", root).Add<AttackDustParticle>();
	}

	// The hero's other parts: hit box, stars, damage slash, letterbox, balloons, skill effects, spawns.
	static void Effects(RunnerHero hero)
	{
		Transform h = hero.transform;
		hero.slashHitBox = Parts.Make<RunnerHeroHitBox>("Slash Hit Box", h);
		hero.slashHitBox.gameObject.SetActive(false);
		hero.dizzyStars = Parts.Go("Dizzy Stars", h);
		hero.DamageSlash = Parts.Go("Damage Slash", h, false).transform;
		hero.brushLetterBox = Parts.Make<BrushLetterbox>("Letterbox", hero.cameraRunner.transform);
		hero.brushLetterBox.gameObject.Add<Animation>(a => a.clip = Parts.Clip("Letterbox", 0.5f, WrapMode.Once));
		hero.brushLetterBox.gameObject.SetActive(false);
		hero.alertBalloonArrow = Parts.Sprite("Arrow");
		hero.alertBalloonEvade = Parts.Sprite("Evade");
		hero.alertBalloonSword = Parts.Sprite("Sword");
		hero.alertBalloonShuriken = Parts.Sprite("Shuriken");
		GameObject balloon = Parts.Prefab("Alert Balloon");
		balloon.Add<AlertBalloon>(b => b.icon = Parts.Go("Icon", balloon.transform).Add<SpriteRenderer>());
		hero.alertBalloon = new SpawnableData { spawnObject = balloon, amount = 3 };
		hero.shurikenObject = new SpawnableData { amount = 5 };
		hero.skillEffectsParent = Parts.Go("Skill Effects", h);
		hero.skillActivateEffects = new GameObject[System.Enum.GetValues(typeof(BuffSkills)).Length];
		hero.skillGenericActivateEffects = Parts.Go("Skill Effect", hero.skillEffectsParent.transform, false);
		hero.specialSpawns = Parts.Go("Special Spawns", h, false).transform;
		hero.backwardSpawns = Parts.Go("Backward Spawns", h, false).transform;
		hero.reviveHudOriginal = EndScene.Revive(hero);
	}

	// A particle effect object, inactive until played unless asked.
	static GameObject Fx(string name, Transform parent, bool active = false)
	{
		GameObject go = Parts.Go(name, parent, active);
		go.Add<ParticleSystem>();
		return go;
	}

	static TextMesh Text(string name, Transform parent, string text = null)
	{
		return Parts.Go(name, parent).Add<TextMesh>(t => t.text = text);
	}

	// A legacy animation holding one-second clips of these names.
	static Animation Anim(GameObject go, params string[] clips)
	{
		Animation a = go.Add<Animation>();
		foreach (string c in clips) a.AddClip(Parts.Clip(c, 1, WrapMode.Once), c);
		return a;
	}
}
