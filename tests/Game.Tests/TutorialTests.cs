using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The tutorial: the title's button plays it in the first-play scene, a section at a time, each with its
// splash and goal, until it ends and is remembered.
public class TutorialTests : IDisposable
{
	static RunnerHero Hero { get { return RunnerHero.current; } }
	static Vector3 At(Component c) { return Hero.GetTransformPoint(c.transform.position); }

	// A new player's start and the title's tutorial button.
	static string Start()
	{
		Play.Start(true);
		return Play.Do("click Tutorial", "frames 60", "screen");
	}

	// The next test starts with normal runs.
	public void Dispose() { TutorialObject.tutorialSkip = true; }

	// Plays as a player following the tutorial, until done: presses each splash's button, moves to the
	// lane of the nearest ruby or enemy ahead and taps an enemy in reach (Play.Run swipes at turns).
	// Returns each goal the screen showed.
	static List<string> Follow(int frames, Func<bool> done)
	{
		var goals = new List<string>();
		for (int i = 0; i < frames && !done(); i++)
		{
			string screen = Play.Do("screen"), goal = screen.Split('\n').FirstOrDefault(l => l.StartsWith("Tutorial Goal: "));
			if (goal != null && goal.Substring(15) != goals.LastOrDefault()) goals.Add(goal.Substring(15));
			if (screen.Contains("Got It: ")) Play.Do("click Got It");
			Component next = UnityEngine.Object.FindObjectsOfType<CollectableObject>().Cast<Component>().Concat(UnityEngine.Object.FindObjectsOfType<RunnerEnemy>().Where(e => !e.isDying))
				.Where(c => At(c).z > 2 && At(c).z < 120).OrderBy(c => At(c).z).FirstOrDefault();
			if (next != null && Hero.skidTurnDirection == 0 && Math.Abs(At(next).x) > 1.5f) Play.Do(At(next).x < 0 ? "swipe left" : "swipe right");
			else if (next is RunnerEnemy && At(next).z < 12) Play.Do("tap");
			Play.Run(1);
		}
		return goals;
	}

	[Fact]
	public void TheTutorialButtonLoadsTheTutorialRunWithSkippingOff()
	{
		string screen = Start();
		Assert.Contains("scene 18: Additive Load System", screen);
		Assert.False(TutorialObject.tutorialSkip);
		// The failsafe turned the run on once the area was in: the run starts on the intro tile, which the
		// area's tiles took in, with the tutorial's first section.
		Assert.True(Hero.gameObject.activeInHierarchy);
		Assert.True(TileLoopIntro.current.gameObject.activeSelf);
		Assert.Equal(GameTile.TileType.TutorialIntro, Hero.tileCanvas.GetGameTiles().Last().tileType);
		Assert.Same(TutorialSpawnersQueue.current.tutorialQueue[0], MapSectionLoopStart.currentSpawnerObject);
		Assert.Contains("Tutorial Banner: Tutorial", screen);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ANewPlayersFirstMissionIsTheTutorialRun()
	{
		Play.Start(true);
		Assert.Contains("Tutorial Hint: ", Play.Do("frames 2", "screen"));
		string screen = Play.Map("click Mission 1", "click Play", "frames 60", "screen");
		Assert.Contains("scene 18: Additive Load System", screen);
		Assert.Contains("Tutorial Banner: Tutorial", screen);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheTutorialButtonAfterARunLoadsTheTutorialRun()
	{
		Play.Start();
		Play.Map("click Mission 1", "click Play", "frames 60", "click Menu Button", "frames 60");
		string screen = Play.Do("click Tutorial", "frames 60", "screen");
		Assert.Contains("scene 18: Additive Load System", screen);
		Assert.Contains("Tutorial Banner: Tutorial", screen);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ASectionsSplashHoldsTheGameUntilItsButtonIsPressed()
	{
		Start();
		Assert.True(Play.Run(600, () => GameObject.Find("Got It") != null));
		float distance = Hero.hudSystem.currentScore.distanceCount;
		string screen = Play.Do("frames 120", "screen");
		Assert.Contains("Tip: Tap to slash the enemy in front of you.", screen);
		Assert.Contains("Got It: Got it!", screen);
		Assert.DoesNotContain("Score: ", screen);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(distance, Hero.hudSystem.currentScore.distanceCount);
		screen = Play.Do("click Got It", "frames 60", "screen");
		Assert.DoesNotContain("Got It", screen);
		Assert.Contains("Tutorial Goal: Beat 2 Enemies", screen);
		Assert.Contains("Score: ", screen);
		Assert.Equal(1, Time.timeScale);
		Assert.True(Hero.hudSystem.currentScore.distanceCount > distance);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EachSectionShowsItsGoalCountsItDownAndTheNextBeginsWhenItIsMet()
	{
		Start();
		List<string> goals = Follow(4000, () => MapSectionLoopStart.currentSpawnerObject != null && MapSectionLoopStart.currentSpawnerObject.name == "Ready Section");
		Assert.Matches("^Beat 2 Enemies\\|Beat 1 Enemy\\|Collect 4 Rubies\\|.*Collect 1 Ruby\\|Beat 3 Enemies\\|Beat 2 Enemies\\|Beat 1 Enemy\\|"
			+ "Turn in a  Corner Once\\|Red grids on the road warn of traps ahead\\.$", string.Join("|", goals));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheEndTurnsSkippingOnAndIsRememberedSoTheNextRunIsNormal()
	{
		Start();
		Follow(4000, () => TutorialObject.tutorialSkip);
		Assert.True(Play.Run(600, () => PlayerPrefs.HasKey("TimesAppOpened")));
		Assert.True(TutorialObject.tutorialSkip);
		Assert.DoesNotContain("Tutorial Banner", Play.Do("frames 60", "screen"));
		// A second start: the title, then mission 1 plays as a normal run.
		Play.Restart();
		Assert.Equal(1, PlayerPrefs.GetInt("TimesAppOpened"));
		Assert.DoesNotContain("Tutorial Hint", Play.Do("screen"));
		string screen = Play.Map("click Mission 1", "click Play", "frames 60", "screen");
		Assert.Contains("scene 3: Campaign Gameplay 3", screen);
		Assert.DoesNotContain("Tutorial", screen);
		Assert.DoesNotContain(Hero.tileCanvas.GetGameTiles(), t => t.tileType == GameTile.TileType.TutorialIntro);
		Assert.Empty(Engine.Errors);
	}
}
