/*
 * Menu panel that shows the saved progress of the three current missions and the stored high score
 * and distance. Awake loads score data and draws the rows once, using saved progress only.
 * OnEnable shows the MissionsOn group or the MissionsOff group depending on whether every level is
 * done, and refreshes the high scores.
 */
using UnityEngine;

public class MissionScreen : MonoBehaviour
{
    public TextMesh leaderScore, leaderDistance;

    public ProgressGui levelGui;
    public ProgressGui[] missionGui;
    public AlertGui alertGui;
    public Transform MissionsOn;
    public Transform MissionsOff;
    void MissionSetActive(bool active)
    {
        MissionsOn.gameObject.SetActive(active);
        MissionsOff.gameObject.SetActive(!active);
    }

    void OnEnable()
    {
        MissionSetActive(!MissionDetail.MissionMax());
        UpdateHighscore();
    }
    ScoreTable endScore;
    bool skipScoreTransition = false;

    void Awake()
    {
        ScoreTable.LoadData();
        InitScreen();
    }


    /// <summary>
    /// Builds the header from the prefix, the remaining count in red and the suffix. For example,
    /// Collect with goal 50 and 20 done gives "Collect 50−20=30 Rubies" shown as "Collect 30
    /// Rubies".
    /// </summary>
    public static string GetHeaderText(MissionDetail mission)
    {
        return mission.GetPrefix() + " <color=#ff0000>" + (mission.goalValue - mission.currentValue) + "</color> " + mission.GetSuffix();
    }
    void InitScreen(int i)
    {
        MissionDetail mission = MissionDetail.GetMission(i);
   
        missionGui[i].headerText.text = GetHeaderText(mission);
        float progress = (float)mission.currentValue / (float)mission.goalValue;

        missionGui[i].UpdateBar(progress);
        progress *= 100;
        // An exact 100 is shown without a percent sign.
        if ((int)progress == 100)
        {
            missionGui[i].secondaryText.text = ((int)progress).ToString();
        }
        else
            missionGui[i].secondaryText.text = ((int)progress) + "%";

    }
    void InitScreen()
    {
        for (int i = 0; i < 3; i++)
        {
            InitScreen(i);
        }
    }
    void UpdateHighscore()
    {
        leaderScore.text = ScoreTable.HighScore.ToString();
        leaderDistance.text = ScoreTable.HighDistance.ToString();



    }

}
