/*
 * Holds a Toggle reference; its Update has an empty body.
 */
using UnityEngine;
using UnityEngine.UI;
public class ToggleIsOn : MonoBehaviour {
	public Toggle toggleObject;

	void Update () {
	}
}
