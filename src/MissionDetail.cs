/*
 * Keeps the mission progression: a saved mission level and three mission rows for that level, read
 * from a fixed preset table. Init lazily loads the level from PlayerPrefs and creates the
 * three-slot cache. GetMission fills a slot on first use through GetNewMission, which combines the
 * preset type and goal with the progress saved under a "Mission{level}-{row}" key. Save writes a
 * row's progress back under that same key. GetPrefix and GetSuffix give the words that the screens
 * place around the remaining count.
 */
using UnityEngine;

public class MissionDetail
{



    /// <summary>
    /// MissionMax treats any level at or above this as finished, and the reward table covers levels
    /// 0 to 7.
    /// </summary>
    public static int MissionLevelAmount = 8;
    public MissionType missionType;
    /// <summary>
    /// Shared by every mission. Init loads it from the "MissionLevel" key and NextPreset increments
    /// it.
    /// </summary>
    public static int MissionLevel = 0;
    /// <summary>
    /// presetLevel and presetRow are set by GetNewMission and together form the PlayerPrefs key
    /// that Save writes to.
    /// </summary>
    public int presetLevel;
    public int presetRow;
    public int currentValue;
    public int goalValue;
    public MissionType_Secondary missionTypeSecondary = MissionType_Secondary.Mooks;

    /// <summary>
    /// Calls Init first so that MissionLevel has been loaded from PlayerPrefs before it is used to
    /// look up the reward.
    /// </summary>
    public static int GetPresetMissionReward()
    {
        Init();
        return GetPresetMissionReward(MissionLevel);
    }

    /// <summary>
    /// Reward for completing a level. Any level outside 0 to 7 falls through and returns 0.
    /// </summary>
    public static int GetPresetMissionReward(int missionLevel)
    {
        switch (missionLevel)
        {
            case 0:
                return 100;
            case 1:
                return 300;
            case 2:
                return 500;
            case 3:
                return 1000;
            case 4:
                return 1500;
            case 5:
                return 2000;
            case 6:
                return 2500;
            case 7:
                return 3000;
        }
        return 0;
    }
    /// <summary>
    /// Each row is an int array: entry 0 is the MissionType, entry 1 is the goal value, an optional
    /// entry 2 is a MissionType_Secondary, and an optional entry 3 set to 1 marks the mission as
    /// non-accumulating. For example, level 3 row 0 is an Upgrade with goal 1 on BuffMagnet.
    /// </summary>
    public static int[] GetPresetMission(int missionLevel, int missionRow)
    {
        switch (missionLevel)
        {
            case 0:
                switch (missionRow)
                {
                    case 0:
                        return new int[] { (int)MissionType.Tutorial, 1 };
                    case 1:
                        return new int[] { (int)MissionType.Multiplier, 500 };
                    case 2:
                        return new int[] { (int)MissionType.Collect, 50 };

                }
                break;
            case 1:
                switch (missionRow)
                {
                    case 0:
                        return new int[] { (int)MissionType.Score, 200 };
                    case 1:
                        return new int[] { (int)MissionType.Revive, 1 };
                    case 2:
                        return new int[] { (int)MissionType.Boss, 10 };

                }
                break;
            case 2:
                switch (missionRow)
                {
                    case 0:
                        return new int[] { (int)MissionType.UseSkill, 5 };
                    case 1:
                        return new int[] { (int)MissionType.Kill, 10 };
                    case 2:
                        return new int[] { (int)MissionType.Jump, 10 };

                }
                break;
            case 3:
                switch (missionRow)
                {
                    case 0:
                        return new int[] { (int)MissionType.Upgrade, 1, (int)MissionType_Secondary.BuffMagnet };
                    case 1:
                        return new int[] { (int)MissionType.Slide, 10 };
                    case 2:
                        return new int[] { (int)MissionType.Multiplier, 600 };

                }
                break;
            case 4:
                switch (missionRow)
                {
                    case 0:
                        return new int[] { (int)MissionType.Kill, 50 };
                    case 1:
                        return new int[] { (int)MissionType.Upgrade, 1, (int)MissionType_Secondary.BuffMultiplier };
                    case 2:
                        return new int[] { (int)MissionType.Collect, 100 };

                }
                break;
            case 5:
                switch (missionRow)
                {
                    case 0:
                        return new int[] { (int)MissionType.Distance, 5000 };
                    case 1:
                        return new int[] { (int)MissionType.Upgrade, 1, (int)MissionType_Secondary.BuffSpeed };
                    case 2:
                        return new int[] { (int)MissionType.RunWithoutRubies, 50 };

                }
                break;
            case 6:
                switch (missionRow)
                {
                    case 0:
                        return new int[] { (int)MissionType.Upgrade, 1, (int)MissionType_Secondary.BuffShuriken };
                    case 1:
                        return new int[] { (int)MissionType.Jump, 50 };
                    case 2:
                        return new int[] { (int)MissionType.EvadeEnemies, 20 };

                }
                break;
            case 7:
                switch (missionRow)
                {
                    case 0:
                        return new int[] { (int)MissionType.Distance, 8000 };
                    case 1:
                        return new int[] { (int)MissionType.Kill, 50 };
                    case 2:
                        return new int[] { (int)MissionType.Multiplier, 750 };

                }
                break;
            case 8:
                switch (missionRow)
                {
                    case 0:
                        return new int[] { (int)MissionType.Score, 2000 };
                    case 1:
                        return new int[] { (int)MissionType.Collect, 100 };
                    case 2:
                        return new int[] { (int)MissionType.Boss, 100 };

                }
                break;

        }

        // A level with no table, such as 9 or a negative value, gets NotCoded rows with goals 100,
        // 50 and 1. A row outside 0 to 2 returns null.
        switch (missionRow)
        {
            case 0:
                return new int[] { (int)MissionType.NotCoded, 100 };
            case 1:
                return new int[] { (int)MissionType.NotCoded, 50 };
            case 2:
                return new int[] { (int)MissionType.NotCoded, 1 };
        }
        return null;
    }

