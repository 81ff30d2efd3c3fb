using UnityEngine;

/// <summary>
/// The scores the HUD makes the player chase during a run.
/// </summary>
public class LeaderBoard : MonoBehaviour
{
	public LeaderScore[] leaders;
	int next = -1;

	/// <summary>
	/// Gives each leader once, lowest score first, then null.
	/// </summary>
	public LeaderScore GetLowestLeader()
	{
		if (next < 0)
		{
			next = 0;
			System.Array.Sort(leaders, (a, b) => a.score.CompareTo(b.score));
		}
		if (next >= leaders.Length)
			return null;
		return leaders[next++];
	}
}
