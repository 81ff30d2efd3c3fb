using UnityEngine;

/// <summary>
/// The hero's slash window: while its object is active, enemies that touch the hero are slashed.
/// It turns itself off when the window ends.
/// </summary>
public class RunnerHeroHitBox : MonoBehaviour
{
	public float activeTime = 0.2f;
	float timeLeft;

	/// <summary>
	/// Opens a new window, offset seconds longer than usual.
	/// </summary>
	public void ResetHitBox(float offset)
	{
		timeLeft = activeTime + offset;
	}

	void Update()
	{
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0)
			gameObject.SetActive(false);
	}
}
