/*
 * Plays rating, social sign-in, external links, ads, analytics, sharing, tweeting and the purchase
 * listener through Play's commands. Logged swaps Console.Error for a StringWriter while an action
 * runs and restores it in finally, so what the game writes to standard error can be asserted even
 * when the action throws. Mission opens a mission from the map, and Results dies at a missed turn,
 * gives up, waits and returns the run's score, which the share and tweet captions are compared
 * with. Each test checks that Engine.Errors is empty.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Rating, Game Center, links, ads, analytics, sharing, tweeting and the purchase listener: each job played through the host's commands.
public class ServicesTests
{
	// What the game logged (standard error) while it ran.
	static string Logged(Action run)
	{
		var log = new StringWriter();
		TextWriter error = Console.Error;
		Console.SetError(log);
		try { run(); }
		finally { Console.SetError(error); }
		return log.ToString();
	}

	[Fact]
	public void RateOpensTheStoreOrRemembersTheRefusal()
	{
		Play.Start();
		Assert.Contains("OpenURL http://itunes.com", Play.Do("click Settings", "click Rate", "send Rate UserFeedback 1"));
		// Choice 1 opens the store page and leaves "rate" at 0; choice 2 saves -1, which survives
		// a restart and another Rate click.
		Assert.Equal(0, PlayerPrefs.GetInt("rate"));
		Play.Do("click Rate", "send Rate UserFeedback 2");
		Play.Restart();
		Play.Do("click Settings", "click Rate");
		Assert.Equal(-1, PlayerPrefs.GetInt("rate"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void GameCenterDashboardSignsInFirstAndShowsNothing()
	{
		Play.Start();
		Play.Do("click Settings");
		// The refusal goes to standard error, no leaderboard object appears and
		// MissionLevelIcon.UIactive stays false.
		Assert.Contains("Social sign-in refused", Logged(() => Play.Do("click Game Center", "frames 2")));
		Assert.Null(GameObject.Find("Leaderboards"));
		Assert.False(MissionLevelIcon.UIactive);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LinksOpenTheirPages()
	{
		Play.Start();
		string s = Play.Do("click Settings", "click Facebook", "click Twitter");
		Assert.Contains("OpenURL https://fb.me/", s);
		Assert.Contains("OpenURL https://twitter.com/", s);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TitleAsksForAdsThatNeverComeAndTimeRunsOn()
	{
		// The start itself runs inside Logged, so messages from loading the title are captured
		// too.
		string log = Logged(() => { Play.Start(); Play.Do("seconds 1.5"); });
		Assert.Contains("didFailToLoadInterstitial: NoAdFound at location Default", log);
		Assert.Contains("NOT_CONNECTED", log);
		Assert.Equal(1, Time.timeScale);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PurchaseListenerIsOffOnlyInAnActiveRun()
	{
		Play.Start();
		var listener = UnityEngine.Object.FindObjectOfType<SmartIAPListener>();
		// Disabled by hand on the title, the listener is on again a frame later.
		listener.enabled = false;
		Play.Do("frames 1");
		Assert.True(listener.enabled);
		Mission(1);
		// In the run it is found by name: off while running, on while paused, off again 6 seconds
		// after resuming, and on after death.
		listener = GameObject.Find("Purchase Listener").GetComponent<SmartIAPListener>();
		Assert.False(listener.enabled);
		Play.Do("click Pause", "frames 2");
		Assert.True(listener.enabled);
		Play.Do("click Resume", "seconds 6");
		Assert.False(listener.enabled);
		Play.Die();
		Assert.True(listener.enabled);
		Assert.Empty(Engine.Errors);
	}

	// Mission N from the map, as the player opens it.
	static void Mission(int n)
	{
		Play.Map("click Mission " + n, "click Play", "frames 40");
	}

	// Dies at the first missed turn, gives up and waits for the results; returns the run's score.
	static int Results(string wait = "seconds 10")
	{
		Play.Die();
		Play.GiveUp(wait);
		return (int)RunnerHero.current.hudSystem.currentScore.currentScore;
	}

	[Fact]
	public void ShareSavesAScreenshotSendsTheScoreAndTheScorePanelComesBack()
	{
		Play.Start();
		// A saved high score of 5 lets the run beat it, which brings up the Share Best button.
		PlayerPrefs.SetInt("HighScore", 5);
		Play.Restart();
		Mission(1);
		int score = Results();
		Assert.Contains("EXTRA_TEXT, New Highscore " + score + " in #", Play.Do("click Share Best", "frames 2"));
		string s = Play.Do("click New Best Popup OK", "click Share", "frames 2");
		// Single fails if the share wrote no PNG or more than one into the test's data folder.
		string png = Directory.GetFiles(Play.DataPath, "*.png").Single();
		Assert.Contains("EXTRA_STREAM, android.net.Uri.parse(file://" + png + ")), putExtra(android.content.Intent.EXTRA_TEXT, Scored " + score + " in #", s);
		// These are the first four bytes of the PNG file signature.
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(png).Take(4));
		Assert.NotNull(GameObject.Find("Share"));
		Assert.Null(GameObject.Find("Mission Overview"));
		Assert.Equal(0, GameObject.Find("Share Logo").GetComponent<CanvasGroup>().alpha);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TweetSignsInWithThePinAndPostsTheCaptionOrCancels()
	{
		Play.Start();
		Mission(1);
		int score = Results();
		Assert.Contains("OpenURL https://api.twitter.com/oauth/authorize?oauth_token=", Play.Do("click Tweet", "frames 2"));
		Assert.Contains("GUI: [Enter PIN]", Play.Do("screen"));
		// Cancelling removes the PIN dialog and posts nothing; the second attempt types a PIN and
		// posts exactly one tweet carrying the score.
		Assert.DoesNotContain("Enter PIN", Play.Do("click Cancel Request", "frames 2", "screen"));
		Assert.Empty(SysTwitter.I.Tweets);
		string s = Play.Do("click Tweet", "frames 2", "type 1234567", "click Enter PIN", "frames 3", "screen");
		Assert.Equal(new[] { "I scored " + score + " points! Try to beat me! #projectninja" }, SysTwitter.I.Tweets);
		Assert.Contains("Twitter Alert: Tweeting Score", s);
		Assert.DoesNotContain("Enter PIN", s);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ResultsSendTheLevelsFailOrWinAndReportNoScoreSignedOut()
	{
		Play.Start();
		// Mission 1 ends without its goal, so a failed stage is logged; nothing reports a social
		// score while no one is signed in.
		string log = Logged(() => { Mission(1); Results(); });
		Assert.Contains("Analytics LevelStartUnique(1)", log);
		Assert.Contains("Analytics LevelStageFailed(1, {", log);
		Assert.DoesNotContain("Social score", log);
		// Mission 2's first star (50 rubies) unlocks mission 3: a win.
		PlayerPrefs.SetInt("Unlocked Mission 2", 1);
		PlayerPrefs.SetFloat("Star Mission 1", 1);
		Play.Restart();
		Mission(2);
		// The 50 rubies are added straight through the HUD instead of being collected on the
		// route.
		for (int i = 0; i < 50; i++) RunnerHero.current.hudSystem.AddCollectable(CollectableType.Ruby);
		Assert.Contains("Analytics LevelWonUnique(2, ", Logged(() => Results()));
		Assert.Empty(Engine.Errors);
	}
}
