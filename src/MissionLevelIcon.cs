/*
 * Drives one mission button on the mission map. On Awake it fills in the number, name and
 * hardest-goal text and works out whether the mission is unlocked. It then shows either the locked
 * state with its star requirement or the unlocked state with earned stars. Unlock state and stars
 * persist in PlayerPrefs under "Unlocked Mission N" and "Star Mission N", the same keys
 * IsUnlockable reads for the previous mission. While locked, Update re-checks whenever the
 * ScoreTable key count changes, and a successful unlock reruns Awake to redraw. Open sends a click
 * to the mission window or straight into play.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionLevelIcon : MonoBehaviour
{

    /// <summary>
    /// Static flag shared by all icons; while it is true, Open does nothing.
    /// </summary>
    public static bool UIactive = false;

    public MissionMapSettings missionSettings;
    public MissionIcon missionIcon;
    public Image backgroundImage;
    public Text buttonText;
    public TextMesh buttonTextMesh;

    public Text missionNumberText;
    public Text missionText;
    public Text descriptionText;
    public Text starRequirementText;
    public TextMesh starRequirementTextMesh;
    public Slider[] sliderStars;
    public Image[] imageStars;
    public SpriteRenderer[] renderStars;
    public Sprite acquiredStar;

    public GameObject[] disableWhenLocked;
    public GameObject[] enableWhenLocked;

    public GameObject unplayedEffect;

    public bool instantPlay = false;

    public GameObject[] objects;

    /// <summary>
    /// Stars earned, loaded from PlayerPrefs in Awake or set to 3 by UnlockStars; they are stored
    /// as a float, so fractional values can occur.
    /// </summary>
    float stars = 0;
    bool unlocked = false;
    public bool IsUnlocked() {
        return this.unlocked;
    }
    public float GetStars() {
        return this.stars;
    }

    /// <summary>
    /// Key count last seen from ScoreTable.GetKeys; the starting value of -1 makes the first locked
    /// Update run an unlock check.
    /// </summary>
    int lastStars = -1;

    public void Awake() {
        if (missionNumberText != null) {
            missionNumberText.text = missionSettings.missionNumber + ".";
        }
        if (missionText != null) {
            missionText.text = MissionWindow.GetMissionMainName(missionSettings.GetMissionType(), missionSettings.GetMissionTypeSecondary());
        }
        if (descriptionText != null) {
            // Builds one MissionDetail per goal tier with zero progress; only the last tier,
            // treated as the hardest, is shown.
            MissionDetail [] missions = new MissionDetail[this.missionSettings.GetMissionGoal().Length];
            for(int i = 0; i < missions.Length; i++) {
                missions[i] = new MissionDetail(this.missionSettings.GetMissionType(), this.missionSettings.GetMissionTypeSecondary(), 0, this.missionSettings.GetMissionGoal()[i], false);
            }
            MissionDetail hardestMission = missions[this.missionSettings.GetMissionGoal().Length - 1];
            string pre = hardestMission.GetPrefix() + " <color=#ff0000>";
            string end = "</color> " + hardestMission.GetSuffix();
            if(hardestMission.missionType == MissionType.SurviveTime) {
                // Survive goals are seconds shown as m:ss: 125 gives min 2, sec 5 and "2:05".
                int time = hardestMission.goalValue;
                int min = Mathf.FloorToInt(time / 60f);
                int sec = Mathf.FloorToInt(time - (min * 60));

                string totalTime = string.Format("{0:0}:{1:00}", min, sec);
                this.descriptionText.text = pre + totalTime + end;
            } else {
                // The n0 format adds group separators, so 12000 shows as 12,000 in an English
                // culture.
                this.descriptionText.text = pre + hardestMission.goalValue.ToString("n0") + end;
            }
        }

        if (missionSettings == null) { return; }

        // Runs the unlock check first, so a mission that has just become unlockable stores its key
        // as 1 before the stored flag is read below. Passing false keeps this call from
        // re-entering Awake.
        Unlock(false);
        if (RunnerHero.DebugMode) {
            Debug.Log("missionSettings.missionNumber" + missionSettings.missionNumber);
        }
        missionIcon.ChangeIcon(missionSettings.GetMissionType(), missionSettings.GetMissionTypeSecondary());

        string key = ("Unlocked Mission " + missionSettings.missionNumber);
        if (PlayerPrefs.HasKey(key)) {
            this.unlocked = PlayerPrefs.GetInt(key) == 1 ? true : false;
        } else {

            // With no stored flag, only a mission needing no stars starts unlocked. The result is
            // stored at once, so later runs read it instead of deciding again here.
            if (missionSettings.GetStarsNeeded() <= 0) {
                this.unlocked = true;
            }

            if (this.unlocked) {
                PlayerPrefs.SetInt(key, 1);
            } else {
                PlayerPrefs.SetInt(key, 0);
            }
        }

        // Locked state: swaps the two object groups, labels the button Locked, shows the star
        // requirement and skips the star display.
        if (!unlocked) {
            foreach (GameObject obj in disableWhenLocked) {
                if (obj != null) {
                    obj.SetActive(false);
                }
            }
            foreach (GameObject obj in enableWhenLocked) {
                if (obj != null) {
                    obj.SetActive(true);
                }
            }
            if (buttonText != null) {
                buttonText.text = "Locked";
            }
            if (buttonTextMesh != null) {
                buttonTextMesh.text = "Locked";
            }
            if (starRequirementText != null) {
                starRequirementText.text = missionSettings.GetStarsNeeded().ToString();
            }
            if (starRequirementTextMesh != null) {
                starRequirementTextMesh.text = missionSettings.GetStarsNeeded().ToString();
            }
            return;
        }

        foreach (GameObject obj in disableWhenLocked) {
            if (obj != null) {
                obj.SetActive(true);
            }
        }
        foreach (GameObject obj in enableWhenLocked) {
            if (obj != null) {
                obj.SetActive(false);
            }
        }
        foreach (GameObject obj in disableWhenLocked) {
            if (obj != null) {
                obj.SetActive(true);
            }
        }

        if (buttonText != null) { 
            buttonText.text = "Mission " + this.missionSettings.missionNumber;
        }
        if (buttonTextMesh != null) {
            buttonTextMesh.text = "Mission " + this.missionSettings.missionNumber;
        }

        //Change the number of stars for this mission
        key = "Star Mission " + this.missionSettings.missionNumber;
        // A missing star entry is created as 0, so the key exists after the first unlocked Awake.
        if (PlayerPrefs.HasKey(key)) {
            stars = PlayerPrefs.GetFloat(key);
        } else {
            stars = 0;
            PlayerPrefs.SetFloat(key, stars);
        }
        if (buttonText != null) {
            buttonText.text = "Mission " + this.missionSettings.missionNumber;
        }
        if (buttonTextMesh != null) {
            buttonTextMesh.text = "Mission " + this.missionSettings.missionNumber;
        }

        UpdateStars();
    }

    /// <summary>
    /// Each star slot uses up one from levelStars in turn: slider slots first, then render slots
    /// and image slots test what is left. With 2.5 stars and three sliders, two sliders fill to 1
    /// and the third, seeing 0.5, keeps its previous value.
    /// </summary>
    void UpdateStars() {
        float levelStars = this.GetStars();
        // Zero stars marks the mission as unplayed with a red tint; any stars clear it.
        if(levelStars == 0) {
            if(unplayedEffect != null) {
                unplayedEffect.SetActive(true);
            }
            if(backgroundImage != null) {
                backgroundImage.color = new Color(1.0f, 0.3f, 0.3f, 1.0f);
            }
        } else {
            if(unplayedEffect != null) {
                unplayedEffect.SetActive(false);
            }
            if(backgroundImage != null) {
                backgroundImage.color = Color.white;
            }
        }
        for (int i = 0; i < sliderStars.Length; i++) {
            if (levelStars >= 1) {
                sliderStars[i].value = 1.0f;
            } else if (levelStars <= 0) {
                sliderStars[i].value = 0.0f;
            }
            levelStars--;
        }
        // Render and image slots only ever gain the acquired sprite; nothing here puts them back.
        for (int i = 0; i < renderStars.Length; i++) {
            if (levelStars >= 1) {
                if (acquiredStar != null) {
                    renderStars[i].sprite = acquiredStar;
                }
            }
            levelStars--;
        }
        for (int i = 0; i < imageStars.Length; i++) {
            if (levelStars >= 1) {
                if (acquiredStar != null) {
                    imageStars[i].sprite = acquiredStar;
                }
            }
            levelStars--;
        }
    }

    /// <summary>
    /// Debug path reached from F11 in Update: grants all 3 stars, saves them, clears
    /// ScoreTable.loadedKeys and redraws.
    /// </summary>
    public void UnlockStars() {
        this.stars = 3;
        string key = "Star Mission " + this.missionSettings.missionNumber;
        PlayerPrefs.SetFloat(key, this.stars);
        ScoreTable.loadedKeys = false;
        UpdateStars();
    }

    public void Update() {
        if(unlocked == false) {
            // Unlock(true) reruns Awake on success, which redraws the icon in its unlocked state.
            if(lastStars == -1 || lastStars != ScoreTable.GetKeys()) {
                Unlock();
                lastStars = ScoreTable.GetKeys();
            }
        }
        // Input.GetKey is true on every frame the key is held, so UnlockStars repeats while F11
        // stays down.
        if (Input.GetKey(KeyCode.F11) && RunnerHero.DebugMode) {
            UnlockStars();
        }
    }

    public void Unlock() {
        Unlock(true);
    }
    /// <summary>
    /// Checks the previous mission first. It must be stored as unlocked and have at least one whole
    /// star, because the float is truncated and 0.9 stars fails. Only then is ScoreTable.CheckKeys
    /// asked about this mission's star requirement. For mission 1 this reads mission 0's keys, so
    /// without those entries it returns false and mission 1 depends on the stars-needed path in
    /// Awake.
    /// </summary>
    public static bool IsUnlockable(MissionMapSettings missionSettings) {
        string key = ("Unlocked Mission " + (missionSettings.missionNumber - 1));
        bool missionReqLevel = false;
        if (PlayerPrefs.HasKey(key)) {
            missionReqLevel = PlayerPrefs.GetInt(key) == 1 ? true : false;
        } else {
            missionReqLevel = false;
        }
        if (missionReqLevel == false) { return false; }

        key = "Star Mission " + (missionSettings.missionNumber - 1);
        float stars = 0;
        if (PlayerPrefs.HasKey(key)) {
            stars = PlayerPrefs.GetFloat(key);
        }
        if ((int)stars == 0) { return false; }

        return ScoreTable.CheckKeys(missionSettings.GetStarsNeeded());
    }
    /// <summary>
    /// An icon that is already unlocked returns at once. Otherwise it marks and stores the unlock
    /// and clears ScoreTable.loadedKeys; withAwake redraws the icon by rerunning Awake.
    /// </summary>
    public void ForceUnlock(bool withAwake) {
        if (unlocked) {
            return;
        }
        string key = ("Unlocked Mission " + missionSettings.missionNumber);
        ScoreTable.loadedKeys = false;
        this.unlocked = true;
        PlayerPrefs.SetInt(key, 1);
        if (withAwake) {
            Awake();
        }
    }
    public void Unlock(bool withAwake) {
        if (MissionLevelIcon.IsUnlockable(missionSettings) == false) { return; }
        ForceUnlock(withAwake);
    }

    /// <summary>
    /// Opening is blocked while UIactive is set or while any entry in objects is active. A locked
    /// mission opens the locked notice and plays the wrong sound instead.
    /// </summary>
    public void Open() {
        if (MissionLevelIcon.UIactive) {
            return;
        }

        bool cantOpen = false;
        for(int i = 0; i < objects.Length; i++) {
            if(objects[i] != null && objects[i].activeSelf){
                cantOpen = true;
                break;
            }
        }

        if (cantOpen == false) {
            if (this.IsUnlocked() == false) {
                MissionWindow.current.OpenLocked();
                UISoundLibrary.PlayWrong();
                return;
            }

            UISoundLibrary.PlayOpen();
            // instantPlay skips the mission window and starts the mission directly from its
            // settings.
            if (instantPlay) {
                MissionPlay.OpenMission(this.missionSettings);
            } else {
                MissionWindow.current.Open(this);
                MissionWindow.current.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Skips every check Open makes, and activates the window before calling Open rather than
    /// after.
    /// </summary>
    public void HackOpen() {
        UISoundLibrary.PlayOpen();
        MissionWindow.current.gameObject.SetActive(true);
        MissionWindow.current.Open(this);
    }

}
