// Stands in for the engine's scene file of scene 0: the title and menu, built in code.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds scene 0 in order: the shared objects, the character, the camera and the menu first, then
/// each category fills its pivot, and the title's fields are wired last. ServicesScene.Build finds
/// "Settings Pivot" under menu, so menu must be set before it runs.
/// </summary>
public static class TitleScene
{
	// For the mission map part (MapScene): the title menu root (strip, arrows, category pivots),
	// the map category (its pivot is empty), the store shortcut (set its missionWindow) and the analytics.
	public static GameObject menu;
	/// <summary>
	/// Set by Build to strip button 3, the Map category, whose pivot gets no MenuSystem.
	/// </summary>
	public static MenuCategorySliderButton mapCategory;
	public static TitleScreenStoreButton storeButton;
	/// <summary>
	/// Receives FuseboxxEvent from the Settings, Store and Premium buttons, and
	/// RecordPremiumStoreActivity from Premium.
	/// </summary>
	public static FirstSessionData firstSession;

	// Costume ids come in groups of ten per character.
	static readonly string[][] characters = { new[] { "Kage", "Kage Crimson" }, new[] { "Suzu", "Suzu Frost" }, new[] { "Tetsu", "Tetsu Iron" } };
	/// <summary>
	/// Index k is both store gear k (its costumeId) and the preview's weapon set k, so this order
	/// keeps them aligned.
	/// </summary>
	static readonly string[] weapons = { "Katana", "Twin Kama", "Nodachi" };
	/// <summary>
	/// Index i gets pivot i, strip button i and SetPosition(i); Build relies on Settings 0, Store
	/// 1, Home 2, Map 3 and Awards 4.
	/// </summary>
	static readonly string[] categories = { "Settings", "Store", "Home", "Map", "Awards" };
	// One group per TipDatabase array, in its order: general, mission, traps, then each death cause.
	static readonly string[] tips = {
		"Swipe left or right to change lanes.|Tap to slash the enemy in front of you.", "Reach all three goals of a mission for three stars.",
		"Traps warn you before they strike: watch the lane ahead.", "Swipe up to jump over low traps.", "Swipe down to slide under high traps.",
		"Change lanes around traps you can't jump or slide past.", "Slash enemies before they reach you.", "Berserkers take more than one hit.",
		"Jump before the edge to clear a pit.", "Bosses attack in patterns: learn them.", "Getting hit twice in a row stuns you.",
		"Slash or dodge what is thrown at you.", "Jumpers leap into your lane: slash them in the air.", "Some enemies appear without warning." };

