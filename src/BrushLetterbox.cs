using UnityEngine;

/// <summary>
/// Brush-stroke letterbox bars played over a strong hit.
/// </summary>
public class BrushLetterbox : MonoBehaviour
{
	/// <summary>
	/// Plays the letterbox once from the start, even if it is already showing.
	/// </summary>
	public void Show()
	{
		gameObject.SetActive(true);
		animation.Stop();
		animation.Play();
	}
}
