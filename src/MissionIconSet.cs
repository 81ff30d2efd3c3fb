/*
 * Table of rows pairing mission types with sprites, which MissionIcon.ChangeIcon scans when no
 * material set is assigned.
 */
using UnityEngine;

public class MissionIconSet : MonoBehaviour
{
    public MissionIconData[] icons;
}
