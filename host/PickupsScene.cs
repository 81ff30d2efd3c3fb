// Stands in for the engine's scene files: the run's pickups, skill parts and leader board, built in code.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class PickupsScene
{
	// The canvas's loot pools: rubies and sakura (generic); buffs, keys and slot tokens (rare; the
	// buff tutorial asks for the third, SpeedUp).
	public static void Pools(TileCanvas c)
	{
		c.genericCollectableSpawn = new[] { Pool(Loot(Parts.Prefab("Ruby"), CollectableType.Ruby), 40), Pool(Loot(Parts.Prefab("Sakura"), CollectableType.MemoryFragment), 3) };
		c.rareCollectableSpawn = new[] { BuffSkills.Magnet, BuffSkills.ComboMaker, BuffSkills.SpeedUp, BuffSkills.UnlimitedShuriken }.Select(b => Pool(Buff(Parts.Prefab(b + " Buff"), b), 2))
			.Concat(new[] { Pool(Loot(Parts.Prefab("Key"), CollectableType.Key), 2), Pool(Loot(Parts.Prefab("Slot Token"), CollectableType.SlotMachine), 2) }).ToArray();
	}

	// The straight tiles' pickups past the first area (whose road stays bare), there on a tile's first
	// pass: a magnet buff on the left lane, a sakura and a key down the middle, a slot token on the
	// right lane, then rubies on the outer lanes (for a magnet to pull in).
	public static void Area(PivotTileSets tiles)
	{
		foreach (Transform t in tiles.gameTile.Select(g => g.tile.transform).Where(t => t.name.StartsWith("Straight") && tiles.sceneId > 0))
		{
			Buff(Parts.Go("Magnet Buff", t), BuffSkills.Magnet).transform.localPosition = new Vector3(-3, 0, 10);
			Loot(Parts.Go("Sakura", t), CollectableType.MemoryFragment).transform.localPosition = new Vector3(0, 0, 16);
			Loot(Parts.Go("Key", t), CollectableType.Key).transform.localPosition = new Vector3(0, 0, 20);
			Loot(Parts.Go("Slot Token", t), CollectableType.SlotMachine).transform.localPosition = new Vector3(3, 0, 30);
			for (int x = -3; x <= 3; x += 6) Loot(Parts.Go("Ruby", t), CollectableType.Ruby).transform.localPosition = new Vector3(x, 0, 38);
		}
	}

	static GameObject Loot(GameObject go, CollectableType type) { Pickup(go).Add<CollectableObject>(o => o.collectableType = type); return go; }
	static GameObject Buff(GameObject go, BuffSkills skill) { Pickup(go).Add<CollectableBuffObject>(o => o.buffSkill = skill); return go; }
	static SpawnableData Pool(GameObject go, int amount) { return new SpawnableData { spawnObject = go, amount = amount }; }

	// A pickup: a trigger box on the road that the hero runs through (a spawner plays its set's
	// pattern clip on whatever it places).
	static GameObject Pickup(GameObject go)
	{
		go.tag = "Collectable";
		go.Add<Animation>();
		go.Add<BoxCollider>(b => { b.isTrigger = true; b.center = new Vector3(0, 1, 0); b.size = new Vector3(1, 2, 2); });
		return go;
	}

	// The costume's active skill, by character.
	public static BuffSkills SkillOf(string costume)
	{
		return costume.StartsWith("Kage") ? BuffSkills.SlashAll : costume.StartsWith("Suzu") ? BuffSkills.BackStep : costume.StartsWith("Tetsu") ? BuffSkills.RunStep : BuffSkills.BulletTime;
	}

	// The costume's skill moves: a jump on the base layer, the others on layer 3.
	public static void SkillStates(RuntimeAnimatorController c)
	{
		c.State("Skill Jump", 0.7f).Then("Locomotion");
		c.State("None", 1, true, 3);
		foreach (string move in new[] { "Skill Use", "Skill Spin", "Skill Taunt" }) c.State(move, 1, false, 3).Then("None");
	}

	// The skill parts: the use-skill button's tap, the bonus popup and one effect per skill.
	public static void Skill(RunnerHero hero)
	{
		hero.hudSystem.useSkillButton.Add<Button>(b => b.onClick.AddPersistentListener(hero, "ActivateCurrentSkill"));
		hero.scoreTextPopup = Parts.Go("Bonus", hero.hudSystem.pivot, false).Add<TextMesh>();
		hero.scoreTextPopup.gameObject.Add<Animation>(a => a.clip = Parts.Clip("Bonus Popup", 1, WrapMode.Once));
		for (int i = 1; i < hero.skillActivateEffects.Length; i++)
			hero.skillActivateEffects[i] = Parts.Go((BuffSkills)i + " Effect", hero.skillEffectsParent.transform, false).Add<ParticleSystem>().gameObject;
	}

	// The scores the HUD makes the player chase.
	public static LeaderBoard Leaders(Transform hud)
	{
		return Parts.Make<LeaderBoard>("Leaders", hud, l => l.leaders = new[] { 100, 200, 300 }.Select(s => Parts.Make<LeaderScore>("Leader " + s, l.transform, x => x.score = s)).ToArray());
	}
}
