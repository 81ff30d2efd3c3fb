/*
 * Each frame, copies the first camera's rotation. It then destroys itself when the scene runs
 * backward, or destroys its parent once it falls behind the hero's despawn distance.
 */
using UnityEngine;

public class PlatformObject : MonoBehaviour
{
    public PlatformState platformState;
	public bool pitfall;
    void Update()
    {
		transform.rotation = Camera.allCameras[0].transform.rotation;
        if (RunnerHero.current.BackwardScene())
        {
			Destroy(gameObject);
		}
        else if (RunnerHero.current.GetTransformPoint(transform.position).z < RunnerHero.DestroySpawnDistance())
        {
			Destroy(transform.parent.gameObject);
		}
    }
}
