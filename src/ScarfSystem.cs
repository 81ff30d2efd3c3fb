using UnityEngine;

/// <summary>
/// A scarf or shuriken with a trail object that a teleport may carry away.
/// </summary>
public class ScarfSystem : MonoBehaviour
{
	public GameObject trailObj;
	Vector3 trailPosition;
	Quaternion trailRotation;

	void Awake()
	{
		if (trailObj == null)
			return;
		trailPosition = trailObj.transform.localPosition;
		trailRotation = trailObj.transform.localRotation;
	}

	/// <summary>
	/// Puts the trail back on the scarf where it started.
	/// </summary>
	public void EndTeleport()
	{
		trailObj.transform.parent = transform;
		trailObj.transform.localPosition = trailPosition;
		trailObj.transform.localRotation = trailRotation;
	}

	/// <summary>
	/// Re-attaches the trail and restarts it, so no old streak is left.
	/// </summary>
	public void Restart()
	{
		if (trailObj == null)
			return;
		EndTeleport();
		trailObj.SetActive(false);
		trailObj.SetActive(true);
	}
}
