using UnityEngine;

/// <summary>
/// The gameplay camera: shakes briefly on a lane change and owns the lower HUD camera.
/// </summary>
public class CameraRunner3DSystem : MonoBehaviour
{
	public GameObject hudCameraLower;
	public float shakeStrength = 0.1f;
	public float shakeTime = 0.15f;
	float shakeLeft;
	Vector3 restPosition;

	public void SwitchShake()
	{
		if (shakeLeft <= 0)
			restPosition = transform.localPosition;
		shakeLeft = shakeTime;
	}

	void LateUpdate()
	{
		if (shakeLeft <= 0)
			return;
		shakeLeft -= Time.deltaTime;
		Vector3 offset = Vector3.zero;
		if (shakeLeft > 0)
			offset = new Vector3(Random.Range(-shakeStrength, shakeStrength), Random.Range(-shakeStrength, shakeStrength), 0);
		transform.localPosition = restPosition + offset;
	}
}
