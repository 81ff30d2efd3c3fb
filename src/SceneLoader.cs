/*
 * Draws Next and Back buttons in the bottom-left corner and cycles through the build scenes
 * without ever loading scene 0.
 */
using UnityEngine;

public class SceneLoader : MonoBehaviour {
	void OnGUI () 
	{
		// Positions are measured up from the bottom edge, so the panel stays in the corner at any
		// resolution.
		GUI.Box (new Rect(10, Screen.height - 100, 100, 90), "Change Scene");
		if(GUI.Button (new Rect(20, Screen.height - 70, 80, 20), "Next")) 
		{
			LoadNextScene();
		}
		if(GUI.Button (new Rect(20, Screen.height - 40, 80, 20), "Back"))
		{
			LoadPreScene();
		}
	}

	void LoadPreScene ()
	{
		int levelToLoad = Application.loadedLevel - 1;
		// Stepping back below 1 wraps to the last scene: with 5 scenes, Back from scene 1 gives 0,
		// which becomes 4.
		if(levelToLoad < 1)
		{
			levelToLoad = Application.levelCount - 1;
		}
		
		Application.LoadLevel(levelToLoad);
	}
	void LoadNextScene ()
	{
		int levelToLoad = Application.loadedLevel + 1;
		// Stepping past the last scene wraps to 1, not 0: with 5 scenes, Next from scene 4 gives
		// 5, which becomes 1.
		if(levelToLoad >= Application.levelCount)
		{
			levelToLoad = 1;
		}
		
		Application.LoadLevel(levelToLoad);
	}
}
