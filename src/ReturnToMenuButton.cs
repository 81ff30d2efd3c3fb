using UnityEngine;

/// <summary>
/// Goes back to the main menu.
/// </summary>
public class ReturnToMenuButton : MonoBehaviour
{
	public void ReturnToMain()
	{
		LoadingScreen.LoadScene(0);
	}
}
