/*
 * When the object is deactivated, rather than this component being disabled, clones the death
 * object here and optionally activates it.
 */
using UnityEngine;

public class SpawnObjectOnDeath : MonoBehaviour {
	public Transform deathObject;
	public bool activateAfterSpawn = false;

	void OnDisable () {
		if(enabled)
		{
			Transform spawned = (Transform)Transform.Instantiate(deathObject);
			spawned.transform.position = transform.position;
			if(activateAfterSpawn) spawned.gameObject.SetActive(true);
		}
	}
}
