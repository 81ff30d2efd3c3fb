using UnityEngine;

public class SpawnedTrap : MonoBehaviour {
	// Update is called once per frame
	void Update () {
		// A backward scene clears every trap at once.
		if(RunnerHero.current.BackwardScene())
		{
			Destroy(gameObject);
			return;
		}
		if(RunnerHero.current.GetTransformPoint(transform.position).z < RunnerHero.DestroySpawnDistance()) Destroy(gameObject);
	}
}
