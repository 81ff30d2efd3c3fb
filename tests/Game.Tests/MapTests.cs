/*
 * Drives the campaign map, mission windows and the scene loader through Play's helpers, which
 * start the game on fresh saved data and return the printed screen text. A test first calls
 * Play.Start, writes any PlayerPrefs keys it needs, then calls Play.Restart so the game reads them
 * again before Play.Map opens the map. Assertions check the returned screen lines, scene objects
 * found by name, saved values and the tracking event list. Each test also checks that
 * Engine.Errors is empty.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The mission map, starting a mission through the loading scenes, and the scene switcher.
public class MapTests
{
	/// <summary>
	/// Finds a scene object by name and returns its sprite's name; a missing object gives a null
	/// reference, so the test throws instead of failing an assertion.
	/// </summary>
	static string Sprite(string name) { return GameObject.Find(name).GetComponent<SpriteRenderer>().sprite.name; }

	[Fact]
	public void MapShowsLocksAndStarsScrollsAndTheCharacterRunsToTheNewestMission()
	{
		Play.Start();
		// These values are written after the first start and only take effect once Restart
		// relaunches the game on the same data.
		PlayerPrefs.SetInt("Unlocked Mission 46", 1);
		PlayerPrefs.SetFloat("Star Mission 1", 2);
		Play.Restart();
		string s = Play.Map("screen");
		Assert.Contains("Mission 46 Label: Mission 46", s);
		Assert.Contains("Mission 47 Label: Locked", s);
		Assert.Contains("Map Name: Grass Fields", s);
		// Mission 1 has 2 stars saved, so its star icons 1 and 2 show "Star" and icon 3 shows "No
		// Star".
		Assert.Equal(new[] { "Star", "Star", "No Star" }, new[] { 1, 2, 3 }.Select(k => Sprite("Mission 1 Star " + k)));
		Transform hero = TitleScreen.current.character.transform, camera = GameObject.Find("Map Camera").transform, spot = GameObject.Find("Character Spot").transform;
		// The map character begins at the newest unlocked mission, 46, compared on z to 2 decimal
		// places.
		Assert.Equal(GameObject.Find("Mission 46").transform.position.z, hero.position.z, 2);
		float z = camera.position.z;
		// Swiping up scrolls the map: the camera's z falls and the shown area name changes.
		Assert.Contains("Map Name: Catacombs", Play.Do("swipe up", "screen"));
		Assert.True(camera.position.z < z);
		// Right after the scroll the character is still more than 0.1 ahead of its spot; one
		// second later it has run onto it.
		Assert.True(hero.position.z > spot.position.z + 0.1f);
		Play.Do("seconds 1");
		Assert.Equal(spot.position.z, hero.position.z, 2);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void UnlockedIconOpensItsWindowAndALockedOneStartsNothing()
	{
		Play.Start();
		string s = Play.Map("click Mission 1", "screen");
		// The high score line is formatted with "n0", so the value carries group separators, as in
		// "2,000" on the star 3 goal.
		foreach (string line in new[] { "Area: Catacombs", "Mission: Mission 1", "Highscore: " + ScoreTable.HighScore.ToString("n0"), "Goal Type: Distance", "Star 1 Goal: 500", "Star 3 Goal: 2,000" })
			Assert.Contains(line, s);
		s = Play.Do("click Close", "screen");
		Assert.DoesNotContain("Area:", s);
		Assert.Contains("Map Name: Catacombs", s);
		// The count is recorded so the click on locked mission 2 can be shown to log no event.
		int events = FuseboxxTracking.Instance.Events.Count;
		s = Play.Do("click Mission 2", "seconds 1", "screen");
		// A locked icon keeps the title scene (scene 0) loaded and shows the locked text instead
		// of a mission window.
		Assert.StartsWith("scene 0", s);
		Assert.Contains("Locked Text:", s);
		Assert.DoesNotContain("Area:", s);
		Assert.Equal(events, FuseboxxTracking.Instance.Events.Count);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void UnlockStarsSpendsCurrencyAndSavesThreeStars()
	{
		Play.Start();
		Play.Map("click Mission 1");
		// Read before unlocking, so the saved total can be compared to it afterwards.
		int rubies = ScoreTable.GetOverallScore().collectableCount;
		Assert.DoesNotContain("Unlock Price", Play.Do("click Unlock Stars", "screen"));
		// SpendCurrency adds the price to the saved count.
		Assert.Equal(rubies + 5000, PlayerPrefs.GetInt("collectableCountOverall"));
		// Unlocking saves 3 stars for mission 1 and fills all three star sliders in the window to
		// 1.
		Assert.Equal(3f, PlayerPrefs.GetFloat("Star Mission 1"));
		Assert.All(new[] { 1, 2, 3 }, k => Assert.Equal(1f, GameObject.Find("Star " + k).GetComponent<Slider>().value));
		Play.Restart();
		// After the restart mission 2 shows as unlocked and mission 1's third star icon is lit.
		Assert.Contains("Mission 2 Label: Mission 2", Play.Map("screen"));
		Assert.Equal("Star", Sprite("Mission 1 Star 3"));
		// Opened from mission 1's icon, then for mission 2 by its settings: the skip unlocks mission 2.
		Play.Do("click Mission 1");
		MissionWindow.current.Open(Missions.All()[1]);
		Play.Do("click Unlock Stars");
		Assert.Equal(3f, PlayerPrefs.GetFloat("Star Mission 2"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PlayLogsTheStartAndLoadsTheAreasGameplayThroughItsSystemScene()
	{
		Play.Start();
		Assert.Contains("Mission 46 Label: Locked", Play.Map("screen"));
		TitleScreenCharacter character = TitleScreen.current.character;
		PlayerCostume costume = character.costumeSource[character.currentCharacter].GetComponent<PlayerCostume>();
		// Unlock All makes mission 46 playable; 30 frames after Play the run's system scene, scene
		// 7, is loaded.
		Assert.Contains("scene 7: System 1", Play.Do("click Unlock All", "click Mission 46", "click Play", "frames 30", "screen"));
		// Mission 46 has no saved replays, so the last event is LevelStartUnique, with the mission
		// number as its first argument.
		Assert.Equal(("LevelStartUnique", 46), (FuseboxxTracking.Instance.Events.Last().name, (int)FuseboxxTracking.Instance.Events.Last().args[0]));
		Assert.Equal(46, RunnerHero.SelectedMission.missionNumber);
		// The costume shown on the title character is carried into the run as the selected
		// costume.
		Assert.Same(costume, MainCharacterModel.selectedCostume);
		// Two more frames move from the system scene to the area's gameplay scene.
		Assert.Contains("scene 5: Campaign Gameplay 5", Play.Do("frames 2", "screen"));
		Assert.Empty(Engine.Errors);
		// Played before (the end screen counts its replays): a plain start.
		PlayerPrefs.SetInt("Replays Mission ID 1", 1);
		Play.Restart();
		Assert.Contains("scene 6: System 0", Play.Map("click Mission 1", "click Play", "frames 30", "screen"));
		Assert.Equal("LevelStart", FuseboxxTracking.Instance.Events.Last().name);
		Assert.Contains("scene 3: Campaign Gameplay 3", Play.Do("frames 2", "screen"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MenuButtonGoesFromGameplayThroughTheLoadingSceneToTheTitle()
	{
		Play.Start();
		Play.Map("click Mission 1", "click Play", "seconds 1");
		// The button is clicked by the name of the object found, so the command reaches it
		// whatever it is called.
		Assert.Contains("scene 2: Loading", Play.Do("click " + Object.FindObjectOfType<GotoMenuButton>().name, "screen"));
		Assert.Contains("scene 0: Title Screen", Play.Do("frames 3", "screen"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void QuickPlayAndTheMapPickerLoadWhatTheyName()
	{
		Play.Start();
		// Quick play on the home category only; with no mission chosen yet, the gameplay scene's own.
		Assert.StartsWith("scene 0", Play.Do("frames 2", "click Map", "click Tap To Play", "screen"));
		Assert.Contains("scene 6: System 0", Play.Do("click Home", "click Tap To Play", "screen"));
		Assert.Contains("scene 3: Campaign Gameplay 3", Play.Do("frames 40", "screen"));
		// The map picker: the first tap selects and describes, the second loads.
		Play.Restart();
		// One click on "Map 2" only selects it: the title scene stays loaded and shows the map's
		// description.
		string s = Play.Do("frames 2", "click Map", "frames 1", "click Map 2", "screen");
		Assert.StartsWith("scene 0", s);
		Assert.Contains("Map Description: Lorem ipsum dolor sit amet", s);
		Assert.Contains("scene 2: Loading", Play.Do("click Map 2", "screen"));
		Assert.Contains("scene 0: Title Screen", Play.Do("frames 4", "screen"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SceneLoaderStepsToTheNextAndPreviousScene()
	{
		Play.Start();
		// The list is reused below: the second click on "Map 1" loads it, and three frames later
		// the scene select scene is shown.
		string[] toSceneSelect = { "frames 2", "click Map", "frames 1", "click Map 1", "click Map 1", "frames 3", "screen" };
		Assert.Contains("scene 1: Scene Select", Play.Do(toSceneSelect));
		// Next loads the Loading scene first, which reaches the title after three frames.
		Assert.Contains("scene 2: Loading", Play.Do("click Next", "screen"));
		Assert.Contains("scene 0: Title Screen", Play.Do("frames 3", "screen"));
		Assert.Contains("scene 1: Scene Select", Play.Do(toSceneSelect));
		Assert.Empty(Engine.Errors);
		// Back from the first scene it steps to wraps round to the last.
		Assert.Contains("scene 18: Additive Load System", Play.Do("click Back", "screen"));
	}
}
