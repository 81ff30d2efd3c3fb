/*
 * Holds resize state for MissionSliderAnimation. Checker requests a resize of 60/multiplier - 5,
 * which gives 55, 25 and 15 for multipliers 1 to 3.
 */
using UnityEngine;

public class MissionSliderAnimationExpand : MonoBehaviour {

	[HideInInspector]
	public float toAdd;
	[HideInInspector]
	public bool resize;
	[HideInInspector]
	public int multiplier = 1;

	public void Checker (){
		resize = true;
		toAdd = (60f / multiplier) - 5f;
	}

	public bool Resize() {
		return resize;
	}
}
