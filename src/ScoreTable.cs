/*
 * Tracks score and activity counters. Counters for one run live on each instance, while lifetime
 * totals live on the shared OverallScore instance and in static level, XP and high-score fields,
 * all read from and written to PlayerPrefs. LoadData runs at most once and fills both the statics
 * and OverallScore. SaveData writes them back and checks achievements. The level helpers index
 * into the levelXp table, and the key helpers total saved mission stars plus granted keys.
 */
using UnityEngine;

public class ScoreTable
{
    public const int SCORE_KILL = 90;
    public int revive = 0;

    public int collectableCount;
    public int earnedCountOverall;
    public int bashed = 0;
    public int powerups = 0;
    public int useSpeedUp = 0;

    public int sakuraCount = 0;
    /// <summary>
    /// Keys granted directly rather than earned as mission stars. GetKeys adds them to the scanned
    /// star total, and they are persisted separately.
    /// </summary>
    int keysAddCount = 0;

    public int bossCount = 0;

    public int multiplierRecord = 0;

    public float currentScore;

    public int killCount;
    public int killCountBerserker;
    public int killCountJumper;
    public int killCountSuddenMook;

    /// <summary>
    /// The XP needed to finish each level, indexed by the current level. Its 20 entries allow
    /// levels 0 to 20, with 20 as the last.
    /// </summary>
    public static int[] levelXp = new int[] { 100, 200, 600, 1000, 1400,
        1800, 2400, 3000, 3600, 4500,
        5100, 5900, 6800, 7800, 8900,
        10000, 12000, 14000, 16000, 18000 };

    public int killShurikenCount;

    public int killSwipeSlash;

    public int activeSkillUse;

    public int jumpCount;
    public int slideCount;

    public float distanceCount;

    public int swipeTurnCount;

    public int evadeEnemies;

    /// <summary>
    /// The lifetime totals instance. Always read it through GetOverallScore so that it is created
    /// and loaded first.
    /// </summary>
    public static ScoreTable OverallScore = null;

    public const int SCORE_ARMOR_DAMAGE = 80;
    public const int SCORE_COLLECTABLE = 30;

    /// <summary>
    /// Used when no high score is stored, because LoadData maps a stored 0 back to 1000.
    /// </summary>
    public static int HighScore = 1000;
    public static int HighDistance = 0;

    public float runWithoutRubies = 0.0f;

    public static bool LeaderboardLoaded = false;

    public float time = 0.0f;

    public static float currentXP = 0f;
    public static int currentLevel = 0;
    /// <summary>
    /// Adds 10% per level. Example: level 3 gives 1.3.
    /// </summary>
    public static float GetLevelScoreMultiplier()
    {
        return 1 + currentLevel * 0.1f;
    }

    public static bool IsLastLevel()
    {
        // This is true from level 20 upward, which is the length of levelXp.
        return currentLevel >= GetLastLevel();
    }

    /// <summary>
    /// Order matters here: the level is set in PlayerPrefs first, and the Save inside SaveExp then
    /// flushes it together with the XP reset to 0.
    /// </summary>
    public static void LevelUp()
    {
        if (IsLastLevel())
            return;

        // A negative stored level is raised to 0 before it is incremented.
        if (currentLevel < 0)
            currentLevel = 0;

        if (levelXp.Length > currentLevel)
            currentLevel++;

        PlayerPrefs.SetInt("Level", currentLevel);

        SaveExp(0);
    }

