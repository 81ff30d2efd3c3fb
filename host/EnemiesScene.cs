// Stands in for the engine's scene files and prefabs of enemies, traps and the boss, and the hero's attack parts, built in code.
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class EnemiesScene
{
	// The hero's attack parts: the attack boundary, the hit, kill and smash particles, the score and
	// combo popups, the cannot-attack balloon, a body for the equipment's shuriken, the two sections every
	// loop adds (special enemies; enemies from behind) and the tile canvas's generic enemies.
	public static void Hero(RunnerHero hero, Transform root)
	{
		hero.AttackBoundary = Parts.Go("Attack Boundary", hero.transform).Add<BoxCollider>(b => { b.isTrigger = true; b.size = new Vector3(2, 2, 2); });
		GameObject impact = Parts.Go("Hit Confirm", root, false);
		hero.HitConfirmParticle = Parts.Make<ImpactDistortion>("Impact", impact.transform, d =>
		{
			d.effectCombo = Parts.Go("Combo Impact", d.transform, false);
			d.effectShuriken = Parts.Go("Shuriken Impact", d.transform, false);
		});
		hero.KillParticle = Fx("Kill Particle", root);
		hero.smashParticle = Fx("Smash Particle", root);
		hero.smashDoodadAudio = Parts.Clip("smashDoodad");
		hero.splatterScore = Fx("Score Splatter", root);
		hero.scorePopup = Parts.Prefab("Score Popup").Add<ScorePopup>();
		hero.scorePopup.gameObject.Add<MeshRenderer>();
		// The combo popup: holder (placed at the kill) > pivot (tilted) > text with its clips.
		Transform combo = Parts.Go("Combo Popup", root, false).transform;
		hero.splatterCombo = Fx("Combo Splatter", combo, true);
		hero.comboTextPopup = Popup("Combo Popup Text", Parts.Go("Combo Popup Pivot", combo).transform, "combo counter inworld slash 1", "combo counter inworld slash 2", "combo counter inworld shuriken");
		hero.cantAttackBalloon = Parts.Make<CantAttackBalloon>("Cant Attack Balloon", root, b => b.gameObject.Add<SpriteRenderer>(s => s.sprite = Parts.Sprite("Cant Attack")));
		hero.cantAttackBalloon.gameObject.SetActive(false);
		// The thrown star moves by its rigidbody.
		hero.playerModel.equipments.shurikenSets[0].Add<Rigidbody>(r => r.isKinematic = true);
		Section(hero.specialSpawns.gameObject, QuotaCondition.TimeQuota, 5, CameraState.Default, Set(Armored(), 2, EnemySpawn.SpawnPosition.Middle, Straight(), true));
		Section(hero.backwardSpawns.gameObject, QuotaCondition.TimeQuota, 5, CameraState.Backward, Set(Mook("Mook"), 1.5f, EnemySpawn.SpawnPosition.All, Dash()));
		hero.tileCanvas.genericEnemySpawn = new SpawnableData { spawnObject = Mook("Mook"), amount = 3 };
		// A spawner hands its set's pattern clip to whatever it spawns, loot included.
		foreach (SpawnableData loot in hero.tileCanvas.genericCollectableSpawn.Concat(hero.tileCanvas.rareCollectableSpawn))
			if (loot.spawnObject.GetComponent<Animation>() == null) loot.spawnObject.Add<Animation>();
	}

	// An area's enemy sections in its loop's queue (the first: shooters, traps, crates and pillars on the
	// outer lanes; then mooks on every lane), its doodads (crates, from the fourth section on), the
	// chapter's boss section, and the traps that its turn and transition tiles carry.
	public static void Area(PivotTileSets tiles)
	{
		Transform set = tiles.transform;
		tiles.mapSectionLoopStart.genericDoodads = new[] { new SpawnableData { spawnObject = Crate("Crate", PlatformState.Run), amount = 2 } };
		tiles.mapSectionLoopStart.enableQueue = new[] {
			Section(Parts.Go("Outer Lane Section", set, false), QuotaCondition.TimeQuota, 12, CameraState.Default,
				Set(BladeTrap(), 0.5f, EnemySpawn.SpawnPosition.NoMiddle), Set(Crate("Crate", PlatformState.Run), 0.5f, EnemySpawn.SpawnPosition.NoMiddle),
				Set(Shooter(), 0.5f, EnemySpawn.SpawnPosition.NoMiddle), Set(Crate("Pillar", PlatformState.Normal), 0.5f, EnemySpawn.SpawnPosition.NoMiddle)),
			Section(Parts.Go("Mook Section", set, false), QuotaCondition.TimeQuota, 8, CameraState.Default,
				Set(Mook("Mook"), 0.5f, EnemySpawn.SpawnPosition.All, Straight()), Set(Mook("Runner"), 1, EnemySpawn.SpawnPosition.All, Dash())),
			Section(Parts.Go("Runner Section", set, false), QuotaCondition.TimeQuota, 8, CameraState.Default,
				Set(Mook("Runner"), 0.5f, EnemySpawn.SpawnPosition.All, Dash()), Set(Shooter(), 0.5f, EnemySpawn.SpawnPosition.NoMiddle)) };
		GameObject boss = Parts.Go("Boss Section", set, false);
		boss.Add<RunnerEnemySpawnerChapterBoss>();
		Section(boss, QuotaCondition.NoQuota, 0, CameraState.Default, Set(Boss(), 0, EnemySpawn.SpawnPosition.Middle)).GetComponent<RunnerEnemySpawner>().isBossBattle = true;
		foreach (GameTile t in tiles.gameTile)
		{
			// A straight tile's ground runs on 70 past its end, so that while the tile ahead of the hero is
			// straight the spawners' probes 110 ahead find ground (and miss when it turns).
			if (t.tile.rotationY == 0) t.tile.gameObject.Add<BoxCollider>(b => { b.center = new Vector3(0, -0.5f, 75); b.size = new Vector3(12, 1, 70); });
			if (t.tile.rotationY != 0) TurnBlades(t.tile.transform);
			if (t.tileType == GameTile.TileType.Transition) SpiderBot(t.tile.transform);
		}
	}

	// A section: its camera and state, its spawner and its spawn sets.
	static Transform Section(GameObject go, QuotaCondition condition, int quota, CameraState camera, params EnemySpawn[] sets)
	{
		go.Add<MapSection>(m => { m.newCamera = camera; m.newState = camera == CameraState.Backward ? MapSectionState.Backward : MapSectionState.Default; });
		go.Add<RunnerEnemySpawner>(s => { s.condition = condition; s.killQuota = quota; s.enemySpawn = sets; });
		return go.transform;
	}

	// A spawn set: one of the prefab (from a pool of two), rate after the last spawn (spawn distance), on the
	// given lanes, moved by the pattern.
	static EnemySpawn Set(GameObject prefab, float rate, EnemySpawn.SpawnPosition lanes, AnimationClip pattern = null, bool special = false)
	{
		return new EnemySpawn { spawnData = new SpawnableData { spawnObject = prefab, amount = 2 }, amount = 1, left = 1, rate = rate, position = lanes, pattern = pattern, specialEnemy = special };
	}

	// Pattern clips move the enemy's "Pattern" child toward the hero; a loop's wrap (over 20) is dropped.
	// A set's pattern replaces the clip of all that the spawner places meanwhile, generic enemies too.
	static AnimationClip Straight(params string[] events) { return Pattern("Straight", 2, 28, events); }
	static AnimationClip Dash() { return Pattern("Dash", 1.2f, 28); }
	static AnimationClip Pattern(string name, float seconds, float distance, params string[] events)
	{
		AnimationClip clip = Parts.Clip(name, seconds, WrapMode.Loop, events);
		clip.SetCurve("Pattern", typeof(Transform), "localPosition.z", AnimationCurve.Linear(0, 0, seconds, distance));
		return clip;
	}

	// An enemy: tag, body, voice, pattern animation, the model (renderer, animator with a Death state),
	// the pattern child, a shadow and the inactive lock marker.
	static RunnerEnemy Enemy(GameObject e, PlayerDeath death, int life, bool boss = false)
	{
		e.tag = "Enemy";
		e.transform.localRotation = Quaternion.Euler(0, 180, 0);
		e.Add<BoxCollider>(b => { b.center = new Vector3(0, 1, 0); b.size = new Vector3(1.5f, 2, 1.5f); });
		e.Add<Rigidbody>();
		e.Add<AudioSource>();
		e.Add<Animation>(a => a.clip = Straight());
		GameObject model = Parts.Go("Model", e.transform);
		model.Add<MeshRenderer>(r => r.material = Parts.Material(e.name));
		var c = new RuntimeAnimatorController();
		if (boss) c.State("Intro", 1.5f).Then("Run").Event(1.5f, "PopupBoss");
		c.State("Run", 1, true).When("Restart");
		c.State("Damage", 0.3f).When("Damage").Then("Run");
		c.State("Death", 1, true).When("Death");
		Animator animator = model.Add<Animator>(a => a.runtimeAnimatorController = c);
		model.Add<EnemyPatternModel>(m => m.anim = animator);
		EnemyPatternSystem pattern = Parts.Make<EnemyPatternSystem>("Pattern", e.transform);
		GameObject lockMarker = Parts.Go("Lock", e.transform, false);
		lockMarker.Add<EnemyLock>(l =>
		{
			l.lockModel = Parts.Go("Lock Model", lockMarker.transform).transform;
			l.lockModel.gameObject.Add<MeshRenderer>();
			Animation a = l.lockModel.gameObject.Add<Animation>();
			foreach (string n in new[] { "LockAnimation", "LockAnimationNoProjectile" }) a.AddClip(Parts.Clip(n, 0.5f, WrapMode.Once), n);
			l.withProjectileMaterial = Parts.Material("Lock");
			l.noProjectileMaterial = Parts.Material("Lock Red");
			l.shurikenText = Parts.Go("Lock Shuriken", lockMarker.transform).Add<TextMesh>();
		});
		return pattern.runnerEnemy = e.Add<RunnerEnemy>(r =>
		{
			r.patternObject = pattern;
			r.playerModel = model.transform;
			r.enemyAnimator = animator;
			r.shadowObject = Parts.Go("Shadow", e.transform).transform;
			r.disableWhenKilled = new GameObject[0];
			r.playerDeath = death;
			r.life = life;
			r.deathAnimations = 1;
			r.attackableState = PlatformState.Ground;
			r.evadeableState = PlatformState.Jump;
			foreach (FieldInfo f in typeof(RunnerEnemy).GetFields())
				if (f.FieldType == typeof(AudioClip[])) f.SetValue(r, new[] { Parts.Clip(f.Name) });
		});
	}

	static GameObject Mook(string name) { return Enemy(Parts.Prefab(name), PlayerDeath.Mook, 1).gameObject; }

	// Armoured: two hits (a life of 3; the last life is the kill).
	static GameObject Armored()
	{
		RunnerEnemy e = Enemy(Parts.Prefab("Armored"), PlayerDeath.Berserker, 3);
		e.specialEnemy = true;
		e.armorParticle = Fx("Armor Particle", e.transform).GetComponent<ParticleSystem>();
		e.armorParticle.gameObject.Add<AudioSource>();
		return e.gameObject;
	}

	// Throws a projectile down its lane as its own pattern asks (so its set gives none).
	static GameObject Shooter()
	{
		GameObject p = Parts.Prefab("Projectile");
		p.tag = "EnemyProjectile";
		p.Add<SphereCollider>(s => { s.isTrigger = true; s.center = new Vector3(0, 1, 0); });
		p.Add<MeshRenderer>();
		RunnerEnemy e = Enemy(Parts.Prefab("Shooter"), PlayerDeath.Projectile, 1);
		e.ShootsProjectile = p.Add<RunnerEnemyProjectile>();
		e.animation.clip = Straight("0.5:ShootAt_Front");
		return e.gameObject;
	}

	// The boss stands 25 ahead of the hero (attached to the hero's view) and takes three hits; its intro
	// ends with the banner that lets taps throw at it.
	static GameObject Boss()
	{
		GameObject holder = Parts.Prefab("Boss Holder");
		GameObject b = Parts.Go("Boss", holder.transform);
		b.transform.localPosition = new Vector3(0, 0, 25);
		RunnerEnemy e = Enemy(b, PlayerDeath.Boss, 4, true);
		e.enemyIsBoss = e.bossParentToPlayer = e.positionStatic = true;
		e.animation.clip = null;
		e.enemyBoss = b.Add<RunnerEnemyBoss>(r => { r.runnerEnemy = e; r.bossName = "Oni General"; });
		e.enemyAnimator.GetComponent<EnemyPatternModel>().boss = e.enemyBoss;
		return holder;
	}

	// A blade that drops across its lane when the hero comes near; jump it. Enemies jump it too.
	static GameObject BladeTrap()
	{
		GameObject t = Parts.Prefab("Blade Trap");
		t.Add<AudioSource>();
		GameObject blade = Parts.Go("Blade", t.transform);
		blade.tag = "SpikeParent";
		blade.Add<BoxCollider>(b => { b.center = new Vector3(0, 0.5f, 0); b.size = new Vector3(2, 1, 1); });
		PlatformObjectStatic platform = blade.Add<PlatformObjectStatic>(p => p.platformState = PlatformState.Jump);
		GameObject trigger = Parts.Go("Enemy Trigger", t.transform);
		trigger.tag = "EnemyTrigger";
		trigger.Add<BoxCollider>(b => { b.isTrigger = true; b.center = new Vector3(0, 1, 0); b.size = new Vector3(2, 2, 3); });
		AnimationClip drop = Parts.Clip("Blade Drop", 0.5f, WrapMode.ClampForever);
		drop.SetCurve("Blade", typeof(Transform), "localPosition.y", AnimationCurve.Linear(0, 6, 0.5f, 0));
		Animation anim = t.Add<Animation>(a => a.clip = drop);
		MovingTrap trap = t.Add<MovingTrap>(m => { m.anim = anim; m.trapStart = Parts.Clip("trapStart"); m.particle = Fx("Blade Sparks", t.transform).GetComponent<ParticleSystem>(); });
		trigger.Add<EnemyTrigger>(e => { e.movingTrap = trap; e.platformObjectStatic = platform; });
		return t;
	}

	// A crate (smashed, stuns) or a pillar (stuns and throws the hero aside).
	internal static GameObject Crate(string name, PlatformState state)
	{
		GameObject c = Parts.Prefab(name);
		c.tag = "Stunnable";
		c.Add<BoxCollider>(b => { b.center = new Vector3(0, 1, 0); b.size = new Vector3(1.5f, 2, 1.5f); });
		c.Add<MeshRenderer>();
		c.Add<Animation>();
		c.Add<PlatformObjectStatic>(p => { p.crate = p.spawned = true; p.platformState = state; });
		return c;
	}

	// Blades beyond a turn that spin up as the hero nears the turn.
	static void TurnBlades(Transform tile)
	{
		GameObject t = Parts.Go("Turn Blades", tile);
		t.transform.localPosition = new Vector3(0, 0, 46);
		Animation a = t.Add<Animation>();
		TurnTrap trap = t.Add<TurnTrap>(k => { k.idleClip = Parts.Clip("Blades Idle", 1, WrapMode.Loop); k.activateClip = Parts.Clip("Blades Spin", 1, WrapMode.Loop); });
		a.AddClip(trap.idleClip, trap.idleClip.name);
		a.AddClip(trap.activateClip, trap.activateClip.name);
	}

	// A spider bot shuttling along the transition tile's left lane; it is gone once passed.
	static void SpiderBot(Transform tile)
	{
		Transform nest = Parts.Go("Spider Nest", tile).transform;
		nest.localPosition = new Vector3(-3, 0, 30);
		GameObject s = Parts.Go("Spider Bot", nest);
		s.tag = "Spikes";
		s.Add<BoxCollider>(b => { b.isTrigger = true; b.center = new Vector3(0, 0.5f, 0); });
		s.Add<SpiderBot>();
		s.Add<SpawnedTrap>();
	}

	// A particle effect object, inactive until played unless asked.
	static GameObject Fx(string name, Transform parent, bool active = false)
	{
		GameObject go = Parts.Go(name, parent, active);
		go.Add<ParticleSystem>();
		return go;
	}

	// The in-world combo text and its clips.
	static TextMesh Popup(string name, Transform parent, params string[] clips)
	{
		TextMesh t = Parts.Go(name, parent).Add<TextMesh>();
		Animation a = t.gameObject.Add<Animation>();
		foreach (string c in clips) a.AddClip(Parts.Clip(c, 1, WrapMode.Once), c);
		return t;
	}
}
