using UnityEngine;

/// <summary>
/// Pooled warning icon over a trap, an enemy or a turn. It follows its target and deactivates
/// itself, which returns it to the pool.
/// </summary>
public class AlertBalloon : MonoBehaviour
{
	public SpriteRenderer icon;
	public float lifeTime = 1.5f;
	MovingTrap trap;
	RunnerEnemy enemy;
	float hideTime;

	/// <summary>
	/// Jump, slide and drift show the arrow pointing up, down and sideways; an attack shows the
	/// sword; anything else the evade icon.
	/// </summary>
	public void SetAlert(AlertState alertState)
	{
		RunnerHero hero = RunnerHero.current;
		Sprite sprite = hero.alertBalloonEvade;
		float angle = 0;
		switch (alertState)
		{
		case AlertState.Jump:
			sprite = hero.alertBalloonArrow;
			break;
		case AlertState.Slide:
			sprite = hero.alertBalloonArrow;
			angle = 180;
			break;
		case AlertState.Drift:
			sprite = hero.alertBalloonArrow;
			angle = -90;
			break;
		case AlertState.Attack:
			sprite = hero.alertBalloonSword;
			break;
		}
		icon.sprite = sprite;
		icon.transform.localRotation = Quaternion.Euler(0, 0, angle);
		trap = null;
		enemy = null;
		hideTime = Time.time + lifeTime;
	}

	public void SetTrap(MovingTrap movingTrap)
	{
		trap = movingTrap;
	}

	/// <summary>
	/// Stays over the enemy until it dies; bosses and flying enemies are marked for the shuriken.
	/// </summary>
	public void SetEnemy(RunnerEnemy runnerEnemy, RunnerEnemyBoss boss)
	{
		enemy = runnerEnemy;
		if (boss != null || runnerEnemy.isFlyingEnemy)
			icon.sprite = RunnerHero.current.alertBalloonShuriken;
	}

	/// <summary>
	/// The enemy died.
	/// </summary>
	public void SlowDownEnded()
	{
		enemy = null;
		Hide();
	}

	void Hide()
	{
		transform.parent = null;
		gameObject.SetActive(false);
	}

	void Update()
	{
		if (enemy != null)
		{
			transform.position = enemy.transform.position;
			return;
		}
		if (trap != null)
		{
			if (!trap.gameObject.activeInHierarchy)
			{
				Hide();
				return;
			}
			transform.position = trap.transform.position;
		}
		if (Time.time >= hideTime)
			Hide();
	}
}
