/*
 * Inspector-only component that holds a section state and a camera state, with the camera
 * defaulting to CameraState.Default.
 */
using UnityEngine;

public class MapSection : MonoBehaviour
{
    public MapSectionState newState;
    public CameraState newCamera = CameraState.Default;
}
