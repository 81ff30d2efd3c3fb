// Stands in for the engine's scene file of scene 0: the mission map part, built in code.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class MapScene
{
	public static void Build()
	{
		// Missions.All hands back its cached array after the first build, so building the map
		// again reuses the same settings objects instead of making a second set.
		MissionMapSettings[] missions = Missions.All();
		Parts.Make<MissionFullList>("Mission List", null, l => l.mission = missions);
		// One icon entry per distinct mission type: the seven missions hold six types, since Kill
		// appears twice, so six sprites named like "Kill Icon" are made.
		MissionIconSet iconSet = Parts.Make<MissionIconSet>("Mission Icons", null, s => s.icons = missions.Select(m => m.GetMissionType()).Distinct()
			.Select(t => new MissionIconData { missionType = t, sprite = Parts.Sprite(t + " Icon") }).ToArray());

		// The title's side: the window of a mission, its popups and the transition that starts it.
		GameObject win = Parts.Go("Mission Window", null, false), locked = Parts.Go("Locked Window", null, false);
		Parts.Text("Locked Text", locked.transform, "Earn more stars to unlock this mission");
		Closer("Locked OK", locked);
		// Parented under the window, so this popup can only show while the window itself is
		// active.
		GameObject poor = Parts.Go("Not Enough Rubies", win.transform, false);
		Parts.Text("Rubies Text", poor.transform, "Not enough rubies");
		Closer("Rubies OK", poor);
		var transition = Parts.Make<TransitionAnimation>("Transition");
		transition.gameObject.SetActive(false);
		// The single event sits at 0.5 s, the clip's full length, so it fires once as the one-shot
		// transition ends.
		transition.gameObject.Add<Animation>(a => a.clip = Parts.Clip("Transition", 0.5f, WrapMode.Once, "0.5:SendMessageUpwards"));

		// The 3D map: its cameras, the area checks with their tiles, an icon per mission.
		GameObject map = Parts.Go("Campaign Map", null, false), cameras = Parts.Go("Map Cameras", map.transform);
		GameObject camera = Parts.Make<Camera>("Map Camera", cameras.transform).gameObject;
		Transform spot = Parts.Go("Character Spot", camera.transform).transform;
		// The newest icon lies this far ahead of the camera once the map has scrolled to it.
		spot.localPosition = new Vector3(0, 0, 357f * 1053f / 33300f);
		Transform[] checks = new Transform[3];
		GameObject[] tiles = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			// Check i is named for area i × 3 (areas 0, 3 and 6) and placed at z = 0, 40 and 80.
			// The icons' area offset in Icon uses the same 40-unit step.
			checks[i] = Parts.Go(MissionWindow.GetAreaName(i * 3), map.transform).transform;
			checks[i].localPosition = new Vector3(0, 0, 40 * i);
			tiles[i] = Parts.Go(checks[i].name + " Tile", map.transform);
		}
		Sprite star = Parts.Sprite("Star"), noStar = Parts.Sprite("No Star");
		// Every icon gets the same pair, the mission window and the locked popup, as its objects.
		MissionLevelIcon[] icons = missions.Select(m => Icon(m, map.transform, iconSet, star, noStar, new[] { win, locked })).ToArray();

		// The scroll view over the map.
		GameObject ui = Parts.Go("Map UI", null, false);
		// Created with a RectTransform component, so the cast on its transform is valid.
		var content = (RectTransform)new GameObject("Map Content", typeof(RectTransform)).transform;
		content.SetParent(ui.transform, false);
		content.sizeDelta = new Vector2(640, 33300);
		MissionMapUI mapUI = ui.Add<MissionMapUI>(u =>
		{
			// Vertical scrolling only; the content is 640 wide by 33300 tall.
			u.scrollRect = ui.Add<ScrollRect>(s => { s.content = content; s.horizontal = false; });
			u.content = content;
			u.scrollCamera = camera;
			u.titleScreenCharacter = TitleScreen.current.character;
			u.titleScreenCharacterSpot = spot;
			u.mapChecks = checks;
			u.mapTiles = tiles;
			// An empty array, not null, so code that loops over it has nothing to do.
			u.missionObjects = new GameObject[0];
			u.levelIcons = icons;
			u.mapName = Parts.Text("Map Name", ui.transform);
		});
		Parts.Button("Unlock All", ui.transform, mapUI, "UnlockAll").gameObject.Add<Text>(t => t.text = "Unlock all missions");

		MissionWindow window = win.Add<MissionWindow>(w =>
		{
			w.textLevelArea = Parts.Text("Area", win.transform);
			w.textMissionLevel = Parts.Text("Mission", win.transform);
			w.textHighscore = Parts.Text("Highscore", win.transform);
			w.textMissionMain = Parts.Text("Goal Type", win.transform);
			w.textMissionSecondary = Parts.Text("Goal", win.transform);
			w.textMissionSpecial = Parts.Text("Special", win.transform);
			w.imageMission = Parts.Make<MissionIcon>("Goal Icon", win.transform, c => { c.iconSet = iconSet; c.image = c.gameObject.Add<Image>(); });
			w.textStars = Enumerable.Range(1, 3).Select(i => Parts.Text("Star " + i + " Goal", win.transform)).ToArray();
			w.sliderStars = Enumerable.Range(1, 3).Select(i => Parts.Make<Slider>("Star " + i, win.transform)).ToArray();
			w.missionCameras = cameras;
			w.titleScreenSystem = TitleScreen.current;
			w.campaignMap = map;
			w.missionMapUI = mapUI;
			w.missionUnlockInsufficientPopup = poor;
			w.lockedWindow = locked;
		});
		window.skipButton = Parts.Button("Unlock Stars", win.transform, window, "UnlockStars").gameObject;
		window.skipButton.Add<Text>(t => t.text = "Get 3 stars");
		window.skipButtonText = Parts.Text("Unlock Price", window.skipButton.transform);
		Parts.Button("Close", win.transform, window, "Close").gameObject.Add<Text>(t => t.text = "Back to map");
		// The first persistent listener sends "MISSION" to the first session's event method. The
		// second, added below, starts the transition with a MissionPlay component that lives on
		// this button.
		Button play = Parts.Button("Play", win.transform, TitleScene.firstSession, "FuseboxxEvent", "MISSION");
		play.gameObject.Add<Text>(t => t.text = "Play");
		play.onClick.AddPersistentListener(transition, "PressMissionPlay", play.gameObject.Add<MissionPlay>());
		// Lets the store button reach the mission window.
		TitleScene.storeButton.missionWindow = window;

		// On the title: quick play, and in the map category the way to the map (the window's Close shows it) and the map picker.
		TapToPlayButton tap = Parts.Make<TapToPlayButton>("Tap To Play", TitleScene.menu.transform, t =>
		{
			t.image = t.gameObject.Add<Image>();
			t.thumbnails = new[] { Parts.Sprite("Stage 1"), Parts.Sprite("Stage 2") };
			t.stagePlayButtons = new[] { "Stage 1", "Stage 2" }.Select(k => Parts.Make<BuyButtonStore>(k, t.transform, b => b.itemKey = k)).ToArray();
		});
		tap.gameObject.Add<BoxCollider>();
		Parts.Text("Tap Text", tap.transform, "Tap to play");
		Transform mapPivot = TitleScene.mapCategory.pivotTransform.transform;
		// Calls the window's Close, which is the way to the campaign map.
		Parts.Button("Map Button", mapPivot, window, "Close").gameObject.Add<Text>(t => t.text = "Campaign Map");
		var particle = Parts.Make<ParticleSystem>("Confirm Particle", Parts.Go("Confirm", mapPivot).transform);
		for (int i = 1; i <= 2; i++)
		{
			int scene = i;
			// Each picker carries its own scene number, 1 or 2, and the particle system they all
			// share.
			GameObject pick = Parts.Make<TitleScreenMap>("Map " + i, mapPivot, p => { p.gotoScene = scene; p.confirmParticle = particle; }).gameObject;
			pick.Add<MeshRenderer>(r => r.material = Parts.Material("Outline"));
			pick.Add<TextMesh>(t => t.text = "Scene " + scene);
			pick.Add<BoxCollider>();
		}
		Parts.Make<TitleScreenMapDescription>("Map Description", mapPivot).gameObject.Add<TextMesh>();
		// Assigned last, once the window's own buttons exist.
		window.titleScreenObject = new[] { TitleScene.menu, win };
	}

	// A map icon: its label, stars and lock; a click opens its mission.
	static MissionLevelIcon Icon(MissionMapSettings m, Transform map, MissionIconSet set, Sprite star, Sprite noStar, GameObject[] guards)
	{
		string name = "Mission " + m.missionNumber;
		GameObject go = Parts.Go(name, map), stars = Parts.Go(name + " Stars", go.transform), locked = Parts.Go(name + " Lock", go.transform, false);
		// The z position is 40 × (area / 3) + 6 × ((number − 1) % 15) + 12, using integer
		// division. For example, mission 47 in area 3 sits at 40 + 6 + 12 = 58.
		go.transform.localPosition = new Vector3(0, 0, 40 * (m.GetAreaNumber() / 3) + 6 * ((m.missionNumber - 1) % 15) + 12);
		// The collider gives the click a surface to hit; MissionLevelIconButton below is added to
		// this same object.
		go.Add<BoxCollider>();
		MissionLevelIcon icon = go.Add<MissionLevelIcon>(i =>
		{
			i.missionSettings = m;
			// On the map the mission icon draws through a SpriteRenderer, where the window's icon
			// uses a UI Image.
			i.missionIcon = go.Add<MissionIcon>(c => { c.iconSet = set; c.sprite = go.Add<SpriteRenderer>(); });
			i.buttonTextMesh = Parts.Make<TextMesh>(name + " Label", go.transform);
			i.starRequirementTextMesh = Parts.Make<TextMesh>(name + " Stars Needed", locked.transform);
			i.renderStars = Enumerable.Range(1, 3).Select(k => Parts.Make<SpriteRenderer>(name + " Star " + k, stars.transform, r => r.sprite = noStar)).ToArray();
			i.acquiredStar = star;
			// Stars are drawn by the three sprite renderers, so both UI star arrays are left
			// empty.
			i.sliderStars = new Slider[0];
			i.imageStars = new Image[0];
			// When the mission is locked its stars are hidden and the lock object, which starts
			// inactive, is shown.
			i.disableWhenLocked = new[] { stars };
			i.enableWhenLocked = new[] { locked };
			i.unplayedEffect = Parts.Go(name + " New", go.transform, false);
			i.objects = guards;
		});
		go.Add<MissionLevelIconButton>(b => b.missionLevelIcon = icon);
		return icon;
	}

	// A button that hides a popup, as the scene's inspector wires GameObject.SetActive(false).
	static void Closer(string name, GameObject popup)
	{
		// A null target adds no listener here, so the only handler is the one added on the next
		// line.
		Button b = Parts.Button(name, popup.transform, null, null);
		// The persistent call passes false, so a click deactivates the popup.
		b.onClick.AddPersistentListener(popup, "SetActive", false);
		b.gameObject.Add<Text>(t => t.text = "OK");
	}
}
