using UnityEngine;

/// <summary>
/// The first-play intro. Tutorial spawners wait until it has ended.
/// </summary>
public class RunnerIntro : MonoBehaviour
{
	public static bool IntroEnded;

	void OnEnable()
	{
		IntroEnded = false;
	}

	/// <summary>
	/// Called by the intro's animation event at its end.
	/// </summary>
	public void EndIntro()
	{
		IntroEnded = true;
	}
}
