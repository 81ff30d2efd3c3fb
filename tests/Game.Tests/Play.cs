using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

// Plays the game through the host's commands, as a player types them, with fresh saved data.
public static class Play
{
	public static string DataPath;

	// A player who has played before (the end of the tutorial saved), or else a new player.
	public static void Start(bool newPlayer = false)
	{
		DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
		Directory.CreateDirectory(DataPath);
		if (!newPlayer) File.WriteAllText(Path.Combine(DataPath, "PlayerPrefs.txt"), "i\tTimesAppOpened\t1\n");
		Launch();
	}

	// A second start of the game on the same saved data.
	public static void Restart()
	{
		Commands.Quit();
		Launch();
	}

	// As in a new process, the game's totals and missions cached from the saved data are read again.
	static void Launch()
	{
		ScoreTable.LeaderboardLoaded = ScoreTable.loadedKeys = false;
		ScoreTable.OverallScore = null;
		MissionDetail.currentMission = null;
		RunnerHero.FirstPlay = false;
		RunnerHero.SelectedMission = null;
		Commands.Start(DataPath);
	}

	// Plays up to n frames of a run, until done holds; at a turn pivot it swipes toward the turn, as a
	// player following the road does, unless told to miss the turns.
	public static bool Run(int n, Func<bool> done = null, bool turns = true)
	{
		for (int i = 0; i < n && (done == null || !done()); i++)
		{
			RunnerHero hero = RunnerHero.current;
			if (turns && hero.tileCanvas.IsCurrentTileTurn() && hero.currentPivot == 2 && hero.skidTurnDirection == 0)
				Do(hero.GetDriftDirection() < 0 ? "swipe left" : "swipe right");
			Do("frames 1");
		}
		return done == null || done();
	}

	// From the title's map category to the campaign map, then the given commands.
	public static string Map(params string[] then)
	{
		return Do(new[] { "frames 2", "click Map", "click Map Button", "frames 3" }.Concat(then).ToArray());
	}

	// Runs until the hero misses the first turn (or meets a foe) and dies.
	public static string Die()
	{
		Assert.True(Run(1800, () => RunnerHero.current.isDying, false));
		return Do("frames 10", "screen");
	}

	// Gives up the revive, then runs the commands; a token found on the way (the route has some) first
	// spins the slot machine, which a tap stops and another closes.
	public static string GiveUp(params string[] then)
	{
		Do("click Give Up", "frames 2");
		if (GameObject.Find("Slot Machine") != null) Do("seconds 1.5", "tap", "seconds 3", "tap");
		return Do(then);
	}

	// Runs the commands; returns what the host and the stand-ins printed.
	public static string Do(params string[] commands)
	{
		var output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try
		{
			foreach (string command in commands)
			{
				string printed = Commands.Run(command);
				if (!string.IsNullOrEmpty(printed)) output.WriteLine(printed);
			}
		}
		finally { Console.SetOut(console); }
		return output.ToString();
	}
}
