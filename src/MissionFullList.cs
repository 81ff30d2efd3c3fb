/*
 * Only holds an inspector-set list of mission settings; there is no logic here.
 */
using UnityEngine;

public class MissionFullList : MonoBehaviour
{
    public MissionMapSettings[] mission;
}
