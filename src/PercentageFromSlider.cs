using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds references to a slider and a text; Update does nothing.
/// </summary>
public class PercentageFromSlider : MonoBehaviour {
	public Slider sliderValue;
	public Text percentageText;

	// Update is called once per frame
	void Update () {

	}
}
