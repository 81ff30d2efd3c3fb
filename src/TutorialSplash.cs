/*
 * Shows a tutorial splash that pauses the game. Awake and every Update force timeScale to 0, and
 * the HUD pivot stays hidden. EndSplash shows the HUD again, restores the time scale, clears the
 * static instance, optionally teleports the hero to pivot 1 and destroys this object.
 */
using UnityEngine;

public class TutorialSplash : MonoBehaviour {
	public static TutorialSplash current;
	public Canvas canvas;
	public bool teleportToTurn = false;

	float canEndSplash = -1;
	
	public TutorialSplash()
	{
		current = this;
	}
	
	void Awake()
	{
		Update();
		RunnerHero.current.hudSystem.pivot.gameObject.SetActive(false);
	}

	void Update()
	{
		if(canEndSplash < 0)
			canEndSplash = Time.realtimeSinceStartup + 3.0f;
		Time.timeScale = 0;
	}
	
	public void EndSplash()
	{
		if(canEndSplash < 0)
			canEndSplash = Time.realtimeSinceStartup + 3.0f;
		RunnerHero.current.hudSystem.pivot.gameObject.SetActive(true);
		RunnerHero.current.ResetTimeScale();
		current = null;
		if(teleportToTurn)
			RunnerHero.current.TeleportToPivot(1);
		Destroy(gameObject);
	}
}
