using UnityEngine;

/// <summary>
/// Like CurrencyText, for the saved sakura total.
/// </summary>
public class SakuraText : CurrencyText
{
	protected override int GetTotal()
	{
		return ScoreTable.GetOverallScore().sakuraCount;
	}
}
