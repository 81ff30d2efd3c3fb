/*
 * Calls GameSettings, the SpawnableData pool and BuffSkill directly, without the host's commands.
 * FreshData resets the engine and points Application.persistentDataPath at a new temporary folder,
 * so saved settings start empty. Setting the path again before a second Init is how a restart is
 * simulated.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The rules of the game's own classes that the jobs rest on.
public class RulesTests
{
	static string FreshData()
	{
		string path = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
		Engine.Reset();
		Application.persistentDataPath = path;
		return path;
	}

	[Fact]
	public void SettingsDefaultOnAndSurviveARestart()
	{
		string path = FreshData();
		GameSettings.Init();
		Assert.True(GameSettings.GetSound());
		Assert.True(GameSettings.GetMusic());
		Assert.False(GameSettings.GetGodMode());
		GameSettings.SetMusic(false);
		GameSettings.SetSensitivity(2);

		// Pointing at the same folder and calling Init again rereads what SetMusic and
		// SetSensitivity saved.
		Application.persistentDataPath = path;
		GameSettings.Init();
		Assert.False(GameSettings.GetMusic());
		Assert.True(GameSettings.GetSound());
		Assert.Equal(2, GameSettings.GetSensitivity());
	}

	[Fact]
	public void PoolHandsOutFreeCopiesAndTakesThemBack()
	{
		FreshData();
		// A pool of 2 copies: a copy counts as taken while active, and with both active GetSpawn
		// returns null.
		var pool = new SpawnableData { spawnObject = new GameObject("Shuriken"), amount = 2 };
		pool.Init();
		GameObject first = pool.GetSpawn();
		first.SetActive(true);
		GameObject second = pool.GetSpawn();
		Assert.NotSame(first, second);
		second.SetActive(true);
		Assert.False(pool.CanSpawn());
		Assert.Null(pool.GetSpawn());

		// Deactivating the first copy makes it the one handed out next.
		first.SetActive(false);
		Assert.Same(first, pool.GetSpawn());
	}

	[Fact]
	public void CountedBuffSpendsItsUses()
	{
		FreshData();
		var buff = new BuffSkill(BuffSkills.SlashAll);
		Assert.False(buff.isTime);
		// ActivateSkill fails until useSkill is cleared; after one success, a second try fails
		// even with useSkill cleared again.
		Assert.False(buff.ActivateSkill());
		buff.useSkill = false;
		Assert.True(buff.ActivateSkill());
		Assert.True(buff.isUsable(BuffSkills.SlashAll));
		buff.useSkill = false;
		Assert.False(buff.ActivateSkill());
	}
}
