using UnityEngine;

/// <summary>
/// Views one award diorama at a time from the spots given, in order.
/// </summary>
public class AwardCamera : MonoBehaviour
{
	public Transform[] dioramaSpots;
	int current;

	/// <summary>
	/// Moves to the next or previous spot, wrapping around.
	/// </summary>
	public void NewDiorama(bool next)
	{
		current = (current + (next ? 1 : dioramaSpots.Length - 1)) % dioramaSpots.Length;
		transform.position = dioramaSpots[current].position;
		transform.rotation = dioramaSpots[current].rotation;
	}
}
