/*
 * Each new instance stores itself in current, so the latest one is kept.
 */
using UnityEngine;

public class AttackSparkParticle : MonoBehaviour
{
	public static AttackSparkParticle current;

	public AttackSparkParticle()
	{
		current = this;
	}
}
