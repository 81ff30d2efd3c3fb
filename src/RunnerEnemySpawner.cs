/*
 * Paces enemies, filler doodads and collectables along a runner track by distance travelled, and
 * ends its section once a quota or an end distance is reached. Update drives each frame. Spawn
 * places the current EnemySpawn set when its nextSpawn distance comes up. SpawnForEmptyWaits adds
 * generic enemies, doodads and collectables on their own distance timers. Both go through
 * SpawnObject, which probes three lanes with downward raycasts in CheckIfSpawnable and moves a
 * pooled object onto an accepted lane. End schedules an end distance, CheckEnd watches for it, and
 * EndInstant, gated by the static CanEnd, deactivates the spawner and notifies the hero, while
 * lane choice, first-section lag and end gating sit in static fields shared by every spawner.
 */
using UnityEngine;


/// <summary>
/// Nearly every path dereferences RunnerHero.current, so the hero must exist before this
/// component's Start or Update runs past initialization.
/// </summary>
public class RunnerEnemySpawner : MonoBehaviour
{
    /// <summary>
    /// Spawned once with force in the Tutorial condition before displayedTutorial is set; its data
    /// is initialized in Awake only when the tutorial is not skipped.
    /// </summary>
    public EnemySpawn tutorialSpawn;
    /// <summary>
    /// Sets walked in order by the index spawned; each carries an amount, a rate in distance units,
    /// a lane filter, and optional pattern and special flags used by Spawn and SpawnObject.
    /// </summary>
    public EnemySpawn[] enemySpawn;
    /// <summary>
    /// Shown as a kill quota, or as a time quota in TimeQuota, where the first section uses 80% of
    /// it.
    /// </summary>
    public int killQuota = 10;
    /// <summary>
    /// A special spawner waits for every remaining enemy to be gone before ending, and finishes the
    /// current tutorial instead of allowing the section to end.
    /// </summary>
    public bool specialSpawner;
    public QuotaCondition condition;
    public TutorialCondition tutorialCondition;
    /// <summary>
    /// Copied into isBossBattleCurrent by RestartNumbers; a boss spawner places one spawn and
    /// afterwards only checks for its end.
    /// </summary>
    public bool isBossBattle;
    public bool tutorialRotateWhenEnd;
    /// <summary>
    /// Index of the current set; -1 until NextSpawnSet first increments it, and it can equal
    /// enemySpawn.Length after the last set in non-looping conditions.
    /// </summary>
    private int spawned = -1;
    /// <summary>
    /// Extra distance before the next Platformer set spawn; Spawn turns it into an absolute
    /// distance and clears it, so one value is consumed by whichever spawner reads it first.
    /// </summary>
    public static float spawnLag;
    private bool firstSpawn = true;
    /// <summary>
    /// Stays true until the first non-tutorial spawner ends; while it holds, RestartNumbers
    /// guarantees a first-spawn lag and doodads come densely once the doodad count reaches 10.
    /// </summary>
    public static bool firstSpawnAll;
    /// <summary>
    /// Absolute distance that Update waits for before any spawning; it is compared directly with
    /// GetDistance.
    /// </summary>
    public static float lagFirstSpawn;
    public static bool hasTutorial;
    /// <summary>
    /// True until the first Start or Update, which only initializes and returns.
    /// </summary>
    private bool initStart = true;
    /// <summary>
    /// One-shot per instance: the first SpawnLots or Magnet frame clears it, and nothing in this
    /// class sets it again.
    /// </summary>
    private bool renewSpawnOnLots = true;
    private bool endAfterTransition = false;
    /// <summary>
    /// While set, Update only runs filler spawns; Start clears it.
    /// </summary>
    public static bool tileJustEnded;

    public bool onlyEndAtTurn;
    public bool randomizeSpawn;
    private bool isBossBattleCurrent;
    private bool spawnedOnce = false;
    public bool playAfterInit;
    private bool displayedTutorial = false;
    /// <summary>
    /// When set, the next Update resumes end checks that onlyEndAtTurn held back, then clears it;
    /// ResetVariables also clears it.
    /// </summary>
    public static bool JustTurned;
    private bool onlyEndAtTurnCurrent;
    /// <summary>
    /// Set on every Update and cleared by EndInstant.
    /// </summary>
    public static bool HasSpawnerEnabled;
    /// <summary>
    /// Lets a SwipeTurnTutorial spawner queue its turn tile only once for this instance, since
    /// nothing resets it.
    /// </summary>
    private bool queuedTurn;
    /// <summary>
    /// Requests one generic enemy at the nearer spawn distance; it stays set each frame until a
    /// placement succeeds.
    /// </summary>
    public static bool ForceBulletTimeSpawn;

    /// <summary>
    /// Chooses the z offset in SpawnObject and the lane policy in Randomize.
    /// </summary>
    private enum SpawnType
    {
        Default,
        Doodads,
        Collectable,
        GenericEnemy
    }

    /// <summary>
    /// When the hero's scene runs backward, SpawnObject negates the spawn depth so objects appear
    /// behind.
    /// </summary>
    private bool SpawnAtBack()
    {
        return RunnerHero.current.BackwardScene();
    }

    /// <summary>
    /// In these conditions the sets do not wrap; Spawn calls End when the last set runs out instead
    /// of returning to set 0.
    /// </summary>
    private bool HasNoLoop()
    {
        return condition == QuotaCondition.NoQuota || condition == QuotaCondition.Collect || condition == QuotaCondition.Tutorial || condition == QuotaCondition.Platformer;
    }

    /// <summary>
    /// Runs on every activation, before Start on the first one, so each enabling refills the set
    /// counters.
    /// </summary>
    void OnEnable()
    {
        ResetVariables();
    }

    void Awake()
    {
        // A tutorial spawner removes itself when the tutorial is skipped, before any spawn data is
        // initialized.
        if (condition == QuotaCondition.Tutorial)
        {
            if (TutorialObject.tutorialSkip)
            {
                gameObject.SetActive(false);
                return;
            }
        }

        // Sets without a spawn object are left uninitialized; Spawn replaces them with the generic
        // enemy data.
        foreach (EnemySpawn es in enemySpawn)
        {
            if (es.spawnData.spawnObject != null)
            {
                es.spawnData.Init();
            }
        }

        // For the other conditions, a skipped tutorial only skips initializing tutorialSpawn.
        if (TutorialObject.tutorialSkip) return;

        try
        {
            if (tutorialSpawn != null && tutorialSpawn.spawnData != null && tutorialSpawn.spawnData.spawnObject != null)
            {
                tutorialSpawn.spawnData.Init();
            }
        }
        catch (System.NullReferenceException)
        {

        }
    }

    /// <summary>
    /// Resets pacing and end state for a fresh run of this spawner. When initStart is already false
    /// it also arms the first set, parents the spawner to the hero and runs Start; during
    /// initialization it only sets the generic-enemy timer to 15.
    /// </summary>
    public void RestartNumbers()
    {
        // An existing positive lag is kept; otherwise the first section waits until distance 2.
        if (firstSpawnAll == true && lagFirstSpawn <= 0)
            lagFirstSpawn = 2;
        isBossBattleCurrent = isBossBattle;
        endAfterTransition = false;
        spawnedOnce = false;
        waitTillEnemiesEnd = false; 

        firstSpawn = true;
        hasEnded = false;
        endTime = 0;
        spawned = -1;
        firstSpawn = true;
        onlyEndAtTurnCurrent = false;
        firstSpawnRate = true;

        suddenEnemySpawnNext = 0;
        suddenDoodadsSpawnNext = 0;
        collectableSpawn = 0;
        collectableSpawnAmount = 10;
        lastTimeCollectableSpawn = 0;
        suddenEnemySpawned = false;
        endTime = 0;
        hasEnded = false;

        // initStart is still true when Start's init path calls this and false when Update's init
        // path or outside code does, which decides whether a section actually begins.
        if (initStart == false)
        {
            try
            {
                // With no earlier spawns the first generic enemy waits 15 units, so at distance 40
                // it comes at 55; otherwise the timer stays 0 and one can come at once.
                if (RunnerHero.GetSpawnCountStatic() <= 0)
                {
                    suddenEnemySpawnNext = GetDistance() + 15;
                }
            }
            catch (System.NullReferenceException)
            {
                // With no hero or HUD, 15 is used as an absolute distance.
                suddenEnemySpawnNext = 15;
            }
            // Moves spawned from -1 to 0 and arms that set's count and its first nextSpawn.
            NextSpawnSet();
            try
            {
                // Parenting first makes the local z of 40 that Start sets relative to the hero.
                transform.parent = RunnerHero.current.transform;
            }
            catch (System.NullReferenceException)
            {

            }
            Start();
        }
        else
        {
            suddenEnemySpawnNext = 15;
        }
    }

