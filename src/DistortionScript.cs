/*
 * Scrolls the material's texture diagonally by scaled elapsed time each frame.
 */
using UnityEngine;

public class DistortionScript : MonoBehaviour {
	void Update () {
		renderer.material.mainTextureOffset = new Vector2(renderer.material.mainTextureOffset.x + Time.deltaTime, renderer.material.mainTextureOffset.y - Time.deltaTime);
	}
}
