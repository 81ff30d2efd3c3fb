using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

// Pickups, buffs, the costume's skill, the mission's goals and the leader chase during a run.
public class PickupsTests
{
	static RunnerHero Hero { get { return RunnerHero.current; } }
	static HudSystem Hud { get { return Hero.hudSystem; } }
	static ScoreTable Score { get { return Hud.currentScore; } }

	// Plays a mission through the map's Play button, with the title's character (Kage: Slash All):
	// mission 1 (distance) or 2 (rubies) in area 0, or 46 in area 3, whose tiles hold pickups.
	static void Start(int mission)
	{
		Play.Start();
		Play.Map("click Unlock All", "click Mission " + Missions.All()[mission].missionNumber, "click Play", "frames 40");
	}

	// A line of the screen, a frame on.
	static string Line(string name) { return Do("frames 1", "screen").Split('\n').FirstOrDefault(l => l.StartsWith(name + ": ")); }
	static int Number(string name) { return int.Parse(Line(name).Substring(name.Length + 2), System.Globalization.NumberStyles.AllowThousands); }
	static Vector3 At(Component c) { return Hero.GetTransformPoint(c.transform.position); }
	static RunnerEnemy[] Enemies(float far) { return UnityEngine.Object.FindObjectsOfType<RunnerEnemy>().Where(e => !e.isDying && At(e).z > 3 && At(e).z < far).ToArray(); }

	// Plays on in the middle lane, slashing each enemy that comes down it, until done.
	static bool Fight(int frames, Func<bool> done)
	{
		for (int i = 0; i < frames && !done(); i++)
			if (Enemies(80).Any(e => e.ShootsProjectile == null && Mathf.Abs(At(e).x) < 1.3f && !e.hitStun && !UnityEngine.Object.FindObjectsOfType<Shuriken>().Any(s => s.target == e.transform))) Do("tap");
			else Run(1);
		return done();
	}

	// The next tile's pickups (a magnet buff on the left lane, sakura and key down the middle, a slot
	// token on the right lane, rubies beside), and its magnet taken with a swipe there and back.
	static Transform Tile()
	{
		return UnityEngine.Object.FindObjectsOfType<CollectableBuffObject>().Where(c => At(c).z > 0).OrderBy(c => At(c).z).First().transform.parent;
	}
	static void TakeMagnet(Transform tile)
	{
		Do("swipe left");
		Gain(tile.Find("Magnet Buff").gameObject);
		Do("swipe right");
		Assert.Equal(BuffSkills.Magnet, Hero.currentBuff.skill);
	}

	// Plays until the pickup is gone; returns the points scored in its last frame.
	static float Gain(GameObject pickup)
	{
		float score = 0;
		Assert.True(Fight(900, () => { if (!pickup.activeSelf) return true; score = Score.currentScore; return false; }));
		return Score.currentScore - score;
	}

	[Fact]
	public void RunningThroughPickupsCountsThemAndAMagnetPullsInTheRubiesBeside()
	{
		Start(3);
		Transform tile = Tile();
		int sakura = Score.sakuraCount;
		// Points count 2.5 times in area 3.
		Assert.InRange(Gain(tile.Find("Sakura").gameObject), 125, 128);
		Assert.Equal(sakura + 1, Score.sakuraCount);
		Assert.InRange(Gain(tile.Find("Key").gameObject), 100, 103);
		Assert.False(Hero.slotMachineFound);
		Do("swipe right");
		Gain(tile.Find("Slot Token").gameObject);
		Do("swipe left");
		Assert.True(Hero.slotMachineFound);
		// The next tile's magnet, taken on the left lane, pulls in its rubies on the outer lanes.
		TakeMagnet(tile = Tile());
		int rubies = Score.collectableCount;
		Transform ruby = tile.Find("Ruby");
		Gain(ruby.gameObject);
		Assert.True(Score.collectableCount > rubies && Mathf.Abs(At(ruby).x) < 1.5f && Hero.GetSpotX() == 0);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ABuffShowsOnTheHudWithItsLevelAndATimedBuffEndsWhenItsTimeRunsOut()
	{
		Start(3);
		Assert.Null(Line("Buff Level"));
		TakeMagnet(Tile());
		string s = Do("frames 2", "screen");
		Assert.Contains("Cut In Title: Magnetic Shield\nCut In Subtitle: LEVEL 1", s);
		Assert.Contains("Buff Level: lvl.1", s);
		Assert.True(Hud.buffHudContainer.icons[(int)BuffSkills.Magnet].activeSelf);
		float left = 8;
		Assert.True(Fight(3000, () => Hero.currentBuff.skill != BuffSkills.Magnet || (left = Hero.BuffTimeLeft()) < 0));
		Assert.True(left < 0.1f);
		Assert.False(Hud.buffHudContainer.icons[(int)BuffSkills.Magnet].activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheChargeBarFillsAndTheSkillSlashesTheEnemiesOnScreenAfterItsCutIn()
	{
		Start(0);
		Fight(300, () => false);
		float bar = Hud.chargeBar.transform.parent.localScale.x;
		Assert.True(bar > 0.02f && bar < 1 && !Hud.useSkillButton.activeSelf);
		Assert.True(Fight(4000, () => Hud.useSkillButton.activeSelf && Hero.CanUseSkill()));
		Assert.Equal("Skill: Slash All", Line("Skill"));
		Assert.True(Fight(1200, () => Enemies(80).Length > 0));
		RunnerEnemy[] enemies = Enemies(80);
		int kills = Score.killCount;
		string s = Do("click Use Skill", "frames 4", "screen");
		Assert.Contains("Cut In Title: Slash All", s);
		Assert.True(Time.timeScale < 0.1f && Score.activeSkillUse == 1);
		Assert.True(enemies.All(e => e.isDying || !e.gameObject.activeSelf) && Score.killCount >= kills + enemies.Length);
		Assert.True(Fight(120, () => Time.timeScale == 1));
		Fight(2, () => false);
		Assert.Null(Line("Cut In Title"));
		Assert.Equal("Bonus: +1,000", Line("Bonus"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheMissionHudCountsTowardTheStarsGoalAndMovesOnOnceItIsReached()
	{
		Start(1);
		Assert.Contains("Mission: Collect\nGoal: 50", Do("frames 2", "screen"));
		Assert.True(Fight(900, () => Score.collectableCount > 0));
		Assert.InRange(Number("Goal") + Score.collectableCount, 50, 51);
		Assert.True(Fight(4000, () => Hud.GetStarsCompleted() == 1));
		Assert.InRange(Score.collectableCount, 50, 60);
		Assert.InRange(Number("Goal") + Score.collectableCount, 100, 101);
		Assert.True(Hud.missionShuriken[0].color == Color.black && Hud.missionProgressStars[1].activeSelf);
		Assert.NotNull(GameObject.Find("Star Mission Effect(Clone)"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheHudShowsThePointsToTheNextLeaderThenTheBestScore()
	{
		Start(0);
		Assert.InRange(Number("Leader") + Score.currentScore, 99, 100);
		Assert.True(Fight(900, () => Score.currentScore > 100));
		Assert.InRange(Number("Leader") + Score.currentScore, 199, 200);
		Assert.True(Fight(3000, () => Score.currentScore > 300));
		Assert.InRange(Number("Leader"), Math.Max((int)Score.currentScore, ScoreTable.HighScore) - 1, Math.Max((int)Score.currentScore, ScoreTable.HighScore));
		Assert.Empty(Engine.Errors);
	}
}
