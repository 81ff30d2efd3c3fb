using UnityEngine;

/// <summary>
/// A pool of copies of spawnObject. Init fills it with inactive copies; a caller places and
/// activates the copy it gets, and deactivating the copy returns it to the pool.
/// </summary>
[System.Serializable]
public class SpawnableData
{
	public GameObject spawnObject;
	public int amount = 5;
	private GameObject[] pool;

	public void Init()
	{
		pool = new GameObject[amount];
		for (int i = 0; i < amount; i++)
		{
			pool[i] = (GameObject)Object.Instantiate(spawnObject);
			pool[i].SetActive(false);
		}
	}

	public bool CanSpawn()
	{
		return GetSpawn() != null;
	}

	public GameObject GetSpawn()
	{
		return GetSpawn(false);
	}

	/// <summary>
	/// A free (inactive) copy, activated only if asked; null when every copy is in use.
	/// </summary>
	public GameObject GetSpawn(bool activate)
	{
		foreach (GameObject spawn in pool)
		{
			if (!spawn.activeSelf)
			{
				if (activate)
					spawn.SetActive(true);
				return spawn;
			}
		}
		return null;
	}
}
