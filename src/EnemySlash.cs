/*
 * Each time the object is enabled, tilts it to a random whole-degree X angle from -90 to 89 and
 * keeps Y and Z.
 */
using UnityEngine;

public class EnemySlash : MonoBehaviour {

	void OnEnable()
    {
        float newRotation = Random.Range(-90, 90);
        transform.rotation = Quaternion.Euler(newRotation, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
    }
	
}
