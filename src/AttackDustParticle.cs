/*
 * Each new instance stores itself in current, so the latest one is kept.
 */
using UnityEngine;

public class AttackDustParticle : MonoBehaviour
{
	public static AttackDustParticle current;

	public AttackDustParticle()
	{
		current = this;
	}
}
