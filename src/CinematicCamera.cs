using UnityEngine;

/// <summary>
/// The camera used for cinematics; its object is active only while one plays.
/// </summary>
public class CinematicCamera : MonoBehaviour
{
	public bool Running()
	{
		return gameObject.activeInHierarchy;
	}
}