	public static void Build()
	{
		Parts.Make<EventSystem>("Event System");
		GameObject sounds = Parts.Go("UI Sounds");
		sounds.Add<AudioSource>(a => a.playOnAwake = false);
		// Reflection gives each public AudioClip field of the library its own clip named after the
		// field, so a new clip field needs no change here.
		sounds.Add<UISoundLibrary>(s => { foreach (var f in s.GetType().GetFields().Where(f => f.FieldType == typeof(AudioClip))) f.SetValue(s, Parts.Clip(f.Name, 0.2f)); });
		firstSession = Parts.Make<FirstSessionData>("Analytics");
		// The store stage starts inactive; the title gets it as showOnStore and the scenery as
		// hideOnStore.
		GameObject titleGo = Parts.Go("Title Screen"), scenery = Parts.Go("Scenery"), stage = Parts.Go("Store Stage", null, false);
		Parts.Make<VersionText>("Version", null, v => v.textUI = v.gameObject.Add<Text>());
		Parts.Make<ShowOnlyOnFirstPlay>("First Play", null, s => s.obj = Parts.Text("Tutorial Hint", s.transform, "New here? Play the first mission to learn the moves.").gameObject);

		// The character, its costumes and equipment, and the weapon sets beside it.
		GameObject ch = Parts.Go("Title Character");
		// The looping theme doesn't start on awake; the character gets it as its music.
		AudioSource music = ch.Add<AudioSource>(a => { a.clip = Parts.Clip("Title Theme", 90); a.loop = true; a.playOnAwake = false; });
		ch.Add<TitleScreenButton>(b => b.clickAnimation = "Character Click");
		var preview = Parts.Make<TitleScreenWeaponPreview>("Weapon Preview", null, p => p.transform.localPosition = new Vector3(1.5f, 0, 0));
		// Idle plays while the Weapon Preview condition is false, and the Weapon Preview state
		// while it is true.
		var controller = new RuntimeAnimatorController();
		controller.State("Idle", 2, true).When("Weapon Preview", AnimatorConditionMode.IfNot);
		controller.State("Weapon Preview", 2, true).When("Weapon Preview");
		TitleScreenCharacter character = ch.Add<TitleScreenCharacter>(c =>
		{
			// Costume j of character i goes to slot 10*i+j, so with three characters of two
			// costumes only slots 0, 1, 10, 11, 20 and 21 are filled and the rest stay null. For
			// example, Suzu Frost is i=1, j=1, which is slot 11.
			c.costumeSource = new GameObject[60];
			for (int i = 0; i < characters.Length; i++)
				for (int j = 0; j < characters[i].Length; j++) c.costumeSource[10 * i + j] = Costume(characters[i][j]);
			c.controller = controller;
			c.music = music;
			c.scarf = Parts.Go("Scarf", ch.transform);
			c.weapon = Parts.Go("Sheath", ch.transform);
			c.titleScreenWeaponPreview = preview;
		});
		// The preview and the character point at each other; this side can only be set once the
		// character exists.
		preview.titleScreenCharacter = character;
		preview.weaponSetsSource = weapons.Select(Weapons).ToArray();

		// The camera that moves between the category pivots, and the award dioramas' camera.
		Camera cam = Parts.Make<Camera>("Main Camera");
		cam.tag = "MainCamera";
		cam.gameObject.Add<AudioListener>();
		var camPivot = cam.gameObject.Add<TitleScreenMainCameraPivot>();
		Transform dioramas = Parts.Go("Dioramas").transform;
		Transform[] spots = Enumerable.Range(1, 3).Select(k => Parts.Go("Diorama " + k, dioramas).transform).ToArray();
		// The three spots are at x = 20, 30 and 40. The award camera starts at spot 0, which
		// matches AwardCamera's index starting at 0.
		for (int k = 0; k < 3; k++) spots[k].localPosition = new Vector3(20 + 10 * k, 1, -4);
		var award = Parts.Make<AwardCamera>("Award Camera", null, a => { a.dioramaSpots = spots; a.transform.position = spots[0].position; });

		// The menu: the category strip, its arrows and a pivot per category holding its panel.
		menu = Parts.Go("Menu");
		// Starting on slider 2 (Home) matches the single active pivot and the camera's start
		// below.
		var slider = Parts.Make<MenuCategorySliderSystem>("Categories", menu.transform, s => s.currentSlider = 2);
		Button("Previous Category", menu.transform, "<", slider, "ChangePosition", -1);
		Button("Next Category", menu.transform, ">", slider, "ChangePosition", 1);
		var buttons = new MenuCategorySliderButton[categories.Length];
		var pivots = new Transform[categories.Length];
		for (int i = 0; i < categories.Length; i++)
		{
			// Pivot i sits at x = 4i-8 and turns 15i-30 degrees around y. For example, Home (i=2)
			// is at (0, 2, -6) facing (10, 0, 0), and Settings is at (-8, 2, -6) turned -30.
			var pivot = Parts.Make<TitleScreenPivot>(categories[i] + " Pivot", menu.transform, p => { p.position = new Vector3(4 * i - 8, 2, -6); p.rotation = new Vector3(10, 15 * i - 30, 0); });
			// Only Home starts active; each other pivot wakes when its category opens.
			pivot.gameObject.SetActive(i == 2);
			// Opening a category (but the map) shows the title screen again, which plays its intro.
			if (i != 3) pivot.gameObject.Add<MenuSystem>(m => { m.objects = new[] { titleGo }; m.status = new[] { true }; });
			pivots[i] = pivot.transform;
			// Button i calls SetPosition(i), and the buttons sit 2 units apart along the strip.
			Button b = Button(categories[i], slider.transform, categories[i], slider, "SetPosition", i);
			b.transform.localPosition = new Vector3(2 * i, 0, 0);
			b.gameObject.Add<SpriteRenderer>();
			buttons[i] = b.gameObject.Add<MenuCategorySliderButton>(m => { m.currentId = i; m.pivotTransform = pivot; m.isShop = i == 1; });
			// Only Settings and Store also log an analytics event, SETTINGS or STORE.
			if (i == 0 || i == 1) b.onClick.AddPersistentListener(firstSession, "FuseboxxEvent", i == 0 ? "SETTINGS" : "STORE");
		}
		slider.sliderButton = buttons;
		mapCategory = buttons[3];
		// The camera starts on Home's pivot, at its position and with its rotation read as Euler
		// angles, so the first frame matches the strip.
		camPivot.currentPivot = buttons[2].pivotTransform;
		camPivot.currentId = 2;
		cam.transform.localPosition = camPivot.currentPivot.position;
		cam.transform.localRotation = Quaternion.Euler(camPivot.currentPivot.rotation);
		storeButton = Parts.Make<TitleScreenStoreButton>("Store Shortcut", null, s =>
		{
			// All four lists share one empty array, so only the Store button link matters.
			s.immediateEnableObjects = s.disableObjects = s.enableObjects = s.hackEnableObjects = new GameObject[0];
			s.menuCategorySliderButton = buttons[1];
		});

		// Settings: sound, music and god mode, the sensitivity switch and the tooltip.
		Transform settings = pivots[0];
		foreach (var kind in new[] { SettingsBool.BoolSettings.Sound, SettingsBool.BoolSettings.Music, SettingsBool.BoolSettings.GodMode })
		{
			string name = kind == SettingsBool.BoolSettings.GodMode ? "God Mode" : kind.ToString();
			// Sound and Music start on and God Mode starts off; the Sound toggle is labelled Sound
			// Effects.
			Toggle t = Toggle(name, settings, kind == SettingsBool.BoolSettings.Sound ? "Sound Effects" : name, "on", kind != SettingsBool.BoolSettings.GodMode);
			var s = t.gameObject.Add<SettingsBool>(b => { b.toggle = t; b.settings = kind; });
			// Each change saves the setting and also plays the toggle sound.
			t.onValueChanged.AddPersistentListener(s, "ChangeSettings");
			t.onValueChanged.AddPersistentListener(s, "PlaySound");
		}
		// Sensitivity starts off; its check shows "high" while it is on.
		Toggle sensitivity = Toggle("Sensitivity", settings, "Control Sensitivity", "high", false);
		sensitivity.onValueChanged.AddPersistentListener(sensitivity.gameObject.Add<SensitivityController>(s => s.toggle = sensitivity), "UpdateSensitivity");
		Parts.Text("Tooltip", settings).gameObject.Add<SettingsTooltip>(s => s.text = s.GetComponent<Text>());

		// Store: weapons to preview and equip, their experience, the characters panel and premium.
		Transform store = pivots[1];
		var gears = new GearUseButton[weapons.Length];
		for (int k = 0; k < weapons.Length; k++)
		{
			Button b = Button("Gear " + k, store, weapons[k], null, null);
			gears[k] = b.gameObject.Add<GearUseButton>(g => g.costumeId = k);
			b.onClick.AddPersistentListener(gears[k], "Use");
		}
		Parts.Make<WeaponExperienceText>("Weapon XP", store, w => { w.text = w.gameObject.Add<Text>(); w.gears = gears; });
		Toggle tryOn = Toggle("Preview", store, "Try On", "on", false);
		tryOn.onValueChanged.AddPersistentListener(preview, "Preview");
		// Changing category ends the preview.
		foreach (Button b in menu.GetComponentsInChildren<Button>(true).Where(x => x.transform.parent != store)) b.onClick.AddPersistentListener(tryOn, "set_isOn", false);
		// Premium has two listeners: it logs PREMIUM and records premium store activity.
		Button("Premium", store, "Get Rubies", firstSession, "FuseboxxEvent", "PREMIUM").onClick.AddPersistentListener(firstSession, "RecordPremiumStoreActivity");
		RectTransform panel = Rect("Model Panel", store), thumbs = Rect("Thumbnails", panel);
		// There is one thumbnail per costume of the first character only, placed 80 apart along x.
		var uses = new CharacterUseButton[characters[0].Length];
		for (int k = 0; k < uses.Length; k++)
		{
			RectTransform r = Rect("Thumbnail " + k, thumbs);
			r.localPosition = new Vector3(80 * k, 0, 0);
			r.gameObject.Add<Text>(t => t.text = characters[0][k]);
			uses[k] = r.gameObject.Add<CharacterUseButton>();
		}
		panel.gameObject.Add<ScrollRect>(s => { s.content = thumbs; s.vertical = false; });
		panel.gameObject.Add<ModelPanel>(m => { m.modelThumbnails = uses; m.panelTransform = thumbs; });

		// Home: the character and costume choice and a tip.
		Transform home = pivots[2];
		titleGo.Add<Animation>(a =>
		{
			// The skip becomes allowed halfway through the one-second intro.
			a.clip = Parts.Clip("Intro", 1, WrapMode.Once, "0.5:AllowSkip");
			a.AddClip(a.clip, "Intro");
			// "Character Click" is added by name because the character's TitleScreenButton plays
			// it as clickAnimation.
			a.AddClip(Parts.Clip("Character Click", 0.5f, WrapMode.Once), "Character Click");
		});
		TitleScreen title = titleGo.Add<TitleScreen>();
		Button("Previous Character", home, "< Character", title, "ChangeCharacterMove", -1);
		// The Next Character button also carries ChangeCharacterButton, which the title keeps as
		// characterButton.
		title.characterButton = Button("Next Character", home, "Character >", title, "ChangeCharacterMove", 1).gameObject.Add<ChangeCharacterButton>();
		Button("Previous Costume", home, "< Costume", title, "ChangeCharacterCostumeMove", -1);
		Button("Next Costume", home, "Costume >", title, "ChangeCharacterCostumeMove", 1);
		Button("Confirm", home, "Use This", title, "ConfirmCharacterChange");
		Button("Revert", home, "Undo", title, "RevertCharacterChange");
		GameObject tip = Parts.Go("Tip Panel", home);
		var tipFields = typeof(TipDatabase).GetFields().Where(f => f.FieldType == typeof(GameTip[])).ToArray();
		// The k-th GameTip[] field that GetFields lists gets tips[k], split at '|', so tips needs
		// at least as many entries as there are fields. For example, tips[0] gives the first array
		// two tips.
		TipDatabase db = tip.Add<TipDatabase>(d => { for (int k = 0; k < tipFields.Length; k++) tipFields[k].SetValue(d, tips[k].Split('|').Select(s => new GameTip { tip = s }).ToArray()); });
		tip.Add<TipPanel>(p => { p.database = db; p.titleScreen = true; p.playerDeath = Parts.Text("Tip Heading", tip.transform); p.gameTip = Parts.Text("Tip", tip.transform); });
		TutorialScene.Title(home);

		// Awards: step the award camera through the dioramas.
		foreach (bool next in new[] { false, true })
		{
			Button b = Button(next ? "Next Diorama" : "Previous Diorama", pivots[4], next ? "Diorama >" : "< Diorama", null, null);
			// Previous gets nextDiorama false, and AwardCamera wraps in both directions.
			b.onClick.AddPersistentListener(b.gameObject.Add<NextDioramaButton>(n => { n.awardCamera = award; n.nextDiorama = next; }), "DioramaPressed");
		}

		title.character = character;
		title.titleScreenStoreButton = storeButton;
		title.titleScreenWeaponPreview = preview;
		title.hideOnStore = new[] { scenery };
		title.showOnStore = new[] { stage };
		// Both lists share one empty array.
		title.hideAtFirst = title.hideIfFromDiorama = new GameObject[0];
		title.hideOnIntro = new[] { menu };
		title.dioramaMenuCategory = buttons[4];
		title.cameraForStore = cam;
		// These run last because they read menu, mapCategory, storeButton and firstSession set
		// above.
		MapScene.Build();
		ServicesScene.Build();
	}

