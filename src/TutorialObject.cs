using UnityEngine;

/// <summary>
/// One tutorial step. It registers with the hero when it starts and ends the step once.
/// </summary>
public class TutorialObject : MonoBehaviour
{
	/// <summary>
	/// True in a normal run; false while the first-play tutorial runs.
	/// </summary>
	public static bool tutorialSkip = true;
	public TutorialAction tutorialAction;
	bool finished;

	void Start()
	{
		RunnerHero.current.StartTutorial(tutorialAction, this);
	}

	/// <summary>
	/// Ends the step and hides it. Later calls do nothing, since quotas call this every frame once
	/// their goal is met.
	/// </summary>
	public void FinishTutorial()
	{
		if (finished)
			return;
		finished = true;
		if (RunnerHero.current.currentTutorial == this)
			RunnerHero.current.EndTutorial();
		gameObject.SetActive(false);
	}
}
