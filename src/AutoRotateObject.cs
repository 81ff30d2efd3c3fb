using UnityEngine;

/// <summary>
/// Spins its transform around the Y axis, speed degrees per second.
/// </summary>
public class AutoRotateObject : MonoBehaviour
{
	public float speed = 10;

	void Update()
	{
		transform.Rotate(0, speed * Time.deltaTime, 0);
	}
}
