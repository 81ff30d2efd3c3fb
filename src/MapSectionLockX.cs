/*
 * Holds a float time and an int index that defaults to 1, with no behaviour of its own.
 */
using UnityEngine;

public class MapSectionLockX : MonoBehaviour
{
    public float onRailLockToTime;
    public int onRailLockToArray = 1;
}
