using UnityEngine;

/// <summary>
/// Sits beside a boss's RunnerEnemy. The boss enabled last is current.
/// </summary>
public class RunnerEnemyBoss : MonoBehaviour
{
	public static RunnerEnemyBoss current;
	/// <summary>
	/// Set by a revive during a boss fight, so the boss can be removed at once; Restart clears it.
	/// </summary>
	public static bool InstantKill = false;
	public RunnerEnemy runnerEnemy;
	public string bossName = "Boss";

	void Awake()
	{
		if (runnerEnemy == null)
			runnerEnemy = GetComponent<RunnerEnemy>();
	}

	void OnEnable()
	{
		current = this;
	}

	/// <summary>
	/// Called on each hit. The RunnerEnemy already counts the lives and unlocks the next shuriken.
	/// </summary>
	public void Damage()
	{
	}

	/// <summary>
	/// Called when the boss dies; the next boss waits for its own banner again.
	/// </summary>
	public void Restart()
	{
		InstantKill = false;
		HudSystem.FinishedPopup = false;
	}

	/// <summary>
	/// Animation event: shows the boss banner, after which taps throw shuriken at the boss.
	/// </summary>
	public void PopupBossSplash()
	{
		RunnerHero.current.hudSystem.UseBossBattleEffect(bossName);
		HudSystem.FinishedPopup = true;
	}
}
