using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The reward popup; count-ups wait while it is active, and its button closes it.
/// </summary>
public class AlertGui : MonoBehaviour
{
	public Text priceText;

	public void ChangePrice(int price)
	{
		priceText.text = price.ToString();
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
