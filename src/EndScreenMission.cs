/*
 * Runs the results screen at the end of a mission run. On activation it copies the run's score
 * from the hero's HUD, credits currency and experience, and starts ChangeText. ChangeText rolls
 * the score up, shows detailed results, records highscores and adds the run to the saved overall
 * totals. Awake first opens the mission panel, which fills the mission texts, saves a better star
 * count and starts TransitionStars; that coroutine animates the star sliders and may queue an
 * unlock popup. Popups wait in one queued slot that LateUpdate shows once the level bar, the star
 * animation and a one-second countdown have finished.
 */
using UnityEngine;
using System.Collections;

public class EndScreenMission : MonoBehaviour
{

    public UnityEngine.UI.Text scoreText;
    public UnityEngine.UI.Text scoreText2;
    public UnityEngine.UI.Text distanceText;
    public UnityEngine.UI.Text beatenText;
    public UnityEngine.UI.Text maxComboText;
    public UnityEngine.UI.Text activeSkillText;
    public UnityEngine.UI.Text boostUseText;
    public GameObject detailedResults;
    public GameObject afterDetailedResults;
    public Animator[] buttonAnimators;
    public UnityEngine.UI.Text leaderScore;

    public SakuraText sakuraText;
    public UnityEngine.UI.Text keysText;
    public CurrencyText rubiesText;

    public GameObject highscorePopup;
    public UnityEngine.UI.Text highscorePopupText;
    public GameObject levelUpPopup;
    public GameObject levelUpPopup1st;
    public GameObject levelUpPopup2nd;
    public GameObject missionUnlockPopup;
    public GameObject missionUnlockInsufficientPopup;
    public GameObject missionUnlockPopup1st;


    public LevelSystemPanel endScreenLevelSystem;
    /// <summary>
    /// Snapshot of the run's score, copied field by field in OnEnable; ChangeText and
    /// TransitionStars read only this copy.
    /// </summary>
    ScoreTable endScore;

    public bool allowChangeScore;
    public bool allowChangeLevel;
    public bool allowChangeMission;
    public bool allowChangeCurrency;

    void MissionSetActive(bool active)
    {
    }

    /// <summary>
    /// Single pending popup slot; LateUpdate shows it and then clears it.
    /// </summary>
    GameObject queuePopup = null;
    /// <summary>
    /// Replaces any queued popup with the new one, except that a queued level-up popup is kept, so
    /// a later mission-unlock request cannot displace it.
    /// </summary>
    public void QueuePopup(GameObject popup)
    {
        if (queuePopup != null)
        {
            if (queuePopup == levelUpPopup)
            {
                return;
            }
            if (queuePopup == levelUpPopup1st)
            {
                return;
            }
            if (queuePopup == levelUpPopup2nd)
            {
                return;
            }

        }

        queuePopup = popup;
    }

    /// <summary>
    /// True while one of the six popups checked below is showing; TransitionStars holds its star
    /// animation until this is false. Every one of these references must be assigned.
    /// </summary>
    public bool PopupsActive()
    {
        if (highscorePopup.activeSelf)
        {
            return true;
        }
        if (levelUpPopup.activeSelf)
        {
            return true;
        }
        if (levelUpPopup1st.activeSelf)
        {
            return true;
        }
        if (levelUpPopup2nd.activeSelf)
        {
            return true;
        }
        if (missionUnlockPopup.activeSelf)
        {
            return true;
        }
        if (missionUnlockPopup1st.activeSelf)
        {
            return true;
        }

        return false;
    }

    bool skipScoreTransition = false;

