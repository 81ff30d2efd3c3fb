using UnityEngine;

public class SpawnObjectOnDeath : MonoBehaviour {
	public Transform deathObject;
	public bool activateAfterSpawn = false;

	void OnDisable () {
		// Disabling only this component leaves enabled false, so nothing spawns.
		if(enabled)
		{
			Transform enObj = (Transform)Transform.Instantiate(deathObject);
			enObj.transform.position = transform.position;
			if(activateAfterSpawn) enObj.gameObject.SetActive(true);
		}
	}
}
