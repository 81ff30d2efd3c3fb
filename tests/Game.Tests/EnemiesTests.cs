using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Enemies, traps and attacks: mission 1's sections (the first one keeps to the outer lanes) and its boss.
public class EnemiesTests
{
	static RunnerHero Hero { get { return RunnerHero.current; } }

	static void Start()
	{
		Play.Start();
		MissionPlay.OpenMission(Missions.All()[0]);
		MainCharacterModel.selectedCostume = null;
		Play.Do("frames 10");
	}

	// Where an object is from the hero: x across the lanes, z ahead.
	static Vector3 At(Component c) { return Hero.GetTransformPoint(c.transform.position); }

	// A live enemy (not a shooter) coming down the hero's lane between the distances, while the hero can
	// attack (not skidding into a turn).
	static RunnerEnemy InLane(float near, float far)
	{
		return UnityEngine.Object.FindObjectsOfType<RunnerEnemy>().FirstOrDefault(e => !e.isDying && e.ShootsProjectile == null
			&& Mathf.Abs(At(e).x) < 1.3f && At(e).z > near && At(e).z < far && Hero.skidTurnDirection == 0);
	}

	static int Score() { return (int)Hero.hudSystem.currentScore.currentScore; }

	[Fact]
	public void TrapsStartNearTheHeroEnemiesAppearAheadOnTheirLanesAndMoveByTheirPatterns()
	{
		Start();
		// A blade trap waits until the hero is near, then drops.
		Assert.True(Play.Run(600, () => UnityEngine.Object.FindObjectOfType<MovingTrap>() != null));
		MovingTrap trap = UnityEngine.Object.FindObjectOfType<MovingTrap>();
		Play.Do("frames 2");
		Assert.False(trap.anim.isPlaying);
		Assert.True(Play.Run(300, () => trap.anim.isPlaying));
		Assert.True(At(trap).z < 40);
		Assert.True(Play.Run(900, () => UnityEngine.Object.FindObjectOfType<RunnerEnemy>() != null));
		RunnerEnemy enemy = UnityEngine.Object.FindObjectOfType<RunnerEnemy>();
		Vector3 at = At(enemy), pattern = enemy.patternObject.transform.localPosition, position = enemy.transform.position;
		Assert.True(at.z > 80 && new[] { -2.85f, 0, 2.85f }.Any(x => Mathf.Abs(at.x - x) < 0.3f));
		Assert.True(enemy.animation.IsPlaying(enemy.animation.clip.name));
		Play.Do("frames 10");
		Assert.NotEqual(pattern, enemy.patternObject.transform.localPosition);
		Assert.True(Vector3.Distance(position, enemy.transform.position) > 2);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ATapWithAnEnemyInRangeSlashesIt()
	{
		Start();
		Assert.True(Fight(3000, () => InLane(8, 12) != null, 0, 0));
		RunnerEnemy enemy = InLane(8, 12);
		int score = Score();
		Play.Do("tap");
		Assert.True(enemy.isDying || !enemy.gameObject.activeSelf);
		Assert.Equal(1, Hero.hudSystem.currentScore.killCount);
		Assert.InRange(Score() - score, 91, 110);
		Assert.Contains("Combo: 2X", Play.Do("screen"));
		Assert.True(UnityEngine.Object.FindObjectsOfType<CollectableObject>().Length >= 4);
		Assert.Equal(3, Hero.hudSystem.shurikenCurrent);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ATapWithNoEnemyInSlashRangeThrowsAShuriken()
	{
		Start();
		// (A camera change on the way clears the enemies, the target too: then the next one is tried.)
		RunnerEnemy enemy = null;
		int score = 0;
		for (int i = 0; i < 3 && Hero.hudSystem.currentScore.killCount == 0; i++)
		{
			Assert.True(Fight(3000, () => (enemy = InLane(40, 60)) != null, 0, 0));
			score = Score();
			Play.Do("tap");
			Assert.Equal(2 - i, Hero.hudSystem.shurikenCurrent);
			Play.Run(30, () => enemy.isDying);
		}
		Assert.True(enemy.isDying && At(enemy).z > 20);
		Assert.Equal(1, Hero.hudSystem.currentScore.killCount);
		Assert.InRange(Score() - score, 61, 80);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ACrateStunsTheHeroAndAnEnemyOrTrapOnItsLaneKillsIt()
	{
		Start();
		PlatformObjectStatic crate = null;
		Assert.True(Play.Run(900, () => (crate = UnityEngine.Object.FindObjectsOfType<PlatformObjectStatic>().FirstOrDefault(p => p.crate && At(p).z > 30)) != null));
		Play.Do(At(crate).x < 0 ? "swipe left" : "swipe right");
		Assert.True(Play.Run(300, () => Hero.IsGroggy()));
		Assert.True(Hero.dizzyStars.activeSelf);
		Assert.False(crate.gameObject.activeSelf);
		Assert.Equal(1, Hero.hudSystem.currentScore.bashed);
		Assert.False(Hero.isDying);
		// Staying on the outer lane, the next enemy, projectile or trap there hurts the hero: with no
		// health left it dies and the revive offer follows.
		Assert.True(Play.Run(1800, () => Hero.isDying));
		Assert.Equal(0, Hero.hudSystem.health);
		Assert.True(Hero.DamageSlash.gameObject.activeSelf);
		Play.Run(10);
		Assert.NotNull(GameObject.Find("Revive Hud(Clone)"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnEnemyPassedOnAnotherLaneCountsAsEvaded()
	{
		Start();
		Assert.True(Play.Run(900, () => Hero.hudSystem.currentScore.evadeEnemies == 1));
		Assert.False(Hero.isDying);
		Assert.Equal(0, Hero.hudSystem.currentScore.killCount);
		Assert.Empty(Engine.Errors);
	}

	// Plays on until done: taps at an enemy coming down the hero's lane between near and far (unless a
	// shuriken is on its way to it), swipes into a turn just before its pivot (a skid stops attacks) and
	// goes back to the middle lane when thrown out of it.
	static bool Fight(int frames, Func<bool> done, float near = 3, float far = 80)
	{
		for (int i = 0; i < frames && !done(); i++)
		{
			RunnerEnemy e = InLane(near, far);
			bool turn = Hero.tileCanvas.IsCurrentTileTurn();
			float pivot = GameObject.FindGameObjectsWithTag("OnrailPivotTurn").Select(p => At(p.transform).z).Where(z => z > 0).DefaultIfEmpty(99).Min();
			if (e != null && !e.hitStun && !UnityEngine.Object.FindObjectsOfType<Shuriken>().Any(s => s.target == e.transform)) Play.Do("tap");
			else if (turn && Hero.currentPivot == 2 && Hero.skidTurnDirection == 0 && pivot < 6) Play.Do(Hero.GetDriftDirection() < 0 ? "swipe left" : "swipe right");
			else if (!turn && Hero.GetSpotX() != 0 && !Hero.IsGroggy()) Play.Do(Hero.GetSpotX() < 0 ? "swipe right" : "swipe left");
			else Play.Do("frames 1");
		}
		return done();
	}

	[Fact]
	public void TheBossComesAfterItsIntervalTakesShurikenHitsAndItsDeathEndsTheTile()
	{
		Start();
		Assert.True(Fight(9000, () => Hero.IsBossBattle()));
		Assert.Equal(7, Hero.GetSpawnCountReal());
		Assert.True(Play.Run(300, () => HudSystem.FinishedPopup));
		RunnerEnemy boss = RunnerEnemyBoss.current.runnerEnemy;
		Assert.Contains("Oni General", Play.Do("screen"));
		// Tapping away: a star at a time, each hit stunning the boss; the third kills it.
		int hits = 0;
		for (int i = 0; i < 300 && !boss.isDying; i++)
		{
			bool stunned = boss.hitStun;
			Play.Do("tap", "frames 2");
			if (boss.hitStun && !stunned) hits++;
		}
		Assert.True(boss.isDying);
		Assert.Equal(3, hits);
		Assert.Equal(1, Hero.hudSystem.currentScore.bossCount);
		Assert.False(Hero.IsBossBattle());
		Assert.True(RunnerEnemySpawner.tileJustEnded);
		Assert.True(Play.Run(600, () => Hero.tileCanvas.currentTileSet == 1));
		Assert.Empty(Engine.Errors);
	}
}