    /// <summary>
    /// Unity calls this after Awake, so Open has already run. The copy into endScore must come
    /// before ChangeText starts, because the coroutine reads nothing else.
    /// </summary>
    void OnEnable()
    {
        MissionSetActive(!MissionDetail.MissionMax());

        endScore = new ScoreTable();
        endScore.collectableCount = RunnerHero.current.hudSystem.currentScore.collectableCount;
        endScore.sakuraCount = RunnerHero.current.hudSystem.currentScore.sakuraCount;
        endScore.currentScore = RunnerHero.current.hudSystem.currentScore.currentScore;
        endScore.killCount = RunnerHero.current.hudSystem.currentScore.killCount;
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
        endScore.activeSkillUse = RunnerHero.current.hudSystem.currentScore.activeSkillUse;
        endScore.killShurikenCount = RunnerHero.current.hudSystem.currentScore.killShurikenCount;

        // Only the on-screen counters advance here; the saved overall totals get the same amounts
        // a few lines below.
        rubiesText.AddAmount(endScore.collectableCount);
        sakuraText.AddAmount(endScore.sakuraCount);

        // Shuriken kills give no experience. Example: 5 kills (none by shuriken) and 2 bosses give
        // (5 + 20) * 8 = 200 experience.
        int experience = (endScore.killCount - endScore.killShurikenCount + endScore.bossCount * 10) * 8;
        // Weapon experience is a percentage bonus on the base. With a weapon value of 20 the
        // factor is (20 + 100) * 0.01 = 1.2, so 200 base experience becomes 240.
        endScreenLevelSystem.Init(experience * ((WeaponExperienceText.GetExperience() + 100) * 0.01f));
        // newHighscore is still false at this point, so the label shows the stored best.
        // ChangeText calls this again once a record is known.
        UpdateHighscore();

        // ChangeText waits with WaitForSeconds, which runs on scaled time and would not advance
        // while the time scale is zero.
        Time.timeScale = 1.0f;
        // Currency goes into the overall totals and is saved right away, before the score stage in
        // ChangeText.
        ScoreTable.GetOverallScore().collectableCount += endScore.collectableCount;
        ScoreTable.GetOverallScore().sakuraCount += endScore.sakuraCount;
        ScoreTable.SaveData();

        StartCoroutine(ChangeText());
    }

    /// <summary>
    /// Unity runs this before OnEnable, so the mission texts and the star coroutine are set up
    /// before the score stage begins.
    /// </summary>
    void Awake()
    {
        RunnerHero.current.AnimateGameover();

        Open(RunnerHero.current.GetMission());
        ScoreTable.LoadData();
    }

