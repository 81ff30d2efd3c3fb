using UnityEngine;

/// <summary>
/// A pickup that gives the hero a buff.
/// </summary>
public class CollectableBuffObject : MonoBehaviour
{
	public BuffSkills buffSkill;

	/// <summary>
	/// Once passed it goes back to the pool.
	/// </summary>
	void Update()
	{
		if (RunnerHero.current.GetTransformPoint(transform.position).z < RunnerHero.DestroySpawnDistance())
			gameObject.SetActive(false);
	}

	/// <summary>
	/// Collects it once: the object is deactivated, which returns it to the pool.
	/// </summary>
	public BuffSkills GetCollectable()
	{
		gameObject.SetActive(false);
		return buffSkill;
	}
}
