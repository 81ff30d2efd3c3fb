using UnityEngine;

/// <summary>
/// Shown over an enemy that can't be hit right now; hides itself after a moment.
/// </summary>
public class CantAttackBalloon : MonoBehaviour
{
	public float showTime = 1f;
	float hideTime;

	void OnEnable()
	{
		hideTime = Time.time + showTime;
	}

	void Update()
	{
		if (Time.time < hideTime)
			return;
		// Detached so it survives the enemy it was parented to.
		transform.parent = null;
		gameObject.SetActive(false);
	}
}
