/*
 * Per-mission data read through MissionMapSettings. missionGoal holds the goal tiers, with the
 * last one shown as the hardest, and the scaling from area 3 on reads its first three.
 */
using UnityEngine;


public class MissionMapDetails : MonoBehaviour
{
    public MissionType missionType;
    public MissionType_Secondary missionTypeSecondary = MissionType_Secondary.Mooks;
    public int[] missionGoal;
    public MissionMapSpecialDetails special;
}
