/*
 * Runs the in-game HUD for a runner: it keeps the run's ScoreTable, the combo timer, quota state,
 * mission progress bars, pause and end screens, lane-grid highlights and pickup audio. Gameplay
 * code calls the Add*, Use* and Set* methods as events happen; these update currentScore,
 * RunnerHero.current and lazily created effect clones. Update then does the per-frame work in a
 * fixed order: pickup sound queue, skill button, combo expiry, grid animation and fade, charms,
 * quota, score and highscore, mission bars, skill bar, and finally any queued bonus popup. Every
 * score gain passes through AddScoreWithoutBlink, which applies the level and area multipliers.
 * OnEnable and Awake already dereference RunnerHero.current, so that instance must exist before
 * this component wakes.
 */
using UnityEngine;

public class HudSystem : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every HudSystem; Awake resets it to false for each new run.
    /// </summary>
    public static bool FinishedPopup = false;

    /// <summary>
    /// SetHealth clamps to this value, and a negative health is also reset to it, so health only
    /// ever holds 0 or 1.
    /// </summary>
    public const int maxHealth = 1;
    public const float maxCharge = 10;
    public const float maxShuriken = 3;
    private const float highlightAlpha = 1f;
    private const float defaultHighlightTime = .1f;

    /// <summary>
    /// UpdateCharm reads index 0 and index 1 directly, so this array needs at least two entries.
    /// </summary>
    public Transform[] charmHud;
    /// <summary>
    /// Indexed in step with movementGridsAlert and with the three-slot highlightTime and
    /// highlighted arrays, so a grid index must stay below three. Awake reads the base colour from
    /// index 0.
    /// </summary>
    public Transform[] movementGrids;

    public GridAlert[] movementGridsAlert;
    public Transform quotaParent;

    public TextMesh comboText;
    public TextMesh scoreText;
    public TextMesh bonusMultiplierText;
    public TextMesh playerLevelText;

    public NinpoEffect bossBattleEffectObjectOriginal;
    public NinpoEffect ninpoEffectObjectOriginal;
    public NinpoEffect starMissionObjectOriginal;

    public GameObject introSplashObject;

    /// <summary>
    /// Runtime clones of the *Original templates. Each stays null until its Use* method first runs,
    /// which is why UpdatePopup checks for null before reading activeSelf.
    /// </summary>
    public NinpoEffect bossBattleEffectObject;
    public NinpoEffect ninpoEffectObject;
    public NinpoEffect starMissionObject;

    public GameObject missionSliderCanvas;
    public GameObject missionCanvas;
    public GameObject missionEndCanvas; //win screen of end score

    public GameObject eventSystem;

    public MissionIcon[] missionIcons;
    public GameObject[] missionProgressStars;
    public TextMesh missionCompleteText;
    public TextMesh missionText;
    public TextMesh missionGoalText;

    public Transform pivot;


    public Transform skipButton;

    public GameObject useSkillButton;
    public TextMesh useSkillText;
    public Camera hudCamera;
    public TextMesh leaderHighscore;
    public TextMesh alertHud;

    public LeaderBoard leaderBoard;
    private LeaderScore currentLeader;


    /// <summary>
    /// Set by DisableQuota when a quota fills and cleared again by EnableQuota.
    /// </summary>
    public bool quotaFinished = false;
    public bool hasMapName = false;
    public QuotaCondition condition;
    bool quotaEnabled = false;
    float quotaMax = 100;
    float quotaTimeStart;
    float quotaCurrent = 0;
    [HideInInspector]
    public int health = 1;

    /// <summary>
    /// Seconds left before the combo ends. Update counts it down and calls EndCombo when it reaches
    /// zero; once it is negative the countdown stops until AddCombo sets it to 3 again.
    /// </summary>
    float comboExpiration = 0;
    float chargeCurrent = 0;
    float chargeSpeed = 4;
    public float shurikenCurrent = 0;
    float shurikenSpeed = 0.2f;


    public Transform endScreen;
    public Transform pauseScreen;
    public Transform pauseMissionScreen;



    public HudBuffContainer buffHudContainer;
    GameObject newPauseScreen;

    public AudioClip audioBuff;
    public AudioClip audioBuffSpeedUp;
    public AudioClip audioBuffAutoShuriken;
    public AudioClip audioBuffMultiplier;
    public AudioClip audioBuffMagnet;
    public AudioClip audioCollectable;
    public AudioClip audioCollectable2;
    public AudioClip audioSakura;
    public AudioClip audioKeys;
    public AudioClip audioGift;
   
    public ScoreTable currentScore;

    /// <summary>
    /// Counts rapid pickups that go past the pitch ceiling in PlayAudio. nextSoundQueuePlay is the
    /// Time.time at which PlayPickupSoundQueue may next act; 0 means idle.
    /// </summary>
    int pickupSoundQueue = 0;
    float nextSoundQueuePlay = 0;

    bool introSplashObjectShown = false;

    /// <summary>
    /// Makes sure the lower HUD camera on the runner's camera rig is active whenever this HUD is
    /// enabled.
    /// </summary>
    public void OnEnable()
    {
        if (!RunnerHero.current.cameraRunner.hudCameraLower.activeSelf)
        {
            RunnerHero.current.cameraRunner.hudCameraLower.SetActive(true);

        }
    }
    /// <summary>
    /// The first call clones the template under this object's grandparent, copies its local
    /// transform and then replaces introSplashObject with the clone, so later calls reuse the clone
    /// and never touch the template again.
    /// </summary>
    public void UseIntroSplashEffect()
    {
        if (!introSplashObjectShown)
        {

            GameObject newIntroSplash = (GameObject)Instantiate(introSplashObject);
            newIntroSplash.SetActive(false);
            newIntroSplash.transform.parent = transform.parent.parent;
            newIntroSplash.transform.localScale = introSplashObject.transform.localScale;
            newIntroSplash.transform.localPosition = introSplashObject.transform.localPosition;
            newIntroSplash.transform.localRotation = introSplashObject.transform.localRotation;

            introSplashObject = newIntroSplash;
            introSplashObjectShown = true;
        }
        // Turning the object off and then on re-runs its disable and enable handling, which
        // restarts the splash even when it is already showing.
        introSplashObject.gameObject.SetActive(false);
        introSplashObject.gameObject.SetActive(true);

    }
    /// <summary>
    /// Lazily clones the boss banner template under this transform, sets the boss name as its
    /// secondary text and restarts it by toggling it off and on.
    /// </summary>
    public void UseBossBattleEffect(string bossName)
    {
        if (bossBattleEffectObject == null)
        {
            bossBattleEffectObject = ((GameObject)Instantiate(bossBattleEffectObjectOriginal.gameObject)).GetComponent<NinpoEffect>();
            bossBattleEffectObject.transform.parent = transform;
            bossBattleEffectObject.transform.localPosition = bossBattleEffectObjectOriginal.transform.localPosition;
            bossBattleEffectObject.transform.localRotation = bossBattleEffectObjectOriginal.transform.localRotation;
            bossBattleEffectObject.transform.localScale = bossBattleEffectObjectOriginal.transform.localScale;
        }
        bossBattleEffectObject.secondaryText.text = bossName;
        bossBattleEffectObject.gameObject.SetActive(false);
        bossBattleEffectObject.gameObject.SetActive(true);

    }


    /// <summary>
    /// Maps the current buff's skill to a display label. Any skill without a case falls back to the
    /// enum member's own name.
    /// </summary>
    public string GetNameSkill()
    {
        switch (RunnerHero.current.currentBuff.skill)
        {
            case BuffSkills.UnlimitedShuriken:
                return "Auto Shuriken";
            case BuffSkills.ComboMaker:
                return "2X Combo";
            case BuffSkills.BackStep:
                return "Back Step";
            case BuffSkills.RunStep:
                return "Dash Attack";
            case BuffSkills.SlashAll:
                return "Slash All";
            case BuffSkills.Magnet:
                return "Magnetic Shield";
            case BuffSkills.SpeedUp:
                return "Speed Up";

        }
        return RunnerHero.current.currentBuff.skill.ToString();
    }

    /// <summary>
    /// Builds the ninpo banner on first use, fills in the skill name and restarts it. It always
    /// returns true.
    /// </summary>
    public bool UseNinpoEffect()
    {
        if (ninpoEffectObject == null)
        {
            ninpoEffectObject = ((GameObject)Instantiate(ninpoEffectObjectOriginal.gameObject)).GetComponent<NinpoEffect>();
            ninpoEffectObject.transform.parent = transform;
            ninpoEffectObject.transform.localPosition = ninpoEffectObjectOriginal.transform.localPosition;
            ninpoEffectObject.transform.localRotation = ninpoEffectObjectOriginal.transform.localRotation;
            ninpoEffectObject.transform.localScale = ninpoEffectObjectOriginal.transform.localScale;
        }
        ninpoEffectObject.mainText.text = GetNameSkill();
        // GetBuffLevel is treated as zero-based, so a level of 0 is shown as "LEVEL 1". The value
        // is only shown for timed buffs; other buffs are labelled "Character Skill".
        int level = RunnerHero.current.currentBuff.GetBuffLevel() + 1;
        if (!RunnerHero.current.currentBuff.isTime)
        {
            ninpoEffectObject.secondaryText.text = "Character Skill";
        }
        else
        {
            ninpoEffectObject.secondaryText.text = "LEVEL " + level;
        }
        ninpoEffectObject.gameObject.SetActive(false);
        ninpoEffectObject.gameObject.SetActive(true);
        return true;
    }
    public void UseStarMissionEffect()
    {
        if (starMissionObject == null)
        {
            starMissionObject = ((GameObject)Instantiate(starMissionObjectOriginal.gameObject)).GetComponent<NinpoEffect>();
            starMissionObject.transform.parent = transform;
            starMissionObject.transform.localPosition = starMissionObjectOriginal.transform.localPosition;
            starMissionObject.transform.localRotation = starMissionObjectOriginal.transform.localRotation;
            starMissionObject.transform.localScale = starMissionObjectOriginal.transform.localScale;
        }
        starMissionObject.gameObject.SetActive(false);
        starMissionObject.gameObject.SetActive(true);

    }
    /// <summary>
    /// Picks the ScoreTable counter that matches a tutorial step. CollectRubies and
    /// AvoidCollectTutorial share the collectable count, and any unlisted condition falls back to
    /// killCount.
    /// </summary>
    public int GetTutorialQuota(TutorialCondition tutorialCondition)
    {
        switch (tutorialCondition)
        {

            case TutorialCondition.BuffTutorial:
                return currentScore.useSpeedUp;
            case TutorialCondition.CollectRubies:
            case TutorialCondition.AvoidCollectTutorial:
                return currentScore.collectableCount;
            case TutorialCondition.ShurikenTutorial:
                return currentScore.killShurikenCount;
            case TutorialCondition.SwipeTurnTutorial:
                return currentScore.swipeTurnCount;
            case TutorialCondition.SwipeKillTutorial:
                return currentScore.killSwipeSlash;
            case TutorialCondition.SlashAllTutorial:
                return currentScore.activeSkillUse;
            default:
                // Only the default branch creates a ScoreTable when currentScore is null; the
                // named cases read currentScore directly.
                if (currentScore == null)
                    currentScore = new ScoreTable();

                return currentScore.killCount;
        }
    }
    public bool UseRevive(int price)
    {
        if (RunnerHero.DebugMode)
            Debug.Log("revive price" + price);
        
        int currentSakura = currentScore.sakuraCount;
        currentSakura += ScoreTable.GetOverallScore().sakuraCount;
        // The price is checked against the run's currency plus the saved total. It is then taken
        // from the run's count if that alone covers it, otherwise from the saved total, with what
        // the saved total lacks taken from the run's count.
        if (price <= currentSakura)
        {
            if (RunnerHero.DebugMode)
                Debug.Log("reviving");
            // For example, with price 5, a run count of 8 and a saved total of 10, the first
            // branch applies and the run drops to 3.
            if (price <= currentScore.sakuraCount)
            {
                currentScore.sakuraCount -= price;
                currentScore.revive++;
                
            }
            else
            {
                // For example, with price 5, a run count of 3 and a saved total of 4, the saved
                // total drops to -1. The next lines take that 1 from the run, leaving the run at 2
                // and the saved total at 0.
                ScoreTable.GetOverallScore().sakuraCount -= price;
                if (ScoreTable.GetOverallScore().sakuraCount < 0)
                {
                    currentScore.sakuraCount += ScoreTable.GetOverallScore().sakuraCount;
                    ScoreTable.GetOverallScore().sakuraCount = 0;
                }
                
                 
                currentScore.revive++;
                // Only this branch persists the overall table, because only here is the saved
                // total changed.
                ScoreTable.SaveData();
            }
         
            return true;
        }
        return false;
    }

    bool useSecondPickupClip = false;
    /// <summary>
    /// Flips the flag on each call, so successive pickups alternate between the two clips, starting
    /// with audioCollectable2.
    /// </summary>
    public AudioClip GetAudioCollectable()
    {
        useSecondPickupClip = !useSecondPickupClip;

        if (useSecondPickupClip)
            return audioCollectable2;

        return audioCollectable;
    }

    /// <summary>
    /// Called every frame from Update. It does nothing until PlayAudio has set a deadline and that
    /// deadline has passed, then drains one entry of the pickup queue per 0.05-second step.
    /// </summary>
    public void PlayPickupSoundQueue()
    {
        if (nextSoundQueuePlay <= 0)
            return;

        if (nextSoundQueuePlay > Time.time)
            return;

        // Another pickup sound is played only while more than one is queued. The counter still
        // drops on every due call; once it is drained the deadline is cleared.
        if (pickupSoundQueue > 1)
        {
            // Stops whatever is playing on this AudioSource first, so that overlapping pickup
            // clips do not pile up.
            audio.Stop();
            if(GameSettings.GetSound())
            audio.PlayOneShot(GetAudioCollectable());
            nextSoundQueuePlay = Time.time + 0.05f;
        }

        pickupSoundQueue--;
        if (pickupSoundQueue <= 0)
        {
            pickupSoundQueue = 0;
            nextSoundQueuePlay = 0;
        }
    }
    float lastAudio = 0;
    /// <summary>
    /// Pickup clips climb in pitch while they keep coming. The pitch goes back to 1 when more than
    /// 0.5 seconds have passed since the last pickup, and any other clip also resets it to 1.
    /// </summary>
    public void PlayAudio(AudioClip audioClip)
    {
        if (audioClip == audioCollectable || audioClip == audioCollectable2)
        {
            if (lastAudio + 0.5f < Time.time)
                audio.pitch = 1;

            lastAudio = Time.time;
            // Each rapid pickup adds 0.02, so after about thirty pickups in quick succession the
            // pitch goes past 1.6 and further pickups start filling the queue.
            audio.pitch = audio.pitch + 0.02f;


            if (audio.pitch > 1.6f)
            {
                pickupSoundQueue++;

            }

            // The deadline is pushed out on every pickup. PlayPickupSoundQueue therefore only acts
            // once 0.05 seconds pass without a new pickup.
            nextSoundQueuePlay = Time.time + 0.05f;
            // Once more than one pickup is queued, direct playback is skipped and the queue in
            // PlayPickupSoundQueue takes over.
            if (pickupSoundQueue > 1)
                return;
        }
        else
            audio.pitch = 1;


        if (GameSettings.GetSound())
            if (GameSettings.GetSound())
                audio.PlayOneShot(audioClip);
    }


    /// <summary>
    /// A useLeft of -1 marks a buff whose HUD icon is already removed. The first time useLeft is
    /// zero or below, this method sets it to -1 and removes the icon, so that happens once. While
    /// uses remain, any text slot shows the one-based level.
    /// </summary>
    public void UpdateBuff()
    {
        if (RunnerHero.current.currentBuff.useLeft == -1)
            return;

        if (buffHudContainer.HasBuff())
        {
            if (RunnerHero.current.currentBuff.useLeft <= 0)
            {
                RunnerHero.current.currentBuff.useLeft = -1;
                buffHudContainer.RemoveBuff();
            }
            else
                if (buffHudContainer.HasText())
                {
                    int level = BuffSkill.GetBuffLevel(RunnerHero.current.currentBuff.skill) + 1;
                    buffHudContainer.SetText("lvl." + level);
                }
        }

    }

    public void ResetScore()
    {
        currentScore = new ScoreTable();
    }
    float distanceDelta = 0;
    public float GetDistanceDelta()
    {
        return distanceDelta;
    }
    /// <summary>
    /// The raw distance is scaled by 0.2 before it is stored. For example, a step of 10 adds 2 to
    /// distanceCount, and with a combo of 4 it passes 8 to AddScoreWithoutBlink, which then applies
    /// the level and area multipliers.
    /// </summary>
    public void AddDistance(float distance)
    {
        distance  *= 0.2f;
        currentScore.distanceCount += distance;
        distanceDelta = distance;
        
        // runWithoutRubies only grows while no collectable has been picked up this run.
        if (currentScore.collectableCount == 0)

            currentScore.runWithoutRubies += distance;

        if (RunnerHero.current.comboCounter == 0)
        {
            AddScoreWithoutBlink(distance);
        }
        else
        {
            AddScoreWithoutBlink(RunnerHero.current.comboCounter * distance);
        }

        // Run time only advances on frames that actually moved the runner, so standing still does
        // not count toward survive-time missions.
        if (distance > 0)
            currentScore.time += Time.deltaTime;

        scoreText.text = currentScore.GetScore(true);
    }

    /// <summary>
    /// Skipped in tutorial mode. Otherwise it refreshes the highscore line and eases the score
    /// colour back toward yellow; BlinkScore sets it to red, and this fade undoes that over a few
    /// frames.
    /// </summary>
    public void UpdateScore()
    {
        if (tutorial)
            return;

        UpdateOveralls();
        scoreText.color = Color.Lerp(scoreText.color, new Color(0.9f, 0.9f, 0), (Time.deltaTime) * 10);
    }
    [HideInInspector]
    public bool tutorial = false;
    public Transform[] tutorialEnable;
    public Transform[] tutorialDisable;
    /// <summary>
    /// Marks tutorial mode, which also blocks SetHealth, UseShuriken and UpdateScore, and swaps the
    /// two object lists. SwitchToLevel reverses both.
    /// </summary>
    public void SwitchToTutorial()
    {
        
        tutorial = true;
        foreach (Transform t in tutorialDisable)
            t.gameObject.SetActive(false);

        foreach (Transform t in tutorialEnable)
            t.gameObject.SetActive(true);
    }
    public void SwitchToLevel()
    {
        if (RunnerHero.DebugMode)
            Debug.LogError("SwitchToLevel()");
        tutorial = false;
        foreach (Transform t in tutorialEnable)
            t.gameObject.SetActive(false);

        
        foreach (Transform t in tutorialDisable)
            t.gameObject.SetActive(true);

    }

    public void SetTileName(PivotTileSets tileSet)
    {
        hasMapName = true;
    }

    /// <summary>
    /// Destroy only takes effect at the end of the frame, so the second IsPaused check still sees
    /// the screen and the close sound plays. The HUD pivot is shown again whether or not a screen
    /// was open.
    /// </summary>
    public void StopPauseScreen()
    {

        if (IsPaused())
            Destroy(newPauseScreen);

        if (IsPaused())
            UISoundLibrary.PlayClose();

        pivot.parent.gameObject.SetActive(true);
    }

    /// <summary>
    /// newPauseScreen doubles as the pause flag: a pause, mission-pause or end screen is open
    /// exactly when it is set.
    /// </summary>
    public bool IsPaused()
    {
        if (newPauseScreen != null)
            return true;

        return false;
    }

    /// <summary>
    /// Refuses to open while a screen is already up, while the hero is dying, or while time runs
    /// below half speed (for example during a slow-motion effect). It then clones the pause prefab
    /// and hides the HUD pivot.
    /// </summary>
    public void StartPauseScreen()
    {
        if (IsPaused())
            return;

        if (RunnerHero.current.isDying)
            return;

        if (Time.timeScale < 0.5f)
            return;
        StopPauseScreen();

        Transform newObject = (Transform)Instantiate(pauseScreen);
        newPauseScreen = newObject.gameObject;

        pivot.parent.gameObject.SetActive(false);
    }

    public void StartPauseMissionScreen()
    {
        if (newPauseScreen != null)
            return;

        if (RunnerHero.current.isDying)
            return;

        if (Time.timeScale < 0.5f)
            return;
        StopPauseScreen();

        Transform newObject = (Transform)Instantiate(pauseMissionScreen);
        newPauseScreen = newObject.gameObject;

        pivot.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Unlike the pause screens, this has no guards. It closes any open screen and then puts the
    /// end screen in its place.
    /// </summary>
    public void StartEndScreen()
    {
        StopPauseScreen();
        Transform newObject = (Transform)Instantiate(endScreen);
        newObject.gameObject.SetActive(true);
        newPauseScreen = newObject.gameObject;

        pivot.parent.gameObject.SetActive(false);
    }

    public void AddSwipeTurn()
    {
        currentScore.swipeTurnCount++;
    }


    public void AddActiveSkillUse()
    {
        currentScore.AddActiveSkillUse();
    }

    /// <summary>
    /// Records the kill, then bumps the combo, which counts at most once per frame, and refreshes
    /// the score display.
    /// </summary>
    public void AddKill(int id, bool shuriken, PlayerDeath playerDeath)
    {

        currentScore.AddKill(0, shuriken, playerDeath);

        AddCombo();
        UpdateScore();
    }

    /// <summary>
    /// The bonus grows with the boss count read after AddBossKill. It is queued as a popup and only
    /// added to the score later in UpdatePopup.
    /// </summary>
    public void AddBossKill(int id)
    {

        currentScore.AddBossKill();

          AddBonusScorePopup(currentScore.bossCount * 1000);
        UpdateScore();
    }

    /// <summary>
    /// Fires only when this gain crosses the threshold. For example, a score of 900 plus 150
    /// crosses 1000, while 1000 plus 50 does not, because the score is already at the mark.
    /// </summary>
    public void AlertReached(int points, float add)
    {
        if (currentScore.currentScore < points && currentScore.currentScore + add >= points)
            Alert("<size=40>score reached</size>\n<color=#ffff00>" + points.ToString("n0") + "</color>");
    }

    /// <summary>
    /// Returns 1 + 0.5 × sceneId of the current tile set. For example, sceneId 0 gives 1 and
    /// sceneId 2 gives 2.
    /// </summary>
    public float GetAreaMultiplier()
    {
        float multiplier = RunnerHero.current.tileCanvas.tileSet[RunnerHero.current.tileCanvas.currentTileSet].sceneId;
        multiplier *= 0.5f;
        multiplier++;
        return multiplier;
    }

    public void AddScore(float amount)
    {
        BlinkScore();
        AddScoreWithoutBlink(amount);
    }

    /// <summary>
    /// Zero and negative amounts are dropped. The rest is multiplied by the level multiplier and
    /// then by the area multiplier before the thresholds are checked, so the alerts see the same
    /// value that is added.
    /// </summary>
    public void AddScoreWithoutBlink(float amount)
    {
        if (amount <= 0)
            return;

        amount *= ScoreTable.GetLevelScoreMultiplier();
        amount *= GetAreaMultiplier();

        AlertReached(1000, amount);
        AlertReached(2000, amount);
        AlertReached(5000, amount);
        AlertReached(10000, amount);
        AlertReached(20000, amount);
        AlertReached(50000, amount);
        AlertReached(100000, amount);

        currentScore.AddScore(amount);
    }

    /// <summary>
    /// alreadyAddedKill is cleared in LateUpdate, so several kills in one frame raise the combo
    /// only once.
    /// </summary>
    public void AddCombo()
    {
        if (alreadyAddedKill)
            return;

        alreadyAddedKill = true;

        // A new combo starts at 2, and each later kill adds 1. While ComboMaker is usable, each
        // call adds one more: without it the combo goes 2, 3, 4; with it, 3, 5, 7.
        if (RunnerHero.current.comboCounter == 0)
            RunnerHero.current.comboCounter = 2;
        else
            RunnerHero.current.comboCounter += 1;

        if (RunnerHero.current.isSkillUsable(BuffSkills.ComboMaker))
            RunnerHero.current.comboCounter += 1;

        if (currentScore.multiplierRecord < RunnerHero.current.comboCounter)
            currentScore.multiplierRecord = RunnerHero.current.comboCounter;

        // Each counted kill resets the combo window to three seconds.
        comboExpiration = 3;
        UpdateComboGui();
    }

    public void EndCombo()
    {
        RunnerHero.current.comboCounter = 0;
        comboText.transform.parent.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// In tutorials it leaves the combo display untouched. Otherwise, if the combo panel is already
    /// visible, it plays the short add animation; if not, it shows the panel, plays the intro
    /// animation and toggles the text object so it restarts. The label then reads, for example,
    /// "4X".
    /// </summary>
    public void UpdateComboGui()
    {
        if (RunnerHero.current.HasTutorial())
            return;

        comboText.animation.Stop();
        if (comboText.transform.parent.parent.gameObject.activeSelf)
        {
            comboText.animation.Play("ComboAdd2");
        }
        else
        {
            comboText.transform.parent.parent.gameObject.SetActive(true);
            comboText.animation.Play("comboanimation");
            comboText.gameObject.SetActive(false);
            comboText.gameObject.SetActive(true);
        }
        comboText.text = RunnerHero.current.comboCounter.ToString() + "X";
    }

    /// <summary>
    /// A quota that has reached its max turns itself off. Otherwise every condition except
    /// TimeQuota replays the start animation, so a timer, updated every frame, does not restart it
    /// constantly.
    /// </summary>
    public void UpdateQuotaText()
    {
        if (quotaCurrent == quotaMax)
        {
            DisableQuota();
            return;
        }

        if (condition != QuotaCondition.TimeQuota)
            AnimateStartQuota();
    }

    public void AnimateStartQuota()
    {
        quotaParent.animation.Stop();
        quotaParent.animation.Play("QuotaStart");
        for (int i = 0; i < charmHud.Length; i++)
        {
            charmHud[i].animation.Stop();
            if (i == 0)
                charmHud[i].animation.Play("CharmStart1");
            else
                charmHud[i].animation.Play("CharmStart");
        }
    }

    /// <summary>
    /// Only kill quotas that are enabled count up, but the start animation plays on every call.
    /// </summary>
    public void AddQuotaCurrent()
    {
        if (condition == QuotaCondition.KillQuota && quotaEnabled)
            SetQuotaCurrent(quotaCurrent + 1);

        AnimateStartQuota();
    }

    /// <summary>
    /// quotaCurrent is zeroed before SetQuotaMax, so the clamp and the full check inside it work on
    /// the fresh value. EnableQuota comes last.
    /// </summary>
    public void SetQuota(float newMax)
    {
        condition = QuotaCondition.KillQuota;
        quotaCurrent = 0;
        quotaTimeStart = Time.time;
        SetQuotaMax(newMax);
        EnableQuota();
    }

    public void SetNoQuota()
    {
        condition = QuotaCondition.NoQuota;
        quotaCurrent = 0;
        quotaTimeStart = Time.time;
        EnableQuota();
    }

    public void SetTutorial()
    {
        condition = QuotaCondition.Tutorial;
        quotaCurrent = 0;
        quotaTimeStart = Time.time;
        EnableQuota();
    }

    public void SetCollect()
    {
        condition = QuotaCondition.Collect;
        quotaCurrent = 0;
        quotaTimeStart = Time.time;
        EnableQuota();
    }

    public void EndPlatformer()
    {
    }

    public void StartPlatformer()
    {
        condition = QuotaCondition.Platformer;
        EnableQuota();
        RunnerHero.current.StartPlatforming();
    }

    /// <summary>
    /// Here quotaCurrent holds elapsed seconds. UpdateHUD writes Time.time - quotaTimeStart every
    /// frame, so with a limit of 30 the value clamps at 30 after thirty seconds and the quota
    /// disables itself.
    /// </summary>
    public void SetTimeQuota(float timeLimit)
    {
        quotaCurrent = 0;
        quotaTimeStart = Time.time;
        condition = QuotaCondition.TimeQuota;
        SetQuotaMax(timeLimit);
        EnableQuota();
    }

    /// <summary>
    /// A negative max becomes 0. The current value is then re-clamped against the new max, which
    /// may finish the quota at once.
    /// </summary>
    public void SetQuotaMax(float newMax)
    {
        if (newMax < 0)
            newMax = 0;

        quotaMax = newMax;
        SetQuotaCurrent(quotaCurrent);
    }

    /// <summary>
    /// Clamps into [0, quotaMax] before storing it. For example, with a max of 5, an input of 7
    /// stores 5, which equals the max and triggers DisableQuota through UpdateQuotaText.
    /// </summary>
    public void SetQuotaCurrent(float newCurrent)
    {
        if (newCurrent > quotaMax)
            newCurrent = quotaMax;

        if (newCurrent < 0)
            newCurrent = 0;

        quotaCurrent = newCurrent;
        UpdateQuotaText();
    }

    public void UpdateHUD()
    {
        if (!quotaParent.animation.isPlaying)
            quotaParent.animation.Play("QuotaLoop");

        UpdateShuriken();

        if (condition == QuotaCondition.TimeQuota)
        {
            SetQuotaCurrent(Time.time - quotaTimeStart);
            UpdateQuotaText();
        }
    }

    /// <summary>
    /// God mode and tutorial leave health unchanged. Values above maxHealth are clamped, and a
    /// negative value is set to maxHealth rather than to 0.
    /// </summary>
    public void SetHealth(int newHealth)
    {
        if (RunnerHero.current.godMode || tutorial)
            return;

        if (newHealth > maxHealth)
            newHealth = maxHealth;

        // For example, with health at 0, DamageHealth passes -1, which lands here and sets health
        // back to 1.
        if (newHealth < 0)
            newHealth = maxHealth;

        health = newHealth;
    }

    public void DamageHealth()
    {
        SetHealth(health - 1);
    }

    public void AddHealth()
    {
        SetHealth(health + 1);
    }

    /// <summary>
    /// Returns early if the quota is already off, so quotaFinished is only set when an active quota
    /// ends.
    /// </summary>
    public void DisableQuota()
    {
        if (!quotaEnabled)
            return;

        quotaEnabled = false;
        quotaFinished = true;
        condition = QuotaCondition.NoQuota;
    }

    public void EnableQuota()
    {
        quotaEnabled = true;
        quotaFinished = false;
    }

    /// <summary>
    /// Keeps the two charm icons idling: the idle clip restarts whenever no animation is playing on
    /// them, for example after the start animation from AnimateStartQuota ends.
    /// </summary>
    private void UpdateCharm()
    {
        if (!charmHud[0].animation.isPlaying)
            charmHud[0].animation.Play("CharmIdle");

        if (!charmHud[1].animation.isPlaying)
            charmHud[1].animation.Play("CharmIdle2");
    }

    private void ChangeShurikenSpeed(float speed)
    {
        shurikenSpeed = speed;
    }

    public void UseShurikenAll()
    {
        shurikenCurrent = 0;
    }

    /// <summary>
    /// Nothing is spent while the auto-shuriken skill is active, when the count is already zero or
    /// below, or in tutorial mode.
    /// </summary>
    public void UseShuriken()
    {
        if (RunnerHero.current.isSkillUsable(BuffSkills.UnlimitedShuriken))
            return;

        if (shurikenCurrent <= 0)
            return;

        if (tutorial)
            return;

        shurikenCurrent--;
        // The decremented count is truncated to a whole number. For example, 2.7 becomes 1.7 and
        // then 1.
        shurikenCurrent = (int)shurikenCurrent;
    }

    private void UpdateShuriken()
    {
    }

    /// <summary>
    /// True once the count is at or above maxShuriken (3). Awake sets the count to 3, so this holds
    /// at the start of a run.
    /// </summary>
    public bool ShurikenIsFinished()
    {
        return maxShuriken <= shurikenCurrent;
    }

    /// <summary>
    /// SpeedUp also grants temporary invincibility. The HUD icon is set from
    /// RunnerHero.selectedCurrentBuff, not from the skill argument.
    /// </summary>
    public void ChangeBuff(BuffSkills skill)
    {
        if (skill == BuffSkills.SpeedUp)
            RunnerHero.current.GiveTemporaryInvincibility();

        buffHudContainer.ChangeBuff(RunnerHero.selectedCurrentBuff);

        // Only these four skills play a sound and count toward the powerups total; any other skill
        // changes the icon silently.
        switch (skill)
        {
            case BuffSkills.Magnet:
                PlayAudio(audioBuffMagnet);
                AddPowerUp();
                break;
            case BuffSkills.ComboMaker:
                PlayAudio(audioBuffMultiplier);
                AddPowerUp();
                break;
            case BuffSkills.SpeedUp:
                PlayAudio(audioBuffSpeedUp);
                AddPowerUp();
                break;
            case BuffSkills.UnlimitedShuriken:
                PlayAudio(audioBuffAutoShuriken);
                AddPowerUp();
                break;
        }
    }

    bool alreadyAddedKill = false;
    Color originalGridColor;

    MissionDetail[] missions;

    int currentMissionStar = 0;

    float savedStars = 0;
    public float GetSavedStars()
    {
        return savedStars;
    }

    /// <summary>
    /// Builds one MissionDetail per goal of the current mission, styles the icons, reads the stars
    /// saved for this mission and writes the headline texts. Score, SurviveTime and Distance
    /// missions turn off the slider shake.
    /// </summary>
    private void InitMission()
    {
        currentMissionStar = 0;

        foreach (MissionIcon icon in missionIcons)
        {
            icon.ChangeIcon(RunnerHero.current.GetMission().GetMissionType(), RunnerHero.current.GetMission().GetMissionTypeSecondary());
        }

        missions = new MissionDetail[RunnerHero.current.GetMission().GetMissionGoal().Length];

        savedStars = MissionWindow.GetSavedStars(RunnerHero.current.GetMission().missionNumber);


        if (RunnerHero.current.GetMission().GetMissionType() == MissionType.Score ||
            RunnerHero.current.GetMission().GetMissionType() == MissionType.SurviveTime ||
              RunnerHero.current.GetMission().GetMissionType() == MissionType.Distance)
        {
            missionSlidersParent.NoShake();
        }
        // Dims one shuriken sprite for each whole saved star. For example, 2.4 saved stars dims
        // indices 0 and 1, because the running count goes 2.4, then 1.4, then 0.4.
        float starsLeft = savedStars;
        for (int i = 0; i < missions.Length; i++)
        {

            if (starsLeft >= 1)
            {
                missionShuriken[i].color = Color.white * .5f;

            }
            starsLeft--;

        }


        foreach (MeshProgressBar mesh in missionSliders)
        {
            mesh.ChangeValue(0);
        }
        // Every goal starts with a current value of 0 and is not complete; UpdateMission measures
        // progress against goalValue.
        for (int i = 0; i < missions.Length; i++)
        {
            missionSliders[currentMissionStar].ChangeValue(0);
            missions[i] = new MissionDetail(RunnerHero.current.GetMission().GetMissionType(), RunnerHero.current.GetMission().GetMissionTypeSecondary(), 0, RunnerHero.current.GetMission().GetMissionGoal()[i], false);
        }

        missionCompleteText.text = "Mission " + RunnerHero.current.GetMission().missionNumber;
        missionText.text = MissionWindow.GetMissionMainName(RunnerHero.current.GetMission().GetMissionType(), RunnerHero.current.GetMission().GetMissionTypeSecondary());
    }

    private void UpdateSkillText()
    {
        if (useSkillText != null)
        {

            useSkillText.text = RunnerHero.current.playerModel.costume.GetActiveSkill();
        }
    }
    /// <summary>
    /// Sets up the run in dependency order: a fresh score table, mission bars, the leader target
    /// and the base grid colour, then the first score refresh. InitMission relies on
    /// RunnerHero.current.GetMission() already being set.
    /// </summary>
    private void Awake()
    {
        FinishedPopup = false;
        currentScore = new ScoreTable();
        InitMission();

        RenewLeader();
        originalGridColor = movementGrids[0].renderer.material.GetColor("_Color");
        UpdateScore();
        // Traced from health 1, the six calls give 0, 1, 0, then -1 reset to 1, then 2 clamped to
        // 1, then 1. The sequence ends at maxHealth unless god mode or tutorial blocks SetHealth.
        DamageHealth();
        AddHealth();
        DamageHealth();
        DamageHealth();
        AddHealth();
        AddHealth();
        chargeCurrent = maxCharge;
        shurikenCurrent = maxShuriken;

        bonusMultiplierText.text = (ScoreTable.GetLevelScoreMultiplier()) + "X";
        playerLevelText.text = (ScoreTable.currentLevel + 1)+"";
    }

    /// <summary>
    /// Replaces the table created in Awake, so anything recorded between Awake and Start is
    /// dropped. It then reads the active skill name from the costume.
    /// </summary>
    private void Start()
    {

        currentScore = new ScoreTable();
        UpdateSkillText();
    }
    public void GetSlotMachine()
    {
        RunnerHero.current.slotMachineFound = true;
        if (GameSettings.GetSound())
            PlayAudio(audioGift);

    }
    /// <summary>
    /// Colours the bar grey for a flash; UpdateSkillBar fades it back to white each frame.
    /// </summary>
    public void AddExtraChargeBar(float multiplier)
    {
        RunnerHero.current.AddExtraChargeBar(multiplier);
        chargeBar.color = Color.gray;
    }

    /// <summary>
    /// Dispatches a pickup by type. Keys and sakura count twice when the matching slot-machine
    /// bonus is active, rubies count twice when the costume allows it, and the flat scores of 40,
    /// 50 and 5 all go through AddScore, so they are blinked and multiplied.
    /// </summary>
    public void AddCollectable(CollectableType collectableType)
    {
        switch (collectableType)
        {
            case CollectableType.SlotMachine:
                this.GetSlotMachine();
                break;
            case CollectableType.Key:
                currentScore.AddKeys();

                if (RunnerHero.current.slotMachineBonus == SlotMachineRewardType.Keys)
                currentScore.AddKeys();
                if (GameSettings.GetSound())
                    PlayAudio(audioKeys);
                AddScore(40);
                break;
            case CollectableType.MemoryFragment:
                currentScore.AddSakura();
                if (RunnerHero.current.slotMachineBonus == SlotMachineRewardType.Sakura)
                    currentScore.AddSakura();
                if (GameSettings.GetSound())
                    RunnerHero.current.PlayOneShot(audioSakura);
                AddScore(50);
                break;
            default:
                AddExtraChargeBar(1);

                PlayAudio(GetAudioCollectable());
                RunnerHero.current.playerModel.costume.CollectBlink();
  
                if (RunnerHero.current.playerModel.costume.CanDoubleRubies())
                    currentScore.AddCollectable();

                currentScore.AddCollectable();
                AddScore(5);
                break;

        }


    }
    public void HighlightGridAll()
    {
        for (int i = 0; i < movementGrids.Length; i++)
        {
            HighlightGrid(i);
        }
    }

    public void RemoveGrid()
    {
        for (int i = 0; i < movementGrids.Length; i++)
        {
            movementGrids[i].gameObject.SetActive(false);
        }
   
    }
    /// <summary>
    /// Lights one lane for half a second. The alpha is forced to 1, and the colour is reset to the
    /// original whenever its red channel still matches the original, so an alert tint with a
    /// different red is kept.
    /// </summary>
    public void HighlightGrid(int i)
    {
        if (RunnerHero.current.isDying)
            return;

        fadeGridOut = true;
        Color color = movementGrids[i].renderer.material.GetColor("_Color");

        highlightTime[i] = .5f;
        highlighted[i] = true;
        if (color.r == originalGridColor.r)
            color = originalGridColor;

        movementGrids[i].renderer.material.SetColor("_Color", new Color(color.r, color.g, color.b, 1));
        movementGrids[i].gameObject.SetActive(true);

    }
    /// <summary>
    /// Shows the grid and its alert sprite in red. highlighted is false, so UpdateGridFade will not
    /// fade this grid's colour; alertTime pauses all fading for the given seconds.
    /// </summary>
    public void HighlightAlertGridWithTime(int grid, float time)
    {
        if (RunnerHero.current.isDying)
            return;

        if (!movementGrids[grid].gameObject.activeSelf)
        {
            movementGrids[grid].gameObject.SetActive(true);
        }

        if (!movementGridsAlert[grid].gameObject.activeSelf)
        {
            movementGridsAlert[grid].gameObject.SetActive(true);
        }
        // Lets the alert sprite survive four passes of the expiry branch in UpdateGridFade before
        // that branch hides it.
        gridUpdated = 4;
        highlightTime[grid] = .1f;
        highlighted[grid] = false;
        alertTime = time;
        fadeGridOut = true;

        movementGrids[grid].renderer.material.SetColor("_Color", new Color(255, 0, 0, 1));

    }


    public void HighlightAlertGrid(int grid)
    {
        if (RunnerHero.current.isDying)
            return;

        HighlightAlertGridWithTime(grid, 0);

    }

    bool fadeGridIn = false;
    bool fadeGridOut = false;
    float alertTime = 0;
    /// <summary>
    /// Runs every frame once any highlight has happened. While an alert timer runs, nothing fades.
    /// Otherwise a grid with time left fades its colour toward the original, and a grid whose time
    /// has expired is hidden along with its alert.
    /// </summary>
    public void UpdateGridFade()
    {

        if (!fadeGridOut && !fadeGridIn)
            return;

        if (alertTime > 0)
        {
            alertTime -= Time.deltaTime;

            return;
        }
        for (int i = 0; i < movementGrids.Length; i++)
        {
            if (!RunnerHero.current.isDying && highlightTime[i] > 0)
            {
                highlightTime[i] -= Time.deltaTime;

                if (!highlighted[i])
                    continue;

                Color color = movementGrids[i].renderer.material.GetColor("_Color");

                if (RunnerHero.current.isDying)
                {
                    movementGridsAlert[i].gameObject.SetActive(false);
                    movementGrids[i].renderer.material.SetColor("_Color", Color.Lerp(color, originalGridColor, Time.deltaTime * 3));
                }
                else
                {
                    if (color.a > .1f)
                    {
                        movementGrids[i].renderer.material.SetColor("_Color", Color.Lerp(color, originalGridColor, Time.deltaTime * 6));
                        // This reads the colour from before the lerp, so the snap to the original
                        // colour only happens when the alpha was already below 0.1.
                        if (color.a < .1f)
                            movementGrids[i].renderer.material.SetColor("_Color", originalGridColor);
                    }
                }

            }
            else
            {

                // In a backward scene the outer lanes swap, so the alert sprite hidden here is the
                // one mirrored from lane i (0 ↔ 2, with 1 unchanged).
                int direction = i;
                if (RunnerHero.current.BackwardScene())
                {
                    if (direction == 0)
                    {
                        direction = 2;
                    }
                    else if (direction == 2)
                    {
                        direction = 0;
                    }

                }
                if (gridUpdated > 0)
                {
                    gridUpdated--;
                }
                else
                    movementGridsAlert[direction].gameObject.SetActive(false);

                movementGrids[i].gameObject.SetActive(false);

            }
        }

        // Final sweep: any lane whose grid is now hidden also loses its alert sprite, whatever the
        // countdown above decided.
        for (int i = 0; i < movementGrids.Length; i++)
        {
            if (!movementGrids[i].gameObject.activeSelf)
                movementGridsAlert[i].gameObject.SetActive(false);



        }

    }
    int gridUpdated = 0;
    /// <summary>
    /// Three slots each, indexed by lane number by HighlightGrid, HighlightAlertGridWithTime and
    /// UpdateGridFade.
    /// </summary>
    float[] highlightTime = new float[3];
    bool[] highlighted = new bool[3];

    bool ownHighscore = false;
    bool initializedLeaders = false;
    /// <summary>
    /// A null lowest leader means no leaderboard score is left to chase, so the HUD switches to
    /// showing the player's own best. The alert text is only hidden on the first call that finds a
    /// leader.
    /// </summary>
    private void RenewLeader()
    {
        currentLeader = leaderBoard.GetLowestLeader();
        if (currentLeader == null)
        {
            ownHighscore = true;
            displayedDefeated = true;
        }
        else

            if (!initializedLeaders)
                alertHud.gameObject.SetActive(false);
        initializedLeaders = true;
    }
    float displayDefeatedFor = 0;
    bool displayedDefeated = false;
    private void Alert(string message)
    {
    }
    private void BeatLeader()
    {
        RenewLeader();
    }
    /// <summary>
    /// Runs every frame through UpdateOveralls. With no leader to chase, it shows the larger of
    /// this run's score and the saved highscore. Otherwise it shows how far the player is behind
    /// the current leader.
    /// </summary>
    private void UpdateHighscore()
    {

        if (displayDefeatedFor <= 0)
        {
            alertHud.gameObject.SetActive(false);

        }
        if (ownHighscore)
        {
            if (displayDefeatedFor > 0)
            {
                displayDefeatedFor -= Time.deltaTime;
                if (displayDefeatedFor <= 0)
                    alertHud.gameObject.SetActive(false);
            }
            float myScore = currentScore.currentScore;
            float highscore = ScoreTable.HighScore;
            if (myScore > highscore)
            {
                leaderHighscore.text = ((int)myScore).ToString("n0");
            }
            else
            {
                leaderHighscore.text = ((int)highscore).ToString("n0");
            }

        }
        else
        {
            float myScore = currentScore.currentScore;
            float theirScore = currentLeader.score;
            if (myScore > theirScore)
            {
                // Passing a leader fetches the next one and re-evaluates at once, so several
                // leaders can be passed in a single frame.
                BeatLeader();
                UpdateHighscore();
            }
            else
            {
                // For example, a leader at 5000 and a run at 3200 shows "1800", without group
                // separators.
                leaderHighscore.text = ((int)(theirScore - myScore)).ToString();
            }
        }
    }
    void BlinkScore()
    {
        scoreText.color = Color.red;
    }
    private void UpdateOveralls()
    {
        UpdateHighscore();

    }

    /// <summary>
    /// Clears the once-per-frame combo guard after all Update calls, so the next frame's first kill
    /// counts again.
    /// </summary>
    private void LateUpdate()
    {
        alreadyAddedKill = false;
    }

    public SpriteRenderer chargeBar;
    public GameObject chargeSpriteFull;
    public GameObject chargeSpriteEmpty;

    /// <summary>
    /// Scales the bar's parent on x by the charge ratio. For example, 3 of 4 gives 0.75. At or
    /// above full, the scale is exactly 1 and the full sprite replaces the empty one.
    /// </summary>
    public void UpdateSkillCharge(float skillCharge, int skillChargeFull)
    {
        Vector3 newScale = chargeBar.transform.parent.localScale;
        if (skillCharge >= skillChargeFull)
        {
            newScale.x = 1;
            chargeSpriteFull.SetActive(true);
            chargeSpriteEmpty.SetActive(false);

        }
        else
        {
            newScale.x = skillCharge / (float)skillChargeFull;
            chargeSpriteFull.SetActive(false);
            chargeSpriteEmpty.SetActive(true);
        }
        chargeBar.transform.parent.localScale = newScale;
    }

    public void UpdateSkillBar()
    {
        chargeBar.color = Color.Lerp(chargeBar.color, Color.white, Time.deltaTime * 10);
    }


    int queuedBonusScored = 0;
    private void Update()
    {
        PlayPickupSoundQueue();

        if (TutorialObject.tutorialSkip)
        {
          
                if (RunnerHero.current.BackwardScene())
                {
                    chargeSpriteFull.transform.parent.gameObject.SetActive(false);
                }
                else
                    chargeSpriteFull.transform.parent.gameObject.SetActive(true);


                // While the skill button is shown, its label is white when the skill can be used,
                // red when Dash Attack cannot, and grey for any other skill that cannot. A hidden
                // button is only ever turned on here, never off.
                if (useSkillButton.activeSelf == true)
                {
                    if (!RunnerHero.current.CanUseSkill())
                    {
                        if (RunnerHero.current.currentBuff.skill == BuffSkills.RunStep)
                        {
                            if (useSkillText != null)
                                useSkillText.color = Color.red;
                        }

                        else
                            if (useSkillText != null)
                                useSkillText.color = Color.gray;
                    }
                    else
                        if (useSkillText != null)
                            useSkillText.color = Color.white;
                }
                else
                    if (RunnerHero.current.CanUseSkill())
                    {
                        useSkillButton.SetActive(true);
                    }

        }
        if (RunnerHero.DebugMode&&Input.GetKeyDown(KeyCode.B))
        {
            AddCombo();
        }

        // The countdown runs only while comboExpiration is zero or positive, and EndCombo fires on
        // the frame it reaches zero or below. Since the field starts at 0, the first frame also
        // ends the combo and hides its panel.
        if (comboExpiration < 0)
        {
            //expired


        }
        else
        {
            comboExpiration -= Time.deltaTime;

            if (comboExpiration <= 0)
            {
                EndCombo();
            }
        }

        UpdateGridAnim();

        UpdateGridFade();

        UpdateCharm();
        UpdateHUD();
        UpdateScore();
        UpdateMission();
        UpdateSkillBar();


        UpdatePopup();

    }


    /// <summary>
    /// Bonuses add up while they wait. For example, boss bonuses of 1000 and 2000 show "+3,000"
    /// (grouped by the current culture) and are added together later in UpdatePopup.
    /// </summary>
    public void AddBonusScorePopup(int score)
    {

        if (RunnerHero.current.HasTutorial())
            return;

        queuedBonusScored += score;
        RunnerHero.current.scoreTextPopup.text = "+" + queuedBonusScored.ToString("n0");
       
    }

    void UpdatePopup()
    {
        if (queuedBonusScored <= 0)
            return;

        // A queued bonus waits until no boss, star or ninpo effect is showing, and time runs at 0.8
        // or faster. The total is then added once and the queue cleared.
        if (bossBattleEffectObject != null)
            if (bossBattleEffectObject.gameObject.activeSelf == true)
                return;

        if (starMissionObject != null)
            if (starMissionObject.gameObject.activeSelf == true)
                return;


        if (ninpoEffectObject != null)
            if (ninpoEffectObject.gameObject.activeSelf == true)
                return;

        if (Time.timeScale < .8f)
        {
            return;
        }



        UISoundLibrary.PlayOkay();
        RunnerHero.current.AddBonusScorePopup(queuedBonusScored);
        AddScore(queuedBonusScored);
        queuedBonusScored = 0;
    }

    /// <summary>
    /// Turns each alert sprite to face the first camera and eases its inner sprite's offset back to
    /// the origin by a share of 10 × deltaTime per frame.
    /// </summary>
    private void UpdateGridAnim()
    {
        foreach (GridAlert grid in movementGridsAlert)
        {
            grid.transform.rotation = Camera.allCameras[0].transform.rotation;
            grid.sprite.transform.localPosition = Vector3.Lerp(grid.sprite.transform.localPosition, Vector3.zero, (Time.deltaTime) * 10);

        }
    }

    private void FinishMission(int star)
    {
        missionShuriken[star].color = Color.black;
    }


    /// <summary>
    /// Counts bars from index 0 through currentMissionStar, bounded by the number of sliders, that
    /// are full or flagged complete.
    /// </summary>
    public int GetStarsCompleted()
    {
        int amount = 0;
        for (int i = 0; i <= currentMissionStar; i++)
        {

            if (i < missionSliders.Length)
            {
                if (missionSliders[i].progress >= 1f || missionSliders[i].complete)
                    amount++;

            }
        }
        return amount;
    }
    /// <summary>
    /// Like GetStarsCompleted, but the bar in progress adds its clamped fraction. For example, two
    /// full bars and a third at 0.4 give 2.4.
    /// </summary>
    public float GetStars()
    {
        float amount = 0;
        for (int i = 0; i <= currentMissionStar; i++)
        {

            if (i >= missionSliders.Length)
                break;

            if (missionSliders[i].progress >= 1f || missionSliders[i].complete)
                amount++;
            else
            {

                float star = missionSliders[i].progress;

                if (star <= 0)
                    star = 0;

                if (star >= 1)
                    star = 1;

                amount += star;
            }
        }
        return amount;
    }


    public int addShurikenChallenge = 20;
    public int addShurikenSlashChallenge = 2;
    float lastMissionAddNumber = 0;
    public MeshProgressBar[] missionSliders;
    public MeshProgressBarParent missionSlidersParent;
    public SpriteRenderer[] missionShuriken;

    /// <summary>
    /// Advances mission bars only after the tutorial is skipped and while the end canvas is hidden.
    /// Goals are met one at a time: currentMissionStar indexes the active goal, and meeting it
    /// moves on to the next goal on a later frame.
    /// </summary>
    private void UpdateMission()
    {
        if (!TutorialObject.tutorialSkip)
            return;

        if (missionEndCanvas.gameObject.activeInHierarchy)
            return;


        // Bars of earlier goals are first animated up to full. While any of them is still at 0.9
        // or below, the method returns, so the current goal waits for them.
        for (int i = 0; i < currentMissionStar; i++)
        {
            if (missionSliders[i].progress <= 0.9f)
            {
                missionSliders[i].ChangeValueLerp(1.00f, Time.deltaTime * 30);
                return;
            }
            else
                missionSliders[i].ChangeValue(1);
        }

        // Once every goal is met, the slider and mission canvases give way to the end canvas,
        // whose visibility then stops further updates through the check above.
        if (currentMissionStar >= missions.Length)
        {

            missionSliderCanvas.gameObject.SetActive(false);
            missionCanvas.gameObject.SetActive(false);
            missionEndCanvas.gameObject.SetActive(true);
            return;
        }



        MissionDetail mission = missions[currentMissionStar];

        float addNumber = 0;


        // Multiplier missions count the combo minus one. For example, a combo of 5 counts as 4,
        // while combos of 0 and 1 count as they are. SurviveTime uses the run time.
        if (mission.missionType == MissionType.Multiplier)
        {
            addNumber = RunnerHero.current.comboCounter;
            if (addNumber > 1)
                addNumber--;
        }
        else
            if (mission.missionType == MissionType.SurviveTime)
            {
                addNumber += this.currentScore.time;
            }

            else
            {

                addNumber = MissionPauseScreen.GetAddNumber(currentScore, mission, mission.missionType, mission.missionTypeSecondary, false);
            }

        if (mission.goalValue <= addNumber)
        {
            FinishMission(currentMissionStar);
            missionSliders[currentMissionStar].ChangeValue(1.1f);
            // A star at or beyond the whole number of saved stars is new for this mission, and
            // only then is the hero told about it.
            if (currentMissionStar >= (int)GetSavedStars())
            {
                RunnerHero.current.MissionStartGet();
            }




            currentMissionStar++;

            // Exactly one progress-star marker stays visible, the one at the new goal index; none
            // is visible once the index passes the array.
            for (int i = 0; i < missionProgressStars.Length; i++)
            {
                missionProgressStars[i].SetActive(currentMissionStar == i);

            }

            return;
        }
        MeshProgressBar bar = missionSliders[currentMissionStar];

        int addValue = mission.currentValue;

        switch (mission.missionType)
        {
            case MissionType.Score:
            case MissionType.Multiplier:
            case MissionType.RunWithoutRubies:
                addValue = 0;
                break;
            case MissionType.Unlock:
                break;

            case MissionType.Tutorial:
                addNumber = 1;
                addValue = 1;
                break;


        }

        // The sliders shake on any frame where the measured value grew, unless InitMission turned
        // shaking off.
        if (lastMissionAddNumber < addNumber)
        {
            missionSlidersParent.Shake();

        }
        lastMissionAddNumber = addNumber;

        float targetProgress = 0;

        // Progress is measured from the previous goal. For example, with goals 10 and 25 and a
        // value of 18 on the second goal, the target is (18 - 10) / (25 - 10), about 0.53.
        if (currentMissionStar > 0)
        {
            targetProgress = (addNumber - missions[currentMissionStar - 1].goalValue) / (mission.goalValue - missions[currentMissionStar - 1].goalValue);
        }
        else
            targetProgress = addNumber / (mission.goalValue);

        // A bar more than 0.1 behind its target jumps to 0.1 below it and then eases in, so large
        // gains show at once and small ones animate.
        if (bar.progress < targetProgress - .1f)
        {
            bar.progress = targetProgress - .1f;
        }
        else
            bar.progress = Mathf.Lerp(bar.progress, targetProgress, Time.deltaTime * 8);


        // Shows the remaining seconds as minutes and seconds. For example, 75 seconds left reads
        // "1:15".
        if (mission.missionType == MissionType.SurviveTime)
        {
            float goalAmount = (mission.goalValue - addNumber);

            int seconds = (int)(goalAmount % 60);
            int minutes = (int)(goalAmount / 60);
            missionGoalText.text = minutes + ":" + seconds.ToString("00");
        }
        else
            missionGoalText.text = "" + (mission.goalValue - addNumber);



    }


    public void AddPlatforming(bool includeJump)
    {
        currentScore.AddPlatforming(includeJump);
        RunnerHero.current.ExtraInvincibilitySlide();
    }
    public void AddBash()
    {
        currentScore.bashed++;
    }
    public void AddPowerUp()
    {
        currentScore.powerups++;
    }
    public void AddEndSpeedUp()
    {
        currentScore.useSpeedUp++;
    }
    public void AddEvadeEnemy()
    {
        currentScore.evadeEnemies++;
    }
    public void AddRevive()
    {
        currentScore.revive++;
    }
}
