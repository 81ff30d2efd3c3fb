/*
 * Starts the GameCenterSingleton on Awake and hides the apple object. ShowGameCenter shows every
 * object in gamecenterUI once the user is authenticated, and otherwise retries initialization.
 */
using UnityEngine;

public class ShowGameCenterDash:MonoBehaviour
{
	public GameObject apple;
	public GameObject google;
	public GameObject[] gamecenterUI;
	void Awake()
	{
		GameCenterSingleton.Instance.Initialize();
		
		apple.SetActive(false);
	}
	public void ShowGameCenter()
	{
		if(GameCenterSingleton.Instance.IsUserAuthenticated())
		{
			MissionLevelIcon.UIactive = true;
			EnableDisableObject(true);
		}
		else
			GameCenterSingleton.Instance.Initialize();
	}
	
	private void EnableDisableObject(bool status)
	{
		for(int count = 0; count < gamecenterUI.Length; count++)
		{
			gamecenterUI[count].SetActive(status);
		}
	}
}