    //New Mission Detail Methods:
    public bool updated = true;
    public bool accumulated = true;
    /// <summary>
    /// Progress is clamped to the goal. For example, a saved value of 60 against a goal of 50
    /// becomes 50, so progress ratios never exceed 1.
    /// </summary>
    public MissionDetail(MissionType missionType, MissionType_Secondary missionTypeSecondary, int currentValue, int goalValue, bool accumulated)
    {
        this.missionType = missionType;
        this.accumulated = accumulated;
        this.missionTypeSecondary = missionTypeSecondary;
        this.currentValue = currentValue;
        this.goalValue = goalValue;


        if (this.currentValue > this.goalValue)
            this.currentValue = this.goalValue;
    }

    /// <summary>
    /// One slot for each of the three rows of the current level. Init creates it, and GetMission or
    /// GetNewMission fills it.
    /// </summary>
    public static MissionDetail[] currentMission;

    public static bool MissionMax()
    {
        Init();

        return MissionLevel >= MissionLevelAmount;
    }

    /// <summary>
    /// Returns the cached row, building it from the preset table and the saved progress only when
    /// the slot is still empty.
    /// </summary>
    public static MissionDetail GetMission(int i)
    {
        Init();
        if (currentMission[i] == null)
        {
            GetNewMission(i);
        }
        return currentMission[i];
    }
    public static void Init()
    {
        // After the first call, Init returns at once and PlayerPrefs is not read again. Later
        // changes reach MissionLevel only through NextPreset.
        if (currentMission != null)
            return;

        currentMission = new MissionDetail[3];

        string missionLevelSaveName = "MissionLevel";
        if (PlayerPrefs.HasKey(missionLevelSaveName))
        {

            MissionLevel = PlayerPrefs.GetInt(missionLevelSaveName);
        }
        else
        {
            // On first run the level key is stored as 0, so later HasKey checks succeed.
            PlayerPrefs.SetInt(missionLevelSaveName, 0);
            MissionLevel = 0;
        }
    }

