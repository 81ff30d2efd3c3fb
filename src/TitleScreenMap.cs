/*
 * The first click selects this map's scene id, and a second click on the same map skips the
 * tutorial and loads that scene. The selected map gets a white outline and the others a dark blue
 * one.
 */
using UnityEngine;

public class TitleScreenMap : MonoBehaviour {

	public static int selectedMap = 0;
	
	public ParticleSystem confirmParticle;
	
	public int gotoScene = 2; // lvl2
	
	/// <summary>
	/// Resets the shared selection to 0 when the screen starts.
	/// </summary>
	private void Start() {
		selectedMap = 0;
	}
	
	private void OnMouseDown() {
		confirmParticle.Stop();
		confirmParticle.transform.parent.position = transform.position;
		confirmParticle.Play();
		
		if (gotoScene != selectedMap) {
			selectedMap = gotoScene;
			return;
		}
		
		TutorialObject.tutorialSkip = true;
		
		LoadingScreen.LoadScene(gotoScene);
	}
	
	private void Update () {
		if (gotoScene != selectedMap) {
			renderer.material.SetColor("_OutlineColor",new Color(0,0,0.35f,1));
		} else {
			renderer.material.SetColor("_OutlineColor",Color.white);
		}
	}
}
