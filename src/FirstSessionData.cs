/*
 * Sends one-time first-session tracking events for the store, mission and settings actions. Each
 * branch is guarded by a PlayerPrefs flag, so it reports at most once per saved profile. The store
 * branch gathers equipped items and buff skill levels from PlayerPrefs. The mission branch reads
 * the level label of the current mission window. The settings branch maps GameSettings values to
 * readable labels.
 */
using UnityEngine;
using System.Collections;

public class FirstSessionData : MonoBehaviour {
    string missionSelected;

    public void RecordPremiumStoreActivity()
    {
    }

    public void RecordStoreActivity()
    {
    }

    public void FuseboxxEvent(string action)
    {
        // Actions are compared exactly, so case matters; an unrecognized action matches no branch
        // and does nothing.
        if (action == "STORE")
        {
            // The flag is written only after the event is sent, so if building or sending the data
            // throws, the flag stays unset and a later call tries again.
            if (PlayerPrefs.HasKey("TRACKED_STORE"))
            {
                return;
            }

            string magnetLevel = string.Empty;
                string speedLevel = string.Empty;
                string comboLevel = string.Empty;
                string shurikenLevel = string.Empty;

                if (PlayerPrefs.HasKey("EQUIPPED_" + Equipment.Sword))
                {
                    PlayerPrefs.GetInt("EQUIPPED_" + Equipment.Sword);
                }

                if (PlayerPrefs.HasKey("EQUIPPED_Character"))
                {
                    PlayerPrefs.GetInt("EQUIPPED_Character");
                }


                // A missing skill key leaves that level as an empty string rather than "0".
                if (PlayerPrefs.HasKey("BuffSkillLevel5"))
                {
                    comboLevel = PlayerPrefs.GetInt("BuffSkillLevel5").ToString();
                }

                if (PlayerPrefs.HasKey("BuffSkillLevel6"))
                {
                    shurikenLevel = PlayerPrefs.GetInt("BuffSkillLevel6").ToString();
                }

                if (PlayerPrefs.HasKey("BuffSkillLevel8"))
                {
                    magnetLevel = PlayerPrefs.GetInt("BuffSkillLevel8").ToString();
                }

                if (PlayerPrefs.HasKey("BuffSkillLevel9"))
                {
                    speedLevel = PlayerPrefs.GetInt("BuffSkillLevel9").ToString();
                }

                // GetInt returns 0 for an absent key, so a missing equip entry is reported as "0".
                string characterEquip = PlayerPrefs.GetInt("EQUIPPED_Character").ToString();
                string weaponEquip = PlayerPrefs.GetInt("EQUIPPED_" + Equipment.Sword).ToString();

                Hashtable data = new Hashtable();
                data.Add("Character", characterEquip);
                data.Add("Weapon", weaponEquip);
                // Levels by BuffSkills value: 5 ComboMaker, 6 UnlimitedShuriken, 8 Magnet, 9 SpeedUp.
                data.Add("AutoShuriken_Level", shurikenLevel);
                data.Add("SpeedSlash_Level", speedLevel);
                data.Add("ComboMultiplier_Level", comboLevel);
                data.Add("MagneticShield_Level", magnetLevel);
                FuseboxxTracking.Instance.FirstSession("STORE", "CHARACTER", data);
                PlayerPrefs.SetInt("TRACKED_STORE", 1);

               

        }
        else if (action == "MISSION")
        {
            if (PlayerPrefs.HasKey("TRACKED_MISSION"))
            {
                return;
            }

            // Needs MissionWindow.current and its level label to be set; otherwise this throws
            // before the flag is written.
            string strLV = MissionWindow.current.textMissionLevel.text.ToString();
            FuseboxxTracking.Instance.FirstSession("MISSION", strLV, string.Empty, 0);

            PlayerPrefs.SetInt("TRACKED_MISSION", 1);
        }
        else if (action == "SETTINGS")
        {
            if (PlayerPrefs.HasKey("TRACKED_SETTINGS"))
            {
                return;
            }

            string strMUSIC = string.Empty;
            string strSOUND = string.Empty;
            string strSENS = string.Empty;

            if(GameSettings.GetMusic() == true)
            {
                strMUSIC = "On";
            }
            else 
            {
                strMUSIC = "Off";
            }

            if (GameSettings.GetSound() == true)
            {
                strSOUND = "On";
            }
            else
            {
                strSOUND = "Off";
            }

            // Only 0 maps to "Low"; any other value, such as 1 or 2, is reported as "High".
            if (GameSettings.GetSensitivity() == 0)
            {
                strSENS = "Low";
            }
            else
            {
                strSENS = "High";
            }


            Hashtable data = new Hashtable();
            data.Add("Music", strMUSIC);
            data.Add("Sound", strSOUND);
            data.Add("Sensitivity", strSENS);
            FuseboxxTracking.Instance.FirstSession("SETTINGS", string.Empty, data);
            PlayerPrefs.SetInt("TRACKED_SETTINGS", 1);
        }
        else if (action == "PREMIUM")
        {
            if (PlayerPrefs.HasKey("TRACKED_PREMIUM"))
            {
                return;
            }

            // No event is sent for this action; only its flag is stored.
            PlayerPrefs.SetInt("TRACKED_PREMIUM", 1);

        }

    }
}
