/*
 * When this component is disabled, it switches the current hero's camera and then its state to the
 * configured values.
 */
using UnityEngine;

public class MapSectionOnDisable : MonoBehaviour
{
    public MapSectionState newState;
    public CameraState newCamera = CameraState.Default;

    void OnDisable()
    {
        RunnerHero.current.ChangeCamera(newCamera);
        RunnerHero.current.ChangeState(newState);
    }
}
