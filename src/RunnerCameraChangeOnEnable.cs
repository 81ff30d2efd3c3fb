/*
 * Each frame, waits until the hero comes within the activation distance, or proceeds at once if
 * forced. It then switches the camera once and disables itself.
 */
using UnityEngine;

public class RunnerCameraChangeOnEnable : MonoBehaviour
{
    public bool forceActivate;
    public CameraState cameraAngle = CameraState.Default;

    void Update()
    {
        if (!forceActivate)
        {
            if (RunnerHero.current.transform.position.z + RunnerEnemy.distanceActivation < transform.position.z)
                return;
        }
        enabled = false;
        RunnerHero.current.ChangeCamera(cameraAngle);
    }

}
