/*
 * Waits the set seconds, then ends the linked tutorial if there is one and marks tutorials
 * skipped. It destroys its object after a second, equal delay.
 */
using UnityEngine;
using System.Collections;

public class DestroyInSeconds : MonoBehaviour {
	public TutorialObject tutorialParent;
	public float seconds = 4;

	void Start() {
		StartCoroutine(DestroyTimer());
	}

	IEnumerator DestroyTimer() {
		yield return new WaitForSeconds(seconds);

		if(tutorialParent != null) {
			tutorialParent.FinishTutorial();
			TutorialObject.tutorialSkip = true;
			RunnerHero.current.moveList.EndTutorial();
			RunnerHero.current.ChangeCamera(CameraState.Default);
		}

		Destroy(gameObject, seconds);
	}
}
