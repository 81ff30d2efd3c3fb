/*
 * Stores each newly constructed instance in current, so the latest one wins.
 */
using UnityEngine;

public class RunDustParticle : MonoBehaviour
{
	public static RunDustParticle current;

	public RunDustParticle()
	{
		current = this;
	}
}
