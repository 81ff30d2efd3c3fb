/*
 * Stores a target position and Euler rotation that the title-screen camera eases toward.
 */
using UnityEngine;

public class TitleScreenPivot : MonoBehaviour {
	public Vector3 position;
	public Vector3 rotation;
}
