using UnityEngine;

/// <summary>
/// On colliders tagged "EnemyTrigger": tells a running enemy to jump, slide, stop or smash there.
/// </summary>
public class EnemyTrigger : MonoBehaviour
{
	public bool backwardOnly = false;
	public MovingTrap movingTrap;
	public PlatformObjectStatic platformObjectStatic;
	public bool enemyStand = false;
}
