/*
 * Keeps the most recently constructed instance in the static current field, set in the constructor
 * rather than in Awake.
 */
using UnityEngine;

public class LocomotionDustParticle : MonoBehaviour
{
	public static LocomotionDustParticle current;

	public LocomotionDustParticle()
	{
		current = this;
	}
}
