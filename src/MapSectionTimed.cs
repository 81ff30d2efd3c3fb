/*
 * Holds a state, a camera state that defaults to Default, and a time that defaults to 1.
 */
using UnityEngine;

public class MapSectionTimed : MonoBehaviour
{
    public MapSectionState newState;
    public CameraState newCamera = CameraState.Default;
    public float timeToActivate = 1;
}
