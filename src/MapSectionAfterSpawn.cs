/*
 * Holds a section state and a camera state that defaults to Default, with no behaviour of its own.
 */
using UnityEngine;

public class MapSectionAfterSpawn : MonoBehaviour
{
    public MapSectionState newState;
    public CameraState newCamera = CameraState.Default;
}
