/*
 * Clicking plays the named animation on the title screen and a press sound.
 */
using UnityEngine;

public class TitleScreenButton : MonoBehaviour {
	public string clickAnimation;
	
	private void OnMouseDown () {
		TitleScreen.current.Animate(clickAnimation);
		UISoundLibrary.PlayDown();
	}
}