    /// <summary>
    /// Writes currentValue under the key built from presetLevel and presetRow, then calls
    /// PlayerPrefs.Save to flush it to disk.
    /// </summary>
    public void Save()
    {
        if (RunnerHero.DebugMode)
            UnityEngine.Debug.Log("Mission" + presetLevel + "-" + presetRow + " saving current value" + currentValue);

        // For example, level 2 row 1 uses the key "Mission2-1", which is the same key that
        // GetPresetMissionCurrentValue reads.
        string valueSaveName = "Mission" + presetLevel + "-" + presetRow;
        PlayerPrefs.SetInt(valueSaveName, currentValue);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Only advances and stores the level. The cached rows stay as they are until GetNewMission
    /// rebuilds each slot for the new level.
    /// </summary>
    public static void NextPreset()
    {
        MissionLevel++;
        string missionLevelSaveName = "MissionLevel";
        PlayerPrefs.SetInt(missionLevelSaveName, MissionLevel);
    }

    public static MissionDetail GetNewMission( int i)
    {
        Init();
        // Looks up the row for the current level, so Init must have loaded MissionLevel before
        // this point.
        int [] mission = GetPresetMission(MissionLevel,i);
        bool accum = true;
        // Only an explicit fourth entry of 1 turns off accumulation. Every row in the table above
        // has at most three entries.
        if (mission.Length >= 4)
            if (mission[3] == 1)
                accum = false;

        currentMission[i] =
            new MissionDetail((MissionType)mission[0],((mission.Length >= 3) ? (MissionType_Secondary)mission[2] : (MissionType_Secondary)0)
                ,MissionDetail.GetPresetMissionCurrentValue(MissionDetail.MissionLevel, i),mission[1],accum);
        currentMission[i].presetLevel = MissionLevel;
        currentMission[i].presetRow = i;
        return currentMission[i];

    }
    /// <summary>
    /// Reads the saved progress for a level and row. A missing key is created as 0 so that the
    /// first read and later reads agree.
    /// </summary>
    public static int GetPresetMissionCurrentValue(int missionLevel, int missionRow)
    {
        string valueSaveName = "Mission" + missionLevel + "-" + missionRow;

        if (PlayerPrefs.HasKey(valueSaveName))
        {

            return PlayerPrefs.GetInt(valueSaveName);
        }
        else
        {
            PlayerPrefs.SetInt(valueSaveName, 0);

            return 0;
        }
    }


    public string GetPrefix()
    {
        return GetPrefix(this.missionType, this.missionTypeSecondary);
    }
    /// <summary>
    /// Returns the verb that goes before the remaining count, for example "Collect" then 50 then
    /// "Rubies". Kill and Boss both read "Beat", and any type that is not matched returns "Error".
    /// </summary>
    public static string GetPrefix(MissionType missionType, MissionType_Secondary missionTypeSecondary)
    {


        switch (missionType)
        {
            case MissionType.Collect:
                return "Collect";

            case MissionType.Bash:
                return "Bash";
            case MissionType.PowerUp:
                return "Pickup";
            case MissionType.Kill:


                return "Beat";

            case MissionType.Boss:

                return "Beat";

            case MissionType.Jump:
                return "Jump";
            case MissionType.Slide:
                return "Slide";
            case MissionType.UseMoney:
                return "Spend";

            case MissionType.Score:
                return "Score";

            case MissionType.Unlock:
                return "Unlock";
            case MissionType.Upgrade:

                // Upgrade missions name the buff. A secondary value outside the four buff cases
                // gives "Error Upgrade".
                switch (missionTypeSecondary)
                {
                    case MissionType_Secondary.BuffMagnet:
                        return "Upgrade Magnet to";
                    case MissionType_Secondary.BuffMultiplier:
                        return "Upgrade Multiplier to";
                    case MissionType_Secondary.BuffShuriken:
                        return "Upgrade Shuriken to";
                    case MissionType_Secondary.BuffSpeed:
                        return "Upgrade Speed to";

                }

                return "Error Upgrade";

            case MissionType.Revive:
                return "Use Revive";

            case MissionType.Multiplier:
                return "Reach";
            case MissionType.Sakura:
                return "Collect";

            case MissionType.Keys:
                return "Collect";
            case MissionType.EvadeEnemies:
                return "Avoid";

            case MissionType.RunWithoutRubies:
                return "Run";
            case MissionType.Tutorial:
                return "Finish";

            case MissionType.Special:
                return "Error";

            case MissionType.Distance:
                return "Run";

            case MissionType.NotCoded:
                return "NotCoded";
            case MissionType.UseSkill:
                return "Use";

            case MissionType.SurviveTime:
                return "Survive";

            case MissionType.Shuriken:
                return "Shuriken";

            case MissionType.SwipeKill:
                return "Swipe Kill";

            default:
                return "Error";
        }
    }

    /// <summary>
    /// Returns the noun that goes after the remaining count. Shuriken and SwipeKill share
    /// "Enemies".
    /// </summary>
    public string GetSuffix()
    {

        switch (missionType)
        {
            case MissionType.UseSkill:
                return "Active Skill";
            case MissionType.SwipeKill:
            case MissionType.Shuriken:
                return "Enemies";
            case MissionType.SurviveTime:
                return "Minutes";
            case MissionType.Score:
                return "Points";
            case MissionType.Kill:
                // A Kill mission names the specific enemy kind when one of three secondary kinds
                // is set, and otherwise reads "Enemies".
                if (missionTypeSecondary == MissionType_Secondary.Berserker)
                    return "Berserker";
                if (missionTypeSecondary == MissionType_Secondary.Jumper)
                    return "Jumper";
                if (missionTypeSecondary == MissionType_Secondary.SuddenMook)
                    return "Sudden Ninjas";
                return "Enemies";
            case MissionType.Bash:
                return "Items";
            case MissionType.PowerUp:
                return "Boosts";
            case MissionType.Collect:
                return "Rubies";
            case MissionType.Boss:
                return "Boss";
            case MissionType.Jump:
                return "Platforms";
            case MissionType.Slide:
                return "Platforms";
            case MissionType.UseMoney:
                return "Rubies";
            case MissionType.NotCoded:
                return "NotCoded";

            case MissionType.Unlock:
                return "Unlock";
            case MissionType.Upgrade:
                return "Level";

            case MissionType.Distance:
                return "Meters";

            case MissionType.Multiplier:
                return "x Combo";

            case MissionType.Revive:
                return "times";


            case MissionType.Sakura:
                return "Sakura";

            case MissionType.Keys:
                return "Keys";
            case MissionType.EvadeEnemies:
                return "Enemies";

            case MissionType.RunWithoutRubies:
                return "without collecting";

            case MissionType.Tutorial:
                return "Tutorial";

            case MissionType.Special:
                return "Error Special";


            default:
                return "Error";
        }
    }

    public int GetPercentComplete()
    {
        return 100;
    }

}
