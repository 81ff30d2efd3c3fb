using UnityEngine;

/// <summary>
/// A pooled pickup. Loot spawned while AutoMagnetize is set flies to the hero at magnetSpeed,
/// faster than the hero runs.
/// </summary>
public class CollectableObject : MonoBehaviour
{
	public static bool AutoMagnetize = false;
	public CollectableType collectableType;
	public float magnetSpeed = 150f;
	bool magnetized;

	void OnEnable()
	{
		magnetized = AutoMagnetize;
	}

	void Update()
	{
		if (!magnetized)
			return;
		Vector3 toHero = RunnerHero.current.playerModel.transform.position - transform.position;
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
