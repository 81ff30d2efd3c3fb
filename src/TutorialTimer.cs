/*
 * Runs a four-second real-time tutorial step, then shows the HUD and its first disabled tutorial
 * element again and finishes the tutorial.
 */
using UnityEngine;

public class TutorialTimer : MonoBehaviour
{
	public bool init = true;
	public TutorialObject tutorialParent;
	float timeEnd = 0;
	
	void OnEnable()
	{
		if(init)
			return;
		float length = 4.0f;
		timeEnd = Time.realtimeSinceStartup + length;
	}
	
	void Update()
	{
		// While init is true, OnEnable skips the timer; the first Update clears the flag and,
		// finding timeEnd at 0, calls OnEnable to start the four seconds.
		if(init)
			init = false;
		
		if(timeEnd <= 0)
		{
			OnEnable();
			return;
		}
		
		RunnerHero.current.hudSystem.tutorial = true;

		// Uses real time, so the wait still passes when timeScale is 0.
		if(timeEnd <= Time.realtimeSinceStartup)
		{
			RunnerHero.current.hudSystem.pivot.gameObject.SetActive(true);
			RunnerHero.current.hudSystem.tutorialDisable[0].gameObject.SetActive(true);
			tutorialParent.FinishTutorial();
		}
	}
}
