using System;
using System.IO;
using UnityEngine;
using Xunit;

// Rating, Game Center, links, ads and the purchase listener: each job played through the host's commands.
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
		listener.enabled = false;
		Play.Do("frames 1");
		Assert.True(listener.enabled);
		// Until the gameplay scene holds a run: a hero that has not started stands for one.
		var hero = new GameObject("Hero");
		hero.SetActive(false);
		RunnerHero.current = hero.AddComponent<RunnerHero>();
		RunnerHero.current.hudSystem = hero.AddComponent<HudSystem>();
		Play.Do("frames 1");
		Assert.False(listener.enabled);
		RunnerHero.current.reviveHud = hero;
		Play.Do("frames 1");
		Assert.True(listener.enabled);
		RunnerHero.current = null;
		Assert.Empty(Engine.Errors);
	}
}
