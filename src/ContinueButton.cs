/*
 * Freezes game time when enabled. Once ResumeGame records a start time, it runs a countdown on
 * unscaled real time, switching sprites and sounds at each step, and hands control back to
 * RunnerHero when the countdown ends.
 */
using UnityEngine;

public class ContinueButton : MonoBehaviour {
	public UnityEngine.UI.Image countDown;
	public Sprite[] startCountDown;
	public AudioClip[] countDownSound;
	float timeStart;
	bool resume = false;

	void OnEnable() {
		Time.timeScale = 0;
	}

	void Update() {
		if(timeStart==0) {
			return;
		}

		float delta = Time.realtimeSinceStartup - timeStart;

		if(Input.GetMouseButtonDown(0)) {
			timeStart -= 0.6f;
		}
		// Scaling by 0.25 makes the countdown last four real seconds, and each click moves the
		// start back 0.6 s. Example: 2 s in, delta is 0.5 and time is 1.5, so sprite 1 shows.
		delta = delta*0.25f;
		if(delta >= 1 || RunnerHero.DebugMode && Input.GetKeyDown(KeyCode.H)) {
			RunnerHero.current.ResetTimeScale();
			RunnerHero.current.hudSystem.StopPauseScreen();
			return;
		}
		float time = (1-delta)*3;
		countDown.gameObject.SetActive(true);
		for(int i=0; i<startCountDown.Length; i++) {
			if((int)time == i) {
				if(countDown.sprite != startCountDown[i]) {
					if(GameSettings.GetSound()) {
						audio.PlayOneShot(countDownSound[i]);
					}
					countDown.sprite = startCountDown[i];
				}

				float factor = (time-(int)time);

				float factorScale = 1-factor*0.5f;
				factorScale += 0.5f;

				factor = 1-factor;
				factor *= 0.5f;
				factor += 0.7f;
			}
		}

	}

	public void ResumeGame() {
		timeStart = Time.realtimeSinceStartup;
	}
}
