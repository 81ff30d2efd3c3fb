using UnityEngine;

/// <summary>
/// One entry of the leader board.
/// </summary>
public class LeaderScore : MonoBehaviour
{
	public float score;
}
