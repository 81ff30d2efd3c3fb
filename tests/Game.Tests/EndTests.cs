using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Pause, death and revive, the slot machine and the end of a run, played through the gameplay scene.
public class EndTests
{
	static RunnerHero Hero { get { return RunnerHero.current; } }

	// Plays mission 1 (or another) as the map's Play button does.
	static void Mission(int index = 0)
	{
		MissionPlay.OpenMission(Missions.All()[index]);
		Assert.Contains("scene 3: Campaign Gameplay 3", Play.Do("frames 10", "screen"));
	}

	// Mission 2 (50 rubies for its first star), open after a one-star win of mission 1, with a best of 200
	// saved: rubies, sakura and kills (two by shuriken) on the way, as pickups and an enemy's death add
	// them, then a death.
	static ScoreTable PlayMission2()
	{
		Play.Start();
		PlayerPrefs.SetInt("Unlocked Mission 2", 1);
		PlayerPrefs.SetFloat("Star Mission 1", 1);
		PlayerPrefs.SetInt("HighScore", 200);
		Play.Restart();
		Mission(1);
		for (int i = 0; i < 50; i++) Hero.hudSystem.AddCollectable(CollectableType.Ruby);
		for (int i = 0; i < 5; i++) Hero.hudSystem.AddCollectable(CollectableType.MemoryFragment);
		for (int i = 0; i < 15; i++) Hero.EnemyKilled(0, i < 2, PlayerDeath.Mook);
		Play.Die();
		return Hero.hudSystem.currentScore;
	}

	static float Distance { get { return Hero.hudSystem.currentScore.distanceCount; } }

