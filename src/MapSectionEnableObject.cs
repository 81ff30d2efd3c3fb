/*
 * Holds a target Transform, a delay that defaults to 0 and an active flag that defaults to true.
 */
using UnityEngine;

public class MapSectionEnableObject : MonoBehaviour
{
    public Transform enableObject;
    public float actionDelay = 0;
    public bool setActive = true;
}
