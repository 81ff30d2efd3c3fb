/*
 * Runs a short-lived, widening impact effect under a parent object. On enable it turns on the
 * combo and shuriken sub-effects for whichever of those buff skills the hero can use, sets a
 * starting scale and tilts the parent. Each frame it widens in x and z and then deactivates the
 * parent.
 */
using UnityEngine;

public class ImpactDistortion : MonoBehaviour
{
	public bool shuriken;

	public bool mini;

	public GameObject effectCombo;

	public GameObject effectShuriken;

	/// <summary>
	/// Lifetime countdown in seconds, restored to 0.1 on every enable so a pooled object starts
	/// fresh each time.
	/// </summary>
	private float timeToDisable = 0.1f;

	private void OnEnable()
	{
		effectShuriken.SetActive(false);
		effectCombo.SetActive(false);
		if (RunnerHero.current.isSkillUsable(BuffSkills.ComboMaker))
		{
			effectCombo.SetActive(true);
		}
		if (RunnerHero.current.isSkillUsable(BuffSkills.UnlimitedShuriken))
		{
			effectShuriken.SetActive(true);
		}
		timeToDisable = 0.1f;
		if (shuriken)
		{
			timeToDisable = 0.1f;
		}
		if (mini)
		{
			transform.localScale = new Vector3(2f, 1f, 2f);
		}
		else
		{
			transform.localScale = new Vector3(7f, 4f, 7f);
		}
		if (shuriken)
		{
			transform.parent.localRotation = Quaternion.Euler(-45f, 0f, 0f);
		}
		else
		{
			transform.parent.localRotation = Quaternion.Euler(Random.Range(-10, 10), 0f, Random.Range(-10, 10));
		}
	}

	private void Update()
	{
		// Growth uses Time.timeScale rather than deltaTime, so at timeScale 1 the width grows by
		// 10 per frame: a full-size impact goes from 7 to 17 after one frame.
		float width = transform.localScale.x + Time.timeScale * 10f;
		transform.localScale = new Vector3(width, 1f, width);
		timeToDisable -= Time.deltaTime;
		if (timeToDisable < 0f)
		{
			transform.parent.gameObject.SetActive(false);
		}
		// Shuriken impacts end once the timer falls below 0.05, which is about half the normal
		// lifetime.
		if (shuriken && timeToDisable < 0.05f)
		{
			transform.parent.gameObject.SetActive(false);
		}
	}
}
