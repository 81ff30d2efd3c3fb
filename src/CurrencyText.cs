using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the saved ruby total on its Text and counts it up when an amount is added.
/// </summary>
public class CurrencyText : MonoBehaviour
{
	int shown = -1;
	int target;

	protected virtual int GetTotal()
	{
		return ScoreTable.GetOverallScore().collectableCount;
	}

	/// <summary>
	/// Call before the amount is added to the saved total.
	/// </summary>
	public void AddAmount(int amount)
	{
		if (shown < 0)
			shown = target = GetTotal();
		target += amount;
	}

	/// <summary>
	/// Each frame closes a tenth of the gap, at least one.
	/// </summary>
	void Update()
	{
		if (shown < 0)
			shown = target = GetTotal();
		if (shown < target)
			shown += Mathf.Clamp((target - shown) / 10, 1, target - shown);
		GetComponent<Text>().text = shown.ToString();
	}
}
