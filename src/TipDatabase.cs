/*
 * Holds topic-specific tip lists and picks one tip's text. GetTipId uses the static nextTip when
 * its value is zero or more, and otherwise draws a random id from 0 to 3. GetTipText maps that id
 * onto one of the fourteen arrays and returns a random entry from it.
 */
using UnityEngine;

/// <summary>
/// Serializable so the tip arrays can be filled in the Inspector.
/// </summary>
[System.Serializable]
public class GameTip
{
    public string tip;
}
public class TipDatabase : MonoBehaviour
{
    public GameTip[] gameTipGeneral;
    public GameTip[] gameTipMission;
    public GameTip[] gameTipTrap;
    public GameTip[] gameTipTrapJump;
    public GameTip[] gameTipTrapSlide;
    public GameTip[] gameTipTrapStatic;
    public GameTip[] gameTipMook;
    public GameTip[] gameTipBerserker;
    public GameTip[] gameTipPitfall;
    public GameTip[] gameTipBoss;
    public GameTip[] gameTipGroggy;
    public GameTip[] gameTipProjectile;

    public GameTip[] gameTipJumper;
    public GameTip[] gameTipSuddenMook;


    /// <summary>
    /// The death cause set here decides which list the next tip comes from, as long as its numeric
    /// value is zero or more.
    /// </summary>
    public static PlayerDeath nextTip = PlayerDeath.None;

    public int GetTipId()
    {
        if ((int)nextTip >= 0)
        {
            return (int)nextTip;
        }
        else
        {
            // The integer overload of Random.Range excludes the maximum, so only the general,
            // mission, trap and trap-jump lists can be drawn this way.
            return Random.Range(0, 4);
        }
    }

    public string GetTipText()
    {
        
        switch(GetTipId())
        {
            // Sharing case 0 with default makes any id above 13 fall back to the general list.
            default:
            case 0:
                return GetRandom(gameTipGeneral); 
            case 1:
                return GetRandom(gameTipMission); 
            case 2: 
                return GetRandom(gameTipTrap); 
            case 3: 
                return GetRandom(gameTipTrapJump); 
            case 4: 
                return GetRandom(gameTipTrapSlide); 
            case 5 :
                return GetRandom(gameTipTrapStatic);
            case 6:
                return GetRandom(gameTipMook); 
            case 7:
                return GetRandom(gameTipBerserker); 
            case 8:
                return GetRandom(gameTipPitfall); 
            case 9:
                return GetRandom(gameTipBoss); 
            case 10:
                return GetRandom(gameTipGroggy); 
            case 11:
                return GetRandom(gameTipProjectile); 
            case 12:
                return GetRandom(gameTipJumper); 
            case 13:
                return GetRandom(gameTipSuddenMook); 
            

        }
    }

    /// <summary>
    /// The exclusive maximum keeps the index inside the array; an empty array makes Range(0, 0)
    /// return 0, and indexing it throws.
    /// </summary>
    public string GetRandom(GameTip[] gameTip)
    {
        return gameTip[Random.Range(0, gameTip.Length)].tip;
    }
}
