/*
 * Starts the tutorial run: sets the first-play and no-skip flags, picks the campaign gameplay
 * scene as the target, and loads the system scene.
 */
using UnityEngine;

public class TutorialPlay : MonoBehaviour
{
	public void OnMouseUp()
	{
		RunnerHero.FirstPlay = true;
		TutorialObject.tutorialSkip = false;
		LoadingScreen.gotoScene = (int)LoadingScreen.LoadList.CampaignGameplay_3;
		Application.LoadLevel(GameIntroScreen.GetSystemScene(0));
	}
}
