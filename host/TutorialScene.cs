// Stands in for the engine's scene files and prefabs of the tutorial: the title's button, the intro tile, the sections and their steps, built in code.
using UnityEngine;
using UnityEngine.UI;

public static class TutorialScene
{
	// The title's button that plays the tutorial.
	public static void Title(Transform parent)
	{
		GameObject b = Parts.Go("Tutorial", parent);
		b.Add<BoxCollider>();
		b.Add<Text>(t => t.text = "Play Tutorial");
		b.Add<TutorialPlay>();
	}

	// The HUD parts the tutorial hides (the leader board and the mission goals) and shows (its banner),
	// and the hero's load screen prefab for an area being added (which the game's AddSuddenLoadScreen
	// leaves unshown).
	public static void Hud(RunnerHero hero)
	{
		HudSystem hud = hero.hudSystem;
		hud.tutorialDisable = new[] { hud.leaderBoard.transform, hud.missionCanvas.transform, hud.missionSliderCanvas.transform };
		hud.tutorialEnable = new[] { Parts.Text("Tutorial Banner", hud.pivot, "Tutorial").transform };
		hud.tutorialEnable[0].gameObject.SetActive(false);
		GameObject load = Parts.Prefab("Sudden Load Screen");
		Parts.Text("Area Loading", load.transform, "Loading...");
		hero.suddenLoadScreen = load.Add<SuddenLoadScreen>();
	}

	// The first-play scene's tutorial: the intro tile the run starts on (a straight whose ground runs on
	// 70 past its end, as the area's do; the area's tile set adds it), the queue of tutorial sections, and the failsafe that turns on the run
	// ("Intro Start", the hero's parent) and the tile once the area is in.
	public static void FirstPlay(RunnerHero hero)
	{
		GameObject tile = Parts.Go("Tutorial Intro", null, false);
		tile.Add<BoxCollider>(b => { b.center = new Vector3(0, -0.5f, 65); b.size = new Vector3(12, 1, 130); });
		PivotContainer route = Parts.Make<PivotContainer>("Pivots", tile.transform, p => p.pivots = new System.Collections.Generic.List<Transform>());
		for (int i = 0; i <= 6; i++)
		{
			Transform t = Parts.Go("OnrailPivot" + i.ToString("D3"), route.transform).transform;
			t.localPosition = new Vector3(0, 0, 10 * i);
			route.pivots.Add(t);
		}
		tile.Add<TileLoopIntro>(l => { l.tilePivot = route; l.flipType = TileLoop.FlipType.NoFlip; });
		Parts.Make<TutorialIntroFailsafe>("Intro Failsafe", null, f => { f.introStart = hero.transform.parent.gameObject; f.tile = tile; });
		Parts.Make<TutorialSpawnersQueue>("Tutorial Queue", null, q => q.tutorialQueue = new[] {
			Section(TutorialCondition.TapTutorial, Step("Tap", "Tap to slash the enemy in front of you.", Quota(TutorialCondition.TapTutorial, 2)),
				Set(null, 2, EnemySpawn.SpawnPosition.Middle, 0.5f)),
			Section(TutorialCondition.CollectRubies, Step("Rubies", "Swipe left or right to change lanes. Collect the rubies!", Quota(TutorialCondition.CollectRubies, 4))),
			Section(TutorialCondition.KillTutorial, Step("Kill", "Enemies come on every lane: change lanes and slash them.", Quota(TutorialCondition.KillTutorial, 3)),
				Set(null, 3, EnemySpawn.SpawnPosition.All, 0.5f)),
			Section(TutorialCondition.SwipeTurnTutorial, Step("Turn", "At a corner, swipe toward the turn.", Quota(TutorialCondition.SwipeTurnTutorial, 1))),
			Section(TutorialCondition.GeneralTutorial, Step("Grids", null, Timer("Red grids on the road warn of traps ahead."))),
			Section(TutorialCondition.Ready, Step("Ready", "You're ready! Run as far as you can.", Ready)) });
	}

	// An area added for the tutorial gets crates for its loop to put between spawns (the ruby step asks
	// for them from the start), unless it has its own; a spawner hands them its set's pattern clip.
	public static void Doodads(MapSectionLoopStart loop)
	{
		if (TutorialObject.tutorialSkip || loop.genericDoodads.Length > 0) return;
		GameObject crate = EnemiesScene.Crate("Crate", PlatformState.Run);
		crate.Add<Animation>();
		loop.genericDoodads = new[] { new SpawnableData { spawnObject = crate, amount = 3 } };
	}

	// A tutorial section: its step (spawned first, in the middle lane) and its spawn sets.
	static Transform Section(TutorialCondition kind, GameObject step, params EnemySpawn[] sets)
	{
		GameObject go = Parts.Go(kind + " Section", null, false);
		// Every section has a set (one not due for long when it spawns nothing).
		if (sets.Length == 0) sets = new[] { Set(null, 1, EnemySpawn.SpawnPosition.Middle, 1000) };
		go.Add<RunnerEnemySpawner>(s => { s.condition = QuotaCondition.Tutorial; s.tutorialCondition = kind; s.tutorialSpawn = Set(step, 1, EnemySpawn.SpawnPosition.Middle, 0); s.enemySpawn = sets; });
		return go.transform;
	}

	// A spawn set; without a prefab the tile canvas's generic enemy comes.
	static EnemySpawn Set(GameObject prefab, int amount, EnemySpawn.SpawnPosition lanes, float rate)
	{
		return new EnemySpawn { spawnData = new SpawnableData { spawnObject = prefab, amount = 1 }, amount = amount, left = amount, rate = rate, position = lanes };
	}

	// A step prefab (inactive, so its copies wake when placed): the TutorialObject, the splash that holds
	// the game until its button is pressed (none without a tip), and what ends the step.
	static GameObject Step(string name, string tip, System.Action<TutorialObject> end)
	{
		GameObject go = Parts.Prefab(name + " Step");
		go.SetActive(false);
		TutorialObject step = go.Add<TutorialObject>();
		if (tip != null)
		{
			GameObject s = Parts.Go("Splash", go.transform);
			TutorialSplash splash = s.Add<TutorialSplash>(t => t.canvas = s.Add<Canvas>());
			Parts.Text("Tip", s.transform, tip);
			// The button ends the splash and hides it at once (its Update would stop time again).
			Button ok = Parts.Button("Got It", s.transform, splash, "EndSplash");
			ok.onClick.AddPersistentListener(s, "SetActive", false);
			ok.gameObject.Add<Text>(t => t.text = "Got it!");
		}
		end(step);
		return go;
	}

	// The goal: its text counts down what is left; met, it ends the step.
	static System.Action<TutorialObject> Quota(TutorialCondition kind, int goal)
	{
		return step => Parts.Go("Tutorial Goal", step.transform).Add<TutorialQuota>(q =>
		{
			q.tutorialParent = step;
			q.tutorialCondition = kind;
			q.quotaEnd = goal;
			q.quotaText = q.gameObject.Add<Text>();
			q.canvas = q.gameObject.Add<CanvasGroup>();
		});
	}

	// A tip shown for a while, then the step ends.
	static System.Action<TutorialObject> Timer(string tip)
	{
		return step =>
		{
			Parts.Text("Tutorial Goal", step.transform, tip);
			step.gameObject.Add<TutorialTimer>(t => t.tutorialParent = step);
		};
	}

	// The last step ends the tutorial a while after its splash.
	static void Ready(TutorialObject step)
	{
		step.gameObject.Add<DestroyInSeconds>(d => d.tutorialParent = step);
	}
}
