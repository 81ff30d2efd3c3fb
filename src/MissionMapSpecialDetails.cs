/*
 * Inspector-set data with no logic of its own, holding spawn, offset, costume, interval and
 * description values for a mission. MissionMapDetails links to it through its special field.
 */
using UnityEngine;

public class MissionMapSpecialDetails : MonoBehaviour
{
    public int spawnStart;
    public int speedLevelOffset = 0;
    public int doodadLevelOffset = 0;
    public int enemyLevelOffset = 0;
    public bool hasSpecialEnemyAlready = false;

    public PlayerCostume forcedCharacter;
    public bool notSpecialMission = false;

    public Transform firstSpawner;
    public Transform [] addSpawners;
    public Transform [] onlySpawners;

    public int multiplySpawnTraps = -1;
    public int bossInterval = -1;
    public string description = "Special Mission";
}
