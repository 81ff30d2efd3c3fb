/*
 * Bumps the global random seed, then activates one randomly chosen object.
 */
using UnityEngine;

public class EnableRandomObject : MonoBehaviour {
	public GameObject[] objects;

	void Start() {
		Random.seed += 11;

		objects[Random.Range(0, objects.Length)].SetActive(true);
	}
}
