/*
 * Chooses which spawner Transform runs for each map section and keeps it in the static
 * currentSpawnerObject. Unless the tutorial is skipped, spawners come from the tutorial queue.
 * Otherwise a boss spawner comes up once per boss interval, and the rest are picked from
 * enableQueue in queue order, by shuffle with repeats, or by shuffle without repeats tracked in
 * spawnerUsable. GetCurrentSpawner creates and enables a spawner when none is active, and
 * EndCurrentSpawner turns it off and advances the count.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class MapSectionLoopStart : MonoBehaviour
{
	public Transform[] enableQueue;

	public int maxQueue = -1;

	public SpawnOrder playMode = SpawnOrder.Shuffle;

	public bool forceBossBattle;

	private int spawnersGenerated;

	private bool hasNewSpawner;

	private bool firstSpawn;

	public static Transform currentSpawnerObject = null;

	public static bool lastBossbattle = false;

	public SpawnableData[] genericDoodads;

	private bool[] spawnerUsable;

	public bool genericsAdded = false;

	private bool init;

	private int availableSpawners;

	private bool firstGetUsableSpawns = false;

	private bool spawnedTutorial;

	private int GetFirstId()
	{
		return 0;
	}

	/// <summary>
	/// Starts at a random doodad and walks forward around the array until one can spawn. With 4
	/// entries and a start of 2 it checks 2, 3, 0 and 1, and returns null when the walk gets back
	/// to 2.
	/// </summary>
	public SpawnableData GetDoodads()
	{
		int index = Random.Range(0, genericDoodads.Length);
		int start = index;
		SpawnableData result = null;
		bool firstTry = true;
		do
		{
			if (!firstTry)
			{
				index++;
				index %= genericDoodads.Length;
				if (start == index)
				{
					return null;
				}
			}
			firstTry = false;
			result = genericDoodads[index];
		}
		while (!genericDoodads[index].CanSpawn());
		return result;
	}

	public void Awake()
	{
		Initialize();
	}

	/// <summary>
	/// Runs only once, and only after RunnerHero.current exists. Awake, Update and
	/// GetCurrentSpawner all call it, so setup happens on whichever call first finds the hero. It
	/// resets the shared static state and marks every spawner usable.
	/// </summary>
	public void Initialize()
	{
		if (!init && RunnerHero.current != null)
		{
			RunnerHero.current.AddGenericsToSpawn(this);
			foreach (SpawnableData spawnableData in genericDoodads)
			{
				spawnableData.Init();
			}
			lastBossbattle = false;
			currentSpawnerObject = null;
			spawnerUsable = new bool[enableQueue.Length];
			for (int j = 0; j < spawnerUsable.Length; j++)
			{
				spawnerUsable[j] = true;
			}
			init = true;
		}
	}

	public bool EndCurrentSpawner()
	{
		RemoveSpawner();
		if (!firstSpawn)
		{
			spawnersGenerated++;
			// Each time a full round of enableQueue.Length spawners is counted (the 3rd, 6th and
			// so on when there are 3), every spawner becomes usable again.
			if (spawnersGenerated % enableQueue.Length == 0)
			{
				ResetAllToUsable();
			}
		}
		return false;
	}

	private void ResetAllToUsable()
	{
		for (int i = 0; i < spawnerUsable.Length; i++)
		{
			spawnerUsable[i] = true;
		}
	}

	/// <summary>
	/// Until a spawner has been started, it lists every index in order. After that it lists only
	/// usable indices, and availableSpawners holds how many leading entries are valid.
	/// </summary>
	private int[] GetUsableSpawns()
	{
		int[] usableIds = new int[enableQueue.Length];
		if (!firstGetUsableSpawns)
		{
			for (int i = 0; i < enableQueue.Length; i++)
			{
				usableIds[availableSpawners] = i;
				availableSpawners++;
			}
			return usableIds;
		}
		availableSpawners = 0;
		for (int j = 0; j < enableQueue.Length; j++)
		{
			if (!spawnerUsable[j])
			{
				continue;
			}
			if (!firstGetUsableSpawns && enableQueue[j].tag == "Spawner Disallow On Start")
			{
				continue;
			}
			usableIds[availableSpawners] = j;
			availableSpawners++;
		}
		return usableIds;
	}

	public void EnableSpawner()
	{
		try
		{
			RunnerEnemySpawner spawner = currentSpawnerObject.GetComponent<RunnerEnemySpawner>();
			if (spawner != null)
			{
				if (spawner.HasInitStart())
				{
					spawner.Update();
				}
				spawner.RestartNumbers();
			}
			currentSpawnerObject.gameObject.SetActive(true);
		}
		catch (NullReferenceException)
		{
			if (RunnerHero.DebugMode)
			{
				Debug.LogError("NullReferenceException");
			}
		}
	}

	public void StartSpawner(Transform spawner)
	{
		firstGetUsableSpawns = true;
		currentSpawnerObject = spawner;
	}

	/// <summary>
	/// Clearing hasNewSpawner makes the next GetCurrentSpawner call generate a new spawner.
	/// </summary>
	public void RemoveSpawner()
	{
		if (currentSpawnerObject != null)
		{
			hasNewSpawner = false;
			currentSpawnerObject.gameObject.SetActive(false);
			currentSpawnerObject.transform.parent = null;
			currentSpawnerObject = null;
		}
	}

	public int GetBossInterval()
	{
		return RunnerHero.current.GetBossInterval();
	}

	public void GenerateNewSpawner()
	{
		RemoveSpawner();
		if (TutorialSpawnersQueue.current != null && spawnersGenerated >= TutorialSpawnersQueue.current.tutorialQueue.Length)
		{
			RunnerHero.current.FinishTutorial();
			RunnerHero.current.moveList.EndTutorial();
		}
		if (spawnedTutorial && TutorialObject.tutorialSkip)
		{
			spawnedTutorial = false;
			spawnersGenerated = 0;
		}
		if (!TutorialObject.tutorialSkip)
		{
			spawnedTutorial = true;
			lastBossbattle = false;
			StartSpawner(TutorialSpawnersQueue.current.tutorialQueue[spawnersGenerated % TutorialSpawnersQueue.current.tutorialQueue.Length]);
			hasNewSpawner = true;
			firstSpawn = false;
		}
		else if (!lastBossbattle && spawnersGenerated % GetBossInterval() == GetBossInterval() - 1)
		{
			lastBossbattle = true;
			firstSpawn = false;
			RunnerHero.current.ActivateBossBattle();
			StartSpawner(RunnerHero.current.GetGenericBossSpawn());
			hasNewSpawner = true;
		}
		else
		{
			lastBossbattle = false;
			int spawnerIndex = 0;
			switch (playMode)
			{
			case SpawnOrder.Queue:
				spawnerIndex = spawnersGenerated;
				break;
			case SpawnOrder.ShuffleAllowRepeat:
				spawnerIndex = Random.Range(0, enableQueue.Length);
				break;
			case SpawnOrder.Shuffle:
			{
				int[] usableSpawns = GetUsableSpawns();
				// Shifts the global Unity random seed before every shuffle pick.
				Random.seed += 425;
				// The very first shuffle pick always takes the first listed index; later picks are
				// random among the usable ones.
				if (!firstGetUsableSpawns && GetFirstId() >= 0)
				{
					spawnerIndex = usableSpawns[GetFirstId()];
				}
				else
				{
					spawnerIndex = usableSpawns[Random.Range(0, availableSpawners)];
				}
				break;
			}
			}
			// Wraps the index; in Queue mode with 3 spawners, a count of 4 gives index 1.
			spawnerIndex %= enableQueue.Length;
			StartSpawner(enableQueue[spawnerIndex]);
			// Marks the pick as used so shuffle skips it until the next full round resets all
			// spawners.
			spawnerUsable[spawnerIndex] = false;
			hasNewSpawner = true;
			firstSpawn = false;
		}
	}

	/// <summary>
	/// Returns the active spawner, generating and enabling one if none exists. If the current one
	/// is null or has been destroyed, the exception is caught and a replacement is generated and
	/// enabled.
	/// </summary>
	public GameObject GetCurrentSpawner()
	{
		Initialize();
		try
		{
			try
			{
				if (!hasNewSpawner)
				{
					GenerateNewSpawner();
					EnableSpawner();
				}
				return currentSpawnerObject.gameObject;
			}
			catch (NullReferenceException)
			{
				GenerateNewSpawner();
			}
		}
		catch (MissingReferenceException)
		{
			GenerateNewSpawner();
		}
		EnableSpawner();
		return currentSpawnerObject.gameObject;
	}

	private void Update()
	{
		Initialize();
	}
}