    public static void SaveExp(int exp)
    {
        currentXP = exp;

        PlayerPrefs.SetInt("Level XP", (int)currentXP);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Adds up every finished level's requirement plus the current progress. Example: level 2 with
    /// 50 XP gives 100 + 200 + 50 = 350.
    /// </summary>
    public static int GetOverallXP()
    {
        int xp = 0;
        for (int i = 0; i < currentLevel; i++)
        {
            xp += levelXp[i];
        }

        xp += (int)currentXP;

        return xp;
    }

    public static int GetLastLevel()
    {
        return levelXp.Length;
    }

    /// <summary>
    /// Valid only for levels 0 to 19. At the last level (20) the index is past the end of levelXp.
    /// </summary>
    public static int GetRequiredXP()
    {
        return levelXp[currentLevel];
    }

    static int keys = 0;

    public static bool loadedKeys = false;
    /// <summary>
    /// Sums the stars saved for missions 1 to 100, truncating each to an int (2.0 and 3.0 give 5).
    /// It caches the total in keys until loadedKeys is cleared, then returns that total plus
    /// keysAddCount.
    /// </summary>
    public static int GetKeys()
    {
        if (loadedKeys)
            return keys + GetOverallScore().keysAddCount;
        int total = 0;

        bool locked = false;
        for (int i = 1; i <= 100; i++)
        {
            string key = "Unlocked Mission " + i;
            if (locked && (PlayerPrefs.HasKey(key)))
            {
                bool unlocked = PlayerPrefs.GetInt(key) == 1 ? true : false;
                if (!unlocked)
                {
                    break;
                }
            }

            key = "Star Mission " + i;
            if (PlayerPrefs.HasKey(key))
            {
                float value = PlayerPrefs.GetFloat(key);
                total += (int)value;
            }
            else if (locked)
            {
                break;
            }
        }

        ScoreTable.keys = total;
        loadedKeys = true;
        return keys + GetOverallScore().keysAddCount;
    }

    public static bool CheckKeys(int cost)
    {
        return GetKeys() >= cost;
    }

    public static bool SpendKeys(int cost)
    {
        return false;
    }

    public static bool UnlockWithSakura(int cost)
    {
        ScoreTable.GetOverallScore().sakuraCount += cost;
        SaveData();
        return true;
    }

    public static bool SpendSakura(int cost)
    {
        return UnlockWithSakura(cost);
    }

    public static bool SpendCurrency(int cost)
    {
        ScoreTable.GetOverallScore().collectableCount += cost;
        SaveData();
        return true;
    }

    /// <summary>
    /// Loads first, so a save made before any load cannot overwrite stored values with unloaded
    /// defaults. Achievements are checked before the final flush to disk.
    /// </summary>
    public static void SaveData()
    {
        LoadData();

        PlayerPrefs.SetInt("HighScore", HighScore);
        PlayerPrefs.SetInt("HighDistance", HighDistance);
        PlayerPrefs.SetFloat("currentScore", GetOverallScore().currentScore);
        PlayerPrefs.SetInt("killCount", GetOverallScore().killCount);
        PlayerPrefs.SetInt("killCountBerserker", GetOverallScore().killCountBerserker);
        PlayerPrefs.SetInt("killCountSuddenMook", GetOverallScore().killCountSuddenMook);
        PlayerPrefs.SetInt("killCountJumper", GetOverallScore().killCountJumper);
        PlayerPrefs.SetInt("jumpCount", GetOverallScore().jumpCount);
        PlayerPrefs.SetInt("slideCount", GetOverallScore().slideCount);
        PlayerPrefs.SetFloat("distanceCount", GetOverallScore().distanceCount);
        PlayerPrefs.SetInt("collectableCountOverall", GetOverallScore().collectableCount);
        PlayerPrefs.SetInt("earnedCountOverall", GetOverallScore().earnedCountOverall);
        PlayerPrefs.SetInt("sakuraCountOverall", GetOverallScore().sakuraCount);
        PlayerPrefs.SetInt("keysAddCountOverall", GetOverallScore().keysAddCount);

        AchievementSystem.CheckAllAchievements();

        PlayerPrefs.Save();
    }

    public static void LoadData()
    {
        // Runs only once per session, so later calls keep the in-memory values.
        if (LeaderboardLoaded)
            return;
        // The flag is set before any GetOverallScore call below. This makes the nested
        // GetOverallScore, new ScoreTable, Init, LoadData chain return at once instead of
        // recursing.
        LeaderboardLoaded = true;
        HighScore = PlayerPrefs.GetInt("HighScore");
        if (HighScore == 0)
            HighScore = 1000;
        HighDistance = PlayerPrefs.GetInt("HighDistance");

        currentXP = PlayerPrefs.GetInt("Level XP");
        currentLevel = PlayerPrefs.GetInt("Level");

        GetOverallScore().currentScore = PlayerPrefs.GetFloat("currentScore");
        GetOverallScore().killCount = PlayerPrefs.GetInt("killCount");
        GetOverallScore().killCountBerserker = PlayerPrefs.GetInt("killCountBerserker");
        GetOverallScore().killCountSuddenMook = PlayerPrefs.GetInt("killCountSuddenMook");
        GetOverallScore().killCountJumper = PlayerPrefs.GetInt("killCountJumper");
        GetOverallScore().jumpCount = PlayerPrefs.GetInt("jumpCount");
        GetOverallScore().slideCount = PlayerPrefs.GetInt("slideCount");
        GetOverallScore().distanceCount = PlayerPrefs.GetFloat("distanceCount");
        GetOverallScore().collectableCount = PlayerPrefs.GetInt("collectableCountOverall");
        GetOverallScore().earnedCountOverall = PlayerPrefs.GetInt("earnedCountOverall");
        GetOverallScore().sakuraCount = PlayerPrefs.GetInt("sakuraCountOverall");
        GetOverallScore().keysAddCount = PlayerPrefs.GetInt("keysAddCountOverall");
    }

    /// <summary>
    /// Every construction runs LoadData, which returns at once after the first load.
    /// </summary>
    public ScoreTable()
    {
        Init();
    }

    public static void Init()
    {
        ScoreTable.LoadData();
    }

    /// <summary>
    /// Clearing loadedKeys makes the next GetKeys rescan the saved stars.
    /// </summary>
    public static void ForceAddKeys(int addValue)
    {
        ScoreTable.GetOverallScore().keysAddCount += addValue;
        loadedKeys = false;
        SaveData();
    }

    public static void ForceAddSakura(int addValue)
    {
        ScoreTable.GetOverallScore().sakuraCount += addValue;
        SaveData();
    }

    /// <summary>
    /// Raises both the spendable and the lifetime earned count, then saves.
    /// </summary>
    public static void ForceAddCollectable(int addValue)
    {
        ScoreTable.GetOverallScore().collectableCount += addValue;
        ScoreTable.GetOverallScore().earnedCountOverall += addValue;
        SaveData();
    }

    public static ScoreTable GetOverallScore()
    {
        if (OverallScore == null)
        {
            // Loading first: it makes and fills the table, which a table made here would replace.
            LoadData();
            if (OverallScore == null)
                OverallScore = new ScoreTable();
        }

        return OverallScore;
    }

    public void AddScore(float amount)
    {
        currentScore += amount;
    }

    public void AddCollectable()
    {
        collectableCount++;
        earnedCountOverall++;
    }

    public void AddSakura()
    {
        sakuraCount++;
    }

    public void AddKeys()
    {
    }

    /// <summary>
    /// Adds one to both score and kill count, and bumps the counter that matches the enemy type.
    /// The kill is credited to shuriken or, failing that, to swipe slash when the hero's swipeSlash
    /// flag is set.
    /// </summary>
    public void AddKill(int id, bool shuriken, PlayerDeath playerDeath)
    {
        currentScore++;

        if (playerDeath == PlayerDeath.Berserker)
            killCountBerserker++;

        if (playerDeath == PlayerDeath.Jumper)
            killCountJumper++;

        if (playerDeath == PlayerDeath.SuddenMook)
            killCountSuddenMook++;

        killCount++;

        if (shuriken)
            killShurikenCount++;
        else if (RunnerHero.current.swipeSlash)
            killSwipeSlash++;
    }

    public void AddActiveSkillUse()
    {
        activeSkillUse++;
    }

    public void AddSwipeTurn()
    {
        swipeTurnCount++;
    }

    public void AddBossKill()
    {
        bossCount++;
    }

    public void AddPlatforming(bool jump)
    {
        if (jump) jumpCount++;
        else slideCount++;
    }

    public string GetScore(bool formatted)
    {
        // The "n0" format groups thousands by the current culture, so 12345 becomes "12,345" in
        // en-US. The cast to int truncates any fraction.
        return ((int)currentScore).ToString("n0");
    }

    public string GetScore()
    {
        return ((int)currentScore).ToString();
    }
}
