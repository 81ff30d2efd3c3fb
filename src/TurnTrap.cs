/*
 * Plays a trap's idle clip until the hero gets close ahead of it, then switches to the activate
 * clip and keeps playing it.
 */
using UnityEngine;

public class TurnTrap : MonoBehaviour
{
	public AnimationClip idleClip;
	public AnimationClip activateClip;
	float activationDistance = 50.0f;
	bool trapAnimated = false;

	void OnEnable()
	{
		trapAnimated = false;
		animation.Play(idleClip.name);
	}

	// Update is called once per frame
	void Update ()
	{
		var localPoint = RunnerHero.current.GetTransformPoint(transform.position);
		// Uses z of the point returned by the hero's GetTransformPoint: z from 0 to 50 triggers,
		// and once trapAnimated is set only OnEnable brings back the idle clip.
		if(!trapAnimated && (localPoint.z > activationDistance || localPoint.z < 0))
		{
			animation.Play(idleClip.name);
		}
		else
		{
			trapAnimated = true;
			animation.Play(activateClip.name);
		}
	}
}
