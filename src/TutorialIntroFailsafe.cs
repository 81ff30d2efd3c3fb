/*
 * Once AdditiveLoadSystem.loadStart is false, activates the intro start and tile objects one time;
 * later frames return early.
 */
using UnityEngine;

public class TutorialIntroFailsafe : MonoBehaviour {
	public GameObject introStart;
	public GameObject tile;
	
	bool finishedFailSafe = false;
	
	void Update()
	{
		if(AdditiveLoadSystem.loadStart)
			return;
		
		if(finishedFailSafe)
			return;
		
		finishedFailSafe = true;
		
		introStart.SetActive(true);
		tile.SetActive(true);
	}
}
