using UnityEngine;

/// <summary>
/// A pooled pickup. Loot spawned while AutoMagnetize is set, or within magnetRange of the hero
/// while a Magnet buff runs, flies to the hero at magnetSpeed, faster than the hero runs.
/// </summary>
public class CollectableObject : MonoBehaviour
{
	public static bool AutoMagnetize = false;
	public CollectableType collectableType;
	public float magnetSpeed = 150f;
	public float magnetRange = 15f;
	bool magnetized;

	void OnEnable()
	{
		magnetized = AutoMagnetize;
	}

	void Update()
	{
		// Once passed it goes back to the pool.
		if (RunnerHero.current.GetTransformPoint(transform.position).z < RunnerHero.DestroySpawnDistance())
		{
			gameObject.SetActive(false);
			return;
		}
		Vector3 toHero = RunnerHero.current.playerModel.transform.position - transform.position;
		if (toHero.magnitude < magnetRange && RunnerHero.current.currentBuff.isUsableTime(BuffSkills.Magnet))
			magnetized = true;
		if (!magnetized)
			return;
		float step = magnetSpeed * Time.deltaTime;
		if (toHero.magnitude > step)
			toHero = toHero.normalized * step;
		transform.position += toHero;
	}

	/// <summary>
	/// Collects it: the object is deactivated, which returns it to the pool.
	/// </summary>
	public CollectableType GetCollectable()
	{
		gameObject.SetActive(false);
		return collectableType;
	}
}