    public bool HasInitStart()
    {
        return initStart;
    }

    public void PlayAfterInit()
    {
        playAfterInit = true;
    }

    /// <summary>
    /// The first call only initializes; later calls, through RestartNumbers, place the spawner and
    /// set up the HUD for a new section.
    /// </summary>
    void Start()
    {
        if (initStart)
        {
            // Unless PlayAfterInit was called first, the spawner switches itself off and waits to
            // be enabled for a section.
            if(!playAfterInit)
            gameObject.SetActive(false);
            RestartNumbers();
            initStart = false;
            return;
        }
        else
        {
            if (condition == QuotaCondition.Tutorial)
            {
            }
        }
        if (tileJustEnded)
        {
            tileJustEnded = false;
        }
        // 40 units ahead along the parent's forward axis.
        transform.localPosition = new Vector3(0, 0, 40);
        if (condition == QuotaCondition.Tutorial)
        {
            hasTutorial = true;
            RunnerHero.current.hudSystem.SwitchToTutorial();
        }
        // Cleared so that a finished flag left from an earlier section does not end this one
        // through CheckEnd at once.
        RunnerHero.current.hudSystem.quotaFinished = false;
    }

    /// <summary>
    /// Advances to the next set and refills its count and first spawn distance.
    /// </summary>
    void NextSpawnSet()
    {
        spawned++;

        // Boss battles wrap the index at both ends, so set 0 follows the last set.
        if (RunnerHero.current.IsBossBattle())
        {
            if (spawned < 0)
            {
                spawned = 0;
            }
            if (enemySpawn.Length <= spawned)
            {
                spawned = 0;
            }
        }

        // Looping conditions wrap as well: with 3 sets, index 2 becomes 3 and is reset to 0.
        if (!HasNoLoop() && enemySpawn.Length <= spawned)
        {
            spawned = 0;
        }
        // In non-looping conditions an index past the end throws here and is swallowed; spawned
        // stays at Length and no set is armed.
        try
        {
            // nextSpawn is an absolute distance produced by getNextSpawnRate.
            enemySpawn[spawned].leftCurrent = enemySpawn[spawned].amount;
            enemySpawn[spawned].nextSpawn = getNextSpawnRate(enemySpawn[spawned].rate);

        }
        catch (System.IndexOutOfRangeException)
        {

        }

    }

    /// <summary>
    /// Refills every set from its left field on each activation; NextSpawnSet refills only the set
    /// it moves to, from amount.
    /// </summary>
    void ResetVariables()
    {
        if (condition != QuotaCondition.Tutorial)
        {
            // Only the Tutorial condition has an intro spawn, so every other spawner starts as if
            // it had already been shown.
            displayedTutorial = true;
        }
        for (int i = 0; i < enemySpawn.Length; i++)
        {
            enemySpawn[i].leftCurrent = enemySpawn[i].left;
        }
        hasEnded = false;
        onlyEndAtTurnCurrent = onlyEndAtTurn;
        JustTurned = false;
    }




    /// <summary>
    /// Per-frame driver. The checks run in a fixed order, each of which can end the frame:
    /// initialization, intro wait, tile change, first-spawn lag, buff-driven filler, end waiting,
    /// death, and then the set spawn and end check.
    /// </summary>
    public void Update()
    {
        // Cleared every frame; SpawnForEmptyWaits sets it only around a generic-enemy placement so
        // CheckIfSpawnable applies the generic rules.
        spawnIsGenericEnemy = false;

        HasSpawnerEnabled = true;
        // The initialization frame spawns nothing.
        if (initStart)
        {
            if (!playAfterInit)
            {
                gameObject.SetActive(false);
            }
            initStart = false;
            RestartNumbers();
            // Detaches after RestartNumbers, which may have parented the spawner to the hero.
            transform.parent = null;
            return;
        }
        else if (!RunnerIntro.IntroEnded && !TutorialObject.tutorialSkip)
        {
            // Nothing spawns until the intro ends, unless the tutorial was skipped.
            return;
        }

        if (condition == QuotaCondition.Tutorial)
        {
            // Tutorial spawners never wait on the first-spawn lag.
            lagFirstSpawn = 0;
        }

        if (tutorialCondition == TutorialCondition.SwipeTurnTutorial &&
            queuedTurn == false)
        {
            // Set before the call so the turn tile is queued only once.
            queuedTurn = true;
            RunnerHero.current.QueueTurnTile();
        }
        // During a tile change only filler spawns run, with the current set's lane filter.
        if (tileJustEnded || TileCanvas.JustChangedTileSet)
        {
            SpawnForEmptyWaits(enemySpawn[spawned]);
            return;
        }

        if (spawnForWait) { }



        // Waits until the absolute lag distance passes, for example distance greater than 2 after
        // RestartNumbers set it; boss spawners keep checking for their end meanwhile.
        if (lagFirstSpawn > 0)
        {
            if (isBossBattleCurrent)
                CheckEnd();
            if (lagFirstSpawn < GetDistance())
            {
                lagFirstSpawn = 0;
            }
            else
            {
                return;
            }
        }

        // The first Magnet frame zeroes the collectable timer so a collectable comes at once.
        if (RunnerHero.current.isSkillUsable(BuffSkills.Magnet) && renewSpawnOnLots)
        {
            renewSpawnOnLots = false;
            collectableSpawn = 0;
        }

        // During strong buffs the set spawns pause and only filler runs.
        if (SpawnLots())
        {
            if (suddenEnemySpawnNext > GetSuddenEnemyNext())
            {
            }
            // On the first buff frame both filler timers are zeroed so generic enemies and doodads
            // appear at once.
            if (renewSpawnOnLots)
            {
                suddenEnemySpawnNext = 0;
                suddenDoodadsSpawnNext = 0;
                renewSpawnOnLots = false;

            }
            SpawnForEmptyWaits(enemySpawn[spawned]);
            return;
        }




        // A turn lifts the onlyEndAtTurn hold, so CheckEnd runs again from this frame on.
        if (JustTurned)
        {
            onlyEndAtTurnCurrent = false;
            JustTurned = false;
        }

        // After EndInstant deferred through CanEnd, or once a boss spawner has placed its spawn,
        // only the end is checked each frame.
        if (waitTillEnemiesEnd || (spawnedOnce && isBossBattleCurrent))
        {
            CheckEnd();
            return;
        }

        if (RunnerHero.current.isDying) return;

        // A special spawner that has ended only waits for its enemies to be gone.
        if (specialSpawner && hasEnded)
        {
            CheckEnd();
            return;
        }

        if (condition == QuotaCondition.Tutorial)
        {
            if (TutorialObject.tutorialSkip)
            {
                // A tutorial skipped mid-run drops the quota display and ends without spawning.
                RunnerHero.current.hudSystem.DisableQuota();
                EndInstant();
                return;
            }
        }


        // Reset so that only this frame's Spawn call decides whether filler runs.
        spawnForWait = false;
        // False only in the Tutorial condition, until the first successful set spawn.
        if (!displayedTutorial)
        {
            if (condition == QuotaCondition.Tutorial)
            {
                // The intro spawn is forced past the distance check; Spawn sets displayedTutorial
                // after the first successful placement.
                if (tutorialSpawn.spawnData.spawnObject != null)
                    Spawn(tutorialSpawn, true);
            }
            else
            {

            }
        }
        else
        {
            if (condition == QuotaCondition.Tutorial)
            {
                // Tutorials do not loop, so spawned can already be past the last set.
                if (spawned < enemySpawn.Length)
                    Spawn(enemySpawn[spawned], false);
                // Tutorial filler uses the tutorial set's lane filter.
                SpawnForEmptyWaits(tutorialSpawn);
            }
            else
            {
                spawnForWait = false;
                // Spawn leaves spawnForWait true when it got past its gates but placed nothing
                // (not due yet, too many enemies, or no free lane), so filler fills the gap; early
                // gates leave it false.
                Spawn(enemySpawn[spawned], false);
                if (spawnForWait)
                    SpawnForEmptyWaits(enemySpawn[spawned]);
            }
        }


        if (condition == QuotaCondition.Tutorial)
        {
            // The HUD's quota flag ends a tutorial at once, then is cleared for the next spawner.
            if (RunnerHero.current.hudSystem.quotaFinished)
            {
                EndInstant();
                RunnerHero.current.hudSystem.quotaFinished = false;
                return;
            }
        }

        // Debug shortcut that schedules the end distance.
        if (RunnerHero.DebugMode && Input.GetKeyDown(KeyCode.Tab))
        {
            End();
            return;
        }

        // While ending is held until a turn, no end check runs.
        if (onlyEndAtTurnCurrent)
        { }
        else
        {
            CheckEnd();
        }

        if (ForceBulletTimeSpawn == true)
        {
            // The flag stays set and is retried each frame until the generic enemy is placed;
            // success also restarts the generic-enemy timer.
            if (SpawnObject(RunnerHero.current.tileCanvas.genericEnemySpawn, enemySpawn[spawned], true, false, false, SpawnType.GenericEnemy))
            {
                suddenEnemySpawnNext = GetDistance() + GetSuddenEnemyNext();
                ForceBulletTimeSpawn = false;
            }
        }
    }
    /// <summary>
    /// Base spawn depth before SpawnObject adjusts it. Forward depths are doubled, so a generic
    /// enemy lands 100 ahead, or 60 when forced; behind, the value is negated, for example -90 for
    /// a doodad.
    /// </summary>
    float GetSpawnDistance()
    {
        if (SpawnAtBack())
        {
                return 90;
        }
        if (ForceBulletTimeSpawn == true)
            return 30;
        return 50;
    }

