using UnityEngine;

public class SlashParticle : MonoBehaviour {

	void OnEnable () {
		animation.Stop();
		animation.Play();
	}
	
	// Update is called once per frame
	void Update () {
		if(animation.isPlaying == false)
		{
			// Hides the parent, not itself, and OnEnable replays the animation from the start.
			transform.parent.gameObject.SetActive(false);
		}
	}
}
