using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shrinks the element once the slider is full; when the partner flags resize, it grows the fill by
/// toAdd instead.
/// </summary>
public class MissionSliderAnimation : MonoBehaviour {

	public Slider slider; 
	public RectTransform sliderFill;
	public LayoutElement layoutSize;
	public MissionSliderAnimationExpand script;
	
	void Update () {
		if (!script.resize) {
			if(slider.value == slider.maxValue) {
				layoutSize.preferredWidth = Mathf.Lerp(layoutSize.preferredWidth ,0f,Time.deltaTime * 15f);
			}
		}
		else {

			Vector2 newDelta = sliderFill.sizeDelta;
			newDelta.x += script.toAdd;

			float desiredWidth = layoutSize.preferredWidth + script.toAdd;

			layoutSize.preferredWidth = Mathf.Lerp(layoutSize.preferredWidth,desiredWidth ,Time.deltaTime * 25f );

			sliderFill.sizeDelta = newDelta;

			// An exact float compare, so it only clears once the Lerp lands exactly on the target.
			if (layoutSize.preferredWidth == desiredWidth ) {
				script.resize =false;
			}
			
		}

		// Once collapsed, this steps the multiplier, queues the next resize, and hides itself.
		if (layoutSize.preferredWidth <= 1f) {
			script.multiplier++;
			script.Checker();
			gameObject.SetActive(false);
		}
	}
}
