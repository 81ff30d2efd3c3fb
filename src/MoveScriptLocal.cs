using UnityEngine;

public class MoveScriptLocal : MonoBehaviour {
	public Vector3 moveVector = Vector3.zero;

	// Update is called once per frame
	void Update () {
		// Frame-rate independent: moveVector is in units per second.
		transform.localPosition += moveVector * Time.deltaTime;
	}
}
