using UnityEngine;

/// <summary>
/// A window with its own cameras shown in place of the gameplay camera: the quick-play start
/// and the end-screen view.
/// </summary>
public class QuickPlaySystem : MonoBehaviour
{
	public GameObject introCamera;
	public GameObject spinningCamera;

	public void Init()
	{
		gameObject.SetActive(true);
		introCamera.SetActive(true);
	}

	/// <summary>
	/// The play button: starts the run and closes the window.
	/// </summary>
	public void Play()
	{
		RunnerHero.current.StartQuickPlayMission();
		Destroy(gameObject);
	}
}
