/*
 * Runs a slow-motion effect. While slowDown is set, Update holds Time.timeScale at 0.00025; after
 * SlowdownStop it climbs back to RunnerHero's value. SlowdownStart can hide the HUD, and End
 * restores the HUD, deactivates the object and resets the time scale. A click ends a skippable
 * effect.
 */
using UnityEngine;

public class NinpoEffect : MonoBehaviour {
	public Animator animator;
	public bool disableHud;
	public bool disableHudVisiblity;

	public TextMesh mainText;
	public TextMesh secondaryText;
	public TextMesh thirdText;
	public SpriteRenderer icon;
	public bool isSkippable;

	public bool autoSlowdown = true;
	private bool slowDown = true;
	
	public void PlaySound () {
	}
	public void PlaySound2 () {
	}

	public void OnDisable (){
		RunnerHero.current.ResetTimeScale();
	}

	public void OnEnable(){
		if (autoSlowdown){
			SlowdownStart();
		} else {
			slowDown = false;
		}
		animator.speed = 1.0f;
	}

	public void SlowdownStart(){
		if (disableHud){
			RunnerHero.current.hudSystem.gameObject.SetActive(false);
		}

		if (disableHudVisiblity) {
			if(!RunnerHero.current.HasTutorial()) {
				RunnerHero.current.hudSystem.pivot.gameObject.SetActive(false);
				RunnerHero.current.hudSystem.tutorialDisable[0].gameObject.SetActive(false);
			}
		}

		slowDown = true;
	}

	public void End(){
		if (disableHud){
			RunnerHero.current.hudSystem.gameObject.SetActive(true);
		}

		if (disableHudVisiblity && !RunnerHero.current.HasTutorial()){
			RunnerHero.current.hudSystem.pivot.gameObject.SetActive(true);
			RunnerHero.current.hudSystem.tutorialDisable[0].gameObject.SetActive(true);
		}
		
		// Deactivating runs OnDisable before this returns, so ResetTimeScale runs before timeScale
		// is set from GetTimeScale.
		gameObject.SetActive(false);
		Time.timeScale = RunnerHero.current.GetTimeScale();
	}
	public void SlowdownStop(){
		slowDown = false;
	}

	void Update (){
		if (isSkippable && Input.GetMouseButton(0)){
			End();
			return;
		}

		if (slowDown){
			Time.timeScale = 0.00025f;
		} else if (Time.timeScale < RunnerHero.current.GetTimeScale()){
			// Time.deltaTime is already scaled by timeScale, so dividing by timeScale makes the
			// climb about one unit per real second. At a scale of 0, deltaTime is 0, and 0 times
			// infinity is NaN, which the check below turns into 0.
			float newTime = Time.timeScale + Time.deltaTime * 1.0f * (1/Time.timeScale);

			if (newTime <= 0 || float.IsNaN(newTime)){
				newTime = 0;
			}

			Time.timeScale = newTime;
		} else {
			Time.timeScale = RunnerHero.current.GetTimeScale();
		}
	}
}
