using UnityEngine;

/// <summary>
/// The loading scene shown before a chapter's gameplay; its LoadingScreen then loads
/// LoadingScreen.gotoScene. Build indices: 0 title, 2 plain loading scene, 3-5 gameplay
/// (LoadingScreen.LoadList), 6-8 the system scenes of chapters 0-2 (areas 0-2, 3-5, 6-8).
/// </summary>
public class GameIntroScreen : MonoBehaviour
{
	public static int GetSystemScene(int area)
	{
		return 6 + area / 3;
	}
}
