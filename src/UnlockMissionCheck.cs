/*
 * Holds references to an end-screen mission object and a popup; its OnEnable has no body.
 */
using UnityEngine;

public class UnlockMissionCheck : MonoBehaviour
{
	public EndScreenMission endscreen;

	public GameObject insufficientPopup;
	
	void OnEnable ()
	{
	}
}
