/*
 * Keeps the most recently constructed instance in the static current field, set in the constructor
 * rather than in Awake.
 */
using UnityEngine;

public class LocomotionDustSmallParticle : MonoBehaviour
{
	public static LocomotionDustSmallParticle current;

	public LocomotionDustSmallParticle()
	{
		current = this;
	}
}