	[Fact]
	public void PauseFreezesTheRunAndResumeCountsDownBackIntoIt()
	{
		Play.Start();
		Mission();
		Play.Do("seconds 1", "click Pause");
		float distance = Distance;
		string s = Play.Do("seconds 2", "screen");
		Assert.Contains("Mission Level: Mission 1", s);
		Assert.Contains("Mission Bar 3 Goal: Collect <color=#ff0000>", s);
		Assert.DoesNotContain("Score:", s);
		Assert.Equal(distance, Distance);
		Play.Do("click Resume", "seconds 1.5");
		Assert.Equal("2", GameObject.Find("Count Down").GetComponent<Image>().sprite.name);
		Assert.Equal(distance, Distance);
		s = Play.Do("seconds 3", "screen");
		Assert.DoesNotContain("Paused", s);
		Assert.Contains("Score:", s);
		Assert.True(Distance > distance);
		// Leaving the app pauses too; coming back keeps the pause screen until resumed.
		distance = Distance;
		Assert.Contains("Paused", Play.Do("leave", "return", "seconds 1", "screen"));
		Assert.Equal(distance, Distance);
		// At mission level 3 the first goal (5 skill uses) counts this run's use.
		PlayerPrefs.SetInt("MissionLevel", 2);
		Play.Restart();
		Mission();
		Hero.hudSystem.AddActiveSkillUse();
		Assert.Contains("Mission Bar 1 Goal: Use <color=#ff0000>4</color>", Play.Do("seconds 1", "click Pause", "frames 2", "screen"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ReviveSpendsSakuraOrTheRunEnds()
	{
		Play.Start();
		Mission();
		string s = Play.Die();
		Assert.Contains("Revive Price: Revive for 20 sakura?", s);
		Assert.Contains("Sakura: 0", s);
		Play.Do("click Revive", "seconds 1");
		Assert.True(Hero.isDying);
		Assert.Contains("Run Score", Play.GiveUp("seconds 1", "screen"));
		// With 30 sakura saved the revive spends 20 and the run goes on.
		PlayerPrefs.SetInt("sakuraCountOverall", 30);
		Play.Restart();
		Mission();
		Assert.Contains("Sakura: 30", Play.Die());
		Play.Do("click Revive");
		Assert.False(Hero.isDying);
		Assert.Equal(10, PlayerPrefs.GetInt("sakuraCountOverall"));
		float distance = Distance;
		Play.Run(300);
		Assert.False(Hero.isDying);
		Assert.True(Distance > distance + 10);
		Assert.Contains("Score:", Play.Do("screen"));
		// With 10 saved, the rest of the price comes from the run's sakura.
		PlayerPrefs.SetInt("sakuraCountOverall", 10);
		Play.Restart();
		Mission();
		for (int i = 0; i < 15; i++) Hero.hudSystem.AddCollectable(CollectableType.MemoryFragment);
		Play.Die();
		int sakura = Hero.hudSystem.currentScore.sakuraCount;
		Play.Do("click Revive");
		Assert.Equal((0, sakura - 10), (PlayerPrefs.GetInt("sakuraCountOverall"), Hero.hudSystem.currentScore.sakuraCount));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ATokenSpinsTheSlotMachineBeforeTheResultsAndItsRewardGoesToTheNextRun()
	{
		Play.Start();
		Mission();
		// A token's pickup (the route may hold one too).
		Hero.hudSystem.AddCollectable(CollectableType.SlotMachine);
		Play.Die();
		string s = Play.Do("click Give Up", "seconds 1.5", "screen");
		Assert.Contains("Tap To Stop: Tap to stop!", s);
		Assert.DoesNotContain("Run Score", s);
		Image reel = GameObject.Find("Reel").GetComponent<Image>();
		Play.Do("tap", "seconds 3");
		string won = reel.sprite.name;
		Assert.Equal(won, Play.Do("seconds 1") + reel.sprite.name);
		Assert.Equal(won, RunnerHero.NextSlotMachineBonus.ToString());
		s = Play.Do("tap", "seconds 1", "screen");
		Assert.DoesNotContain("Slot", s);
		Assert.Contains("Run Score", s);
		Play.Do("seconds 6", "click Replay", "frames 40");
		Assert.Equal(won, Hero.slotMachineBonus.ToString());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ResultsCountUpAndSaveTheBestStarsTotalsExperienceAndUnlocks()
	{
		ScoreTable run = PlayMission2();
		int score = (int)run.currentScore, xp = (run.killCount - run.killShurikenCount) * 8, level = 0;
		for (; xp >= ScoreTable.levelXp[level]; level++) xp -= ScoreTable.levelXp[level];
		string s = Play.GiveUp("seconds 2", "screen");
		foreach (string line in new[] { "Run Score: " + score.ToString("n0"), "Distance: " + (int)(run.distanceCount * 0.4f) + " meters", "Beaten: " + run.killCount, "Mission Title: Mission 2", "Level: 1" })
			Assert.Contains(line, s);
		s = Play.Do("seconds 4", "screen");
		foreach (string line in new[] { "Final Score: " + score.ToString("n0"), "Record: New Best: " + score.ToString("n0"), "New Best Score: " + score.ToString("n0"), "Sakura: " + run.sakuraCount, "Rubies: " + run.collectableCount })
			Assert.Contains(line, s);
		Assert.Equal(score, PlayerPrefs.GetInt("HighScore"));
		Assert.Equal(run.killCount, PlayerPrefs.GetInt("killCount"));
		Assert.Equal((level, xp), (PlayerPrefs.GetInt("Level"), PlayerPrefs.GetInt("Level XP")));
		// The stars wait for the popup to close.
		Assert.Equal(0, GameObject.Find("Star 1").GetComponent<Slider>().value);
		s = Play.Do("click New Best Popup OK", "seconds 3", "screen");
		Assert.Equal(1, GameObject.Find("Star 1").GetComponent<Slider>().value);
		Assert.True(PlayerPrefs.GetFloat("Star Mission 2") >= 1);
		Assert.Equal(1, PlayerPrefs.GetInt("Unlocked Mission 3"));
		Assert.Contains("\nUnlock Popup Text: New mission unlocked!", s);
		Assert.Contains("Level: " + (level + 1), s);
		Assert.Contains("Next Mission: Play / Mission 3", s);
		Assert.Equal((run.sakuraCount, run.collectableCount), (PlayerPrefs.GetInt("sakuraCountOverall"), PlayerPrefs.GetInt("collectableCountOverall")));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AfterTheResultsReplayNextMissionMenuAndUnlockAll()
	{
		Play.Start();
		PlayerPrefs.SetInt("Unlocked Mission 2", 1);
		PlayerPrefs.SetFloat("Star Mission 1", 1);
		Play.Restart();
		Mission();
		Play.Die();
		Assert.Contains("Next Mission: Play / Mission 2", Play.GiveUp("seconds 7", "screen"));
		// Unlock-all: its price is added to the rubies, as SpendCurrency does, and the stars fill.
		int rubies = ScoreTable.GetOverallScore().collectableCount;
		Play.Do("click Get 3 Stars", "frames 2");
		Assert.Equal(3f, PlayerPrefs.GetFloat("Star Mission 1"));
		Assert.Equal(rubies + 5000, PlayerPrefs.GetInt("collectableCountOverall"));
		Assert.Equal(1, GameObject.Find("Star 3").GetComponent<Slider>().value);
		RunnerHero first = Hero;
		Play.Do("click Replay", "frames 40");
		Assert.NotSame(first, Hero);
		Assert.Equal(1, Hero.GetMission().missionNumber);
		// The same run's results on new starts: the next mission, then the menu.
		Play.Restart();
		Mission();
		Play.Die();
		Play.GiveUp("seconds 7", "click Next Mission", "seconds 2", "frames 10");
		Assert.Equal(2, Hero.GetMission().missionNumber);
		Play.Restart();
		Mission();
		Play.Die();
		Assert.Contains("scene 0: Title Screen", Play.GiveUp("seconds 7", "click Main Menu", "frames 40", "screen"));
		// Unlock-all bought as soon as the results show, before the score step: the score still counts and saves.
		PlayerPrefs.SetFloat("Star Mission 1", 1);
		Play.Restart();
		Mission();
		Play.Die();
		float distance = PlayerPrefs.GetFloat("distanceCount");
		Play.GiveUp();
		Assert.True(Play.Run(600, () => GameObject.Find("Get 3 Stars") != null, false));
		Assert.Contains("Final Score: ", Play.Do("click Get 3 Stars", "seconds 3", "screen"));
		Assert.Equal(distance + Distance, PlayerPrefs.GetFloat("distanceCount"), 2);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ASecondStartShowsTheSavedBestStarsAndUnlocksOnTheMap()
	{
		ScoreTable run = PlayMission2();
		int score = (int)run.currentScore;
		Play.GiveUp("seconds 7", "click New Best Popup OK", "seconds 3");
		Play.Restart();
		Assert.Equal(run.collectableCount, ScoreTable.GetOverallScore().earnedCountOverall);
		string s = Play.Map("screen");
		Assert.Contains("Mission 3 Label: Mission 3", s);
		Assert.Equal("Star", GameObject.Find("Mission 2 Star 1").GetComponent<SpriteRenderer>().sprite.name);
		Assert.Contains("Highscore: " + score.ToString("n0"), Play.Do("click Mission 2", "screen"));
		Assert.Empty(Engine.Errors);
	}
}