    bool newHighscore = false;
    /// <summary>
    /// Writes a fixed goal label for tutorial and upgrade missions. Other mission types leave the
    /// text as it was, and upgrade types not listed leave just "Upgrade ".
    /// </summary>
    void HasSpecialText(UnityEngine.UI.Text text, MissionDetail mission)
    {
        switch (mission.missionType)
        {
            case MissionType.Tutorial:
                text.text = "Finish Tutorial";
                break;
            case MissionType.Upgrade:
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

    bool highscorePopupShown = false;
    /// <summary>
    /// Shows the highscore popup at most once per screen. The stored best is formatted with group
    /// separators.
    /// </summary>
    void PopupHighscore()
    {
        if (highscorePopupShown)
        {
            return;
        }
        highscorePopupShown = true;
        highscorePopup.SetActive(true);
        highscorePopupText.text = ScoreTable.HighScore.ToString("n0");
    }

    /// <summary>
    /// Special missions show a fixed notice instead of a best score. Otherwise the label reads
    /// ScoreTable.HighScore, which ChangeText has already raised by the time newHighscore is true.
    /// </summary>
    void UpdateHighscore()
    {
        if (!RunnerHero.current.HasSpecialMission())
        {
            if (newHighscore)
            {
                leaderScore.color = Color.yellow;
                leaderScore.text = "New Best: " + ScoreTable.HighScore.ToString("n0");
                PopupHighscore();
            }
            else
            {
                leaderScore.text = "Best: " + ScoreTable.HighScore.ToString("n0");
            }
        }
        else
        {
            leaderScore.color = Color.yellow;
            leaderScore.text = "No Highscore in special missions";
        }
    }

    /// <summary>
    /// Reports only when the platform user is signed in. The distance sent is the raw distance
    /// count, not the meters shown on screen.
    /// </summary>
    void SaveToGameCenter(int score, int distance)
    {
        if (Social.localUser.authenticated)
        {
            GameCenterSingleton.Instance.ReportScore(distance, "LEADERBOARD_DISTANCE_ID");
            GameCenterSingleton.Instance.ReportScore(score, "LEADERBOARD_SCORE_ID");
        }
    }

    bool detailedResultsFinished = false;

    /// <summary>
    /// ChangeText waits on this flag together with the score roll-up before it leaves the detailed
    /// results.
    /// </summary>
    public void DetailedResultsFinished()
    {
        detailedResultsFinished = true;
    }

    bool transitionFinished = false;

    /// <summary>
    /// Sequence: show the stats, roll the score up and freeze the two button animators. Once both
    /// the roll-up and DetailedResultsFinished are done, or the mouse is held, switch panels. After
    /// allowChangeScore is set, record highscores and save the totals. buttonAnimators needs at
    /// least two entries.
    /// </summary>
    public IEnumerator ChangeText()
    {
        afterDetailedResults.SetActive(false);
        detailedResults.SetActive(true);
        // Distance is shown at 0.4 meters per counted unit, so a count of 2500 shows as 1,000
        // meters.
        distanceText.text = ((int)(endScore.distanceCount * 0.4f)).ToString("n0") + " meters";
        beatenText.text = endScore.killCount.ToString("n0") + " ";
        maxComboText.text = endScore.multiplierRecord.ToString("n0") + "x";
        activeSkillText.text = endScore.activeSkillUse.ToString("n0");
        boostUseText.text = endScore.powerups.ToString("n0");



        transitionFinished = false;
        // Rolls the score from 0 up to the run's score. The speed of 200 passed here is replaced
        // inside TransitionText.
        StartCoroutine(TransitionText(scoreText2, 0, (int)endScore.currentScore, string.Empty, (newHighscore) ? " New High Score" : string.Empty, 200, false, true));

        // Speed 0 holds the button animations still until the results panel is swapped out.
        buttonAnimators[0].speed = 0;
        buttonAnimators[1].speed = 0;
        yield return new WaitForSeconds(1);

        // Holding the left mouse button ends the wait early.
        while (!transitionFinished || !detailedResultsFinished)
        {
            if (Input.GetMouseButton(0))
            {
                break;
            }
            yield return new WaitForEndOfFrame();
        }

        // When not skipped, the detailed results stay up another three seconds.
        if (!Input.GetMouseButton(0))
        {
            yield return new WaitForSeconds(3);
        }
        detailedResults.SetActive(false);
        afterDetailedResults.SetActive(true);
        buttonAnimators[0].speed = 1;
        buttonAnimators[1].speed = 1;

        // The score and record stage waits for the public allowChangeScore flag.
        while (!allowChangeScore)
        {
            yield return new WaitForEndOfFrame();
        }

        float endTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < endTime)
        {
            yield return new WaitForEndOfFrame();
        }

        // Both comparisons use the stored records before they are overwritten below, so only a
        // strictly higher value counts; equalling a record is not a new one.
        newHighscore = ScoreTable.HighScore < endScore.currentScore;
        bool newHighdistance = ScoreTable.HighDistance < endScore.distanceCount;
        SaveToGameCenter((int)endScore.currentScore, (int)endScore.distanceCount);
        scoreText.text = ((int)endScore.currentScore).ToString("n0");

        if (newHighscore)
        {
            // Special missions leave the stored highscore unchanged, and UpdateHighscore shows the
            // special-mission notice for them.
            if (!RunnerHero.current.HasSpecialMission())
            {
                ScoreTable.HighScore = (int)endScore.currentScore;
            }
        }
        if (newHighdistance)
        {
            ScoreTable.HighDistance = (int)endScore.distanceCount;
        }
        if (newHighscore || newHighdistance)
        {
            UpdateHighscore();
        }
        // Adds this run to the lifetime totals, summing every field including multiplierRecord.
        // Collectables go into earnedCountOverall here, after OnEnable added them to
        // collectableCount.
        ScoreTable.GetOverallScore().earnedCountOverall += endScore.collectableCount;
        ScoreTable.GetOverallScore().currentScore += endScore.currentScore;
        ScoreTable.GetOverallScore().distanceCount += endScore.distanceCount;
        ScoreTable.GetOverallScore().killCount += endScore.killCount;
        ScoreTable.GetOverallScore().bossCount += endScore.bossCount;
        ScoreTable.GetOverallScore().jumpCount += endScore.jumpCount;
        ScoreTable.GetOverallScore().slideCount += endScore.slideCount;
        ScoreTable.GetOverallScore().activeSkillUse += endScore.activeSkillUse;
        ScoreTable.GetOverallScore().runWithoutRubies += endScore.runWithoutRubies;
        ScoreTable.GetOverallScore().evadeEnemies += endScore.evadeEnemies;
        ScoreTable.GetOverallScore().multiplierRecord += endScore.multiplierRecord;
        ScoreTable.GetOverallScore().bashed += endScore.bashed;
        ScoreTable.GetOverallScore().powerups += endScore.powerups;
        ScoreTable.GetOverallScore().revive += endScore.revive;
        ScoreTable.SaveData();
    }

    //Money Flips
    void TransitionCurrency(UnityEngine.UI.Text text, int addNumber)
    {
        if (addNumber <= 0)
        {
            return;
        }

        StartCoroutine(CoroutineTransitionCurrency(text, addNumber));
    }

    /// <summary>
    /// Shows "+amount" and waits for allowChangeCurrency and then forty seconds. It then counts
    /// down by one each frame and restores the original text; for example +3 shows +3, +2, +1 on
    /// successive frames.
    /// </summary>
    IEnumerator CoroutineTransitionCurrency(UnityEngine.UI.Text text, int addNumber)
    {
        string original = text.text;
        text.text = '+' + addNumber.ToString();
        while (!allowChangeCurrency)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(40f);

        do
        {
            text.text = '+' + addNumber.ToString();
            addNumber--;
            yield return null;
        } while (addNumber > 0);
        text.text = original;
        yield return null;
    }
    //number flips

    IEnumerator TransitionText(UnityEngine.UI.Text text, int startingNumber, int endNumber, string prefix, string suffix, float speed, bool reverse, bool hasDigits)
    {
        // Plays this object's audio during the roll-up when sound is enabled, and stops it at the
        // end.
        if (GameSettings.GetSound())
        {
            audio.Play();
        }

        transitionFinished = false;
        // The speed argument is replaced, so any range takes about two thirds of a second: 0 to
        // 3000 gives 4500 per second.
        speed = (endNumber - startingNumber) * 1.5f;
        // Real time is used, so the roll-up advances even while the time scale is zero.
        float realTime = Time.realtimeSinceStartup;
        float currentNumber = startingNumber;
        float delta = 0;
        int number = 0;
        // When endNumber is at or below startingNumber, the loop is skipped and only the final
        // value is written.
        while (currentNumber < endNumber)
        {
            delta = Time.realtimeSinceStartup - realTime;
            currentNumber += delta * speed;
            if (currentNumber < 0)
            {
                currentNumber = 0;
            }

            // A percent suffix is dropped once the count reaches 100.
            if (currentNumber >= 100 && suffix == "%")
            {
                suffix = string.Empty;
            }

            // Reverse mode counts down by showing endNumber minus the running value.
            if (reverse)
            {
                number = (int)(endNumber - currentNumber);
            }
            else
            {
                number = (int)currentNumber;
            }
            if (hasDigits)
            {
                text.text = prefix + number.ToString("n0") + suffix;
            }
            else
            {
                text.text = prefix + number.ToString() + suffix;
            }
            realTime = Time.realtimeSinceStartup;
            yield return new WaitForEndOfFrame();
        }

        // The last step usually overshoots, so the forward count writes the exact end value here.
        if (reverse)
        {
            number = (int)(endNumber - currentNumber);
        }
        else
        {
            number = endNumber;
        }
        if (hasDigits)
        {
            text.text = prefix + number.ToString("n0") + suffix;
        }
        else
        {
            text.text = prefix + number.ToString() + suffix;
        }
        // ChangeText waits on this flag.
        transitionFinished = true;

        if (GameSettings.GetSound())
        {
            audio.Stop();
        }
    }

    public string GetAreaName(int level)
    {
        return MissionWindow.GetAreaName(level);
    }


    /// <summary>
    /// Waits for allowChangeMission and for no popup to be showing, then fills the star sliders.
    /// Afterwards it refreshes the play-latest and quota widgets, queues an unlock popup when one
    /// is due and records replay stats. Open starts it by name so that a later Open can stop it.
    /// </summary>
    public IEnumerator TransitionStars(float starsOrig)
    {
        while (!allowChangeMission)
        {
            yield return new WaitForEndOfFrame();
        }
        while (PopupsActive())
        {
            yield return new WaitForEndOfFrame();
        }

        float stars = starsOrig;
        float waitTill = Time.realtimeSinceStartup + 0.5f;
        // After an unlock-all purchase every slider jumps to full, and the wait and staggered
        // animation below are skipped.
        for (int i = 0; i < sliderStars.Length; i++)
        {
            if (!justUnlockedAll)
            {
                sliderStars[i].value = 0;
            }
            else
            {
                sliderStars[i].value = 1.0f;
            }
        }
        if (!justUnlockedAll)
        {
            while (Time.realtimeSinceStartup < waitTill)
            {
                yield return new WaitForEndOfFrame();
            }
        }
        // Each slider takes up to one star from what remains. For example, 2.4 stars fill as 1, 1
        // and 0.4, and any further sliders stay at 0.
        if (!justUnlockedAll)
        {
            for (int i = 0; i < sliderStars.Length; i++)
            {
                float starFill = 0;
                if (stars >= 1)
                {
                    starFill = 1;
                }
                else if (stars > 0)
                {
                    starFill = stars;
                }
                sliderStars[i].value = 0;

                // The 0.03 tolerance stops the loop waiting forever, since a Lerp toward starFill never
                // quite reaches it.
                while (sliderStars[i].value < starFill - 0.03f)
                {
                    if (justUnlockedAll)
                    {
                        sliderStars[i].value = 1.0f;
                        break;
                    }

                    // Full stars rise linearly and take about a sixth of a second each; partial
                    // stars ease toward their fraction.
                    if (starFill >= 1)
                    {
                        sliderStars[i].value += Time.deltaTime * 6;
                    }
                    else
                    {
                        sliderStars[i].value = Mathf.Lerp(sliderStars[i].value, starFill, Time.deltaTime * 3);
                    }
                    yield return new WaitForEndOfFrame();
                }
                // Sets the exact fill once the tolerance ends the loop.
                sliderStars[i].value = starFill;
                stars--;
            }
        }

        // For a mission other than the one to unlock, a hidden quota widget appears only if the
        // play-latest widget is hidden. On the mission to unlock, or right after an unlock, the
        // quota widget is hidden.
        bool togglePlayLatest = missionPlayLatest.Init();
        if (RunnerHero.DebugMode)
        Debug.Log("Update Screen togglePlayLatest " + togglePlayLatest);

        missionPlayLatest.gameObject.SetActive(togglePlayLatest);
        if (missionPlayLatest.missionToUnlock != missionSettingsCurrent)
        {
            if (!shurikenQuotaObject.activeSelf)
            {
                shurikenQuotaObject.SetActive(!togglePlayLatest);
            }
        }
        else
        {
            shurikenQuotaObject.SetActive(false);
        }
        if (missionPlayLatest.justUnlocked)
        {
            shurikenQuotaObject.SetActive(false);
        }

        UpdateQuota();


        // An unlock alert queues a popup only while no level-up popup is on screen; mission 2 gets
        // the first-unlock variant.
        if (missionPlayLatest.AlertUnlock() && !levelUpPopup.activeSelf)
        {
            unlockedMission = true;
            if (missionPlayLatest.missionToUnlock.missionNumber == 2)
            {
                QueuePopup(missionUnlockPopup1st);
            }
            else
            {
                QueuePopup(missionUnlockPopup);
            }
        }

        // A three-star result hides the unlock-all button.
        if (starsOrig == 3)
        {
            unlockAllButton.SetActive(false);
        }
        // Lets LateUpdate show the queued popup.
        starTransitionFinished = true;

        // UpdateReplayStats guards itself, so the stats are reported once per screen even if the
        // star animation reruns.
        UpdateReplayStats(unlockedMission, missionSettingsCurrent.missionNumber, endScore.powerups);
    }

    /// <summary>
    /// Sends a stage-failed event carrying hash codes of the two mission description texts. If the
    /// latest mission had already been played, a failed-after-win event with the powerup count is
    /// sent first.
    /// </summary>
    public void TrackDataMissionLose(int id, int replays, int powerups)
    {
        bool alreadyWonLevel = missionPlayLatest.playedLatestMission;
        if (alreadyWonLevel)
        {
            if (RunnerHero.DebugMode)
            {
                Debug.Log("Replayed latested mission but did not unlocked a new mission");
                Debug.Log("Replays Mission ID " + id + ": " + replays);
                Debug.Log("Powerups Mission ID " + id + ": " + powerups);
            }
            double doublePowerUps = System.Convert.ToDouble(powerups);
            FuseboxxTracking.Instance.LevelFailedAfterWon(id, doublePowerUps);
        }
        string mainDescription = textMissionMain.text;
        string secondaryDescription = textMissionSecondary.text;
        System.Collections.Hashtable customTexts = new System.Collections.Hashtable();

        customTexts.Add("Main", mainDescription.GetHashCode());
        customTexts.Add("Secondary", secondaryDescription.GetHashCode());

        FuseboxxTracking.Instance.LevelStageFailed(id, customTexts);
    }

    /// <summary>
    /// Sends a unique-win event when the latest mission had not been played before, and a
    /// repeat-win event otherwise.
    /// </summary>
    public void TrackDataMissionWin(int id, int replays, int powerups)
    {
        bool alreadyWonLevel = missionPlayLatest.playedLatestMission;

        if (!alreadyWonLevel)
        {
            if (RunnerHero.DebugMode)
            {
                Debug.Log("Unlocked a new mission");
                Debug.Log("Replays Mission ID " + id + ": " + replays);
                Debug.Log("Powerups Mission ID " + id + ": " + powerups);
            }
            FuseboxxTracking.Instance.LevelWonUnique(id, replays, powerups, powerups);
        }
        else
        {
            if (RunnerHero.DebugMode)
            {
                Debug.Log("Repeated mission");
                Debug.Log("Replays Mission ID " + id + ": " + replays);
                Debug.Log("Powerups Mission ID " + id + ": " + powerups);
            }
            FuseboxxTracking.Instance.LevelWon(id, powerups);
        }
    }

    /// <summary>
    /// Set at the end of TransitionStars; LateUpdate holds queued popups until then.
    /// </summary>
    bool starTransitionFinished = false;

    public UnityEngine.UI.Text textLevelArea;
    public UnityEngine.UI.Text textMissionLevel;
    public UnityEngine.UI.Text textMissionLevel2;
    public UnityEngine.UI.Text textMissionMain;
    public UnityEngine.UI.Text textMissionSecondary;
    public UnityEngine.UI.Text textMissionSpecial;

    public MissionIcon imageMission;

    public UnityEngine.UI.Text[] textStars;
    public UnityEngine.UI.Slider[] sliderStars;
    public UnityEngine.UI.Image[] imageStars;

    public Sprite recordedStarImage;

    bool unlockedMission = false;

    bool opened = false;
    public MissionPlayLatest missionPlayLatest;

    public GameObject unlockAllButton;
    public GameObject shurikenQuotaObject;
    public UnityEngine.UI.Text shurikenQuotaMissionText;
    public UnityEngine.UI.Text shurikenQuotaShurikenText;

    MissionMapSettings missionSettingsCurrent = null;
    /// <summary>
    /// Delay before the first queued popup. It is never reset, so popups queued after it runs out
    /// show on the next frame.
    /// </summary>
    float popupCountDown = 1.0f;
    /// <summary>
    /// Set by UnlockAllStars. It makes TransitionStars fill every star at once and keeps Open from
    /// showing the unlock-all button.
    /// </summary>
    bool justUnlockedAll = false;
    /// <summary>
    /// Stars saved for this mission before this run, read in Open.
    /// </summary>
    int starsCompleteLast = 0;
    /// <summary>
    /// Spends 5000 currency to award three stars; if the spend fails, only the warning popup shows.
    /// Reopening with 3 stars saves the higher count and restarts TransitionStars.
    /// </summary>
    public void UnlockAllStars()
    {
        if (!ScoreTable.SpendCurrency(5000))
        {
            UISoundLibrary.PlayWrong();
            missionUnlockInsufficientPopup.SetActive(true);
            return;
        }
        UISoundLibrary.PlayOkay();

        justUnlockedAll = true;
        missionPlayLatest.justUnlocked = false;
        // Cleared together with the star save, just as Open does when it raises the saved count.
        ScoreTable.loadedKeys = false;
        Open(missionSettingsCurrent, 3);
    }

    /// <summary>
    /// Only the first call opens the panel. UnlockAllStars reopens through the two-argument
    /// overload, which has no such guard.
    /// </summary>
    public void Open(MissionMapSettings missionSettings)
    {
        if (opened)
        {
            return;
        }
        Open(missionSettings, RunnerHero.current.hudSystem.GetStars());
    }

    /// <summary>
    /// Returns the value stored after the addition. Zero or negative additions change nothing and
    /// return 0.
    /// </summary>
    int AddPrefValue(string pref, int addValue)
    {
        if (addValue <= 0)
        {
            return 0;
        }
        int returnValue = 0;
        if (PlayerPrefs.HasKey(pref))
        {
            returnValue = PlayerPrefs.GetInt(pref) + addValue;
            PlayerPrefs.SetInt(pref, returnValue);
        }
        else
        {
            returnValue = addValue;
            PlayerPrefs.SetInt(pref, addValue);
        }
        return returnValue;
    }

    bool finishedReplayStats = false;
    /// <summary>
    /// Runs once per screen. It adds this run to per-mission replay and powerup totals in
    /// PlayerPrefs, then reports a win if a new mission was unlocked and a loss otherwise.
    /// </summary>
    void UpdateReplayStats(bool unlockedNewMission, int missionId, int powerupsUse)
    {
        if (finishedReplayStats)
        {
            return;
        }
        finishedReplayStats = true;
        // The replay count is the new total: the first play reports 1 and the second 2.
        int replaysMission = AddPrefValue("Replays Mission ID " + missionId, 1);
        // With zero powerups used, AddPrefValue stores nothing and returns 0, so 0 is reported
        // even if earlier runs used some.
        int powerupsMission = AddPrefValue("Powerups Mission ID " + missionId, powerupsUse);
        if (unlockedNewMission)
        {
            TrackDataMissionWin(missionId, replaysMission, powerupsMission);
        }
        else
        {
            TrackDataMissionLose(missionId, replaysMission, powerupsMission);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Fills the mission panel for the given mission and star count: labels, goal values, recorded
    /// star images and the objective text. It saves a higher star count and restarts the star
    /// animation. textStars must have at least as many entries as the mission has goals.
    /// </summary>
    public void Open(MissionMapSettings missionSettings, float stars)
    {
        missionPlayLatest.justUnlocked = false;
        unlockAllButton.SetActive(false);
        shurikenQuotaObject.SetActive(false);
        missionSettingsCurrent = missionSettings;
        int keys = ScoreTable.GetKeys();
        opened = true;

        textLevelArea.text = GetAreaName(missionSettings.GetAreaNumber());
        string labelMission = "Mission " + missionSettings.missionNumber;
        textMissionLevel.text = labelMission;
        textMissionLevel2.text = labelMission;
        ScoreTable.Init();
        textMissionMain.text = MissionWindow.GetMissionMainName(
            missionSettings.GetMissionType(),
            missionSettings.GetMissionTypeSecondary());

        MissionDetail[] missions = new MissionDetail[missionSettings.GetMissionGoal().Length];

        string starSaveKey = "Star Mission " + missionSettings.missionNumber;
        if (PlayerPrefs.HasKey(starSaveKey))
        {
            // Stars are stored as a float and truncated. When no key is saved, the field keeps its
            // previous value.
            starsCompleteLast = (int)PlayerPrefs.GetFloat(starSaveKey);
        }
        if (starsCompleteLast < 3 && !justUnlockedAll)
        {
            unlockAllButton.SetActive(true);
        }

        for (int i = 0; i < sliderStars.Length; i++)
        {
            sliderStars[i].value = 0;
            // Stars earned on earlier runs get the recorded sprite.
            if (i < starsCompleteLast)
            {
                imageStars[i].sprite = recordedStarImage;
            }
        }

        // Partial stars are dropped before saving: 2.4 becomes 2.
        int starCount = (int)stars;

        missionPlayLatest.gameObject.SetActive(missionPlayLatest.Init());
        if (RunnerHero.DebugMode)
        {
            Debug.Log("missionPlayLatest.missionToUnlock" + missionPlayLatest.missionToUnlock.missionNumber);
        }
        if (RunnerHero.DebugMode)
        {
            Debug.Log("missionSettings" + missionSettings.missionNumber);
        }
        // Shows the quota widget on a mission other than the one to unlock, once that mission has
        // stars and the latest mission has been played.
        if (missionPlayLatest.missionToUnlock != missionSettings)
        {
            if (starsCompleteLast > 0)
            {
                if (missionPlayLatest.playedLatestMission)
                {
                    shurikenQuotaObject.SetActive(true);
                }
            }
        }

        if (missionPlayLatest.justUnlocked)
        {
            missionPlayLatest.gameObject.SetActive(false);
        }
        else
        {
            UpdateQuota();
        }

        // Only a better result is saved, so a replay with fewer stars keeps the old count.
        if (starsCompleteLast < starCount)
        {
            ScoreTable.loadedKeys = false;
            PlayerPrefs.SetFloat(starSaveKey, starCount);
        }

        // Stops an earlier star animation, leaving ChangeText and the score roll-up running.
        StopCoroutine("TransitionStars");
        // The float star count is passed unchanged, so TransitionStars can draw partial stars.
        StartCoroutine("TransitionStars", stars);

        for (int i = 0; i < missions.Length; i++)
        {
            textStars[i].text = missionSettings.GetMissionGoal()[i].ToString("n0");
            stars--;
            missions[i] = new MissionDetail(missionSettings.GetMissionType(), missionSettings.GetMissionTypeSecondary(), 0, missionSettings.GetMissionGoal()[i], false);
        }

        // The objective text describes the last goal.
        MissionDetail missionObjective = missions[missionSettings.GetMissionGoal().Length - 1];
        imageMission.ChangeIcon(
            missionSettings.GetMissionType(),
            missionSettings.GetMissionTypeSecondary());
        // A rich-text color tag shows the goal value in red.
        string textMissionSecondaryFront = missionObjective.GetPrefix() + " <color=#ff0000>";
        string textMissionSecondaryBack = "</color> " + missionObjective.GetSuffix();
        if (missionObjective.missionType == MissionType.SurviveTime)
        {
            // SurviveTime goals are seconds shown as m:ss, so 125 becomes 2:05.
            int setSeconds = missionObjective.goalValue;
            int minutes = Mathf.FloorToInt(setSeconds / 60F);
            int seconds = Mathf.FloorToInt(setSeconds - minutes * 60);
            string niceTime = string.Format("{0:0}:{1:00}", minutes, seconds);
            textMissionSecondary.text = textMissionSecondaryFront + niceTime + textMissionSecondaryBack;
        }
        else
        {
            textMissionSecondary.text = textMissionSecondaryFront + missionObjective.goalValue.ToString("n0") + textMissionSecondaryBack;
        }

        if (missionSettings.missionMapDetails.special != null)
        {
            textMissionSpecial.gameObject.SetActive(true);
        }
        else
        {
            textMissionSpecial.gameObject.SetActive(false);
        }

        if (missionSettings.missionMapDetails.special != null)
        {
            textMissionSpecial.text = missionSettings.missionMapDetails.special.description;
        }
    }

    /// <summary>
    /// Shows the stars needed for the mission the player can unlock next, and that mission's
    /// number.
    /// </summary>
    void UpdateQuota()
    {
        shurikenQuotaShurikenText.text = missionPlayLatest.missionToUnlock.GetStarsNeeded().ToString();
        shurikenQuotaMissionText.text = "Mission " + missionPlayLatest.missionToUnlock.missionNumber;
    }

    /// <summary>
    /// Shows the queued popup only after the level bar is done, the star animation has ended and
    /// the first-popup countdown has run out.
    /// </summary>
    void LateUpdate()
    {
        if (queuePopup == null)
        {
            return;
        }
        if (!endScreenLevelSystem.LevelDone())
        {
            return;
        }
        if (!starTransitionFinished)
        {
            return;
        }
        if (popupCountDown > 0)
        {
            popupCountDown -= Time.deltaTime;
            return;
        }

        queuePopup.gameObject.SetActive(true);
        queuePopup = null;
    }
}
