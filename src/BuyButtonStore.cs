using UnityEngine;

/// <summary>
/// A store item; bought once its key is saved.
/// </summary>
public class BuyButtonStore : MonoBehaviour
{
	public string itemKey;
	public bool bought;

	/// <summary>
	/// Reloads the saved state; safe to call every frame.
	/// </summary>
	public void Awake()
	{
		bought = PlayerPrefs.HasKey(itemKey);
	}
}
