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
	// The width that the resize under way grows to; below 0 while none is.
	float desiredWidth = -1f;
	
	void Update () {
		if (!script.resize) {
			desiredWidth = -1f;
			if(slider.value == slider.maxValue) {
				layoutSize.preferredWidth = Mathf.Lerp(layoutSize.preferredWidth ,0f,Time.deltaTime * 15f);
			}
		}
		else {

			// The fill and the target grow by toAdd once, when the resize starts.
			if (desiredWidth < 0) {
				Vector2 newDelta = sliderFill.sizeDelta;
				newDelta.x += script.toAdd;

				desiredWidth = layoutSize.preferredWidth + script.toAdd;

				sliderFill.sizeDelta = newDelta;
			}

			layoutSize.preferredWidth = Mathf.Lerp(layoutSize.preferredWidth,desiredWidth ,Time.deltaTime * 25f );

			// A Lerp only nears its target, so a width that close to it counts as landed.
			if (Mathf.Abs(desiredWidth - layoutSize.preferredWidth) < 0.01f) {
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
