/*
 * Moves the object along moveVector in local space, scaled by frame time and the hero's speed
 * value. It can also drop an active clone of deathObject at its position.
 */
using UnityEngine;

public class MoveScriptLocalEnemy : MonoBehaviour {
	public Vector3 moveVector = Vector3.zero;
	public Transform deathObject;

	public void SpawnDeathObject(){
		Transform clone = (Transform)Instantiate(deathObject);
		clone.transform.position = transform.position;
		clone.gameObject.SetActive(true);
	}
	void Update () {
		transform.localPosition += moveVector * Time.deltaTime * RunnerHero.current.GetSpeedValue();
	}
}