	// A costume as the run plays it, with its name as placeholder art.
	static GameObject Costume(string name)
	{
		// The run's own costume object is reused, and a TextMesh child showing the costume's name
		// is added.
		GameObject go = GameplayScene.Costume(name).gameObject;
		Parts.Go("Character", go.transform).Add<TextMesh>(t => t.text = name);
		return go;
	}

	static WeaponSet Weapons(string name)
	{
		GameObject go = Parts.Prefab(name + " Set");
		// The set's right weapon is a Sword child whose TextMesh shows the weapon's name.
		return go.Add<WeaponSet>(w => w.weaponRight = Parts.Go("Sword", go.transform).Add<TextMesh>(t => t.text = name).gameObject);
	}

	static RectTransform Rect(string name, Transform parent)
	{
		// The object is created with a RectTransform so the cast holds, and SetParent with false
		// keeps its local values.
		var r = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
		r.SetParent(parent, false);
		return r;
	}

	// A labelled button whose onClick calls method on target.
	static Button Button(string name, Transform parent, string label, Component target, string method, object argument = null)
	{
		Button b = Parts.Button(name, parent, target, method, argument);
		b.gameObject.Add<Text>(t => t.text = label);
		return b;
	}

	// A labelled toggle whose check mark shows mark while it is on.
	static Toggle Toggle(string name, Transform parent, string label, string mark, bool on)
	{
		GameObject go = Parts.Go(name, parent);
		go.Add<Text>(t => t.text = label);
		// The check mark is a Text child showing mark, and isOn is set in the same setup.
		return go.Add<Toggle>(t => { t.graphic = Parts.Text(name + " Check", go.transform, mark); t.isOn = on; });
	}
}
