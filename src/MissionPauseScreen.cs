/*
 * Fills the mission panel shown on pause or at the end of a run. Awake copies the HUD's live score
 * counters into a private ScoreTable, sets the mission title, then draws three rows. Each row adds
 * this run's counter for the mission's type to the saved progress, caps the total at the goal, and
 * shows the remaining count, a bar and a percentage. GetAddNumber is static and can zero the
 * counter it read. Nothing is written to PlayerPrefs here.
 */
using UnityEngine;

public class MissionPauseScreen : MonoBehaviour
{

    public ProgressGui[] missionGui;
    public UnityEngine.UI.Text missionText;
    ScoreTable endScore;
    /// <summary>
    /// Always resets the counter it reads. Because of this, if two rows used the same type, only
    /// the first row would receive the run's amount.
    /// </summary>
    int GetAddNumber(MissionDetail mission)
    {
     
        return GetAddNumber(endScore,mission,mission.missionType, mission.missionTypeSecondary , true);
    }

    /// <summary>
    /// Maps a mission type to the matching run counter. When resetScore is true, that counter is
    /// zeroed in the given table, except for Shuriken, SwipeKill and SurviveTime, which are never
    /// reset. Keys adds nothing, so it returns 0.
    /// </summary>
    public static int GetAddNumber(ScoreTable endScore,MissionDetail mission, MissionType missionType, MissionType_Secondary missionType_second , bool resetScore)
    {
        int addNumber = 0;
        switch (missionType)
        {
            case MissionType.Collect:
                addNumber += endScore.collectableCount;
                if (resetScore)
                    endScore.collectableCount = 0;
                break;
            case MissionType.Bash:
                addNumber += endScore.bashed;
                if (resetScore)
                    endScore.bashed = 0;
                break;
            case MissionType.PowerUp:
                addNumber += endScore.powerups;
                if (resetScore)
                    endScore.powerups = 0;

                break;
            case MissionType.Revive:
                addNumber += endScore.revive;
                if (resetScore)
                    endScore.revive = 0;

                break;
            case MissionType.Sakura:
                addNumber += endScore.sakuraCount;
                if (resetScore)
                    endScore.sakuraCount = 0;
                break;
            case MissionType.Keys:
                break;
            case MissionType.UseSkill:

                addNumber += endScore.activeSkillUse;

                if (resetScore)
                    endScore.activeSkillUse = 0;

                break;

            // The counter that is read depends on the enemy kind, but only the overall killCount
            // is zeroed on reset.
            case MissionType.Kill:
                switch (missionType_second)
                {
                    case MissionType_Secondary.Berserker:
                        addNumber += endScore.killCountBerserker;
                        break;
                    case MissionType_Secondary.Jumper:
                        addNumber += endScore.killCountJumper;
                        break;
                    case MissionType_Secondary.SuddenMook:
                        addNumber += endScore.killCountSuddenMook;
                        break;
                    default:
                        addNumber += endScore.killCount;
                        break;
                }

                if (resetScore)
                    endScore.killCount = 0;


                break;

            case MissionType.Shuriken:
                addNumber += endScore.killShurikenCount;

                break;
            case MissionType.SwipeKill:
                addNumber += endScore.killSwipeSlash;
                break;

            case MissionType.Score:
                addNumber += (int)endScore.currentScore;
                if (resetScore)
                    endScore.currentScore = 0;
                break;
            case MissionType.SurviveTime:
                addNumber += (int)endScore.time;
                break;

            case MissionType.Distance:
                addNumber += (int)endScore.distanceCount;
                if (resetScore)
                    endScore.distanceCount = 0;

                break;
            // The record is reduced by one, and by one more when the result is above 1. For
            // example, a record of 5 gives 3, a record of 2 gives 1, and a record of 0 gives -1.
            case MissionType.Multiplier:
                addNumber += endScore.multiplierRecord - 1;
                if( addNumber > 1)
                addNumber--;
                if (resetScore)
                    endScore.multiplierRecord =0;
                break;
            case MissionType.EvadeEnemies:
                addNumber += endScore.evadeEnemies;

                if (resetScore)
                    endScore.evadeEnemies = 0;
                break;
            case MissionType.RunWithoutRubies:
                addNumber += (int)endScore.runWithoutRubies;

                if (resetScore)
                    endScore.runWithoutRubies = 0;
                break;
            case MissionType.Boss:

                addNumber += endScore.bossCount ;

                if (resetScore)
                    endScore.bossCount = 0;


                break;

            case MissionType.Jump:


                addNumber += endScore.jumpCount;

                if (resetScore)
                    endScore.jumpCount = 0;

                break;

            case MissionType.Slide:

                addNumber += endScore.slideCount;

                if (resetScore)
                    endScore.slideCount = 0;
                break;
            // Upgrade returns the buff's current level straight away rather than adding to the
            // total. A secondary value outside the four buffs breaks out and returns 0.
            case MissionType.Upgrade:
                switch (missionType_second)
                {
                    case MissionType_Secondary.BuffMagnet:

                        return BuffSkill.GetBuffLevel(BuffSkills.Magnet);

                    case MissionType_Secondary.BuffMultiplier:
                        return BuffSkill.GetBuffLevel(BuffSkills.ComboMaker);
                    case MissionType_Secondary.BuffShuriken:

                        return BuffSkill.GetBuffLevel(BuffSkills.UnlimitedShuriken);

                    case MissionType_Secondary.BuffSpeed:

                        return BuffSkill.GetBuffLevel(BuffSkills.SpeedUp);
                    default:
                        break;
                }


                break;

        }

        return addNumber;
    }
    void Awake()
    {
        // A fresh ScoreTable is filled field by field, so zeroing counters during GetAddNumber
        // leaves the HUD's own score untouched.
        this.endScore = new ScoreTable();
        endScore.collectableCount = RunnerHero.current.hudSystem.currentScore.collectableCount;
        endScore.sakuraCount = RunnerHero.current.hudSystem.currentScore.sakuraCount;
        endScore.currentScore = RunnerHero.current.hudSystem.currentScore.currentScore;
        endScore.killCount = RunnerHero.current.hudSystem.currentScore.killCount;
        endScore.killCountBerserker = RunnerHero.current.hudSystem.currentScore.killCountBerserker;
        endScore.killCountJumper = RunnerHero.current.hudSystem.currentScore.killCountJumper;
        endScore.killCountSuddenMook = RunnerHero.current.hudSystem.currentScore.killCountSuddenMook;
        endScore.killShurikenCount = RunnerHero.current.hudSystem.currentScore.killShurikenCount;
        endScore.killSwipeSlash = RunnerHero.current.hudSystem.currentScore.killSwipeSlash;
        endScore.activeSkillUse = RunnerHero.current.hudSystem.currentScore.activeSkillUse;
        endScore.time = RunnerHero.current.hudSystem.currentScore.time;

        endScore.bossCount = RunnerHero.current.hudSystem.currentScore.bossCount;
        endScore.jumpCount = RunnerHero.current.hudSystem.currentScore.jumpCount;
        endScore.distanceCount = RunnerHero.current.hudSystem.currentScore.distanceCount;
        endScore.slideCount = RunnerHero.current.hudSystem.currentScore.slideCount;
        endScore.runWithoutRubies = RunnerHero.current.hudSystem.currentScore.runWithoutRubies;



        endScore.evadeEnemies = RunnerHero.current.hudSystem.currentScore.evadeEnemies;
        endScore.multiplierRecord = RunnerHero.current.hudSystem.currentScore.multiplierRecord;
        endScore.bashed = RunnerHero.current.hudSystem.currentScore.bashed;
        endScore.powerups = RunnerHero.current.hudSystem.currentScore.powerups;
        endScore.revive = RunnerHero.current.hudSystem.currentScore.revive;

        // The title is 1-based, so MissionLevel 0 shows "Mission 1". "All Done" appears once the
        // level reaches MissionLevelAmount.
        if (MissionDetail.MissionMax())
        {
            missionText.text = "All Done";
        }
        else
            missionText.text = "Mission " + (MissionDetail.MissionLevel + 1);
        InitScreen();
    }
    /// <summary>
    /// Overwrites the header for Tutorial and Upgrade rows. It runs after the generic header is
    /// built, so its text replaces that header.
    /// </summary>
    void HasSpecialText(UnityEngine.UI.Text text, MissionDetail mission)
    {

        switch (mission.missionType)
        {
            case MissionType.Tutorial:
                text.text = "Finish Tutorial";
                break;
            case MissionType.Upgrade:

                // A secondary value that is not one of the four buffs leaves the text as just
                // "Upgrade ".
                text.text = "Upgrade ";
                switch (mission.missionTypeSecondary)
                {
                    case MissionType_Secondary.BuffMagnet:
                        text.text += "Magnetic Shield";
                        break;
                    case MissionType_Secondary.BuffMultiplier:
                        text.text += "Multiplier";
                        break;
                    case MissionType_Secondary.BuffShuriken:
                        text.text += "Shuriken";
                        break;
                    case MissionType_Secondary.BuffSpeed:
                        text.text += "Speed";
                        break;


                }

                break;

        }
    }
    void InitScreen(int i)
    {
       
        // Calling GetMission also runs MissionDetail.Init and builds the row if it is missing.
        MissionDetail mission = MissionDetail.GetMission(i);

        int value = mission.currentValue;
        int add = GetAddNumber(mission);

        switch (mission.missionType)
        {
            case MissionType.Score:
            case MissionType.Multiplier:
            case MissionType.RunWithoutRubies:

                // Score, Multiplier and RunWithoutRubies ignore saved progress, so only this run's
                // figure counts toward them.
                value = 0;
                break;
            case MissionType.Unlock:
                break;
            case MissionType.Tutorial:
                // Tutorial is forced to 1 + 1 = 2, which the cap below reduces to its goal of 1,
                // so the row always shows as full.
                add = 1;
                value = 1;
                break;


        }
        // Example: Collect with goal 50, saved 30 and 15 this run gives a fill of 45. The header
        // then shows 5 remaining, the bar 0.9 and the text "90%".
        float fill = value + add;

        if (fill > mission.goalValue)
        {
            fill = mission.goalValue;


        }


        missionGui[i].headerText.text = mission.GetPrefix() + " <color=#ff0000>" + ((mission.goalValue - fill)) + "</color> " + mission.GetSuffix();

        float progress = fill / (float)mission.goalValue;
        missionGui[i].UpdateBar(progress);
        progress *= 100;
        missionGui[i].secondaryText.text = ((int)progress).ToString();
        // The percent sign is only added below 100, so a finished row shows a bare "100".
        if ((int)progress < 100)
            missionGui[i].secondaryText.text += "%";

        HasSpecialText(missionGui[i].headerText, mission);
    }
    void InitScreen()
    {
        // Three rows, matching the three mission slots. missionGui must have at least three
        // entries.
        for (int i = 0; i < 3; i++)
        {
            InitScreen(i);
        }
    }

}
