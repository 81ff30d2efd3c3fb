using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Enemies, traps and attacks: mission 1's sections (the first keeps to the outer lanes) and its boss. A
// camera change clears the enemies on the road, so the jobs that aim at one try again with the next.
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

	static T Find<T>(Func<T, bool> where) where T : Component { return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(where); }

	// A live enemy (not a shooter) coming down the hero's lane between the distances, while the hero can
	// attack (not skidding into a turn).
	static RunnerEnemy InLane(float near, float far)
	{
		return Find<RunnerEnemy>(e => !e.isDying && e.ShootsProjectile == null && Mathf.Abs(At(e).x) < 1.3f && At(e).z > near && At(e).z < far && Hero.skidTurnDirection == 0);
	}

	static int Score() { return (int)Hero.hudSystem.currentScore.currentScore; }

	// How far ahead the next turn is, and whether a crate or a blade is on the lane x across from the
	// hero's (target) lane under 30 ahead.
	static float Turn() { return GameObject.FindGameObjectsWithTag("OnrailPivotTurn").Select(p => At(p.transform).z).Where(z => z > 0).DefaultIfEmpty(999).Min(); }
	static bool Blocked(float x) { return Find<PlatformObjectStatic>(p => Mathf.Abs(Hero.GetTransformPointNotModel(p.transform.position).x - Hero.GetSpotX() - x) < 1.3f && At(p).z > 0 && At(p).z < 30) != null; }

	// Plays on until done (false if the hero dies first): taps at an enemy coming down the hero's lane
	// between near and far (unless a shuriken is on its way to it), swipes into a turn just before its
	// pivot (a skid stops attacks), out of the lane of a crate or blade, and back to the middle lane.
	static bool Fight(int frames, Func<bool> done, float near = 3, float far = 80)
	{
		for (int i = 0; i < frames && !done() && !Hero.isDying; i++)
		{
			RunnerEnemy e = InLane(near, far);
			bool turn = Hero.tileCanvas.IsCurrentTileTurn(), move = !Hero.IsGroggy() && Hero.skidTurnDirection == 0;
			if (e != null && !e.hitStun && Find<Shuriken>(s => s.target == e.transform) == null) Play.Do("tap");
			else if (turn && Hero.currentPivot == 2 && move && Turn() < 6) Play.Do(Hero.GetDriftDirection() < 0 ? "swipe left" : "swipe right");
			else if (move && Blocked(0)) Play.Do(Hero.GetSpotX() > 0 || Blocked(3) ? "swipe left" : "swipe right");
			else if (move && !(turn && Hero.currentPivot == 2) && Hero.GetSpotX() != 0 && !Blocked(-Hero.GetSpotX())) Play.Do(Hero.GetSpotX() < 0 ? "swipe right" : "swipe left");
			else Play.Do("frames 1");
		}
		return done();
	}

	[Fact]
	public void TrapsStartNearTheHeroEnemiesAppearAheadOnTheirLanesAndMoveByTheirPatterns()
	{
		Start();
		// A blade trap waits until the hero is near, then drops.
		MovingTrap trap = null;
		Assert.True(Fight(3600, () => (trap = Find<MovingTrap>(t => At(t).z > 60)) != null));
		Play.Do("frames 2");
		Assert.False(trap.anim.isPlaying);
		Assert.True(Play.Run(300, () => trap.anim.isPlaying));
		Assert.True(At(trap).z < 40);
		// While it drops it has not ended, and midway it is not near its end (enemies stop at it).
		Assert.False(trap.HasEnded());
		Play.Do("frames 15");
		Assert.False(trap.HasEndedOrNearEnd());
		RunnerEnemy enemy = null;
		Assert.True(Fight(3600, () => (enemy = Find<RunnerEnemy>(e => At(e).z > 80)) != null));
		Vector3 at = At(enemy), pattern = enemy.patternObject.transform.localPosition, position = enemy.transform.position;
		Assert.Contains(new[] { -2.85f, 0, 2.85f }, x => Mathf.Abs(at.x - x) < 0.3f);
		Assert.True(enemy.animation.IsPlaying(enemy.animation.clip.name));
		Play.Do("frames 10");
		Assert.NotEqual(pattern, enemy.patternObject.transform.localPosition);
		Assert.True(Vector3.Distance(position, enemy.transform.position) > 2);
		// Running down a slope it keeps to the ground.
		float y = enemy.transform.position.y;
		enemy.transform.rotation *= Quaternion.Euler(10, 0, 0);
		Play.Do("frames 10");
		Assert.InRange(enemy.transform.position.y, y - 1, y + 1);
		// With repeats allowed, the loop's shuffle picks any of its sections, the last too.
		MapSectionLoopStart loop = UnityEngine.Object.FindObjectOfType<MapSectionLoopStart>();
		loop.enableQueue = loop.enableQueue.Distinct().ToArray();
		loop.playMode = SpawnOrder.ShuffleAllowRepeat;
		Assert.Contains(Enumerable.Range(0, 50), i => { loop.GenerateNewSpawner(); return MapSectionLoopStart.currentSpawnerObject == loop.enableQueue.Last(); });
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ATapWithAnEnemyInRangeSlashesIt()
	{
		Start();
		RunnerEnemy enemy = null;
		int score = 0, kills = 0;
		for (int i = 0; i < 3 && (enemy == null || !enemy.isDying); i++)
		{
			Assert.True(Fight(3600, () => (enemy = InLane(8, 12)) != null, 0, 0));
			score = Score();
			kills = Hero.hudSystem.currentScore.killCount;
			Play.Do("tap");
		}
		// (An enemy close behind it may go down with it.)
		kills = Hero.hudSystem.currentScore.killCount - kills;
		Assert.True(enemy.isDying && kills > 0);
		Assert.InRange(Score() - score, 91 * kills, 110 * kills);
		Assert.Matches("Combo: [0-9]+X", Play.Do("screen"));
		// Its loot drops round it and flies to the hero.
		Assert.True(UnityEngine.Object.FindObjectsOfType<CollectableObject>().Count(c => Vector3.Distance(c.transform.position, enemy.transform.position) < 8) >= 4);
		Assert.Equal(3, Hero.hudSystem.shurikenCurrent);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ATapWithNoEnemyInSlashRangeThrowsAShuriken()
	{
		Start();
		RunnerEnemy enemy = null;
		int score = 0, shuriken = 0;
		for (int i = 0; i < 3 && (enemy == null || !enemy.isDying); i++)
		{
			Assert.True(Fight(3600, () => (enemy = InLane(40, 60)) != null, 0, 0));
			score = Score();
			shuriken = (int)Hero.hudSystem.shurikenCurrent;
			Play.Do("tap");
			// A star thrown flies at 160 a second.
			Shuriken star = Find<Shuriken>(s => true);
			Vector3 from = star != null ? star.transform.position : Vector3.zero;
			Play.Do("frames 1");
			Assert.True(star == null || Vector3.Distance(from, star.transform.position) < 3);
			Play.Run(30, () => enemy.isDying);
		}
		Assert.True(enemy.isDying && At(enemy).z > 20);
		Assert.Equal(shuriken - 1, Hero.hudSystem.shurikenCurrent);
		Assert.Equal(1, Hero.hudSystem.currentScore.killCount);
		Assert.InRange(Score() - score, 61, 80);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ACrateStunsTheHeroAndAnEnemyOnItsLaneKillsIt()
	{
		Start();
		PlatformObjectStatic crate = null;
		for (int i = 0; i < 3 && !Hero.IsGroggy(); i++)
		{
			Assert.True(Fight(3600, () => (crate = Find<PlatformObjectStatic>(p => p.crate && At(p).z > 30 && Turn() > At(p).z + 30)) != null));
			Play.Do(At(crate).x < -1.3f ? "swipe left" : At(crate).x > 1.3f ? "swipe right" : "frames 1");
			Play.Run(300, () => Hero.IsGroggy() || !crate.gameObject.activeSelf);
		}
		Assert.True(Hero.IsGroggy() && Hero.dizzyStars.activeSelf);
		Assert.False(crate.gameObject.activeSelf);
		Assert.Equal(1, Hero.hudSystem.currentScore.bashed);
		Assert.False(Hero.isDying);
		// An enemy that reaches the hero on its lane hurts it: with no health left the hero dies.
		RunnerEnemy enemy = null;
		for (int i = 0; i < 3 && !Hero.isDying; i++)
		{
			Assert.True(Fight(3600, () => (enemy = Find<RunnerEnemy>(e => !e.isDying && At(e).z > 30 && At(e).z < 60)) != null, 0, 0));
			for (int lanes = Mathf.RoundToInt(At(enemy).x / 2.85f); lanes != 0; lanes -= Math.Sign(lanes)) Play.Do(lanes < 0 ? "swipe left" : "swipe right");
			Play.Run(120, () => Hero.isDying || !enemy.gameObject.activeSelf);
		}
		Assert.True(Hero.isDying);
		Assert.Contains(TipDatabase.nextTip, new[] { enemy.playerDeath, PlayerDeath.Projectile, PlayerDeath.Groggy });
		Assert.Equal(0, Hero.hudSystem.health);
		Assert.True(Hero.DamageSlash.gameObject.activeSelf);
		Play.Run(10);
		Assert.NotNull(GameObject.Find("Revive Hud(Clone)"));
		Assert.Empty(Engine.Errors);
	}

	// The God Mode setting reaches the run: the play in which an enemy kills the hero, with the setting on
	// and then off again.
	[Fact]
	public void GodModeFromTheSettingsKeepsTheHeroAliveWhenAnEnemyReachesIt()
	{
		// Toggles the setting, then plays mission 1 without tapping; true when the hero dies. Meanwhile each enemy or
		// crate placed appears on a lane, far ahead (or behind in a backward section).
		Component[] live = new Component[0];
		Func<bool> togglePlay = () =>
		{
			Play.Do("frames 2", "click Settings", "frames 2", "click God Mode");
			Play.Map("click Mission 1", "click Play", "frames 60");
			return Play.Run(3000, () =>
			{
				Component[] now = UnityEngine.Object.FindObjectsOfType<RunnerEnemy>().Concat<Component>(UnityEngine.Object.FindObjectsOfType<PlatformObjectStatic>().Where(p => p.crate)).ToArray();
				Assert.DoesNotContain(now.Except(live), c => Mathf.Abs(At(c).x) > 4 || Mathf.Abs(At(c).z) < 40);
				live = now;
				return Hero.isDying;
			});
		};
		Play.Start();
		Assert.False(togglePlay());
		Play.Restart();
		Assert.True(togglePlay());
		Assert.Equal(PlayerDeath.Mook, TipDatabase.nextTip);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnEnemyPassedOnAnotherLaneCountsAsEvaded()
	{
		Start();
		// An enemy to be jumped, jumped over on the hero's lane, is passed and counts as a jump.
		Play.Run(200);
		GameObject jumpEnemy = Parts.Go("Jump Enemy", Parts.Go("Jump Enemy Holder").transform, false);
		jumpEnemy.transform.position = Hero.playerModel.transform.TransformPoint(new Vector3(0, 0, 10));
		jumpEnemy.tag = "SpikeParent";
		jumpEnemy.Add<BoxCollider>(b => b.isTrigger = true);
		jumpEnemy.Add<RunnerEnemy>().enabled = false;
		jumpEnemy.Add<PlatformObject>(p => p.platformState = PlatformState.Jump);
		jumpEnemy.SetActive(true);
		Play.Run(5);
		Play.Do("swipe up");
		Play.Run(30);
		Assert.False(Hero.isDying);
		Assert.Equal(1, Hero.hudSystem.currentScore.jumpCount);
		Assert.True(Fight(3600, () => Hero.hudSystem.currentScore.evadeEnemies == 1));
		Assert.False(Hero.isDying);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheBossComesAfterItsIntervalTakesShurikenHitsAndItsDeathEndsTheTile()
	{
		Start();
		Assert.True(Fight(9000, () => Hero.IsBossBattle()));
		Assert.Equal(7, Hero.GetSpawnCountReal());
		Assert.True(Play.Run(300, () => HudSystem.FinishedPopup));
		RunnerEnemy boss = RunnerEnemyBoss.current.runnerEnemy;
		GameObject section = RunnerEnemySpawnerChapterBoss.current.gameObject;
		Assert.Contains("Oni General", Play.Do("screen"));
		// Tapping away (on during its stuns too): the first star to hit stuns and hurts it, a later one kills it.
		for (int i = 0; i < 100 && !boss.hitStun; i++) Play.Do("tap", "frames 2");
		Assert.True(boss.enemyAnimator.GetCurrentAnimatorStateInfo(0).IsName("Damage") && !boss.isDying);
		// Its kill's bonus of 1,000 is added once its cut-in is gone.
		int score = Score();
		for (int i = 0; i < 300 && !boss.isDying; i++) Play.Do("tap", "frames 2");
		Assert.True(boss.isDying);
		Assert.Equal(1, Hero.hudSystem.currentScore.bossCount);
		Assert.False(Hero.IsBossBattle());
		Assert.True(RunnerEnemySpawner.tileJustEnded);
		Assert.True(Play.Run(600, () => Hero.tileCanvas.currentTileSet == 1));
		Assert.True(Score() >= score + 1000);
		// A spider bot on the turned road shuttles along its lane; the boss section then finishes and hands the run back.
		SpiderBot bot = Find<SpiderBot>(b => true);
		Fight(30, () => false);
		Assert.Equal(0, bot.transform.localPosition.x, 1);
		Assert.True(Fight(1200, () => !section.activeSelf));
		Assert.Empty(Engine.Errors);
	}
}
