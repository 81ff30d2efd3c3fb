using UnityEngine;

/// <summary>
/// One spawn set of a RunnerEnemySpawner: what to spawn, how many, how far apart and in which
/// lanes.
/// </summary>
[System.Serializable]
public class EnemySpawn
{
	/// <summary>
	/// The lanes a spawn may use. All (0, the unset value) allows every lane.
	/// </summary>
	public enum SpawnPosition
	{
		All,
		NoLeft,
		Middle,
		Right,
		NoMiddle,
		Left,
		NoRight,
	}

	public SpawnableData spawnData;
	public int amount;
	public int left;
	public int leftCurrent;
	public float rate;
	public float nextSpawn;
	public SpawnPosition position;
	public bool specialEnemy;
	public bool dontSpawnTillDeath;
	public AnimationClip pattern;
}
