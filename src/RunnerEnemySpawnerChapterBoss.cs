using UnityEngine;

/// <summary>
/// Marks the chapter's boss spawner; its object also holds the RunnerEnemySpawner that is started.
/// </summary>
public class RunnerEnemySpawnerChapterBoss : MonoBehaviour
{
	public static RunnerEnemySpawnerChapterBoss current;

	public RunnerEnemySpawnerChapterBoss()
	{
		// Set in the constructor, because the spawner sits inactive until the boss fight.
		current = this;
	}
}