    /// <summary>
    /// True while debug is on, or while at least 2 seconds of bullet time, SpeedUp or
    /// UnlimitedShuriken remain.
    /// </summary>
    bool SpawnLots()
    {
        if (RunnerHero.current.tileCanvas.debugSpawnLots)
                return true;

        if (RunnerHero.current.BuffTimeLeft() >= 2f)
        {
            if (RunnerHero.current.IsBulletTime())
                return true;
            if (RunnerHero.current.isSkillUsable(BuffSkills.SpeedUp))
                return true;
            if (RunnerHero.current.isSkillUsable(BuffSkills.UnlimitedShuriken))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Casts a ray 400 units down from 200 above the spawner's current position and returns the
    /// nearest usable ground point. Any blocking tag anywhere on the ray rejects the lane with the
    /// unSpawnable value, and a ray with no usable ground returns the error value.
    /// </summary>
    Vector3 CheckIfSpawnable(GameObject objectToSpawn, bool skipFilter)
    {
        // Buff frames place without the layer filter.
        if (SpawnLots()) skipFilter = true;

        // Callers tell these two results apart by exact value, so both vectors must stay identical
        // to the ones built in SpawnObject.
        Vector3 unSpawnable = new Vector3(-99, -99, -99);
        Vector3 error = new Vector3(-99, -100, -99);
        Vector3 rayOrigin = transform.position;
        rayOrigin.y += 200;
        // Layer 8 (256 is 1 << 8) is always probed.
        int mask = 256;

        if (!skipFilter)
        {
            // With the filter on, layers 18 to 20 are probed too, except the spawning object's own
            // layer, so colliders on that layer are not hit.
            if (objectToSpawn.layer != 18)
                                mask |= 1 << 18;
            if (objectToSpawn.layer != 19)
                                mask |= 1 << 19;
            if (objectToSpawn.layer != 20)
                                mask |= 1 << 20;
        }

        mask |= 1 << 21;

        mask |= 1 << 0;

        RaycastHit[] hits = Physics.RaycastAll(rayOrigin, Vector3.down,400, mask);
        foreach (RaycastHit h in hits)
        {
            // Tag checks run before the distance sort, so a blocker below the ground point still
            // rejects the lane.
            if (h.transform.tag == "UnSpawnable")
                return unSpawnable;
            if (h.transform.tag == "SpikeParent")
                return unSpawnable;
            if (h.transform.tag == "Enemy")
                return unSpawnable;
            if (h.transform.tag == "Enemy Unprepared")
                return unSpawnable;
            if (h.transform.tag == "PlatformKill")
                return unSpawnable;

            // Enemy Gaps block only generic enemies, and only with the filter on.
            if (!skipFilter && spawnIsGenericEnemy)
            {
                if (h.transform.tag == "Enemy Gaps")
                    return unSpawnable;

            }
            // Trap Gaps block everything except generic enemies.
            if (!spawnIsGenericEnemy)
            {
                if (h.transform.tag == "Trap Gaps")
                    return unSpawnable;
            }
            if (h.transform.tag == "Stunnable")
                return unSpawnable;
            if (h.transform.tag == "RampUp")
                return unSpawnable;
            if (h.transform.tag == "RampDown")
                return unSpawnable;

            // Existing collectables block generic enemies, and block other objects only when the
            // filter is skipped, which is the case for collectables and on buff frames.
            if (spawnIsGenericEnemy)
            {
                if (h.transform.tag == "Collectable")
                    return unSpawnable;
            }
            else
            {
                if (skipFilter)
                {
                    if (h.transform.tag == "Collectable")
                        return unSpawnable;
                }
            } 
            if (h.transform.tag == "Pitfall")
                return unSpawnable;
        }

        // Hits on layer 21 only act as blockers. They are never used as a placement surface; the
        // nearest other hit is.
        System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
        foreach (RaycastHit h in hits)
        {
            if (h.transform.gameObject.layer == 21)
                continue;
            return h.point;
        }
        return error;
    }

    /// <summary>
    /// Sets the HUD quota mode on the first set spawn of a section.
    /// </summary>
    void StartQuota()
    {
        if (condition == QuotaCondition.Tutorial)
        {
            RunnerHero.current.hudSystem.SetTutorial();
        }
        else if (condition == QuotaCondition.NoQuota)
        {
            RunnerHero.current.hudSystem.SetNoQuota();
        }
        else if (condition == QuotaCondition.Collect)
        {
            RunnerHero.current.hudSystem.SetCollect();
        }
        else if (condition == QuotaCondition.TimeQuota)
        {
            if (firstSpawnRate)
            {
                // While firstSpawnRate is still true the time quota is 80%, so a killQuota of 10
                // gives 8.
                RunnerHero.current.hudSystem.SetTimeQuota(killQuota * .8f);
            }
            else
            {

                RunnerHero.current.hudSystem.SetTimeQuota(killQuota);
            }
        }
        else if (condition == QuotaCondition.Platformer)
        {
            // Platformer uses a fixed quota of 14, which is 11.2 on the first-rate path.
            int quota = 14;
            if (firstSpawnRate)
            {
                RunnerHero.current.hudSystem.SetTimeQuota(quota * .8f);
            }
            else
            {

                RunnerHero.current.hudSystem.SetTimeQuota(quota);
            }
        }
        else
        {
            RunnerHero.current.hudSystem.SetQuota(killQuota);
        }
        if (condition == QuotaCondition.Platformer || condition == QuotaCondition.Collect)
        {
            // Platformer and Collect sections switch the hero into the platform state.
            RunnerHero.current.ChangeState(MapSectionState.Platform);
        }
    }

    public static bool CanSpawn()
    {
        // During a boss battle only one enemy may be alive; otherwise the cap is
        // RunnerEnemy.maxEnemy.
        if (RunnerEnemy.remainingEnemies.Count >= 1 && RunnerHero.current.IsBossBattle())
        {
            return false;
        }
        return RunnerEnemy.remainingEnemies.Count < RunnerEnemy.maxEnemy;
    }

    /// <summary>
    /// Lane state shared by every spawner. lastPosition is a slot index into the accepted lanes,
    /// lastPosition2 is the previous one (-1 means unset), spawnsLeftTillRandom counts placements
    /// until a new lane is drawn, and renewedRandom marks a fresh draw.
    /// </summary>
    public static int lastPosition = 1;
    public static int lastPosition2 = -1;
    public static int spawnsLeftTillRandom = 3;
    public static bool renewedRandom = true;

    /// <summary>
    /// Restores the shared lane state to its starting values.
    /// </summary>
    public static void InitSpawner()
    {
        lastPosition = 1;
        lastPosition2 = -1;
        spawnsLeftTillRandom = 3;
        renewedRandom = true;
    }

    /// <summary>
    /// Cleared by the first getNextSpawnRate call that does not use suddenOffset; StartQuota reads
    /// it to pick the reduced quota.
    /// </summary>
    bool firstSpawnRate = true;

    /// <summary>
    /// Returns the absolute distance of the next set spawn. For example, at distance 100 with rate
    /// 3 and a spawn count of 4: 100 + 3 + 0.8 + 0.8 + 0.5 = 105.1, plus a random 0 to 2 in normal
    /// conditions.
    /// </summary>
    public float getNextSpawnRate(float rate)
    {
        float nextDistance = GetDistance() + rate;
        // A positive suddenOffset replaces the rate once and is then cleared.
        if (suddenOffset > 0)
        {
            if (RunnerHero.DebugMode) Debug.LogError("suddenoffset" + suddenOffset);
            nextDistance = GetDistance() + suddenOffset;
            suddenOffset = 0;
            return nextDistance;
        }
        // The first call of a run adds only the rate.
        if (firstSpawnRate == true)
        {
            firstSpawnRate = false;
            return nextDistance;
        }
        // Collect sections add a flat 0.8 with no count adjustment or randomness.
        if (condition == QuotaCondition.Collect)
        {
            nextDistance += .8f;
            return nextDistance;
        }
        float countAdjust = 1;
        // Each earlier spawn shortens the gap by 0.05, down to a floor of -0.4, which is reached
        // at a count of 28.
        countAdjust -= RunnerHero.current.GetSpawnCount() * .05f;
        if (countAdjust < -.4f) countAdjust = -.4f;
        nextDistance += countAdjust;
        nextDistance += .8f;

        if (condition == QuotaCondition.Platformer)
        {
            // Platformer adds a random 0.8 to 1.2 instead of the 0 to 2 below.
            nextDistance += Random.Range(.8f, 1.2f);
        }

        nextDistance += .5f;

        if (condition != QuotaCondition.Platformer && condition != QuotaCondition.Collect)
        {
            nextDistance += Random.Range(0f, 2f);
        }

        return nextDistance;


    }


    /// <summary>
    /// Returns the distance until the next doodad: the gap narrows as the doodad count grows,
    /// widens near a due set spawn, and is finally scaled by the hero's speed. For example, a count
    /// of 7 at speed 1.5 gives 9 to 10.5.
    /// </summary>
    float GetSuddenDoodadsNext()
    {
        float next = 0;
        if (tutorialCondition == TutorialCondition.CollectRubies)
        {
            next = Random.Range(1, 1.5f);
        }
        else if (RunnerHero.current.GetSpawnCountForDoodads() < 5)
        {
            next = Random.Range(12f, 14f);
        }
        else if (RunnerHero.current.GetSpawnCountForDoodads() < 10)
        {
            next = Random.Range(6f, 7f);
        }
        else if (firstSpawnAll)
        {
            // firstSpawnAll is only reached with a count of at least 10, and then gives the dense
            // 1 to 1.5 gap.
            next = Random.Range(1, 1.5f);
        }
        else if (RunnerHero.current.GetSpawnCountForDoodads() < 20)
        {
            next = Random.Range(1.5f, 2f);
        }
        else if (RunnerHero.current.GetSpawnCountForDoodads() < 30)
        {
            next = Random.Range(1f, 1.5f);
        }
        else
        {
            next = Random.Range(.5f, .7f);
        }

        if (tutorialCondition == TutorialCondition.Default)
        {
            {
                // Adds 0.8 when the current set is due within 0.4, which keeps doodads apart from
                // set spawns.
                if (enemySpawn[spawned].nextSpawn <= GetDistance() + .4f)
                {
                    next += .8f;
                }
            }
        }
        else
        {
            // Any tutorial condition other than Default, CollectRubies included, replaces the tier
            // value with 2.5 to 3.
            next = Random.Range(2.5f, 3f);
        }

        next *= RunnerHero.current.GetSpeedValue();
        return next;
    }

    /// <summary>
    /// Returns the gap until the next generic enemy, short while buffs with time left are active;
    /// unlike the doodad gap, it is not scaled by speed.
    /// </summary>
    float GetSuddenEnemyNext()
    {
        if (RunnerHero.current.IsBulletTime() && RunnerHero.current.BuffTimeLeft() > 1)
            return 1f;
        if (RunnerHero.current.BuffTimeLeft() > 1f && RunnerHero.current.isSkillUsable(BuffSkills.UnlimitedShuriken))
            return .25f;
        if (RunnerHero.current.BuffTimeLeft() > 1.2f && RunnerHero.current.isSkillUsable(BuffSkills.SpeedUp))
            return .6f;
        if (RunnerHero.current.isSkillUsable(BuffSkills.ComboMaker))
            return .7f;

        // Fewer than 6 enemy spawns keep the gap at 3 to 5; later it is 1 to 2.
        if (RunnerHero.current.GetSpawnCountForEnemies() < 6)
        {
            return Random.Range(3.0f, 5.0f);
        }

        return Random.Range(1.0f, 2.0f);
    }

    public static float GetNextCollectableSpawnNext()
    {
        return .3f;
    }

    /// <summary>
    /// Set by Spawn when the set spawn got past its gates without placing, which tells Update to
    /// run filler.
    /// </summary>
    bool spawnForWait = false;

    /// <summary>
    /// Places filler around the current set: a generic enemy, a doodad and a collectable, each on
    /// its own absolute-distance timer. A timer advances only after a successful placement, so a
    /// blocked lane is retried on the next frame.
    /// </summary>
    void SpawnForEmptyWaits(EnemySpawn toSpawn)
    {
        if (RunnerHero.current.rotateAfterDelay)
            return;
        // Boss fights and listed tutorials get no filler.
        if (isBossBattleCurrent)
            return;
        if (RunnerHero.current.IsBossBattle())
            return;

        if (tutorialCondition != TutorialCondition.Default && RunnerHero.current.hudSystem.quotaFinished)
            return;
        if (tutorialCondition == TutorialCondition.ShurikenTutorial) return;
        if (tutorialCondition == TutorialCondition.GeneralTutorial) return;
        if (tutorialCondition == TutorialCondition.TapTutorial) return;
        if (tutorialCondition == TutorialCondition.AvoidCollectTutorial) return;
        // A lane forced through ChangeCollectableLane is used once as the shared lane and then
        // cleared.
        if (forceCollectableLane >= 0)
        {
            lastPosition = forceCollectableLane;
            lastPosition2 = -1;
            forceCollectableLane = -1;
        }
        bool spawnEnemy = true;
        bool spawnDoodads = true;
        bool skillTutorial = false;
        bool canSpawnCollectable = true;
        if (tileJustEnded || TileCanvas.JustChangedTileSet)
        {
            canSpawnCollectable = true;
        }
        if (RunnerHero.current.IsBulletTime())
        {
            // No collectables during bullet time.
            canSpawnCollectable = false;
        }


        if (tutorialCondition == TutorialCondition.BuffTutorial)
        {
            spawnEnemy = true;
            spawnDoodads = false;
            canSpawnCollectable = true;
            // The buff tutorial offers a rare collectable until the first power-up is collected,
            // then none.
            if (RunnerHero.current.hudSystem.currentScore.powerups <= 0)
            {
                skillTutorial = true;
            }
            else
            {
                canSpawnCollectable = false;
            }
        }

        if (tutorialCondition == TutorialCondition.SwipeKillTutorial)
        {
            spawnDoodads = false;
        }


        if (tutorialCondition == TutorialCondition.SwipeTurnTutorial)
        {
            spawnDoodads = false;
            canSpawnCollectable = true;
        }

        if (tutorialCondition == TutorialCondition.CollectRubies)
        {
            spawnDoodads = true;
            spawnEnemy = false;
        }

        // While the camera reverses after a turn, no filler is placed.
        if (RunnerHero.current.reverseCameraAfterTurn == false)
        {
            if (spawnEnemy && suddenEnemySpawnNext < GetDistance())
            {
                // Set only around this call so CheckIfSpawnable applies the generic-enemy rules.
                spawnIsGenericEnemy = true;

                if (SpawnObject(RunnerHero.current.tileCanvas.genericEnemySpawn, toSpawn, true, false, false, SpawnType.GenericEnemy))
                {
                    suddenEnemySpawnNext = GetDistance() + GetSuddenEnemyNext();
                }
                spawnIsGenericEnemy = false;
            }

            // Backward scenes get generic enemies only.
            if (RunnerHero.current.BackwardScene())
                return;

            if (spawnDoodads && suddenDoodadsSpawnNext < GetDistance())
            {
                bool success = false;

                if (condition == QuotaCondition.Tutorial
                    && TutorialObject.tutorialSkip == true)
                {
                    success = true;
                }
                if (tutorialCondition == TutorialCondition.CollectRubies)
                {
                    success = true;
                }

                // Doodads start after the third section unless a tutorial rule allows them
                // earlier.
                if (RunnerHero.current.GetSpawnCountForDoodads() > 2)
                {
                    success = true;
                }

                // Buff frames place no doodads.
                if (success == true &&
                    !SpawnLots() &&
                    SpawnObject(RunnerHero.current.GetDoodads(), toSpawn, true, false, false, SpawnType.Doodads))
                    suddenDoodadsSpawnNext = GetDistance() + GetSuddenDoodadsNext();
            }

        }

        if (RunnerHero.current.BackwardScene())
            return;

        if (RunnerHero.current.reverseCameraAfterTurn == false)
        {
            if (canSpawnCollectable && collectableSpawn <= GetDistance())
            {
                bool success = false;
                if (RunnerHero.current.isSkillUsable(BuffSkills.Magnet))
                {
                    // With Magnet, collectableSpawnAmount is set to 1.
                    collectableSpawnAmount = 1;
                }
                if (suddenEnemySpawned == false)
                {
                    if (skillTutorial)
                    {
                        if (SpawnObject(RunnerHero.current.tileCanvas.GetRareCollectable(2),
                            toSpawn, true, true, true, SpawnType.Collectable))
                        {
                            success = true;
                        }
                    }
                    else if (tutorialCondition == TutorialCondition.CollectRubies)
                    {
                        if (SpawnObject(RunnerHero.current.tileCanvas.GetCollectableSpawn(false, false),
                            toSpawn, true, true, false, SpawnType.Collectable))
                        {
                            success = true;
                        }
                    }
                    else if (tutorialCondition == TutorialCondition.Default)
                    {
                        // A rare collectable comes once the buff distance is reached and
                        // lastTimeCollectableSpawn is not positive; otherwise a normal collectable
                        // is placed.
                        if (GetDistance() >= RunnerHero.current.tileCanvas.NextCollectableBuffDistance() && lastTimeCollectableSpawn <= 0)
                        {
                            RunnerHero.current.tileCanvas.RandomizeNextBuffDistance();

                            // Set to 1 before the attempt, so if the rare placement fails, further
                            // rare attempts stay blocked until a later successful collectable
                            // turns it negative.
                            lastTimeCollectableSpawn = 1f;
                            if (SpawnObject(RunnerHero.current.tileCanvas.GetRareCollectable(),
                                toSpawn, true, true, true, SpawnType.Collectable))
                            {
                                success = true;
                            }

                        }
                        else if (SpawnObject(RunnerHero.current.tileCanvas.GetCollectableSpawn(false),
                            toSpawn, true, true, false, SpawnType.Collectable))
                        {
                            success = true;
                        }

                    }

                }



                if (success)
                {
                    if (collectableSpawnAmount <= 0)
                        collectableSpawnAmount = Random.Range(-20, -10);

                    // A non-negative value drops by the current distance, so 1 at distance 50
                    // becomes -49 and the rare branch opens again.
                    if (lastTimeCollectableSpawn >= 0)
                        lastTimeCollectableSpawn -= GetDistance();
                    // The next collectable is due 0.3 units on.
                    collectableSpawn = GetDistance() + GetNextCollectableSpawnNext();
                }
            }

        }


    }

    /// <summary>
    /// Places one spawn from the given set when its nextSpawn distance is reached, or at once when
    /// force is set or in a boss fight. On success it counts the spawn down and moves to the next
    /// set when the count runs out.
    /// </summary>
    void Spawn(EnemySpawn toSpawn, bool force)
    {

        if (tutorialCondition == TutorialCondition.SlashAllTutorial &&
            RunnerHero.current.hudSystem.currentScore.activeSkillUse > 0)
        {
            return;
        }
        // A boss spawner spawns only during the hero's boss battle, and only once.
        if (isBossBattleCurrent && !RunnerHero.current.IsBossBattle()) return;
        if (isBossBattleCurrent && spawnedOnce) return;
        if (RunnerHero.current.IsCameraMoving()) return;
        if (RunnerHero.current.rotateAfterDelay) return;
        // After a camera reversal the set is due at distance 1, so it fires as soon as spawning
        // resumes, and filler runs meanwhile.
        if (RunnerHero.current.reverseCameraAfterTurn)
        {
            toSpawn.nextSpawn = 1;
            spawnForWait = true;
            return;
        }
        if (hasEnded)
            return;

        // The object from a dontSpawnTillDeath set blocks further set spawns while it is active.
        if (dontSpawnIfAlive != null && dontSpawnIfAlive.activeSelf)
        {
            return;
        }
        // From here on, any return without a placement lets Update run filler.
        spawnForWait = true;


        if (!CanSpawn())
        {
            if (RunnerHero.current.IsBossBattle())
            {
                // In a boss battle a full field does not call for filler.
                spawnForWait = false;
                if (RunnerEnemy.remainingEnemies.Count <= 0)
                {
                }
            }
            return;
        }

        // The last 2 seconds of SpeedUp place no set spawns.
        if (RunnerHero.current.isSkillUsable(BuffSkills.SpeedUp) &&
            RunnerHero.current.BuffTimeLeft() < 2f)
        {
            return;
        }

        if (onlyEndAtTurnCurrent)
        {

        }
        else if (endTime > 0)
        {
            // Once End has set endTime, no further set spawns happen unless ending is held until a
            // turn.
            return;
        }

        if (renewedRandom)
        {
        }
        if (condition == QuotaCondition.Platformer)
        {
            if (spawnLag > 0)
            {

                // Converts the lag into an absolute distance and pushes nextSpawn back to it: a
                // lag of 3 at distance 50 moves a nextSpawn of 51 to 53.
                spawnLag = GetDistance() + spawnLag;
                if (toSpawn.nextSpawn < spawnLag)
                {

                    toSpawn.nextSpawn = spawnLag;
                }
                spawnLag = 0;
            }
        }
        if (RunnerHero.DebugMode && Input.GetKey(KeyCode.F))
        {
            toSpawn.nextSpawn = 0;
        }
        if (isBossBattleCurrent == false && toSpawn.nextSpawn > GetDistance() && !force) return;
        if (!force)
        { }

        // The quota HUD is set up on the first spawn of a section, not at Start.
        if (firstSpawn)
        {
            firstSpawn = false;
            StartQuota();
        }

        SpawnableData toSpawnData = null;
        if (condition == QuotaCondition.Platformer)
        {
            Random.seed -= 203;
            // Platformer draws a random set each time, so the count that is decremented below
            // belongs to that set rather than to enemySpawn[spawned].
            toSpawn = enemySpawn[Random.Range(0, enemySpawn.Length)];
            toSpawnData = toSpawn.spawnData;
        }
        else
        {
            if (randomizeSpawn)
            {

                    toSpawn = enemySpawn[Random.Range(0, enemySpawn.Length)];
            }
            // Special enemies wait for CanSpawnSpecial; until then, and for sets without an
            // object, the generic enemy takes their place.
            if (toSpawn.spawnData.spawnObject != null
                    && (toSpawn.specialEnemy == false || CanSpawnSpecial()))
            {
                toSpawnData = toSpawn.spawnData;

            }
            else
            {
                toSpawnData = RunnerHero.current.tileCanvas.genericEnemySpawn;
            }
        }

        if (toSpawnData != null
            && SpawnObject(toSpawnData, toSpawn, false))
        {
            // A failed placement leaves nextSpawn and the count unchanged, so the set retries on
            // the next frame.
            toSpawn.nextSpawn = getNextSpawnRate(toSpawn.rate);
            toSpawn.leftCurrent--;
            if (condition == QuotaCondition.Platformer)
                suddenDoodadsSpawnNext++;
            spawnedOnce = true;
            spawnForWait = false;

            if (!displayedTutorial)
            {
                displayedTutorial = true;
                // The first successful placement marks the tutorial as shown, and the count check
                // waits for the next spawn.
                return;
            }
        }

        if (!displayedTutorial)
        {
            return;
        }

        if (toSpawn.leftCurrent <= 0)
        {
            toSpawn.leftCurrent = 0;
            // With 3 non-looping sets, emptying set 2 schedules the end instead of advancing.
            if (HasNoLoop() && enemySpawn.Length <= spawned + 1)
            {
                End();

                return;
            }
            NextSpawnSet();

        }
        if (RunnerHero.current.IsBossBattle())
        {
        }
    }

    /// <summary>
    /// Last slot drawn by Randomize and its repeat counter.
    /// </summary>
    int lastRandom = -1;
    int lastRandomAmount = -1;

    /// <summary>
    /// Picks a slot index in [0, max) for placement. During bullet time, SpeedUp or
    /// UnlimitedShuriken, it returns any of the max slots. If the hero cannot move both left and
    /// right, it uses slot 1, or slot 0 when that is the only one.
    /// </summary>
    int Randomize(int max, SpawnType spawnType)
    {
        if (RunnerHero.current.IsBulletTime() ||
            RunnerHero.current.isSkillUsable(BuffSkills.SpeedUp) ||
            RunnerHero.current.isSkillUsable(BuffSkills.UnlimitedShuriken))
        {
            return UnityEngine.Random.Range(0, max);
        }

        if (!RunnerHero.current.moveList.moveLeft || !RunnerHero.current.moveList.moveRight) return max > 1 ? 1 : 0;

        // Collectables and generic enemies follow the shared lane, clamped to the accepted slots;
        // other types draw at random.
        switch (spawnType)
        {
            default:
                if (RunnerHero.current.moveList.moveLeft && RunnerHero.current.moveList.moveRight)
                {
                }
                else
                {
                    if (condition == QuotaCondition.Platformer || RunnerHero.current.BackwardScene()) { }
                    else
                    {
                        if (lastPosition >= max) return max - 1;
                        return lastPosition;
                    }
                }
                break;
            case SpawnType.Doodads:

                break;
            case SpawnType.Collectable:
            case SpawnType.GenericEnemy:
                if (lastPosition >= max) return max - 1;
                return lastPosition;

        }

        // Reseeds the global generator from the elapsed time before drawing.
        Random.seed += (int)Time.time;
        int value = UnityEngine.Random.Range(0, max);

        // A draw that matches the previous draw or the shared lane moves one slot on, wrapping;
        // with max 3, a repeated 2 becomes 0.
        if (lastRandom == value || value == lastPosition)
        {
            if (lastRandomAmount > 0)
                lastRandomAmount--;

            if (lastRandomAmount <= 0)
            {
                lastRandomAmount = Random.Range(0, 2);
                value++;
                value %= max;
                if (value >= max)
                {
                    value = 0;
                }
            }
        }
        else
        {
            lastRandomAmount = Random.Range(0, 2);
        }

        lastRandom = value;

        return value;
    }
    /// <summary>
    /// Places a set spawn with the Default type, which adds 5 to the depth.
    /// </summary>
    bool SpawnObject(SpawnableData objectToSpawn, EnemySpawn toSpawn, bool forceCollectable)
    {
       return SpawnObject(objectToSpawn, toSpawn, forceCollectable, false, false, SpawnType.Default);
    }

    /// <summary>
    /// Positions a pooled object on an accepted lane and activates it; returns false when nothing
    /// could be placed. Collectables use the shared lane, other objects use Randomize, and the
    /// object is rotated to match the hero.
    /// </summary>
    bool SpawnObject(SpawnableData objectToSpawn, EnemySpawn toSpawn, bool forceCollectable, bool isCollectable, bool isRare, SpawnType spawnType)
    {
        if (objectToSpawn == null) return false;
        // The data's own CanSpawn can veto the placement before any raycasts are made.
        if (objectToSpawn.CanSpawn() == false) return false;



        Vector3 spawnPosition = Vector3.zero;

        spawnPosition.x = 0;
        Random.seed += 1;
        Random.seed += (int)Time.time;
        int toSpawnAmount = 0;
        Vector3[] toSpawnAt = new Vector3[4];
        spawnPosition.x = 0;
        spawnPosition.y = 2;
        // Depth trace: Default gives 55 and then 110 forward; a collectable gives 50 - 5 - 10 = 35
        // and then 70 forward, or -35 behind.
        spawnPosition.z = GetSpawnDistance();
        switch (spawnType)
        {
            default:
                spawnPosition.z += 5;
                break;
            case SpawnType.Doodads:

                break;
            case SpawnType.Collectable:

                spawnPosition.z -= 5;

                break;
            case SpawnType.GenericEnemy:

                break;

        }
        if (isCollectable) spawnPosition.z -= 10;
        if (SpawnAtBack())
        {
            spawnPosition.z *= -1;
        }
        else
        {
            spawnPosition.z *= 2;
        }
        if (condition == QuotaCondition.Platformer && spawned > 0)
        {
        }
        // The lane probes move this spawner; resetting its rotation keeps the probe offsets along
        // its local right axis.
        transform.localRotation = Quaternion.identity;

        Vector3 unSpawnable = new Vector3(-99, -99, -99);
        Vector3 error = new Vector3(-99, -100, -99);


        // Outer lanes sit at 95% of the hero's outer lane spots.
        float laneSpread = 0.95f;
        GameObject toSpawnObject = objectToSpawn.GetSpawn(false);
        bool lastPosSpawnOccupied = false;
        spawnCollectableCheckGap = false;



        // The left lane is skipped for the NoLeft, Middle and Right filters, unless
        // forceCollectable is set.
        if (forceCollectable || (toSpawn.position != EnemySpawn.SpawnPosition.NoLeft && toSpawn.position != EnemySpawn.SpawnPosition.Middle && toSpawn.position != EnemySpawn.SpawnPosition.Right))
        {
            lastPosSpawnOccupied = false;
            if (!lastPosSpawnOccupied)
            {
                transform.localPosition = spawnPosition + Vector3.right * (laneSpread * RunnerHero.current.laneSpot[0].localPosition.x);
                // isCollectable is passed as skipFilter, so collectables ignore layers 18 to 20.
                toSpawnAt[toSpawnAmount] = CheckIfSpawnable(toSpawnObject, isCollectable);
                // Accepted points are packed from slot 0, so when the left lane is blocked, the
                // middle lane becomes slot 0 and slot indices are not lane numbers.
                if (toSpawnAt[toSpawnAmount] != unSpawnable && toSpawnAt[toSpawnAmount] != error)
                    toSpawnAmount++;
            }
        }
        if (forceCollectable || (toSpawn.position != EnemySpawn.SpawnPosition.NoMiddle && toSpawn.position != EnemySpawn.SpawnPosition.Left && toSpawn.position != EnemySpawn.SpawnPosition.Right))
        {
            lastPosSpawnOccupied = false;
            if (!lastPosSpawnOccupied)
            {
                transform.localPosition = spawnPosition;
                toSpawnAt[toSpawnAmount] = CheckIfSpawnable(toSpawnObject, isCollectable);
                if (toSpawnAt[toSpawnAmount] != unSpawnable && toSpawnAt[toSpawnAmount] != error)
                    toSpawnAmount++;
            }
        }

        if (forceCollectable || (toSpawn.position != EnemySpawn.SpawnPosition.NoRight && toSpawn.position != EnemySpawn.SpawnPosition.Left && toSpawn.position != EnemySpawn.SpawnPosition.Middle))
        {
            lastPosSpawnOccupied = false;
            if (!lastPosSpawnOccupied)
            {
                transform.localPosition = spawnPosition + Vector3.right * (laneSpread * RunnerHero.current.laneSpot[2].localPosition.x);
                toSpawnAt[toSpawnAmount] = CheckIfSpawnable(toSpawnObject, isCollectable);
                if (toSpawnAt[toSpawnAmount] != unSpawnable && toSpawnAt[toSpawnAmount] != error)
                    toSpawnAmount++;
            }
        }
        if (toSpawnAmount == 0)
        {
            return false;
        }
        // A no-ground result left in the slot after the accepted ones, from a probe made after the
        // last accepted lane, also cancels the placement.
        if (toSpawnAt[toSpawnAmount] == error)
        {
            return false;
        }

        // A tutorial dontSpawnTillDeath object keeps whatever position and rotation it already
        // had.
        if (condition == QuotaCondition.Tutorial && toSpawn.dontSpawnTillDeath)
        {
        }
        else
        {
            if (spawnType == SpawnType.Collectable)
            {
                // Clamps the shared lane when fewer lanes were accepted than before.
                if (lastPosition >= toSpawnAmount)
                    lastPosition = toSpawnAmount - 1;
                if (lastPosition2 == -1)
                    lastPosition2 = lastPosition;

                toSpawnObject.transform.position = toSpawnAt[lastPosition];
                if (isCollectable && RunnerHero.current.isSkillUsable(BuffSkills.Magnet))
                {
                    // With Magnet, a copy goes two slots back, wrapped: among 3 slots, lane 1 puts
                    // the copy in 2 and lane 2 puts it in 0; with 1 or 2 slots the copy lands on
                    // the same lane and is skipped.
                    int checkLane = lastPosition - 2;
                    if (checkLane < 0)
                        checkLane += toSpawnAmount;
                    checkLane %= toSpawnAmount;
                    if (checkLane != lastPosition)
                    {
                        GameObject magnetCopy = objectToSpawn.GetSpawn();
                        magnetCopy.transform.position = toSpawnAt[checkLane];
                    }
                }

                spawnsLeftTillRandom--;
                // Non-collectable placements outside Collect draw a new lane every time;
                // collectables keep theirs for 4 to 7 placements.
                if (spawnsLeftTillRandom <= 0 || (!isCollectable && condition != QuotaCondition.Collect))
                {
                    lastPosition2 = lastPosition;
                    Random.seed -= 14;
                    // Draws lane 0 to 2; a repeat is bumped one slot and then clamped.
                    lastPosition = Random.Range(0, 3);
                    if (lastPosition2 == lastPosition)
                    {
                        lastPosition++;
                        // A bumped lane past the accepted slots is clamped to the last one. The
                        // floor at 0 below covers toSpawnAmount being 0.
                        if (lastPosition >= toSpawnAmount)
                            lastPosition = toSpawnAmount - 1;

                        if (lastPosition < 0)
                            lastPosition = 0;
                    }

                    spawnsLeftTillRandom = Random.Range(4, 8);
                    renewedRandom = true;
                    Random.seed -= 9;
                    // One Platformer draw in three leaves renewedRandom false.
                    if (!isCollectable && condition == QuotaCondition.Platformer && Random.Range(0, 3) == 0)
                    {
                        Random.seed -= 8;
                        renewedRandom = false;
                    }
                }
            }


            // Non-collectables pick their slot through Randomize, using the SpawnType.
            if (!isCollectable)
                toSpawnObject.transform.position = toSpawnAt[Randomize(toSpawnAmount, spawnType)];

            // Offsets the object by the template's local position.
            if (!isCollectable)
                toSpawnObject.transform.Translate(objectToSpawn.spawnObject.transform.localPosition);
            toSpawnObject.transform.rotation = RunnerHero.current.transform.rotation;
            
            Vector3 vecRotate = objectToSpawn.spawnObject.transform.rotation.eulerAngles;
            if (RunnerHero.current.BackwardScene())
            {
                // Backward scenes add a half turn to the yaw so the object faces the hero.
                vecRotate.y += 180;
            }
            toSpawnObject.transform.Rotate(vecRotate);
        }

        if (toSpawn.dontSpawnTillDeath)
        {
            // Tracked so that Spawn and a boss EndInstant can wait on this object.
            dontSpawnIfAlive = toSpawnObject;
        }
        if (toSpawn.pattern != null)
        {
            // The set's pattern clip becomes the object's default animation.
            toSpawnObject.animation.AddClip(toSpawn.pattern, toSpawn.pattern.name);
            toSpawnObject.animation.clip = toSpawn.pattern;
        }
        toSpawnObject.SetActive(true);
        RunnerEnemy enemy = toSpawnObject.GetComponent<RunnerEnemy>();
        if (enemy != null)
        {
            // Pooled enemies restart their own state on each reuse.
            enemy.RestartVariables();
        }
        return true;
    }

    /// <summary>
    /// Instantiating variant of placement that works from a prefab. It uses 80% lane spread and the
    /// filtered probe, and it neither activates the copy nor returns a result.
    /// </summary>
    void SpawnObject(GameObject objectToSpawn, EnemySpawn toSpawn, bool forceCollectable)
    {
        Vector3 spawnPosition = Vector3.zero;
        spawnPosition.x = 0;
        Random.seed += 1;
        Random.seed += (int)Time.time;
        int toSpawnAmount = 0;
        Vector3[] toSpawnAt = new Vector3[4];
        spawnPosition.x = 0;
        spawnPosition.y = 2;
        spawnPosition.z = (GetSpawnDistance());
        if (SpawnAtBack())
        {
            spawnPosition.z *= -1;
        }
        else
        {
            spawnPosition.z *= 2;
        }
        if (condition == QuotaCondition.Platformer && spawned > 0)
        {
        }
        transform.localRotation = Quaternion.identity;
        Vector3 unSpawnable = new Vector3(-99, -99, -99);
        Vector3 error = new Vector3(-99, -100, -99);


        float laneSpread = 0.8f;

        if (forceCollectable || (toSpawn.position != EnemySpawn.SpawnPosition.NoLeft && toSpawn.position != EnemySpawn.SpawnPosition.Middle && toSpawn.position != EnemySpawn.SpawnPosition.Right))
        {
            transform.localPosition = spawnPosition + Vector3.right * (laneSpread * RunnerHero.current.laneSpot[0].localPosition.x);
            toSpawnAt[toSpawnAmount] = CheckIfSpawnable(objectToSpawn, false);
            // The outer lanes reject only the no-ground result, while the middle lane also rejects
            // blocked probes.
            if (toSpawnAt[toSpawnAmount] != error)
                toSpawnAmount++;
        }
        if (forceCollectable || (toSpawn.position != EnemySpawn.SpawnPosition.NoMiddle && toSpawn.position != EnemySpawn.SpawnPosition.Left && toSpawn.position != EnemySpawn.SpawnPosition.Right))
        {
            transform.localPosition = spawnPosition;
            toSpawnAt[toSpawnAmount] = CheckIfSpawnable(objectToSpawn, false);
            if (toSpawnAt[toSpawnAmount] != unSpawnable && toSpawnAt[toSpawnAmount] != error)
                toSpawnAmount++;
        }
        if (forceCollectable || (toSpawn.position != EnemySpawn.SpawnPosition.NoRight && toSpawn.position != EnemySpawn.SpawnPosition.Left && toSpawn.position != EnemySpawn.SpawnPosition.Middle))
        {
            transform.localPosition = spawnPosition + Vector3.right * (laneSpread * RunnerHero.current.laneSpot[2].localPosition.x);
            toSpawnAt[toSpawnAmount] = CheckIfSpawnable(objectToSpawn, false);
            if (toSpawnAt[toSpawnAmount] != error)
                toSpawnAmount++;

        }
        if (toSpawnAmount == 0)
        {
            return;
        }
        if (toSpawnAt[toSpawnAmount] == error)
        {
            return;
        }

        GameObject spawnedObject = (GameObject)Instantiate(objectToSpawn);
        if (condition == QuotaCondition.Tutorial && toSpawn.dontSpawnTillDeath)
        {
        }
        else
        {
            if (lastPosition >= toSpawnAmount)
                lastPosition = toSpawnAmount - 1;
            if (lastPosition2 == -1)
                lastPosition2 = lastPosition;
            // On a freshly drawn lane, collectables and Collect sections land midway between the
            // new and previous lanes.
            if (renewedRandom)
            {
                renewedRandom = false;
                if (forceCollectable || condition == QuotaCondition.Collect)
                {
                    try
                    {
                        spawnedObject.transform.position = (toSpawnAt[lastPosition] + toSpawnAt[lastPosition2]) * 0.5f;
                    }
                    catch (System.IndexOutOfRangeException )
                    {
                        // Falls back to the new lane when the previous slot is past the accepted
                        // ones.
                        spawnedObject.transform.position = toSpawnAt[lastPosition];
                    }

                }
                else
                {
                    spawnedObject.transform.position = toSpawnAt[lastPosition];
                }

            }
            else
            {
                spawnedObject.transform.position = toSpawnAt[lastPosition];
            }


            spawnsLeftTillRandom--;
            if (spawnsLeftTillRandom <= 0 || (!forceCollectable && condition != QuotaCondition.Collect))
            {
                lastPosition2 = lastPosition;
                Random.seed -= 14;
                lastPosition = Random.Range(0, 3);
                if (lastPosition2 == lastPosition)
                {
                    lastPosition++;
                    if (toSpawnAmount >= lastPosition)
                        lastPosition = toSpawnAmount - 1;

                    if (lastPosition < 0)
                        lastPosition = 0;
                }

                // Here the lane holds for 3 to 9 placements.
                spawnsLeftTillRandom = Random.Range(3, 10);
                renewedRandom = true;
                Random.seed -= 9;
                if (!forceCollectable && condition == QuotaCondition.Platformer && Random.Range(0, 3) == 0)
                {
                    Random.seed -= 8;
                    renewedRandom = false;
                }
            }

            if (!forceCollectable)
                spawnedObject.transform.Translate(objectToSpawn.transform.position);
            spawnedObject.transform.rotation = RunnerHero.current.transform.rotation;
            spawnedObject.transform.Rotate(objectToSpawn.transform.rotation.eulerAngles);

        }
        if (toSpawn.dontSpawnTillDeath)
        {
            dontSpawnIfAlive = spawnedObject;
        }
        if (toSpawn.pattern != null)
        {
            spawnedObject.animation.AddClip(toSpawn.pattern, toSpawn.pattern.name);
            spawnedObject.animation.clip = toSpawn.pattern;
        }
    }

    /// <summary>
    /// Distance in spawn units, a fifth of the score's distance count: 500 counts give 100. Returns
    /// 0 when the hero, HUD or score is missing.
    /// </summary>
    public static float GetDistance()
    {
        try
        {
            return RunnerHero.current.hudSystem.currentScore.distanceCount * 0.2f;
        }
        catch (System.NullReferenceException)
        {
            return 0;
        }
    }

    /// <summary>
    /// Ends a boss spawner once the hero leaves the boss battle. Any other spawner ends once its
    /// quota is finished or its end distance has passed, and a special spawner also waits until no
    /// enemies remain.
    /// </summary>
    void CheckEnd()
    {
        if (isBossBattleCurrent)
        {
            if (RunnerHero.current.IsBossBattle() == false)
            {
                EndInstant();
            }
            return;
        }

        if (!RunnerHero.current.hudSystem.quotaFinished)
        {
            // An endTime of 0 means no end has been scheduled.
            if (endTime == 0)
                return;
            if (endTime > GetDistance())
                return;

        }



        if (specialSpawner && RunnerEnemy.remainingEnemies.Count > 0) return;

        EndInstant();
    }


    /// <summary>
    /// Schedules the end 5 units ahead, so at distance 120 it comes at 125; a distance that is
    /// already set is kept. Spawn stops placing set spawns from then on.
    /// </summary>
    void End()
    {
        if (condition == QuotaCondition.Tutorial)
        {
            return;
        }
        if (endTime == 0)
        {
            if (condition == QuotaCondition.Tutorial)
            {
                endTime = GetDistance() + 3;
            }
            else
            {
                endTime = GetDistance() + 5;
            }
        }
    }

    /// <summary>
    /// Shared end gate: 0 lets an end through, 1 defers one end, and 2 or more blocks ends.
    /// Allowing lowers any block to 1; disallowing sets 2.
    /// </summary>
    public static void AllowEnd(bool allow)
    {
        if (allow)
        {
            if (CanEnd > 1)
            {
                CanEnd = 1;
            }
        }
        else
        {
            CanEnd = 2;
        }
    }

    /// <summary>
    /// Finishes the section unless a boss, CanEnd or a repeat call holds it back. Once it finishes,
    /// it deactivates and detaches the spawner, hands control to the hero and counts the section.
    /// </summary>
    void EndInstant()
    {
        if (isBossBattleCurrent)
        {
            if (!spawnedOnce)
                return;
            // A boss spawner ends only after its one spawn, and only when the tracked object is
            // inactive while still flagged as dying.
            if (dontSpawnIfAlive != null)
            {
                if (dontSpawnIfAlive.activeSelf)
                    return;
                else
                {
                    if (!dontSpawnIfAlive.GetComponent<RunnerEnemy>().isDying)
                    {
                        return;
                    }
                }
            }
        }

        if (hasEnded)
            return;
        // Tutorials and tile changes bypass the CanEnd gate.
        if (condition != QuotaCondition.Tutorial && !tileJustEnded && !TileCanvas.JustChangedTileSet)
        {
            if (isBossBattleCurrent && !spawnedOnce)
            {
            
                return;
            }
            // A value of 1 defers this call: Update then only runs CheckEnd, and the next call,
            // now seeing 0, ends the section.
            if (CanEnd == 1)
            {

                waitTillEnemiesEnd = true;
                CanEnd = 0;
                return;
            }
            else if (CanEnd >= 2)
            {
                waitTillEnemiesEnd = true;
                return;
            }
        }

        // Set before the side effects, so later calls return early.
        hasEnded = true;


        if (specialSpawner == false)
        {
            if(condition == QuotaCondition.Tutorial && tutorialCondition == TutorialCondition.Ready)
                RunnerHero.current.hudSystem.SwitchToLevel();
        }
        // Detaches so that the hero's movement no longer carries the inactive spawner.
        transform.parent = null;
        gameObject.SetActive(false);
        if (!specialSpawner)
        {

            RunnerHero.current.AllowSectionEnd(true);
        }
        if (specialSpawner)
        {
            RunnerHero.current.currentTutorial.FinishTutorial();
            RunnerHero.current.EndTutorial();
        }
        HasSpawnerEnabled = false;
        // The first non-tutorial section to end turns off the first-run pacing for every spawner.
        if (firstSpawnAll && condition != QuotaCondition.Tutorial)
            firstSpawnAll = false;
        if (condition != QuotaCondition.Tutorial)
            RunnerHero.current.AddSpawnCount();
        // Some tutorials flip the camera and section to backward when they end.
        if (tutorialRotateWhenEnd)
        {
            RunnerHero.current.ChangeCamera(CameraState.Backward);
            RunnerHero.current.ChangeState(MapSectionState.Backward);
        }
    }


    /// <summary>
    /// Allows special enemies in boss fights, unskipped tutorials and special missions, and
    /// otherwise after enough enemy spawns: more than 2 past mission 30, more than 3 past mission
    /// 15, and more than 6 below that. For example, mission 20 with 4 spawns allows them.
    /// </summary>
    public bool CanSpawnSpecial()
    {
        if (isBossBattleCurrent)
            return true;

        if (condition == QuotaCondition.Tutorial && TutorialObject.tutorialSkip == false)
            return true;

        if (RunnerHero.current.HasSpecialMission()
            && RunnerHero.current.GetMission().missionMapDetails.special.hasSpecialEnemyAlready)
            return true;
        if (RunnerHero.current.GetMission().missionNumber > 30)
        {
            if (RunnerHero.current.GetSpawnCountForEnemies() > 2)
                return true;
        }
        
        else if (RunnerHero.current.GetMission().missionNumber > 15)
        {
            if (RunnerHero.current.GetSpawnCountForEnemies() > 3)
                return true;
        }
        else 
        {
            if (RunnerHero.current.GetSpawnCountForEnemies() > 6)
                return true;
        }
        return false;


    }

    /// <summary>
    /// Spawn and EndInstant wait on this object.
    /// </summary>
    GameObject dontSpawnIfAlive = null;

    /// <summary>
    /// Absolute distances at which the next generic enemy and the next doodad may come.
    /// </summary>
    float suddenEnemySpawnNext = 0;
    float suddenDoodadsSpawnNext = 0;



    /// <summary>
    /// Absolute distance of the next collectable.
    /// </summary>
    float collectableSpawn = 0;
    float collectableSpawnAmount = -1;

    /// <summary>
    /// Gate for rare collectables: positive blocks them, zero or below allows them.
    /// </summary>
    float lastTimeCollectableSpawn = 0;

    bool suddenEnemySpawned = false;

    /// <summary>
    /// When positive, replaces the next set gap once.
    /// </summary>
    public float suddenOffset;
    static int forceCollectableLane = -1;

    /// <summary>
    /// The lane is a slot index into the accepted lanes and is applied on the next filler pass.
    /// </summary>
    public static void ChangeCollectableLane(int lane)
    {
        forceCollectableLane = lane;
    }

    bool spawnIsGenericEnemy;
    bool spawnCollectableCheckGap;
    /// <summary>
    /// Absolute end distance, with 0 meaning none; CheckEnd ends the section once distance reaches
    /// it.
    /// </summary>
    float endTime = 0;
    bool hasEnded = false;
    /// <summary>
    /// Set when CanEnd defers an end; Update then only runs CheckEnd.
    /// </summary>
    bool waitTillEnemiesEnd = false;
    public static int CanEnd;
}
