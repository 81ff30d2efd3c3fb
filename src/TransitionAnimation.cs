/*
 * Activates a transition object and, when triggered, forwards to whichever action was registered.
 * Each Press method stores its button and enables this object. SendMessageUpwards then calls the
 * stored button's action, checking in the order mission, replay, return to menu, tutorial. With
 * none stored, it sends callback up messageObject's hierarchy instead.
 */
using UnityEngine;

public class TransitionAnimation : MonoBehaviour
{
	MissionPlay missionPlay = null;
	ReplayButton replayButton = null;
	ReturnToMenuButton returnToMenu = null;
	TutorialPlay tutorialPlay = null;
	public GameObject messageObject;
	/// <summary>
	/// Method name sent upward when no button is stored; defaults to Open and can be changed
	/// through UpdateFunction.
	/// </summary>
	public string callback = "Open";

	public void UpdateGameObject( GameObject target )
	{
		messageObject = target;
	}

	public void PressMissionPlay( MissionPlay missionPlayNew )
	{
		missionPlay = missionPlayNew;
		gameObject.SetActive(true);
	}

	public void PressReplayButton( ReplayButton replayButtonNew )
	{
		replayButton = replayButtonNew;
		gameObject.SetActive(true);
	}

	public void PressReturnToMenuButton( ReturnToMenuButton returnToMenuNew )
	{
		returnToMenu = returnToMenuNew;
		gameObject.SetActive(true);
	}

	public void PressTutorialPlay( TutorialPlay tutorialPlayNew )
	{
		tutorialPlay = tutorialPlayNew;
		gameObject.SetActive(true);
	}

	public void UpdateFunction( string functionName )
	{
		callback = functionName;
	}

	public void SendMessageUpwards()
	{
		gameObject.SetActive(true);
		// Stored references are not cleared after use, so a mission button stored once keeps
		// winning over any button registered later.
		if(missionPlay != null)
			missionPlay.Open();
		else if(replayButton != null)
			replayButton.ReplayGame();
		else if(returnToMenu != null)
			returnToMenu.ReturnToMain();
		else if(tutorialPlay != null)
			tutorialPlay.OnMouseUp();
		else
			messageObject.SendMessageUpwards(callback);
	}
}
