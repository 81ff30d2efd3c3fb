/*
 * Per-mission settings that scale goals and star requirements by the mission's place in the
 * sequence. GetAreaNumber sorts the mission number into areas of 15 missions, and
 * GetAreaMissionMultiplier turns the area and mission type into a factor. From area 3 on,
 * GetMissionGoal applies that factor to the three goal tiers from MissionMapDetails.
 * GetStarsNeeded works out a requirement when none is set. LevelSettings is a separate
 * serializable group of toggles and a speed factor.
 */
using UnityEngine;

[System.Serializable]
public class LevelSettings {
    public bool genericEnemies = true;
    public bool doodads = true;
    public bool collectables = true;
    public bool buffs = true;
    public float movementSpeed = 1.0f;
}

public class MissionMapSettings : MonoBehaviour
{
    public int missionNumber;
    public int missionId;
    public int levelStart;
    public MissionMapDetails missionMapDetails;
    public int starsNeeded = 1;

    /// <summary>
    /// Areas of 15 missions: 1 to 15 give 0, 16 to 30 give 1, and so on up to 121 to 135, which
    /// give 8. Numbers above 135 fall back to 0.
    /// </summary>
    public int GetAreaNumber() {
        if(missionNumber <= 15) {
            return 0;
        }
        if (missionNumber <= 30) {
            return 1;
        }
        if (missionNumber <= 45) {
            return 2;
        }
        if (missionNumber <= 60) {
            return 3;
        }
        if (missionNumber <= 75) {
            return 4;
        }
        if (missionNumber <= 90) {
            return 5;
        }
        if (missionNumber <= 105) {
            return 6;
        }
        if (missionNumber <= 120) {
            return 7;
        }
        if (missionNumber <= 135) {
            return 8;
        }
        return 0;
    }

    public MissionType GetMissionType() {
        return missionMapDetails.missionType;
    }
    public MissionType_Secondary GetMissionTypeSecondary() {
        return missionMapDetails.missionTypeSecondary;
    }
    /// <summary>
    /// Areas 0 to 2 return 1 with no type adjustment; from area 3 on the base factor grows, for
    /// example to 3.5 in area 4.
    /// </summary>
    float GetAreaMissionMultiplier() {
        if(this.GetAreaNumber() <= 2) {
            return 1.0f;
        }
        float mul = 1.0f;
        if(this.GetAreaNumber() == 3) { mul = 2.0f; }
        if (this.GetAreaNumber() == 4) { mul = 3.5f; }
        if (this.GetAreaNumber() == 5) { mul = 5f; }
        if (this.GetAreaNumber() == 6) { mul = 6.5f; }
        if (this.GetAreaNumber() == 7) { mul = 8.0f; }
        if (this.GetAreaNumber() == 8) { mul = 9.0f; }
        if (this.GetAreaNumber() == 9) { mul = 10.0f; }

        // Survive and bash goals keep only a tenth of the growth: in area 4, (3.5 - 1) * 0.1 + 1 =
        // 1.25.
        if (missionMapDetails.missionType == MissionType.SurviveTime || missionMapDetails.missionType == MissionType.Bash) {
            mul -= 1.0f;
            mul *= 0.1f;
            mul += 1.0f;
        }
        // Evade, skill-use and the listed kill types keep 40 percent of the growth: in area 4,
        // (3.5 - 1) * 0.4 + 1 = 2.0.
        if (missionMapDetails.missionType == MissionType.EvadeEnemies
            || (missionMapDetails.missionType == MissionType.Kill && missionMapDetails.missionTypeSecondary == MissionType_Secondary.Berserker)
            || (missionMapDetails.missionType == MissionType.Kill && missionMapDetails.missionTypeSecondary == MissionType_Secondary.SuddenMook)
            || (missionMapDetails.missionType == MissionType.Kill && missionMapDetails.missionTypeSecondary == MissionType_Secondary.Jumper)
            || (missionMapDetails.missionType == MissionType.UseSkill)) {
            mul -= 1.0f;
            mul *= 0.4f;
            mul += 1.0f;
        }
        // Score triples the factor after any earlier step, so area 4 gives 10.5.
        if (missionMapDetails.missionType == MissionType.Score) {
            mul *= 3;
        }
        return mul;
    }

    public int[] GetMissionGoal() {
        // Scaled goals need at least three tiers in missionGoal, and scaling truncates, so 30 *
        // 1.25 gives 37.
        if (this.GetAreaNumber() > 2) {
            //Bosses, and powerups should be exceptions. They have low numbers.
            switch (this.missionMapDetails.missionType) {
                case MissionType.Boss:
                case MissionType.PowerUp:
                return this.missionMapDetails.missionGoal;
            }
            return new int[]{ (int)(missionMapDetails.missionGoal[0] * this.GetAreaMissionMultiplier()),
                        (int)(missionMapDetails.missionGoal[1] * this.GetAreaMissionMultiplier()),
                        (int)(missionMapDetails.missionGoal[2] * this.GetAreaMissionMultiplier()) };
        }
        return missionMapDetails.missionGoal;
    }

    /// <summary>
    /// A starsNeeded of 0 means the value is worked out here. Mission 1 or lower needs none, and
    /// later missions need about 2.18 per earlier mission: mission 10 gives round(9 * 2.18) =
    /// round(19.62) = 20.
    /// </summary>
    public int GetStarsNeeded() {
        if(starsNeeded == 0) {
            if(missionNumber <= 1) {
                return 0;
            }
            return Mathf.RoundToInt((missionNumber - 1) * 2.18f);
        }
        return starsNeeded;
    }
}
