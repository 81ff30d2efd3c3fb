using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

public partial class RunnerHero : MonoBehaviour {
	
	/// <summary>
	/// Full value of the skill charge meter. skillCharge starts at 1 and grows by Time.deltaTime,
	/// so the meter fills after about 59 scaled seconds unless AddExtraChargeBar adds to it;
	/// reaching this value calls ResetSkill.
	/// </summary>
	private const int chargeSeconds = 60;
	/// <summary>
	/// Gates every keyboard shortcut, the debug logging and the ForceLag stall in this class; with
	/// it false, only touch and mouse input reach the controls.
	/// </summary>
	public static bool DebugMode = false;
	
	public MissionMapSettings missionMapSettings;
	public MissionMapSettings missionMapSettingsForced;
	public static bool FirstPlay = false;

	public static bool quickStartGame = false;
	
	/// <summary>
	/// When not null, GetMission returns this instead of the inspector's missionMapSettings, so
	/// every special-mission lookup follows the mission chosen before the scene loaded.
	/// </summary>
	public static MissionMapSettings SelectedMission;

	
	public Collider AttackBoundary;
	public SlotMachineRewardType slotMachineBonus = SlotMachineRewardType.None;
	
	public SpawnableData shurikenObject;
	
	public ImpactDistortion HitConfirmParticle;
	public ParticleSystem finishStarParticle;
	public GameObject KillParticle;
	public GameObject introGameObject;
	public GameObject introGameObjectTap;
	public GameObject MainPivot;
	public Animator cameraAnimator;
	public Material buffMaterial;
	
	
	/// <summary>
	/// Set both in the constructor and in Awake, so the static helpers DestroySpawnDistance,
	/// GetSpawnCountStatic and PlaySound reach the most recently created hero.
	/// </summary>
	public static RunnerHero current;
	
	public static bool StoryMode;
	public static float StoryScore;
	public static int StoryLevel;
	public static int StoryScene;
	
	public SpawnableData alertBalloon;
	public CantAttackBalloon cantAttackBalloon;
	public Sprite alertBalloonEvade;
	public Sprite alertBalloonSword;
	public Sprite alertBalloonShuriken;
	public Sprite alertBalloonArrow;
	public GameObject MainCameraPivot;
	public GameObject[] rubySkillParticle;
	public CameraRunner3DSystem cameraRunner;
	public MainCharacterModel playerModel;
	public HudSystem hudSystem;
	/// <summary>
	/// Contains a list of pivots from a given path from a tileset
	/// This is used to achieve on-rails movement
	/// </summary>
	private Transform[] pivotPath;
	/// <summary>
	/// Three lane markers indexed 0, 1 and 2. Move maps a lane direction of -1, 0 or 1 to
	/// laneSpot[direction+1], and the chosen marker's local x becomes spotX.
	/// </summary>
	public Transform[] laneSpot;
	public CinematicCamera cinematicCamera;
	public Transform DamageSlash;
	public ScorePopup scorePopup;
	public GameObject dizzyStars;


	/// <summary>
	/// Animator parameter hashes, -1 until InitMecanimAll fills them in Awake with
	/// Animator.StringToHash. They are static, so every instance shares the same hashes, and every
	/// ActivateState call depends on Awake having run first.
	/// </summary>
	static int m_Speed = -1, m_Direction = -1, m_Jump = -1, m_Slide = -1, m_Death = -1, m_DeathPitfall = -1,
		m_SharpTurn = -1, m_SpinAttack = -1, m_Stun = -1, m_Slash = -1, m_SlashHiccup = -1,
		m_ShurikenLock = -1, m_ShurikenShot = -1, m_PrepareSword = -1, m_Backward = -1, m_BossBattle = -1;
	public static ControlScheme controlScheme;


	public bool godMode = false;
	public bool collisionBugsFallback = true;
	public bool allowTurnTile = true;
	/// <summary>
	/// Per-action permission flags (jump, slide, shuriken, tapAttack, moveLeft, moveRight) checked
	/// before each move. Tutorials change them through StartTutorial and EndTutorial.
	/// </summary>
	public MoveList moveList = new MoveList();
	
	/// <summary>
	/// -1 while skidding left through a turn, 1 while skidding right, and 0 otherwise. Any non-zero
	/// value blocks slashing, jumping, sliding and lane changes until SkidTurnEnd resets it at the
	/// turn pivot.
	/// </summary>
	public int skidTurnDirection = 0;
	private CharacterController playerController;
	private CharacterController controller;
	private Rigidbody rigidbody;

	/// <summary>
	/// Upper limit for movementSpeed while the state is Falling; UpdateRunSpeed raises the speed by
	/// 30 per second until it reaches this cap.
	/// </summary>
	public static int fallingSceneSpeed = 100;
	/// <summary>
	/// Static because UpdateSpeed recomputes them from the spawn count as 30 and 12 times
	/// GetSpeedValue; the initial values here hold only until Awake calls UpdateSpeed.
	/// </summary>
	public static float runSpeed = 30f, walkSpeed = 12f;
	private bool isCover = false;
	
	public TutorialObject currentTutorial = null;
	
	public int comboCounter = 0;
	
	/// <summary>
	/// One-frame veto: Slash returns early and UpdateSwipe treats the touch as already acted on.
	/// Update clears it at the end of every frame, so it must be set again each frame it should
	/// hold.
	/// </summary>
	public bool cancelSlash;

	/// <summary>
	/// When true, UpdateGravity does nothing and Update aims the hero straight at the pivot in
	/// three dimensions instead of at a point at its own height.
	/// </summary>
	private bool onRailNoGravity = false;
	/// <summary>
	/// When true, the hero keeps its pitch, and RunForward counts a pivot as reached only if the
	/// hero is within 2 units of the pivot's height.
	/// </summary>
	private bool onRailWithY = false;
	/// <summary>
	/// Taken from MapSectionLockX together with onRailLockToArray; ActivateSection resets it to 0
	/// whenever it releases the lock.
	/// </summary>
	private float onRailLockToTime = 0;
	
	/// <summary>
	/// If onRailRotate is true, then the onRail object will rotate
	/// to to look at the next pivot regardless of any camera view set.
	/// </summary>
	private bool onRailRotate = true;
	/// <summary>
	/// Used as the interpolation factor per second when turning toward the next pivot. Update
	/// replaces any positive value with 1000, so in practice only 0 (set at a failed turn) stops
	/// the heading from snapping.
	/// </summary>
	private float onRailTurnSpeed = 3f;
	/// <summary>
	/// -1 means no lane lock; 0 to 2 is a lane index set from a MapSectionLockX. While it is not
	/// -1, Move refuses every lane change.
	/// </summary>
	private int onRailLockToArray = -1;
	/// <summary>
	/// Drives UpdateRunSpeed: Falling, Standing and Walk each have their own speed ramp, and every
	/// other state uses the running rules.
	/// </summary>
	public MapSectionState state = MapSectionState.Default;
	/// <summary>
	/// Index into pivotPath of the pivot the hero is heading toward. RouteEnded and IsAtEnd report
	/// true once it reaches pivotPath.Length.
	/// </summary>
	public int currentPivot = 0;
	public PivotContainer primaryPivot;
	
	public bool forceNoTurns;
	
	// GUI
	public GameObject reviveHudOriginal;
	public GameObject reviveHud;
	
	public RunnerHeroHitBox slashHitBox;
	
	public BuffSkills selectedCurrentBuffForce;
	public BrushLetterbox brushLetterBox;
	
	public SuddenLoadScreen suddenLoadScreen;
	[HideInInspector]
	public BuffSkill currentBuff;
	
	// Customize Character
	public static BuffSkills selectedCurrentBuff;
	public static int selectedCharacterId;
	public static int selectedShurikenSelect;
	public static int selectedWeaponSelect;
	public static int selectedScarfSelect;
	public static CharacterSkill selectedSkill = CharacterSkill.HorizontalSlash;
	public static bool WentToGameplayOrMenu = false;
	
	private bool shurikenMode;
	public TileCanvas tileCanvas;
	
	
	private float timeWhenStart;
	private bool bossBattle = false;
	/// <summary>
	/// One-shot bonus handed to the next run; Awake copies it into slotMachineBonus and resets it
	/// to None.
	/// </summary>
	public static SlotMachineRewardType NextSlotMachineBonus = SlotMachineRewardType.None;
	public static int StoryContinues = 3;

	private TileAmbience currentAmbience;
	public static bool ShowSplashIntro;
	public Transform specialSpawns;
	public Transform backwardSpawns;
	private bool usedBulletTime = false;
	/// <summary>
	/// Seconds of invincibility left. GiveTemporaryInvincibility sets it to 2,
	/// UpdateTemporaryInvincibility counts it down with scaled time, and isInvincible reports true
	/// while it is above zero.
	/// </summary>
	private float temporaryInvincibility = 0f;
	private bool platformEnding;
	private bool isCovering = false;
	private Transform coverObject;
	private bool pitfallZone = false;

	/// <summary>
	/// True while StartClashableFrames waits for the player's press; KillMe ignores every death
	/// during this window.
	/// </summary>
	public bool clashable = false;
	
	public int shurikenStock = 0;
	
	
	
	/// <summary>
	/// The timed section of the last activated pivot. Update applies its state and camera once
	/// timeSinceLastPivot passes timeToActivate, then clears it so it fires only once.
	/// </summary>
	private MapSectionTimed currentTimedSection;
	private float timeSinceLastPivot;

	/// <summary>
	/// Set by ActivateSection when a loop start is entered. It only matters as a non-null check for
	/// loop-end pivots and as the source of GetDoodads.
	/// </summary>
	private MapSectionLoopStart loopStart;
	/// <summary>
	/// Pivot index recorded at loop start; a loop-end pivot rewinds currentPivot to it.
	/// </summary>
	private int loopStartPivot;

	/// <summary>
	/// The loop still being worked through; EndLoopSection asks it for the next spawner and clears
	/// it when the loop finishes.
	/// </summary>
	private MapSectionLoopStart mapSectionLoop;
	/// <summary>
	/// Hero position recorded at loop start. Vector3.zero doubles as "no loop recorded", so a
	/// loop-end pivot reached with this at zero does nothing.
	/// </summary>
	private Vector3 loopStartPos = Vector3.zero;
	/// <summary>
	/// Heading used for forward motion, casts and tilt. It is kept separate from
	/// transform.rotation, which Update flattens or restores each frame.
	/// </summary>
	private Quaternion moveRotation = Quaternion.identity, loopStartRotate;

	/// <summary>
	/// Counts how many spawners of the current loop have been enabled; ActivateSection resets it to
	/// 0 at each loop start.
	/// </summary>
	private int loopQueue = 0;

	/// <summary>
	/// Forward speed in units per second along moveRotation. Negative values move the hero
	/// backward, as in BackStep or knockback after some deaths.
	/// </summary>
	private float movementSpeed = 16;
	/// <summary>
	/// Camera field of view read in Awake; every shake and slowdown coroutine narrows the view from
	/// this value and restores it when it ends.
	/// </summary>
	private float originalFOV = 90f;
	


	/// <summary>
	/// assurance that the given enable queue is done
	/// </summary>
	private bool skipSection = false;
	/// <summary>
	/// While true, Update calls EndLoopSection every frame; EndLoopSection clears it when it
	/// enables the next spawner or ends the loop.
	/// </summary>
	private bool allowSectionEnd = false;

	
	/// <summary>
	/// Camera angle last applied by ChangeCamera. BackwardScene compares against it, and many lane
	/// and attack checks mirror their results when it is Backward.
	/// </summary>
	public CameraState currentAngle = CameraState.Default;

	/// <summary>
	/// Record which animator parameters were set this frame, so ResetMecanimValues can clear Stun,
	/// Slash, ShurikenShot and SlashHiccup in LateUpdate and make them behave as one-frame pulses.
	/// </summary>
	bool m_Stun_bool, m_Slash_bool, m_ShurikenShot_bool, m_SpinAttack_bool,
		m_Slide_bool, m_Jump_bool, m_SlashHiccup_bool;
	
	public GameObject skillEffectsParent;
	public GameObject[] skillActivateEffects;
	public GameObject skillGenericActivateEffects;
	private bool cinematicPause;
	public Transform specialFirstSpawner;
	public Transform[] specialAddSpawners;
	public Transform[] specialOnlySpawners;
	
	private bool specialMissionInit = false;

	/// <summary>
	/// The costume's active skill once the charge meter has filled, and None while it is charging;
	/// RemoveBuff and ChangeBuff compare currentBuff against it.
	/// </summary>
	private BuffSkills equippedSkill = BuffSkills.None;
	public CharacterSkill characterSkill = CharacterSkill.All;
	public float tiltRotation;
	public bool reverseCameraAfterTurn = false;
	/// <summary>
	/// Set to 10 by ChangeCamera and lowered by one in every LateUpdate, so it stays non-zero for
	/// ten frames after a camera change.
	/// </summary>
	public int cameraJustChanged = 0;
	public bool rotateAfterDelay = false;
	/// <summary>
	/// While rotateAfterDelay is set, UpdateCamera lowers this by the HUD distance count every
	/// frame and switches to the backward camera once it is no longer positive.
	/// </summary>
	public float cameraRotateDelay = 0;

	private bool fogBoss;
	
	private bool bossCamera;
	
	
	private bool stopRunning;
	
	
	private Vector3 lastPosition = Vector3.zero;

	public bool isDying;

	public TextMesh comboTextPopup, scoreTextPopup;
	public GameObject splatterCombo, splatterScore;
	public bool swipeSlash = false;
	public AlertIcon swipeSlashDirection = AlertIcon.Up;

	int slashAnimation = 0;
	AttackType lastAttackUsed;
	
	private float lastAttackDistance;
	
	/// <summary>
	/// Seconds accumulated toward chargeSeconds; it restarts at 1, not 0, after each ResetSkill.
	/// </summary>
	private float skillCharge = 1f;
	
	private float jumpStrength;
	public PlatformState platformState = PlatformState.None;


	private bool doubleSlide = false;
	private bool doubleJump = false;
	/// <summary>
	/// Local z distance in front of the model within which a sword hit lands. It is also the range
	/// UpdateLockAutoSlash uses for locked enemies.
	/// </summary>
	private float attackRange = 13f;
	/// <summary>
	/// SlashToPoint slashes when the closest enemy is nearer than this and throws a shuriken
	/// otherwise; UpdateRemoveOutOfSightLock also unlocks enemies nearer than this.
	/// </summary>
	private float blindAttackRange = 20f;
	private float attackRangeSecondLane = 3f;


	/// <summary>
	/// Length of every targeting cast; RaycastGameDirection adds its 7-unit back offset on top, for
	/// 87 units in total.
	/// </summary>
	private float shurikenRange = 80f;
	/// <summary>
	/// Target local x of the model, compared against thresholds of 0, ±1 and ±1.1 to tell the
	/// middle lane from the side lanes. AnimateMove slides the model toward it.
	/// </summary>
	private float spotX;

	/// <summary>
	/// Remembers the side of the previous lane swipe; MoveIncrements attempts a spin attack
	/// whenever the side changes.
	/// </summary>
	private bool LastMoveWasLeft = false;
	private bool slashIsSpinAttack = false;
	
	private Vector3 firstPressSlash;
	private Vector3 firstPress = new Vector3(1,1,1);
	public bool gestureSlash, gestureShuriken, finishedGesture;
	public bool allowButtonMove = true;
	
	private bool didAction;

	private float fingerStartTime = 0.0f;

	private bool isSwipe = false;
	
	private bool isBlocking = false;
	private bool justFinishedBlocking = false;
	private bool fastForward;

	private bool enemyIsNear;

	private bool platformer;
	public bool straightLane;
	public float elevationRotation;

	private bool editedMechanim;

	private float mecanimDirection;

	private const float slashRadius = 3f;
	
	private Vector2 fingerStartPos = Vector2.zero;
	/// <summary>
	/// minSwipeDist and swipeMagnitude are recomputed every frame by UpdateSwipe from sensitivity
	/// and screen DPI, so these initial values are replaced before first use; the two times are in
	/// seconds.
	/// </summary>
	private float minSwipeDist = 12.0f;
	private float minSwipeTime = 0.03f;
	private float maxSwipeTime = 0.5f;
	private float swipeMagnitude = 3f;

	
	public bool endScreenWindowActive = false;
	public QuickPlaySystem quickPlaySystem, endScreenWindow;
	
	/// <summary>
	/// Set to 4 by BombScreen and lowered by one in every LateUpdate, so IsBombScreen reports true
	/// for four frames.
	/// </summary>
	private int bombScreenFrames = 0;
	
	public Vector3 nearestEnemyPosition = Vector3.zero;

	/// <summary>
	/// Downward speed in units per second that UpdateGravity applies through the
	/// CharacterController.
	/// </summary>
	private const float gravity = 16f;
	public float lastZ = -1;
	
	
	/// <summary>
	/// A jump or slide requested at a moment when it could not run (groggy, a double move, or a
	/// costume without double moves). DoQueue replays it after StateToNone.
	/// </summary>
	private PlatformState queueMove = PlatformState.None;


	/// <summary>
	/// Running counter used modulo the six ruby particles, so each pickup reuses the oldest
	/// particle.
	/// </summary>
	private int rubyParticleCount = 0;
	public Transform pickupConfirmParticle;
	private Vector3[] rubySkillParticleOffset;
	public Animation chargeFeedbackObject;
	
	private bool fastForwardToggle = false;
	private bool isClashing;
	private bool bulletTimeDash;
	private bool moveHeld;
	private bool returnToX;
	private float nextSoundStep = 0;
	/// <summary>
	/// Three-step speed burst handled by UpdateRunSpeed: quickSpeedup raises speed to 1.75 times
	/// run speed, quickSpeedupSlash doubles it after a sword kill, and quickSpeedupSlashSlowdown
	/// then brakes back to run speed at 500 per second.
	/// </summary>
	private bool quickSpeedupSlash, quickSpeedupSlashSlowdown, quickSpeedup;
	
	public bool slotMachineFound = false;
	public GameObject slotMachineScreen;
	
	/// <summary>
	/// Forces IsGroggy to true for the length of Groggy, before the animator has entered a Stun
	/// state, so the lane moves Groggy makes do not open the slash hit box.
	/// </summary>
	private bool quickGroggyCheck;
	public AudioClip smashDoodadAudio;
	public GameObject smashParticle;
	private bool hasAutoLock = true;
	
	
	int slashMoveSpeed = 6;

	
	/// <summary>
	/// Runs when Unity creates the component and sets current right away, so the static accessors
	/// reach this instance even before Awake (which sets it again).
	/// </summary>
	public RunnerHero() {
		current = this;
		if (quickStartGame)
		{
			ShowSplashIntro = false;
		}
		if (selectedCurrentBuffForce != BuffSkills.None) {
			selectedCurrentBuff = selectedCurrentBuffForce;
		}
	}
	
	/// <summary>
	/// Creates the revive HUD from its prefab the first time it is asked for and hands back the
	/// same instance after that.
	/// </summary>
	private GameObject GetReviveHud() {
		
		if(reviveHud == null){
			reviveHud = (GameObject)GameObject.Instantiate(reviveHudOriginal);
		}
		return reviveHud;
	}
	
	/// <summary>
	/// Marks the tutorial as skipped for the session. The TimesAppOpened key is written with 1, and
	/// FirstPlay cleared, only when the key is not yet stored, so later runs leave an existing
	/// count alone.
	/// </summary>
	public void FinishTutorial() {
		TutorialObject.tutorialSkip = true;
		string appOpenedKey = "TimesAppOpened";
		if(!PlayerPrefs.HasKey(appOpenedKey)) {
			FirstPlay = false;
			PlayerPrefs.SetInt(appOpenedKey, 1);
		}
		Debug.Break();
	}
	
	/// <summary>
	/// Returns four entries, each spawner listed twice, so AddGenericsToSpawn appends the special
	/// and backward spawners two times each.
	/// </summary>
	public Transform[] GetGenericSpawns () {
		return new Transform[]{
			specialSpawns, specialSpawns,
			backwardSpawns, backwardSpawns
		};
	}
	
	/// <summary>
	/// Number of times a loop's own spawn queue is repeated; a special mission's value wins when
	/// above zero, otherwise 2. A value of 0 in the mission falls back to 2.
	/// </summary>
	public int GetMultiplyTrapsSpawner() {
		if(HasSpecialMission() && GetMission().missionMapDetails.special.multiplySpawnTraps > 0) {
			return GetMission().missionMapDetails.special.multiplySpawnTraps;
		}
		return 2;
	}
	
	/// <summary>
	/// Same fallback rule as GetMultiplyTrapsSpawner: the mission's interval when positive,
	/// otherwise 8.
	/// </summary>
	public int GetBossInterval () {
		if(HasSpecialMission() && GetMission().missionMapDetails.special.bossInterval > 0) {
			return GetMission().missionMapDetails.special.bossInterval;
		}
		return 8;
	}
	
	/// <summary>
	/// Rewrites a loop's enable queue in this order: the special first spawner (if any), the loop's
	/// own spawners repeated GetMultiplyTrapsSpawner times, the four generic entries, and then the
	/// special add spawners. Example: 3 spawners with the default multiplier 2 and no special
	/// mission give 3×2 + 4 = 10 entries. The scratch buffer holds 20, so the combined count must
	/// stay within 20.
	/// </summary>
	public void AddGenericsToSpawn(MapSectionLoopStart loopStart) {
		// genericsAdded makes the rewrite happen once per loop start; entering the same loop again
		// keeps the already expanded queue.
		if (loopStart.genericsAdded)
		{
			return;
		}
		Transform[] addSpawns = GetGenericSpawns();
		Transform[] newEnableQueue = new Transform[20];
		int queueIndex = 0;
		if(HasSpecialMission()) {
			InitializeSpecialMission();
			// A special mission with only-spawners replaces the whole queue with them, skipping
			// the loop's own and the generic spawners.
			if(specialOnlySpawners.Length > 0){
				Debug.Break();
				loopStart.enableQueue = specialOnlySpawners;
				loopStart.genericsAdded = true;
				return;
			} else {
				if(specialFirstSpawner != null) {
					newEnableQueue[queueIndex] = specialFirstSpawner;
					queueIndex++;
				}
			}
		}
		
		// The modulo cycles through the original queue, so with multiplier 2 the order is A B C A
		// B C rather than A A B B C C.
		for (int i = 0; i < loopStart.enableQueue.Length * GetMultiplyTrapsSpawner(); i++)
		{
			newEnableQueue[queueIndex] = loopStart.enableQueue[i % loopStart.enableQueue.Length];
			queueIndex++;
		}
		
		for (int i = 0; i < addSpawns.Length; i++)
		{
			newEnableQueue[queueIndex] = addSpawns[i];
			queueIndex++;
		}
		
		
		
		
		// InitializeSpecialMission is guarded by specialMissionInit, so this second call returns
		// at once; it only makes sure the arrays read below exist.
		if(HasSpecialMission()) {
			InitializeSpecialMission();
			if(specialAddSpawners.Length > 0){
				for (int i = 0; i < specialAddSpawners.Length; i++)
				{
					newEnableQueue[queueIndex] = specialAddSpawners[i];
					queueIndex++;
				}
			}
		}
		
		
		// Copies only the filled slots, so the queue stored on the loop has no trailing null
		// entries.
		Transform[] filledQueue = new Transform[queueIndex];
		
		for (int i = 0; i < filledQueue.Length; i++)
		{
			filledQueue[i] = newEnableQueue[i];
		}
		
		loopStart.enableQueue = filledQueue;
		loopStart.genericsAdded = true;
	}
	
	public Transform GetGenericBossSpawn() {
		return RunnerEnemySpawnerChapterBoss.current.transform;
	}
	
	
	/// <summary>
	/// Integer division groups areas in threes: areas 0 to 2 give scene 0, and areas 3 to 5 give
	/// scene 1.
	/// </summary>
	public int GetScene() {
		return GetMission().GetAreaNumber()/3;
	}
	
	
	/// <summary>
	/// Only these five skills can be fired by hand, and none of them in a backward scene; every
	/// other skill reports false.
	/// </summary>
	public bool CanUseSkill() {
		switch (currentBuff.skill)
		{
			case BuffSkills.BackStep:
			case BuffSkills.RunStep:
			case BuffSkills.BulletTime:
			case BuffSkills.SlashAll:
			case BuffSkills.Sprint:
				return BackwardScene() == false;
		}
		return false;
	}
	
	/// <summary>
	/// The splash intro is shown only once the tutorial has been skipped and ShowSplashIntro asks
	/// for it.
	/// </summary>
	public bool ShowIntro() {
		if (TutorialObject.tutorialSkip == false)
			return false;
		return ShowSplashIntro;
	}
	
	
	public void RemoveEquippedBuff() {
		ChangeBuff(BuffSkills.None);
		equippedSkill = BuffSkills.None;
	}
	
	/// <summary>
	/// Ends the current buff. Bullet time drops the equipped skill and records usedBulletTime,
	/// after which any later removal also drops it. An equipped skill is dropped only once useLeft
	/// reaches zero. Any other temporary buff hands control back to the equipped skill. SpeedUp and
	/// Magnet leave 2 seconds of invincibility behind.
	/// </summary>
	public void RemoveBuff() {
		if (currentBuff.skill == BuffSkills.None)
		{
			return;
		}
		// SpeedUp and Magnet end with a grace period, so the player is not hit in the same instant
		// the protection ends.
		if (currentBuff.skill == BuffSkills.SpeedUp || currentBuff.skill == BuffSkills.Magnet) {
			GiveTemporaryInvincibility();
		}
		DisableSkillParticle();

		if (currentBuff.skill == BuffSkills.BulletTime)
		{
			usedBulletTime = true;
			GiveTemporaryInvincibility();
			RemoveEquippedBuff();
		} 
		else if (usedBulletTime) {
			RemoveEquippedBuff();
		}
		else if (currentBuff.skill == equippedSkill) {
			// A use-limited equipped skill is kept while it has uses left and is dropped at zero,
			// which restarts the charge meter.
			if (currentBuff.useLeft <= 0) {
				RemoveEquippedBuff();
			}
		} else {
			// A pickup buff ended, so the equipped skill, which may be None, becomes current
			// again.
			ChangeBuff(equippedSkill);
		}
	}
	
	/// <summary>
	/// Fills the meter only after the tutorial and only while no buff is active, so the meter
	/// pauses while a skill or pickup is in effect.
	/// </summary>
	private void UpdateSkillCharge() {
		if (TutorialObject.tutorialSkip == false)
			return;
		if (currentBuff.skill != BuffSkills.None)
			return;
		if (DebugMode)
		{
			if (Input.GetKey(KeyCode.F3)) {
				skillCharge += Time.deltaTime * 1000;
			}
		}
			
		// On the frame the meter fills, ResetSkill equips the skill and the early return skips the
		// HUD update, because ResetSkill already drew a full meter.
		if (skillCharge < chargeSeconds)
		{
			skillCharge += Time.deltaTime;
			if (skillCharge >= chargeSeconds)
			{
				ResetSkill();
				return;
			}
		}
		hudSystem.UpdateSkillCharge(skillCharge, chargeSeconds);
	}
	
	public void ResetSkill() {
		ResetSkill(false);
	}
	
	/// <summary>
	/// Shows the use-skill button (in tutorial mode even before the tutorial is skipped), restarts
	/// the meter at 1 and draws it as full.
	/// </summary>
	public void ResetSkill (bool skillTutorial) {
		if(skillTutorial == true){
			hudSystem.useSkillButton.SetActive(true);
		} else {
			if (TutorialObject.tutorialSkip) {
				hudSystem.useSkillButton.SetActive(true);
			}
		}
		skillCharge = 1;
		
		hudSystem.UpdateSkillCharge(chargeSeconds, chargeSeconds);
		
		// Once the skill is used, it goes back to the equipted skill
		if (currentBuff.skill == BuffSkills.None)
		{
			// With no buff running, the costume's skill becomes both the equipped and the current
			// buff; if a buff is running, only equippedSkill changes, and RemoveBuff switches to
			// it later.
			equippedSkill = playerModel.costume.activeSkill;
			ChangeBuff(equippedSkill);
		} else {
			// Otherwise, the skill upgrades
			equippedSkill = playerModel.costume.activeSkill;
		}
	}
	
	public bool AutoKillPassingEnemies() {
		return false;
	}
	
	public void useTileAmbience(TileAmbience ambience) {
		if (currentAmbience !=null) {
			currentAmbience.DisableAmbience();
		}
		currentAmbience = ambience;
	}

	public bool isSkillUsed(){
		return currentBuff.useSkill;
	}
	
	/// <summary>
	/// Does nothing while the current buff is already in use or cannot be fired here. Sprint only
	/// sets fastForward, which UpdateRunSpeed consumes on the next frame as one speed jump.
	/// </summary>
	public void ActivateCurrentSkill() {
		if (currentBuff.useSkill) {
			return;
		}
		if (CanUseSkill() == false)
			return;
		
		if (currentBuff.skill == BuffSkills.Sprint) {
			fastForward = true;
			return;
		}
		bool skill = false;
		// ActivateSkill's result decides whether the use is counted and the activation effects
		// play; AnimateUseBuff reads the updated use count for its score popup.
		if (currentBuff.ActivateSkill()) {
			hudSystem.AddActiveSkillUse();
			AnimateUseBuff();
		}
	}
	
	/// <summary>
	/// Always sets the timer to 2 seconds, so a second call restarts the window rather than adding
	/// to it.
	/// </summary>
	public void GiveTemporaryInvincibility() {
		temporaryInvincibility = 2f;
	}
	
	private void UpdateTemporaryInvincibility() {
		if (temporaryInvincibility > 0f)
		{
			temporaryInvincibility -= Time.deltaTime;
			if (temporaryInvincibility <= 0f)
			{
				
			}
		}
	}
	
	// IKLookAt is private in PlayerCostume, so it is reached through SendMessage.
	private void LookAtUpcomingEnemy() {
		// Picks, among active enemies in front of the model (positive dot product with its forward
		// vector), the one with the smallest squared distance. When none qualifies,
		// nearestEnemyPosition keeps its old value and no look-at is sent.
		float nearest = float.MaxValue;
		foreach (GameObject enemy in RunnerEnemy.remainingEnemies) {
			Vector3 offset = enemy.transform.position - playerModel.transform.position;
			if (enemy.activeInHierarchy && Vector3.Dot(offset, playerModel.transform.forward) > 0f && offset.sqrMagnitude < nearest) {
				nearest = offset.sqrMagnitude;
				nearestEnemyPosition = enemy.transform.position;
			}
		}
		if (nearest < float.MaxValue) {
			playerModel.costume.SendMessage("IKLookAt", nearestEnemyPosition);
		}
	}
	
	/// <summary>
	/// Not a pure query: when the only protection left is an active Magnet buff, the check itself
	/// uses the magnet up, removes it, grants 2 seconds of invincibility and plays hit effects.
	/// Because the timer check comes first, the magnet is not used up while that grace period runs.
	/// </summary>
	public bool isInvincible() {
		if (IsBulletTime()) {
			return true;
		}
		if (godMode || isSkillUsableTime(BuffSkills.ExtraLife) || isSkillUsableTime(BuffSkills.SpeedUp)) {
			return true;
		}
		
		if (temporaryInvincibility > 0f)
		{
			return true;
		}
		
		if (isSkillUsableTime(BuffSkills.Magnet)) {
			RemoveBuff();
			GiveTemporaryInvincibility();
			playerModel.SlashHit();
			ShowDustAttack();
			Quake();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Refreshes the HUD buff display on every query, so callers that check each frame also keep
	/// the HUD current.
	/// </summary>
	private bool isSkillUsableTime(BuffSkills skill) {
		bool returnValue = currentBuff.isUsableTime(skill);
		hudSystem.UpdateBuff();
		return returnValue;
	}
	
	public float BuffTimeLeft() {
		return currentBuff.useLeft;
	}
	
	public bool hasBuff () {
		if (currentBuff == null)
		{
			return false;
		}
		return true;
	}
	
	
	/// <summary>
	/// Time-limited buffs are checked through isUsableTime and use-counted buffs through isUsable;
	/// both refresh the HUD. A null buff counts as unusable.
	/// </summary>
	public bool isSkillUsable(BuffSkills skill) {
		if (currentBuff == null) {
			return false;
		}
		if (currentBuff.isTime)
		{
			return isSkillUsableTime(skill);
		}
		bool returnValue = currentBuff.isUsable(skill);
		hudSystem.UpdateBuff();
		return returnValue;
	}
	
	public bool IsBossBattle() {
		return bossBattle;
	}
	
	public void ActivateBossBattle(){
		bossBattle = true;
	}
	
	/// <summary>
	/// Reads the position in the model's local space; a local x within ±3 counts as the same lane.
	/// </summary>
	public bool IsSameLane(Vector3 position) {
		Vector3 localPosition = GetTransformPoint(position);
		if (DebugMode)
		{
			Debug.Log(localPosition);
		}
		
		if (localPosition.x < -3f || localPosition.x > 3f) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Turn tiles are refused during a forced no-turn section, a boss battle, the tutorial, a
	/// pending post-turn camera reversal, right after a tile ends, and in backward scenes.
	/// </summary>
	public bool isTurnTileAllowed() {
		if (this.forceNoTurns == true)
			return false;
		if (bossBattle)
			return false;
		if (!TutorialObject.tutorialSkip)
			return false;
		if (reverseCameraAfterTurn)
			return false;
		if (RunnerEnemySpawner.tileJustEnded)
			return false;
		if (BackwardScene())
			return false;
		
		return allowTurnTile;
	}
	
	
	public void RestartInit () {
		
		
		
	}
	
	
	/// <summary>
	/// The sign follows the running direction: +5 when the camera faces backward and -5 otherwise.
	/// </summary>
	public static float DestroySpawnDistance() {
		if (current.BackwardScene()) {
			return 5f;
		} else {
			return -5f;
		}
	}
	/// <summary>
	/// quick button to start tutorial action in gameplay (stack style)
	/// </summary>
	/// <param name="tutorialAction">Tutorial action.</param>
	public void StartTutorial (TutorialAction tutorialAction, TutorialObject newTutorial) {
		// The tutorial is stored before MoveList receives the action, so HasTutorial is already
		// true while MoveList reacts.
		currentTutorial = newTutorial;
		moveList.StartTutorial(tutorialAction);
	}
	
	public bool HasTutorial() { 
		return currentTutorial != null;
	}
	
	/// <summary>
	/// Clears enemies and the quota whether or not a tutorial is active. MoveList is restored only
	/// once the tutorial is skipped, and the score is reset only if a tutorial object was running.
	/// </summary>
	public void EndTutorial () {
		if (DebugMode)
		{
			Debug.Log("EndTutorial()");	
		}
		if (TutorialObject.tutorialSkip)
		{
			moveList.EndTutorial();
		}
		current.hudSystem.DisableQuota();
		RunnerEnemy.KillAllEnemies();
		
		// The score is reset only when a tutorial object was active, so points earned during the
		// tutorial do not carry into the run.
		if (currentTutorial != null)
		{
			
			current.hudSystem.ResetScore();
		}
		
		hudSystem.tutorial = false;
		currentTutorial = null;
	}
	
	/// <summary>
	/// Measured in scaled time from Start, and clamped to 0 if read before timeWhenStart is set.
	/// </summary>
	public float TimeSinceSceneStart() {
		float elapsed = Time.time - timeWhenStart;
		if (elapsed < 0) {
			elapsed = 0;
		}
		return elapsed;
	}
	
	/// <summary>
	/// Parents the scarf trail to the hero so it travels with a teleport instead of streaking
	/// across the jump.
	/// </summary>
	public void StartTeleport () {
		if (playerModel.costume.hasScarf) {
			if (playerModel.equipments.scarf.trailObj != null) {
				playerModel.equipments.scarf.trailObj.transform.parent = transform;
			}
		}
	}
	
	/// <summary>
	/// Detaches the trail again and restores unit scale and identity rotation before handing over
	/// to the scarf's own EndTeleport.
	/// </summary>
	public void EndTeleport () {
		if (playerModel.costume.hasScarf) {
			if (playerModel.equipments.scarf.trailObj != null) {
				playerModel.equipments.scarf.trailObj.transform.parent = null;
				playerModel.equipments.scarf.trailObj.transform.localScale = new Vector3(1, 1, 1);
				playerModel.equipments.scarf.trailObj.transform.rotation = Quaternion.identity;
				playerModel.equipments.scarf.EndTeleport();
			}
		}
	}
	
	/// <summary>
	/// The time scale that effect coroutines return to when they finish; bullet time lowers it to
	/// 0.3.
	/// </summary>
	private float newTimeScale = 1f;
	
	public float GetTimeScale() {
		return newTimeScale;
	}
	
	public void ResetTimeScale () {
		Time.timeScale = newTimeScale;
	}
	/// <summary>
	/// Lowers the live time scale at once but never raises it. Example: live 1 and
	/// SetTimeScale(0.3) gives 0.3 immediately; live 0.3 and SetTimeScale(1) stays at 0.3 until
	/// ResetTimeScale or a coroutine assigns newTimeScale.
	/// </summary>
	public void SetTimeScale (float scale) {
		newTimeScale = scale;
		if (Time.timeScale > scale) {
			Time.timeScale = scale;
		}
	}
	
	
	public void StartPlatforming () {
		if(newTimeScale < 1f){
			return;
		}
	}
	
	
	IEnumerator BeginPlatformStart () {
		yield return new WaitForSeconds(0.5f);
		if (hudSystem.condition == QuotaCondition.Platformer) {
			current.SetTimeScale(1f);
		}
	}
	
	/// <summary>
	/// Two scaled seconds after platforming ends, the target scale returns to 1 and the quota
	/// display is turned off.
	/// </summary>
	IEnumerator BeginPlatformEnd () {
		yield return new WaitForSeconds(2f);
		current.SetTimeScale(1f);
		hudSystem.DisableQuota();
	}
	
	public void EndPlatforming() {
		platformEnding = true;
		StopCoroutine("BeginPlatformStart");
		StartCoroutine(BeginPlatformEnd());
	}
	
	/// <summary>
	/// In these cases KillMe ignores jump and slide trap deaths, so the player is not punished for
	/// platforming moves they cannot perform.
	/// </summary>
	public bool AutoPlatform() {
		if (BackwardScene()) {
			return true;
		}
		if (IsBulletTime()) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// A spin attack briefly forces this to false, so the slash it triggers runs with the forward
	/// rules even when the camera faces backward.
	/// </summary>
	public bool BackwardScene () {
		if (slashIsSpinAttack) {
			return false;
		}
		return current.currentAngle == CameraState.Backward;
	}
	
	/// <summary>
	/// Moves the hero transform by the model's displacement; ForceMove calls this so the parent
	/// carries the forward and vertical motion while the model keeps only its lane offset.
	/// </summary>
	private void UpdateCamera(Vector3 offset) {
		transform.Translate(offset);
		return;
	}
	
	/// <summary>
	/// Applies a postponed switch to the backward camera. The remaining delay shrinks by the HUD
	/// distance count each frame while no tutorial is active; once it is used up, or whenever a
	/// tutorial is running, ChangeCamera is asked again.
	/// </summary>
	private void UpdateCamera() {
		if (rotateAfterDelay) {
			// Stop distance happens when tutorial happens
			// delay replaces it
			if (cameraRotateDelay > 0 && currentTutorial == null) {
				cameraRotateDelay -= current.hudSystem.currentScore.distanceCount;
			} else {
				
				ChangeCamera(CameraState.Backward);
			}
		}
	}
	
	/// <summary>
	/// Starts taking cover: it refuses while already covering or leaving cover, cancels any jump
	/// force, remembers the cover object and stops the return to the centre.
	/// </summary>
	private void Cover(Transform cover) {
		if (isCovering || isCover) {
			return;
		}

		if (IsPlaying("cover-from")) {
			return;
		}

		if (DebugMode)
		{
			Debug.Log("test");
		}
		isCovering = true;
		jumpStrength = 0;
		Animate("cover-to");
		coverObject = cover;
		returnToX = false;
	}
	
	

	/// <summary>
	/// Hides the shadow over a pit; pitfallZone also makes a death there use the pit animation and
	/// camera.
	/// </summary>
	public void EnterPitfall(bool enter) {
		playerModel.costume.shadowObject.gameObject.SetActive(!enter);
		pitfallZone =  enter;
	}
	
	/// <summary>
	/// Builds a three-lane mask, where each No variant means every lane except the named one, and
	/// tests the player's lane against it. spotX is mirrored in backward scenes. A side lane needs
	/// |spotX| above 1.1, and the middle needs spotX exactly 0, so a value such as 0.5 matches no
	/// lane.
	/// </summary>
	public bool CheckKillOnLane(LanePosition lane) {
		bool[] lanes = new bool[3];
		switch (lane)
		{
			case LanePosition.Left:
				lanes[0] = true;
				break;
			case LanePosition.Middle:
				lanes[1] = true;
				break;
			case LanePosition.Right:
				lanes[2] = true;
				break;
			case LanePosition.NoLeft:
				// Note that nolanes are flipped (because you are avoiding the lane)
				lanes[1] = true;
				lanes[2] = true;
				break;
			case LanePosition.NoMiddle:
				lanes[0] = true;
				lanes[2] = true;
				break;
			case LanePosition.NoRight:
				lanes[0] = true;
				lanes[1] = true;
				break;
			case LanePosition.All:
				lanes[0] = true;
				lanes[1] = true;
				lanes[2] = true;
				break;
		}
		// The mirror makes "left" mean the screen's left even when the camera faces backward.
		float newSpotX = spotX * (BackwardScene() ? -1 : 1);
		// Only you can be unsafe on one lane
		if (newSpotX < -1.1f && lanes[0])
		{
			return true;
		}
		else if (newSpotX == 0f && lanes[1])
		{
			return true;
		}
		else if (newSpotX > 1.1f && lanes[2])
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Applies the death only when the player stands in a marked lane and reports whether it did;
	/// KillMe may still ignore it.
	/// </summary>
	public bool KillOnLane (PlayerDeath playerDeath, LanePosition lane) {
		bool isLaneMatch = CheckKillOnLane(lane);
		if(isLaneMatch){
			KillMe (playerDeath);
		}
		return isLaneMatch;
	}
	
	/// <summary>
	/// Returns the index of the first lane marked true; since GetLaneBoolInPosition always marks
	/// exactly one lane, the trailing 0 is only a fallback.
	/// </summary>
	public int GetLaneBoolInPositionLane (Vector3 position) {
		bool [] lanes = GetLaneBoolInPosition(position);
		if(lanes[0]) {
			return 0;
		} else if(lanes[1]) {
			return 1;
		} else if(lanes[2]) {
			return 2;
		}
		return 0;
	}
	
	/// <summary>
	/// Uses the hero transform rather than the model, so the lane is measured from the rail centre
	/// and not from the player's current lane.
	/// </summary>
	public bool[] GetLaneBoolInPosition (Vector3 position) {
		Vector3 newSpot = current.GetTransformPointNotModel(position);
		
		if (BackwardScene())
		{
			newSpot.x = -newSpot.x;
		}
		
		bool[] lanes = new bool[3];
		
		if (newSpot.x < -1.1f) {
			lanes[0] = true;
		}
		else if (newSpot.x > 1.1f) {
			lanes[2] = true;
		}
		else {
			lanes[1] = true;
		}
		return lanes;
	}
	
	/// <summary>
	/// lane must be 0, 1 or 2; the result marks only that lane.
	/// </summary>
	public bool[] GetLaneBool(int lane)
	{
		bool[] lanes = new bool[3];
		lanes[lane] = true;
		return lanes;
	}
	
	public bool[] GetLaneBool (LanePosition lane) {
		bool[] lanes = new bool[3];
		switch (lane)
		{
			case LanePosition.Left:
				lanes[0] = true;
				break;
			case LanePosition.Middle:
				lanes[1] = true;
				break;
			case LanePosition.Right:
				lanes[2] = true;
				break;
			case LanePosition.NoLeft:
				// Note that nolanes are flipped (because you are avoiding the lane)
				lanes[1] = true;
				lanes[2] = true;
				break;
			case LanePosition.NoMiddle:
				lanes[0] = true;
				lanes[2] = true;
				break;
			case LanePosition.NoRight:
				lanes[0] = true;
				lanes[1] = true;
				break;
			case LanePosition.All:
				lanes[0] = true;
				lanes[1] = true;
				lanes[2] = true;
				break;
		}
		return lanes;
	}
	
	public void AlertOnLane (LanePosition lane) {
		AlertOnLane(GetLaneBool(lane));
	}
	
	/// <summary>
	/// Raises an alert for every lane marked true in the mask.
	/// </summary>
	public void AlertOnLane(bool[] attack) {
		for (int i = 0; i < attack.Length; i++) {
			if (attack[i])
			{
				AlertOnLane(i);
			}
		}
	}
	
	/// <summary>
	/// In backward scenes lane i is shown on grid 2-i, because the camera sees the lanes mirrored.
	/// </summary>
	public void AlertOnLane(int i) {
		hudSystem.HighlightAlertGrid(
			BackwardScene() ? 2-i : i);
	}
	
	/// <summary>
	/// Uses the same mirroring as AlertOnLane, so lane 0 maps to grid 2 when the camera faces
	/// backward.
	/// </summary>
	public Vector3 GetLanePosition (int i) {
		return hudSystem.movementGrids[BackwardScene() ? 2-i : i].position;
	}
	
	public void AlertOnCurrentLane() {
		AlertOnCurrentLane(0);
	}
	
	/// <summary>
	/// Chooses the grid from the sign of spotX alone, without mirroring: 0 lights grid 1, negative
	/// lights grid 0 and positive lights grid 2.
	/// </summary>
	public void AlertOnCurrentLane(float time) {
		if (spotX == 0) {
			hudSystem.HighlightAlertGridWithTime(1, time);
		} else if (spotX < 0) {
			hudSystem.HighlightAlertGridWithTime(0, time);
		} else if (spotX > 0) {
			hudSystem.HighlightAlertGridWithTime(2, time);
		}
	}
	
	/// <summary>
	/// Moves one shared particle object to each marked lane and restarts it by toggling it off and
	/// on. With several lanes marked, it ends at the last one.
	/// </summary>
	public void GenerateLaneParticle(LanePosition lane, GameObject particle) {
		bool[] lanes = GetLaneBool(lane);
		for (int i = 0; i < lanes.Length; i++)
		{
			// The mask is read mirrored while the grid is indexed directly, so in a backward scene
			// lane 0 of the mask places the particle on grid 2.
			if (lanes[ BackwardScene() ? 2-i : i])
			{
				particle.transform.parent = null;
				particle.transform.position = hudSystem.movementGrids[i].position;
				particle.transform.rotation = hudSystem.movementGrids[i].rotation;
				particle.SetActive(false);
				particle.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Places the damage slash effect 7 units ahead of the attacker along the hero's forward
	/// direction; the death is applied only when damage is true.
	/// </summary>
	public void KillMe(PlayerDeath playerDeath, Transform attacker, bool damage) {
		DamageSlash.position = attacker.position + transform.forward * 7f;
		if (damage) {
			KillMe(playerDeath);
		}
	}
	
	public void KillMe(PlayerDeath playerDeath, Transform attacker) {
		KillMe(playerDeath, attacker, true);
	}
	
	/// <summary>
	/// Clash window: for 0.1 real seconds the game runs at 0.1 speed, and holding mouse button 0 at
	/// any point, including the first frame, counts as a clash. A clash calls the attacker's
	/// ActivateClash; otherwise the player dies.
	/// </summary>
	IEnumerator StartClashableFrames (RunnerEnemy attacker) {
		clashable = true;
		// Measured with realtimeSinceStartup, because scaled time barely moves at 0.1 speed.
		float pauseDuration = 0.1f;
		float timeToStop = Time.realtimeSinceStartup + pauseDuration;
		
		bool firstLoop = true, clashed = false;
		if (Input.GetMouseButton(0))
		{
			clashed = true;
		}
		yield return 0;
		if (firstLoop) {
			while(Time.realtimeSinceStartup < timeToStop)
			{
				Time.timeScale = 0.1f;
				
				if (Input.GetMouseButton(0))
				{
					clashed = true;
					break;
				}
				yield return 0;
			}
			Time.timeScale = newTimeScale;
			firstLoop = false;
		}
		// Cleared before KillMe is called, because KillMe ignores every death while clashable is
		// true.
		clashable = false;
		
		
		
		if (clashed) {
			attacker.ActivateClash();
		} else {
			KillMe (PlayerDeath.None);
		}
	}
	
	/// <summary>
	/// Sets clashable right away, before the coroutine's first frame, so a KillMe arriving in
	/// between is already ignored.
	/// </summary>
	public void StartClashable(RunnerEnemy attacker) {
		Animate("beforehit");
		
		clashable = true;
		// StopCoroutine by name only stops coroutines that were started by name, so this one is
		// started by name too and an earlier window is cancelled here.
		StopCoroutine("StartClashableFrames");
		StartCoroutine("StartClashableFrames", attacker);
	}
	
	/// <summary>
	/// Guards run in order: trap deaths during auto-platforming, an active clash, an ongoing death,
	/// an open clash window, then invincibility (which only blinks the character and clears the pit
	/// flag). A running tutorial turns damage into hit stun. Otherwise the death is recorded, the
	/// damage coroutine starts, and health drops unless the player is blocking or in cover.
	/// </summary>
	public void KillMe (PlayerDeath death) {
		if(AutoPlatform()){
			if(death == PlayerDeath.TrapJump || death == PlayerDeath.TrapSlide){
				return;
			}
		}
		if (isClashing) {
			return;
		}
		if (isDying) {
			return;
		}
		if (clashable) {
			return;
		}
		if (current.isInvincible()) {
			if (isSkillUsable(BuffSkills.SpeedUp)) {
			}
			pitfallZone = false;
			playerModel.costume.DamageBlink();
			return;
		}
		RunDustParticle.current.gameObject.SetActive(false);
		// Tutorial callout will always try to cancel player damage if in a safe spot
		// (because of tutorial)
		
		if (currentTutorial != null) {
			
			// Inside a tutorial the hit only stuns and clears the screen, so the player cannot
			// lose the tutorial.
			ActivateHitStun();
			ClearScreen();
			
			
			return;
		}
		
		
		// Delays the spawner after each hit the player takes.
		RunnerEnemySpawner.spawnLag++;

		// A groggy player always gets the groggy tip, whatever the cause of death.
		if (IsGroggy()) {
			TipDatabase.nextTip = PlayerDeath.Groggy;
		} else {
			TipDatabase.nextTip = death;
		}
		// The speed is zeroed before the slowdown coroutine starts. CoroutineDamageSlowdown
		// then reads movementSpeed and may set it to ±20 for knockback deaths.
		movementSpeed = 0f;
		StartCoroutine(CoroutineDamageSlowdown(death, true));
		
		// Blocking and cover still start the slowdown coroutine above, but skip the health loss.
		if (isBlocking) {
			playerModel.animation.Stop();
			Animate("blockhit");
			return;
		}
		
		if (isCover) {
			return;
		}
		
		// StartCoroutine runs CoroutineDamageSlowdown up to its first yield immediately, so it
		// read hudSystem.health before the loss applied here; a health of 1 is therefore the dying
		// case.
		if (clashable == false) {
			hudSystem.DamageHealth();
		}
		
	}
	
	/// <summary>
	/// Maps each map state to a lowercase name; any state not listed here gives "default".
	/// </summary>
	private string StateString () {
		switch (state)
		{
			case MapSectionState.Default:
				return "default";
			case MapSectionState.Falling:
				return "falling";
			case MapSectionState.PrepareFalling:
				return "preparefalling";
			case MapSectionState.Backward:
				return "backward";
			case MapSectionState.Standing:
				return "stand";
			case MapSectionState.Walk:
				return "walk";
			case MapSectionState.Platform:
				return "platforming";
		}
		return "default";
	}
	
	/// <summary>
	/// Repeating the current state does nothing. Leaving Falling first runs EndFallingScene, which
	/// itself sets Default, and the requested state then replaces it.
	/// </summary>
	public void ChangeState(MapSectionState newState) {
		if (newState == state) {
			return;
		}
		
		if (state == MapSectionState.Falling) {
			EndFallingScene();
			state = newState;
		} else {
			state = newState;
		}
	}
	
	public bool IsPlaying(string anim) {
		return IsPlaying(0, anim);
	}
	
	/// <summary>
	/// Checks that the state is playing and that its normalized time is at most normalizedTime,
	/// measured from -1 so the start is always included. Example: Jump at 0.5 passes a limit of
	/// 0.7.
	/// </summary>
	public bool IsPlaying(int layer, string anim, float normalizedTime) {
		return IsPlaying(layer, anim, -1, normalizedTime);
	}
	
	/// <summary>
	/// Both bounds are inclusive. Normalized time keeps growing past 1 on looping states, so a
	/// range ending at 1 covers only the first pass.
	/// </summary>
	public bool IsPlaying(int layer, string anim, float normStart, float normEnd) {
		
		
		AnimatorStateInfo info = playerModel.costume.animator.GetCurrentAnimatorStateInfo(layer);
		if ( info.IsName(anim) ) {
			if (info.normalizedTime >= normStart && info.normalizedTime <= normEnd)
			return true;
		}
		
		
		return false;
		
		
	}
	
	/// <summary>
	/// Same range test, but against the active transition on the layer rather than its current
	/// state.
	/// </summary>
	public bool IsPlayingTransition(int layer, string anim, float normStart, float normEnd) {
		
		
		AnimatorTransitionInfo info = playerModel.costume.animator.GetAnimatorTransitionInfo(layer);
		if ( info.IsName(anim) ) {
			if (info.normalizedTime >= normStart && info.normalizedTime <= normEnd)
			return true;
		}
		
		
		return false;
		
		
	}
	
	
	/// <summary>
	/// Tests the state the layer is transitioning into, so a move can be recognised before its
	/// transition finishes.
	/// </summary>
	public bool IsPlayingNext(int layer, string anim, float normStart, float normEnd) {
		
		
		AnimatorStateInfo info = playerModel.costume.animator.GetNextAnimatorStateInfo(layer);
		if ( info.IsName(anim) ) {
			if (info.normalizedTime >= normStart && info.normalizedTime <= normEnd)
			return true;
		}
		
		
		return false;
		
		
	}
	
	/// <summary>
	/// Name-only test on the current state of the layer, with no time range.
	/// </summary>
	public bool IsPlaying(int layer, string anim) {
		if (playerModel.costume.animator.GetCurrentAnimatorStateInfo(layer).IsName(anim)) {
			return true;
		}
		return false;
	}
	
	private AnimationState GetAnimation(string anim) {
		return null;
	}
	
	
	private void Animate(string anim) {
		
		
	
		
		
	}
	
	private void CrossAnimate(string anim) {
		
		
	}
	
	/// <summary>
	/// Null until a loop start has been entered.
	/// </summary>
	public SpawnableData GetDoodads () {
		if (loopStart == null)
			return null;
		return loopStart.GetDoodads ();
	}
	
	/// <summary>
	/// Turns a lane index into a lane direction: 0 gives -1, 2 gives 1, and anything else gives 0.
	/// </summary>
	private int ArrayToDirection (int arrayIndex) {
		if (arrayIndex == 0)
			return -1;
		if (arrayIndex == 2)
			return 1;
		return 0;
	}
	
	/// <summary>
	/// Loops marked NoPlayDebug are skipped. For every other loop, a MapSection on the current
	/// spawner sets the camera and state, and the queue counter advances.
	/// </summary>
	public void EnableNextLoopQueue(MapSectionLoopStart mapSectionLoopStart) {
		if (mapSectionLoopStart.playMode == SpawnOrder.NoPlayDebug)
		{
			return;
		}
		
		try {
			GameObject spawner = mapSectionLoopStart.GetCurrentSpawner();
		} catch (UnassignedReferenceException) {
			
		}
		
		
		// The spawner's MapSection is optional; without one, the camera and state stay as they
		// are.
		MapSection mapSectionChange = mapSectionLoopStart.GetCurrentSpawner().GetComponent<MapSection>();
		if (mapSectionChange != null) {
			
			ChangeCamera(mapSectionChange.newCamera);
			ChangeState(mapSectionChange.newState);
		}
		loopQueue++;
	}
	
	/// <summary>
	/// Ends the current loop only once every enemy is gone and the tile set did not just change. A
	/// loop with spawners left moves on to the next one and waits for another allowSectionEnd; a
	/// finished loop is ended on the tile canvas and its after-spawn camera and state are applied.
	/// </summary>
	public void EndLoopSection() {
		// Force to not end section when quota count is not reached
		if (RunnerEnemy.remainingEnemies.Count > 0) {
			return;
		}
		if (TileCanvas.JustChangedTileSet) {
			return;
		}
		hudSystem.DisableQuota();
		
		// EndCurrentSpawner returning false means the loop still has spawners left.
		MapSectionLoopStart mapSectionLoopStart = mapSectionLoop;
		if (mapSectionLoopStart != null) {
			if (mapSectionLoopStart.EndCurrentSpawner() == false) {
				// Temporarily allow EnableNextLoopQueue
				EnableNextLoopQueue(mapSectionLoopStart);
				allowSectionEnd = false;
				return;
			}
		}
		
		// Then only end
		skipSection = true;
		// Clearing the recorded start means later loop-end pivots no longer rewind, even if
		// skipSection has already been used up.
		loopStartPos = Vector3.zero;
		allowSectionEnd = false;
		
		// The tile canvas learns that the loop ended before the after-spawn section changes the
		// camera and state.
		tileCanvas.EndLoop();
		
		// MapSectionAfterSpawn is optional; it applies a camera and state once the loop's last
		// spawner is done.
		if (mapSectionLoop != null) {
			MapSectionAfterSpawn sectionAfterSpawn = mapSectionLoop.GetComponent<MapSectionAfterSpawn>();
			if (sectionAfterSpawn != null) {
				
				ChangeCamera(sectionAfterSpawn.newCamera);
				ChangeState(sectionAfterSpawn.newState);
			}
		}
		
		// Forgetting the loop stops further EndLoopSection calls from enabling spawners.
		mapSectionLoop = null;
	}
	
	/// <summary>
	/// Entry point for every pivot the hero reaches. A loop-end pivot either passes once (when
	/// skipSection is set) or rewinds the hero to the recorded loop start. Special and new-section
	/// pivots apply their camera and state, lane lock, loop start, delayed object toggles and timed
	/// section.
	/// </summary>
	public void ActivateSection (Transform sectionTransform) {
		if (loopStart != null)
		{
			if (sectionTransform.tag == "OnrailPivotLoopEnd")
			{
				// skipSection is used up here, so only the first loop-end pivot after a finished
				// loop lets the hero through.
				if (skipSection)
				{
					skipSection = false;
				} else {
					
					// A zero loop start means nothing was recorded, so the hero continues instead
					// of being sent to the world origin.
					if (loopStartPos == Vector3.zero )
					{
						return;
					}
					// The pivot index, position and rotation are rewound together, so the next
					// RunForward steers toward the pivot after the loop start again.
					currentPivot = loopStartPivot;
					
					transform.position = loopStartPos;
					
					moveRotation = transform.rotation = Quaternion.Euler(0f, 0f, 0f);
				}
				return;
			}
		}
		// Only these two tags carry section data; other pivots fall through without changes.
		if (sectionTransform.tag == "OnrailPivotSpecial"
		    || sectionTransform.tag == "NewSection")
		{
			
			// Only the first MapSection found among the children is applied; the break ends the
			// loop after one pass.
			MapSection[] sectionMultiple = sectionTransform.GetComponentsInChildren<MapSection>();
			foreach (MapSection section in sectionMultiple) {
				
				ChangeCamera(section.newCamera);
				ChangeState(section.newState);
				break;
			}
			
			
			MapSectionLockX lockOnSection = sectionTransform.GetComponent<MapSectionLockX>();
			// Release current lock to go back to center
			onRailLockToArray = -1;
			// Releasing the lock first matters: Move refuses lane changes while a lock is set.
			onRailLockToTime = 0f;
			if (lockOnSection != null)
			{
				// Force battle on spot X=0
				if (lockOnSection.onRailLockToArray >= 0
				    && lockOnSection.onRailLockToArray <= 2)
				{
					// onRailLockToArray was just set to -1, so this always calls Move(0) and
					// starts the move to the middle lane before the new lock is stored and further
					// moves are blocked.
					Move(ArrayToDirection(onRailLockToArray));
					
					// The lock is stored only after the move, since Move refuses to act once it is
					// set.
					onRailLockToArray = lockOnSection.onRailLockToArray;
					onRailLockToTime = lockOnSection.onRailLockToTime;
				}
			}
			// This local variable hides the loopStart field; the field is updated from it below.
			MapSectionLoopStart loopStart = sectionTransform.GetComponent<MapSectionLoopStart>();
			if (loopStart != null)
			{
				// The loop starts from its first spawner again, with the queue counter reset
				// before the first spawner is enabled.
				loopStart.RemoveSpawner();
				mapSectionLoop = loopStart;
				loopQueue = 0;
				EnableNextLoopQueue(loopStart);
				this.loopStart = loopStart;
				// The pivot index, position and rotation at this moment become the rewind target
				// for the loop's end pivot.
				loopStartPivot = currentPivot;
				loopStartPos = transform.position;
				loopStartRotate = transform.localRotation;
			}
			
			// An optional object toggle, applied at once or after actionDelay scaled seconds.
			MapSectionEnableObject enabler = sectionTransform.GetComponent<MapSectionEnableObject>();
			if (enabler != null)
			{
				// The coroutine holds its own references, so the toggle still happens if the hero
				// has moved on.
				if (enabler.actionDelay > 0f)
				{
					StartCoroutine(setEnableDelay(enabler.actionDelay, enabler.enableObject.gameObject, enabler.setActive));
				} else {
					enabler.enableObject.gameObject.SetActive(enabler.setActive);
				}
			}
			// Restarts the timer Update compares against the new section's timeToActivate; a pivot
			// without MapSectionTimed sets the field to null.
			timeSinceLastPivot = 0;
			currentTimedSection = sectionTransform.GetComponent<MapSectionTimed>();
		}
	}
	
	/// <summary>
	/// Waits in scaled time, so slow motion stretches the delay.
	/// </summary>
	IEnumerator setEnableDelay (float delay, GameObject target, bool enable){
		yield return new WaitForSeconds(delay);
		target.SetActive(enable);
	}
	
	
	/// <summary>
	/// Lets other objects request a loop end, which Update then retries each frame through
	/// EndLoopSection.
	/// </summary>
	public void AllowSectionEnd(bool allow) { allowSectionEnd = allow;}
	
	
	
	private void UpdateCurrentSpot() {
		if (playerModel.transform.localPosition.x > 2f) {
			spotX = laneSpot[0].localPosition.x;
		} else if (playerModel.transform.localPosition.x < -2f) {
			spotX = -laneSpot[2].localPosition.x;
		} else {
			spotX = laneSpot[1].localPosition.x;
		}
	}






	/// <summary>
	/// Stores the hash in the static field passed by reference.
	/// </summary>
	void InitMecanim (ref int variable, string parameter) {
		variable = Animator.StringToHash( parameter );
	}
	
	/// <summary>
	/// Fills every static animator hash. Awake calls this before any ActivateState use, since an
	/// unfilled hash stays -1.
	/// </summary>
	private void InitMecanimAll () {
		InitMecanim (ref m_Stun, "Stun");
		InitMecanim (ref m_SpinAttack, "SpinAttack");
		InitMecanim (ref m_SlashHiccup, "SlashHiccup");
		InitMecanim (ref m_Slash, "Slash");
		InitMecanim (ref m_ShurikenLock, "Shuriken Lock");
		InitMecanim (ref m_ShurikenShot, "Shuriken Shot");
		InitMecanim (ref m_DeathPitfall, "Death Pitfall");
		InitMecanim (ref m_Jump, "Jump");
		InitMecanim (ref m_Slide, "Slide");
		InitMecanim (ref m_Death, "Death");
		InitMecanim (ref m_PrepareSword, "Prepare Sword");
		InitMecanim (ref m_BossBattle, "Boss Battle");
		
		InitMecanim (ref m_Speed, "Speed");
		InitMecanim (ref m_Direction, "Direction");
		InitMecanim (ref m_SharpTurn, "Sharp Turn Direction");
		
		InitMecanim (ref m_Backward, "Backward");
	}
	
	/// <summary>
	/// Resets animator and camera animator speed to 1, which undoes the bullet-time speed-up, and
	/// then creates a fresh BuffSkill for the skill. The equipped skill and None start idle, while
	/// any other buff that starts in use plays its activation at once. The HUD is told last.
	/// </summary>
	public void ChangeBuff (BuffSkills skill) {
		playerModel.costume.animator.speed = 1f;
		cameraAnimator.speed = playerModel.costume.animator.speed;
		
		selectedCurrentBuff = skill;
		currentBuff = new BuffSkill(selectedCurrentBuff);
		// The equipped skill and None never start in use, so equipping after a full charge does
		// not fire the skill by itself.
		if (currentBuff.skill == equippedSkill || currentBuff.skill == BuffSkills.None)
		{
			currentBuff.useSkill = false;
		}
		
		if (currentBuff.useSkill)
		{
			AnimateUseBuff();
		}
		
		hudSystem.ChangeBuff(skill);
	}
	
	
	/// <summary>
	/// Stops a pending delayed hide by name (it was started by name) and shows the effect for the
	/// current skill under the effects parent at its origin.
	/// </summary>
	public void EnableSkillParticle () {
		StopCoroutine("CoroutineDisableSkillParticle");
		// The effect array is indexed by the skill's enum value, so it needs a slot, possibly
		// null, for every BuffSkills value.
		if (skillActivateEffects[(int)currentBuff.skill] != null) {
			skillActivateEffects[(int)currentBuff.skill].SetActive(true);
			skillActivateEffects[(int)currentBuff.skill].transform.parent = skillEffectsParent.transform;
			skillActivateEffects[(int)currentBuff.skill].transform.localPosition = Vector3.zero;
			skillActivateEffects[(int)currentBuff.skill].transform.localRotation = Quaternion.identity;
		}
	}
	
	/// <summary>
	/// Waits one scaled second, then hides every skill effect and the generic effect.
	/// </summary>
	IEnumerator CoroutineDisableSkillParticle() {
		yield return new WaitForSeconds(1f);
		foreach (GameObject effect in skillActivateEffects) {
			if (effect != null)
			{
				effect.SetActive(false);
			}
		}
		skillGenericActivateEffects.SetActive(false);
	}
	
	/// <summary>
	/// Detaches the effects so they stay where they are instead of following the player. Magnet and
	/// UnlimitedShuriken hide every effect at once; all effects are hidden again after a second.
	/// </summary>
	public void DisableSkillParticle () {
		skillGenericActivateEffects.transform.parent = null;
		if (skillActivateEffects[(int)currentBuff.skill] != null) {
			if(currentBuff.skill == BuffSkills.Magnet || currentBuff.skill == BuffSkills.UnlimitedShuriken) {
				foreach (GameObject buff in skillActivateEffects) {
					if (buff != null)
					{
						buff.SetActive(false);
					}
				}
			}
			skillActivateEffects[(int)currentBuff.skill].transform.parent = null;
		}
		StartCoroutine("CoroutineDisableSkillParticle");
	}
	
	/// <summary>
	/// Stops the hero, plays the cinematic camera trigger, removes the lane grid and starts a short
	/// near-freeze.
	/// </summary>
	public void CinematicCam() {
		movementSpeed = 0f;
		cameraAnimator.SetTrigger("Cinematic Cam");
		current.hudSystem.RemoveGrid();
		
		StartCoroutine(CinematicPause());
	}
	
	/// <summary>
	/// Holds the time scale at 0.05 for 1.5 real seconds, measured with realtimeSinceStartup
	/// because scaled time nearly stops, then returns to newTimeScale.
	/// </summary>
	IEnumerator CinematicPause () {
		cinematicPause = true;
		float pauseTill = Time.realtimeSinceStartup + 1.5f;
		
		// The time scale is written every frame, so changes made elsewhere during the pause are
		// overwritten until it ends.
		while (Time.realtimeSinceStartup < pauseTill) {
			Time.timeScale = 0.05f;
			yield return new WaitForEndOfFrame();
		}
		ResetTimeScale();
		
		cinematicPause = false;
		yield return new WaitForEndOfFrame();
	}
	
	/// <summary>
	/// Plays the shared activation effects, awards a score bonus and then applies the effect of
	/// each skill. Equipped-skill uses empty the charge meter; pickup buffs only give a flat 200.
	/// </summary>
	public void AnimateUseBuff() {
		CinematicCam();
		playerModel.VoiceAttack();
		EnableSkillParticle();
		
		if (hudSystem.UseNinpoEffect()) {
			HeavyAttackQuake();
		}
		// Equipped uses pay 500 times the number of uses plus one: activeSkillUse 0 gives 500 and
		// 2 gives 1500.
		if (equippedSkill == currentBuff.skill) {
			skillCharge = 0;
			
			hudSystem.AddBonusScorePopup(500 * (hudSystem.currentScore.activeSkillUse+1));
		} else {
			hudSystem.AddBonusScorePopup(200);
		}
		
		if (currentBuff.skill == BuffSkills.Magnet) {
			playerModel.costume.animator.Play("Skill Use", 3);
		}
		// The speeds set here are starting values only; UpdateRunSpeed moves them toward the
		// normal target on the following frames.
		if (currentBuff.skill == BuffSkills.SpeedUp) {
			cameraAnimator.SetTrigger("Speedup Dash");
			movementSpeed = 200f;
			playerModel.costume.animator.Play("Skill Jump", 0);
		}
		if (currentBuff.skill == BuffSkills.RunStep) {
			cameraAnimator.SetTrigger("Speedup Dash");
			GiveTemporaryInvincibility();
			movementSpeed = 400f;
			playerModel.costume.animator.Play("Skill Jump", 0);
		}
		if (currentBuff.skill == BuffSkills.BackStep) {
			GiveTemporaryInvincibility();
			// A negative speed makes RunForward move the hero backward until UpdateRunSpeed brings
			// the speed back up.
			movementSpeed = -20f;
			TriggerState("BackStep");
		}
		if (currentBuff.skill == BuffSkills.SlashAll) {
			BombScreen();
			playerModel.costume.animator.Play("Skill Spin", 3);
		}
		// Skills that are not time-based are used up by this activation, so useSkill is cleared
		// right away.
		if (!currentBuff.isTime) {
			currentBuff.useSkill = false;
		}
		
		if (currentBuff.skill == BuffSkills.UnlimitedShuriken) {
			RunnerEnemySpawner.ForceBulletTimeSpawn = true;
			playerModel.costume.animator.Play("Skill Taunt", 3);
		}
		if (currentBuff.skill == BuffSkills.ComboMaker) {
			RunnerEnemySpawner.ForceBulletTimeSpawn = true;
			playerModel.costume.animator.Play("Skill Taunt", 3);
		}
		if (currentBuff.skill == BuffSkills.BulletTime) {
			RunnerEnemySpawner.ForceBulletTimeSpawn = true;
		}
	}
	
	/// <summary>
	/// The mission chosen before the scene loaded wins over the inspector's mission.
	/// </summary>
	public MissionMapSettings GetMission () {
		if (RunnerHero.SelectedMission != null) {
			return RunnerHero.SelectedMission;
		}
		return missionMapSettings;
	}
	/// <summary>
	/// Runs once per instance. It instantiates the special mission's first, add and only spawner
	/// prefabs, and reuses an instance when a later prefab has the same name as one already
	/// created. The cache holds 20 instances.
	/// </summary>
	public void InitializeSpecialMission () {
		if (HasSpecialMission() == false)
			return;
		if (specialMissionInit)
			return;
		// Set before any instantiation, so a second call (AddGenericsToSpawn calls this twice)
		// returns at once.
		specialMissionInit = true;
		MissionMapSpecialDetails specialMission = GetMission().missionMapDetails.special;
		Transform[] prototypeObjectCache = new Transform[20];
		int cacheCount = 0;
		
		// The first spawner always lands in cache slot 0, which is why slot 0 is read back.
		if (specialMission.firstSpawner != null)
		{
			prototypeObjectCache[cacheCount] = (Transform)GameObject.Instantiate( specialMission.firstSpawner );
			cacheCount++;
			specialFirstSpawner = prototypeObjectCache[0];
		}
		
		
		specialAddSpawners = new Transform[specialMission.addSpawners.Length];
		if (specialAddSpawners.Length > 0) {
			for (int i = 0; i < specialAddSpawners.Length; i++)
			{
				bool objectFound = false;
				// Linear name search over the instances made so far; a matching name reuses that
				// instance instead of creating another.
				for (int j = 0; j < cacheCount; j++)
				{
					if (prototypeObjectCache[j].name == specialMission.addSpawners[i].name)
					{
						objectFound = true;
						specialAddSpawners[i] = prototypeObjectCache[j];
						break;
					}
				}
				if (!objectFound)
				{
					prototypeObjectCache[cacheCount] = (Transform)GameObject.Instantiate(specialMission.addSpawners[i] );
					specialAddSpawners[i] = prototypeObjectCache[cacheCount];
					cacheCount++;
				}
			}
		} 
		
		
		// Only-spawners use the same cache, so a prefab shared with the add spawners is
		// instantiated once.
		specialOnlySpawners = new Transform[specialMission.onlySpawners.Length];
			
		if (specialOnlySpawners.Length > 0) {
			for (int i = 0; i < specialOnlySpawners.Length; i++)
			{
				bool objectFound = false;
				for (int j = 0; j < cacheCount; j++)
				{
					if (prototypeObjectCache[j].name == specialMission.onlySpawners[i].name)
					{
						objectFound = true;
						specialOnlySpawners[i] = prototypeObjectCache[j];
						break;
					}
				}
				if (!objectFound)
				{
					prototypeObjectCache[cacheCount] = (Transform)GameObject.Instantiate(specialMission.onlySpawners[i] );
					specialOnlySpawners[i] = prototypeObjectCache[cacheCount];
					cacheCount++;
				}
			}
		} 
		
	}
	
	/// <summary>
	/// True only when an equipped skill exists and is also the current buff.
	/// </summary>
	public bool IsEquippedSkill() {
		if (equippedSkill == BuffSkills.None)
		{
			return false;
		}
		if (currentBuff.skill == equippedSkill)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Grows the ruby particle pool to six. Slot 0 keeps the template from the inspector, and slots
	/// 1 to 5 are clones that share its parent and local transform. The offsets array matches the
	/// pool in size.
	/// </summary>
	void InitRubyParticles ()
	{
		GameObject template = rubySkillParticle[0].gameObject;
		rubySkillParticleOffset = new Vector3[6];
		rubySkillParticle = new GameObject[6];
		// The array was replaced just above, so the template was read from the old array first.
		for (int i = 1; i < 6; i++)
		{
			GameObject clone = (GameObject)GameObject.Instantiate(template);
			clone.transform.parent = template.transform.parent;
			clone.transform.localPosition = template.transform.localPosition;
			clone.transform.localRotation = template.transform.localRotation;
			clone.transform.localScale = template.transform.localScale;
			rubySkillParticle[i] = clone;
		}
		rubySkillParticle[0] = template;
	}
	
	void InitSpotAudioListeners () {
		
	}
	
	/// <summary>
	/// Order matters: particles and special mission spawners exist before the spawners need them,
	/// playerModel.Init runs before equipment is read, and the animator hashes are filled before
	/// any animator parameter is written. It ends by resetting static spawner and enemy state and
	/// setting up the starting skill.
	/// </summary>
	void Awake () {
		InitSpotAudioListeners();
		
		InitRubyParticles();
		
		Application.targetFrameRate = 60;
		
		InitializeSpecialMission();
		
		SetGameQuality();
		
		
		PivotTileSets.UpdateCameras();
	
		
		alertBalloon.Init();
		TutorialSplash.current = null;
		// Also hidden when groggy ends; UpdateGroggy turns it on only while IsGroggy is true.
		dizzyStars.SetActive(false);
		cameraAnimator.SetBool("Has Splash", false);
		if (current.ShowIntro()) {
			cameraAnimator.SetBool("Has Splash", true);
		}
		
		// Spawner statics survive between scenes, so each run resets them here; spawnLag is set to
		// 2 further down.
		RunnerEnemySpawner.lagFirstSpawn = 0f;
		RunnerEnemySpawner.spawnLag = 0f;
		AudioListener.pause = true;
		Shader.WarmupAllShaders();
		current = this;
		// The bonus is taken once and cleared, so it applies only to this run.
		slotMachineBonus = RunnerHero.NextSlotMachineBonus;
		NextSlotMachineBonus = SlotMachineRewardType.None;

		// The model is initialised before the shuriken set is read from its equipment.
		playerModel.Init ();
		shurikenObject.spawnObject = playerModel.equipments.GetShurikenSet();
		shurikenObject.Init();
		InitMecanimAll ();
		UpdateSpeed ();

		// Read once here; every shake and slowdown coroutine restores this value.
		originalFOV = GetMainCamera().fieldOfView;

		RunnerEnemySpawner.hasTutorial = false;
		RunnerEnemySpawner.firstSpawnAll = true;
		
		// Enemies left over from a previous scene are forgotten.
		RunnerEnemy.remainingEnemies.Clear();
		RunnerEnemySpawner.spawnLag = 2;
		
		if (selectedSkill == CharacterSkill.None) {
			characterSkill = CharacterSkill.All;
		} else {
			characterSkill = selectedSkill;
		}
		characterSkill = CharacterSkill.Shuriken;
		
		playerController = playerModel.GetComponent<CharacterController>();
		controller = GetComponent<CharacterController>();
		
		
		// The equipped skill is recorded and then removed straight away, so every run starts with
		// an empty charge meter and no active skill.
		equippedSkill = playerModel.costume.activeSkill;
		selectedCurrentBuff = equippedSkill;
		RemoveEquippedBuff();
		if (RunDustParticle.current != null) { RunDustParticle.current.transform.parent = playerModel.transform; }

		Time.timeScale = 1;
		// God mode comes from the stored game settings and replaces the inspector value.
		godMode = GameSettings.GetGodMode();
		// Toggling the HUD off and on makes its disable and enable handlers run again for the new
		// run.
		hudSystem.gameObject.SetActive(false);
		hudSystem.gameObject.SetActive(true);
	}
	
	private void ContinueTileSet() {
		ContinueTileSet(false);
	}
	/// <summary>
	/// Takes the next pivot route from the tile canvas. On a teleport, or for the first generated
	/// tile, the hero is placed 5 units above the first pivot and dropped onto the ground by a
	/// raycast of up to 100 units, ending 4 units above the hit point. Either way currentPivot
	/// becomes 1, so pivot 0 counts as already reached.
	/// </summary>
	private void ContinueTileSet(bool teleport) {
		bool tileChanged = false;
		bool isCurrentTurn = tileCanvas.IsCurrentTileTurn();
		pivotPath = tileCanvas.GetCurrentPivotRoute();
		if(teleport || tileCanvas.IsFirstGenerate()){
			currentPivot = 0;
			Vector3 targetpos = pivotPath[0].position;
			targetpos.y += 5f;
			RaycastHit myRayHit;
			// Without a ground hit within 100 units, the hero stays at the pivot height plus 5.
			if(Physics.Raycast(targetpos, Vector3.down, out myRayHit, 100f)) {
				targetpos = myRayHit.point;
				targetpos.y += 4f;
				
				transform.position = lastPosition = targetpos;
				
			}
			
			transform.position = lastPosition = targetpos;
		}
		// lastPosition and moveRotation are synchronised with wherever the hero ended up, so the
		// next frame starts from here.
		lastPosition = transform.position;
		moveRotation = transform.rotation;
		
		
		// A backward camera postponed by ChangeCamera because of a turn is applied once the turn
		// tile begins.
		if (isCurrentTurn && reverseCameraAfterTurn) {
			ChangeCamera(CameraState.Backward);
		}
		
		currentPivot = 1;
	}
	private bool GotoNextTileSet() {
		
		// Returns false when the tile canvas has no next tile; otherwise the rotation is cleared
		// before the next route is loaded.
		if (!tileCanvas.HasNext()) {
			
			
			return false;
		}
		// Pivots need to be aligned for loop to work
		transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		
		ContinueTileSet();
		return true;
	}
	
	/// <summary>
	/// Builds the pivot path from the primary container or the tile canvas and enters the falling
	/// scene if the state starts as Falling. Without a tile canvas and with currentPivot set above
	/// 0, it places the hero at that pivot and restores the camera and state of the nearest earlier
	/// section.
	/// </summary>
	void Start () {
		WentToGameplayOrMenu = true;
		
		spotX = 0f;
		
		RunnerEnemySpawner.InitSpawner();
		
		timeWhenStart = Time.time;
		
		// primaryPivot takes precedence; the tile canvas supplies the route only when no container
		// is set.
		if (primaryPivot != null)
		{
			pivotPath = primaryPivot.pivots.ToArray();
		} else {
			GotoNextTileSet();
		}
		moveRotation = transform.rotation;
		
		if (state == MapSectionState.Falling) {
			StartFallingScene();
		}
		
		
		
		// Rebuilds mid-route state, used when starting partway through a path that has no tile
		// canvas.
		if (currentPivot > 0 && tileCanvas == null) {
		
			currentPivot--;
			if(currentPivot > 0) {
				transform.position = pivotPath[currentPivot-1].position;
			}
			
			
			if (onRailWithY) {
				transform.LookAt(pivotPath[currentPivot].position);
				
			} else {
				
				transform.LookAt(new Vector3(pivotPath[currentPivot].position.x, transform.position.y, pivotPath[currentPivot].position.z));
			}
			transform.position = pivotPath[currentPivot].position;
			transform.Translate(Vector3.up * 2, Space.Self);
			if (onRailWithY) {
				
				moveRotation = transform.rotation;
			} else {
				moveRotation = transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
			}
			
			// Walks back from the pivot before the start and applies the first timed section or
			// MapSection found. The return leaves Start, so the special pivot search below runs
			// only when no earlier pivot has a section.
			for (int i = currentPivot-1; i >= 0; i--) {
				MapSectionTimed[] multipleSection = pivotPath[i].GetComponentsInChildren<MapSectionTimed>();
				if (multipleSection.Length > 0) {
					
					foreach(MapSectionTimed timedSection in multipleSection) {
						ChangeCamera(timedSection.newCamera);
						ChangeState(timedSection.newState);
						return;
					}
					
				} else {
					
					MapSection[] sectionMultiple = pivotPath[i].GetComponentsInChildren<MapSection>();
					foreach (MapSection section in sectionMultiple) {
						
						ChangeCamera(section.newCamera);
						ChangeState(section.newState);
						return;
					}
					
				}
			}
			
			// The nearest earlier SpecialPivot supplies rotation and gravity settings, and the
			// turn speed is then forced to 1000.
			for (int i = currentPivot-1; i >= 0; i--) {
				SpecialPivot specialPivot = pivotPath[i].GetComponent<SpecialPivot>();
				
				if (specialPivot != null)
				{
					onRailRotate = specialPivot.onRailRotate;
					onRailNoGravity = specialPivot.onRailNoGravity;
					onRailTurnSpeed = specialPivot.onRailTurnSpeed;
					// Emergency fix
					onRailTurnSpeed = 1000f;
					return;
				}
			} 
			
			
			
		}
	}
	
	
	/// <summary>
	/// Leaves the falling scene: Default state, zero speed, an upright transform and the default
	/// camera.
	/// </summary>
	void EndFallingScene() {
		state = MapSectionState.Default;
		playerModel.animation.Stop();
		Animate("fromfall");
		movementSpeed = 0f;
		transform.rotation = Quaternion.Euler(Vector3.zero);
		ChangeCamera(CameraState.Default);
	}
	
	/// <summary>
	/// Pitches the hero 90 degrees about X so that forward motion points down.
	/// </summary>
	void StartFallingScene() {
		state = MapSectionState.Falling;
		// With this rotation, RunForward's forward vector points straight down.
		transform.rotation = Quaternion.Euler(90f, 0f,0f);
		ChangeCamera(CameraState.Falling);
	}
	
	public void ClearScreen() {
		RunnerEnemy.KillAllEnemies();
	}
	
	/// <summary>
	/// Reapplies the current angle (the same-angle branch of ChangeCamera only refreshes boss
	/// flags), puts every camera animator layer back to its idle state and fires Revive.
	/// </summary>
	public void ResetCamera() {
		ChangeCamera(currentAngle);
		cameraAnimator.Play("Default", 0);
		cameraAnimator.Play("None", 1);
		cameraAnimator.Play("None", 2);
		cameraAnimator.Play("None", 3);
		cameraAnimator.Play("None", 4);
		cameraAnimator.SetTrigger("Revive");

	}
	
	public bool IsCameraMoving () {
		return false;
	}
	
	/// <summary>
	/// After the tutorial the delay is always cleared; during the tutorial, refusing rotation
	/// postpones the backward camera by 200 distance units, which UpdateCamera counts down.
	/// </summary>
	public void AllowCameraRotate (bool allow) {
		if (TutorialObject.tutorialSkip) {
			cameraRotateDelay = 0f;
			return;
		}
		if (allow == false)
		{
			cameraRotateDelay = 200;
		}
	}
	
	/// <summary>
	/// Switches the camera animator back to the non-boss forward angle.
	/// </summary>
	public void ResetBossCamera () {
		bossCamera = false;
		cameraAnimator.SetBool("Boss", false);
		cameraAnimator.SetInteger("Angle", 0);
	}
	
	public bool IsBossCamera () {
		return bossCamera;
	}
	
	public bool IsFogBoss() {
		return fogBoss;
	}
	
	/// <summary>
	/// Pulls the fog in close, from 24 to 45 units, for boss fights; FogReset restores 60 to 90 and
	/// clears the boss camera.
	/// </summary>
	public void FogBossMode() {
		fogBoss = true;
		RenderSettings.fogStartDistance = 24;
		RenderSettings.fogEndDistance = 45;
	}
	
	public void FogReset() {
		fogBoss = false;
		RenderSettings.fogStartDistance = 60;
		RenderSettings.fogEndDistance = 90;
		bossCamera = false;
		cameraAnimator.SetBool("Boss", false);
	}
	
	/// <summary>
	/// Does nothing while dying. Repeating the current angle only refreshes boss flags. A switch to
	/// Backward may be ignored before the first spawn, postponed until a turn tile when a turn is
	/// current and next, or postponed by distance while cameraRotateDelay is positive. A real
	/// change gives 2 seconds of invincibility and sets the animator Angle and Boss values;
	/// entering Backward also drops the buff, clears enemies and sets the Backward state.
	/// </summary>
	public void ChangeCamera(CameraState angle) {
		if (isDying) {
			return;
		}
		
		// The Boss Battle float is cleared on every call and raised again only on the boss
		// branches below.
		ActivateState(m_BossBattle, 0f);
		if (angle == CameraState.Backward) {
			StopBulletTimeDash();
		}
		// With the same angle, only boss camera flags are refreshed; invincibility, buffs and
		// state stay as they are.
		if (currentAngle == angle) {
			if (angle == CameraState.Default)
			{
				ResetBossCamera();
			}
			if (angle == CameraState.Backward)
			{
				
				if (bossBattle) {
					bossCamera = true;
					cameraAnimator.SetInteger("Angle", 1);
					cameraAnimator.SetBool("Boss", true);
					ActivateState(m_BossBattle, 0.3f);
				} else {
					bossCamera = false;
					cameraAnimator.SetBool("Boss", false);
					cameraAnimator.SetInteger("Angle", 1);
				}
			}
			return;
		}
		if (angle == CameraState.Backward) {
			// After the tutorial, the backward camera is ignored until at least one spawn has
			// happened.
			if (currentTutorial == null && TutorialObject.tutorialSkip && GetSpawnCountReal() <= 0) {
				return;
			}
			// ContinueTileSet applies the postponed switch once the turn tile is loaded.
			if (current.tileCanvas.IsCurrentAndNextTileTurn()) {
				reverseCameraAfterTurn = true;
				return;
			}
			// UpdateCamera applies this postponed switch once the distance delay is used up.
			if (currentTutorial == null && TutorialObject.tutorialSkip && cameraRotateDelay > 0) {
				rotateAfterDelay = true;
				return;
			}
		}
		
		
		
		// Each real angle change protects the player for 2 seconds, covering enemies that end up
		// in a new position.
		GiveTemporaryInvincibility();
		
		rotateAfterDelay = false;
		reverseCameraAfterTurn = false;
		// Leaving Backward for Default also turns off the boss camera.
		if (currentAngle == CameraState.Backward && angle == CameraState.Default) {
			bossCamera = false;
			cameraAnimator.SetBool("Boss", false);
			cameraAnimator.SetInteger("Angle", 0);
		} else if (angle == CameraState.Backward) {
			if (bossBattle) {
				
				cameraAnimator.SetBool("Boss", true);
				FogBossMode();
				bossCamera = true;
				cameraAnimator.SetInteger("Angle", 1);
				ActivateState(m_BossBattle, 1f);
			} else {
				cameraAnimator.SetBool("Boss", false);
				bossCamera = false;
			}
			cameraAnimator.SetInteger("Angle", 1);
		} else {
			
			cameraAnimator.SetBool("Boss", false);
			cameraAnimator.SetInteger("Angle", 0);
			bossCamera = false;
		}
		
		shurikenMode = false;
		// no animation needed, cameraAnimator as active parent does job instead
		if (angle == CameraState.Backward) {
			// Entering the backward view drops the current buff and clears every enemy before the
			// Backward state is set.
			RemoveBuff();
			ClearScreen();
			ActivateState(m_Backward, true);
			ChangeState(MapSectionState.Backward);
		} else {
			ActivateState(m_Backward, false);
		}
		
		currentAngle = angle;
		// Counted down in LateUpdate, ten frames from now.
		cameraJustChanged = 10;
	}
	
	/// <summary>
	/// Freezes the game for the given number of 60-fps frames, measured in real time.
	/// </summary>
	void HitStop(int frames){
		StartCoroutine(CoroutineHitStop(frames));
	}
	
	/// <summary>
	/// The duration works out to frames / 60 seconds: 1 - (60 - frames) / 60. Example: frames = 2
	/// gives about 0.033 seconds.
	/// </summary>
	IEnumerator CoroutineHitStop(int frames){
		float timeToStop = Time.realtimeSinceStartup + 1f - ((60 - frames) / 60f);
		// A do-while, so at least one frame is frozen even when the time has already passed.
		do {
			
			Time.timeScale = 0;
			yield return null;
		} while (timeToStop >= Time.realtimeSinceStartup);
		
		Time.timeScale = newTimeScale;
	}
	
	/// <summary>
	/// Hit freeze: stops time for 0.03 real seconds, narrows the field of view by 0.5 and lets it
	/// widen back, shakes the camera yaw with a strength that halves every frame, and then restores
	/// newTimeScale and a fixed camera pitch of 8.3.
	/// </summary>
	IEnumerator CoroutineAttackSlowdown(bool shuriken) {
		bool shake = true;
		bool damaged = false;
		Vector3 originalEuler = GetMainCamera().transform.localRotation.eulerAngles;
		HitConfirmParticle.transform.parent.gameObject.SetActive(true);
		if (shake) {
			GetMainCamera().transform.localRotation = Quaternion.Euler(originalEuler.x, originalEuler.y + UnityEngine.Random.Range(-1,1), originalEuler.z);
		}
		// The time scale is briefly 0.02 and is then set to 0 inside the loop for the rest of the
		// freeze.
		Time.timeScale = 0.02f;
		float timeToStart = Time.realtimeSinceStartup;
		float duration = 0.03f;
		if (damaged) {
			duration = 0.4f;
		}
		float timeToStop = Time.realtimeSinceStartup + duration;
		float FOV = originalFOV;
		GetMainCamera().fieldOfView = FOV - 0.5f;
		
		int shakes = 30;
		float shakeStrength = 5;
		if (damaged) {
			shakeStrength = 10;
		}
		if (shuriken == false) {
			brushLetterBox.Show();
		}
		do {
			GetMainCamera().fieldOfView = FOV - 0.5f + (Time.realtimeSinceStartup-timeToStart) * 0.5f;
			
			Time.timeScale = 0;
			if (shake) {
				shakes--;
				if (shakes > 0) {
							
					GetMainCamera().transform.localRotation = Quaternion.Euler(originalEuler.x, originalEuler.y + UnityEngine.Random.Range(-shakeStrength,shakeStrength), originalEuler.z);
					// Halving each frame makes the shake fade quickly: 5, 2.5, 1.25 and so on.
					shakeStrength *= 0.5f;
				}
			}
			yield return null;
		} 
		while (Time.realtimeSinceStartup < timeToStop);
		GetMainCamera().fieldOfView = FOV;
		Time.timeScale = newTimeScale;
		HitConfirmParticle.transform.parent.gameObject.SetActive(false);
		
		if (shake) {
			// The camera is reset to a fixed pitch of 8.3 rather than to the rotation read at the
			// start.
			GetMainCamera().transform.localRotation = Quaternion.Euler(8.3f, 0f,0f);
		}
		
	}
	
	
	/// <summary>
	/// Like CoroutineAttackSlowdown, but runs at 0.1 speed instead of freezing, and lasts 0.1 real
	/// seconds, or 0.4 when damaged.
	/// </summary>
	IEnumerator CoroutineSlowdown(bool damaged) {
		bool shake = true;
		Vector3 originalEuler = GetMainCamera().transform.rotation.eulerAngles;
		HitConfirmParticle.transform.parent.gameObject.SetActive(true);
		if (shake) {
			GetMainCamera().transform.localRotation = Quaternion.Euler(originalEuler.x, originalEuler.y + UnityEngine.Random.Range(-1,1), originalEuler.z);
		}
		Time.timeScale = 0.02f;
		float timeToStart = Time.realtimeSinceStartup;
		float duration = 0.1f;
		if (damaged) {
			duration = 0.4f;
		}
		float timeToStop = Time.realtimeSinceStartup + duration;
		float FOV = originalFOV;
		GetMainCamera().fieldOfView = FOV - 0.5f;
		
		int shakes = 30;
		float shakeStrength = 1;
		if (damaged) {
			shakeStrength = 10;
		}
		while (Time.realtimeSinceStartup < timeToStop) {
			GetMainCamera().fieldOfView = FOV - 0.5f + (Time.realtimeSinceStartup-timeToStart) * 0.5f;
			
			yield return null;
			if (shake) {
				shakes--;
				if (shakes > 0) {
							
					GetMainCamera().transform.localRotation = Quaternion.Euler(originalEuler.x, originalEuler.y + UnityEngine.Random.Range(-shakeStrength,shakeStrength), originalEuler.z);
					shakeStrength *= 0.5f;
				}
			}
			// Set after the first yield, so the first frame runs at 0.02 and the rest at 0.1.
			Time.timeScale = 0.1f;
		}
		GetMainCamera().fieldOfView = FOV;
		Time.timeScale = newTimeScale;
		HitConfirmParticle.transform.parent.gameObject.SetActive(false);
		
		if (shake) {
			GetMainCamera().transform.localRotation = Quaternion.Euler(8.3f, 0f,0f);
		}
		
	}
	
	public void QuakeWeak(){
		Quake(0.5f);
	}
	
	public void QuakeSuperWeak() {
		Quake(0.25f);
	}
	
	public void Quake() {
		Quake(3f);
		hudSystem.AnimateStartQuota();
	}
	
	/// <summary>
	/// Ignored while dying, so a death camera is not disturbed.
	/// </summary>
	public void Quake(float strength) {
		if (isDying) {
			return;
		}
		StopCoroutine("CoroutineQuake");
		StartCoroutine(CoroutineQuake(strength));
	}
	
	/// <summary>
	/// Camera shake on real time that leaves the time scale alone. It lasts 0.5 real seconds, or
	/// 0.05 when the strength is exactly 0.5 (QuakeWeak). The offset flips sign and shrinks by 4
	/// percent each frame: a strength of 3 gives 3, -2.88, 2.76 and so on, for at most 300 frames.
	/// </summary>
	IEnumerator CoroutineQuake(float strength) {
		bool shake = true;
		Vector3 originalEuler = GetMainCamera().transform.localRotation.eulerAngles;
		if (shake) {
			GetMainCamera().transform.localRotation = Quaternion.Euler(originalEuler.x, originalEuler.y + UnityEngine.Random.Range(-1,1), originalEuler.z);
		}
		float timeToStart = Time.realtimeSinceStartup;
		float duration = 0.5f;
		// Only the exact value 0.5 gets the short duration; QuakeSuperWeak's 0.25 runs for the
		// full 0.5 seconds.
		if (strength == 0.5f) {
			duration = 0.05f;
			if (shake) {
				GetMainCamera().transform.localRotation = Quaternion.Euler(originalEuler.x, originalEuler.y + UnityEngine.Random.Range(-0.5f,0.5f), originalEuler.z);
			}
		}
		float timeToStop = Time.realtimeSinceStartup + duration;
		float FOV = originalFOV;
		GetMainCamera().fieldOfView = FOV - 0.5f;
		
		int shakes = 300;
		float shakeStrength = 5;
		shakeStrength = strength;

		bool firstQuake = false;
		while (Time.realtimeSinceStartup < timeToStop) {
			GetMainCamera().fieldOfView = FOV - 0.5f + (Time.realtimeSinceStartup-timeToStart) * 0.5f;
			if (shake) {
				shakes--;
				if (shakes > 0) {
					
					if (firstQuake) {
						GetMainCamera().transform.localRotation = Quaternion.Euler(originalEuler.x + shakeStrength, originalEuler.y + shakeStrength, originalEuler.z);
						firstQuake = false;
					} else {
						GetMainCamera().transform.localRotation = Quaternion.Euler(originalEuler.x + UnityEngine.Random.Range(-shakeStrength,shakeStrength), originalEuler.y + UnityEngine.Random.Range(-shakeStrength,shakeStrength), originalEuler.z);
					}
					// The negative factor alternates the sign, and Random.Range then picks offsets
					// within that shrinking range.
					shakeStrength *= -0.96f;
				}
			}
			yield return null;
		}
		GetMainCamera().fieldOfView = FOV;
		
		
		if (shake) {
			// The camera ends at a fixed pitch of 8.3, whatever rotation it had before the quake.
			GetMainCamera().transform.localRotation = Quaternion.Euler(8.3f, 0f,0f);
		}
	}
	
	
	/// <summary>
	/// Starts a 0.4-second heavy shake that also slows time.
	/// </summary>
	public void HeavyAttackQuake () {
		StopCoroutine("CoroutineHeavyAttack");
		StartCoroutine(CoroutineHeavyAttack());
	}
	
	public Camera GetMainCamera() {
		return cameraRunner.camera;
	}
	
	/// <summary>
	/// Same shake pattern as CoroutineQuake, with a starting strength of 5, but it slows time: 0.02
	/// on the first frame and 0.1 afterwards, then newTimeScale.
	/// </summary>
	IEnumerator CoroutineHeavyAttack() {
		bool shake = true;
		Vector3 originalEuler = GetMainCamera().transform.localRotation.eulerAngles;
		if (shake) {
			GetMainCamera().transform.localRotation = Quaternion.Euler(originalEuler.x, originalEuler.y + UnityEngine.Random.Range(-1,1), originalEuler.z);
		}
		Time.timeScale = 0.02f;
		float timeToStart = Time.realtimeSinceStartup;
		float duration = 0.4f;
		float timeToStop = Time.realtimeSinceStartup + duration;
		float FOV = originalFOV;
		GetMainCamera().fieldOfView = FOV - 0.5f;
		
		int shakes = 300;
		float shakeStrength = 1;
		shakeStrength = 5;
		bool firstQuake = false;
		while (Time.realtimeSinceStartup < timeToStop) {
			GetMainCamera().fieldOfView = FOV - 0.5f + (Time.realtimeSinceStartup-timeToStart) * 0.5f;
			
			yield return null;
			if (shake) {
				shakes--;
				if (shakes > 0) {
					
					if (firstQuake) {
						GetMainCamera().transform.localRotation = Quaternion.Euler(originalEuler.x + shakeStrength, originalEuler.y + shakeStrength, originalEuler.z);
						firstQuake = false;
					} else {
						GetMainCamera().transform.localRotation = Quaternion.Euler(originalEuler.x + UnityEngine.Random.Range(-shakeStrength,shakeStrength), originalEuler.y + UnityEngine.Random.Range(-shakeStrength,shakeStrength), originalEuler.z);
					}
					shakeStrength *= -0.96f;
				}
			}
			Time.timeScale = 0.1f;
		}
		GetMainCamera().fieldOfView = FOV;
		Time.timeScale = newTimeScale;
		
		if (shake) {
			GetMainCamera().transform.localRotation = Quaternion.Euler(8.3f, 0f,0f);
		}
	}
	
	/// <summary>
	/// Disables this component so Update stops, after hiding the revive HUD and centring the model.
	/// A found slot machine is shown instead of the end screen.
	/// </summary>
	public void EndGame() {
		MapSectionLoopStart.currentSpawnerObject = null;
		GetReviveHud().SetActive(false);
		playerModel.transform.localPosition = Vector3.zero;
		
		
		if (slotMachineFound) StartSlotMachine(); else hudSystem.StartEndScreen();
		
		enabled = false;
	}
	
	public void MissionStartGet() {
		cameraAnimator.SetTrigger("Win Mission");
		UISoundLibrary.PlayOkay();
		hudSystem.UseStarMissionEffect();
		
		
	}
	
	/// <summary>
	/// Mission effect in real time: 0.1 seconds at normal speed, 0.3 seconds at 0.005 speed, then
	/// 0.5 seconds in which the scale climbs by 10 × deltaTime per frame until it reaches 1 and is
	/// set to newTimeScale.
	/// </summary>
	public IEnumerator MissionSlowdown () {
		float timeToStop = Time.realtimeSinceStartup + 0.3f;
		
		timeToStop = Time.realtimeSinceStartup + 0.1f;
		while (Time.realtimeSinceStartup < timeToStop){
			yield return new WaitForEndOfFrame();
		}
		timeToStop = Time.realtimeSinceStartup + 0.3f;
		
		// Time.deltaTime is scaled, so the climb starts very slowly from 0.005 and speeds up as
		// the scale grows.
		Time.timeScale = 0.005f;
		while (Time.realtimeSinceStartup < timeToStop) {
			
			yield return new WaitForEndOfFrame();
		}
		timeToStop = Time.realtimeSinceStartup + 0.5f;
		while (Time.realtimeSinceStartup < timeToStop) {
			if (Time.timeScale < 1)
			{
				Time.timeScale += Time.deltaTime * 10;
			} else {
				Time.timeScale = newTimeScale;
			}
			yield return new WaitForEndOfFrame();
		}
		Time.timeScale = newTimeScale;
		yield return null;
	}
	
	/// <summary>
	/// A positive price must be paid through the HUD, and a failed payment plays the wrong sound
	/// and returns false; a price of 0 or less revives for free. The revive clears the death
	/// animator flags, restores the camera and grants 2 seconds of invincibility.
	/// </summary>
	public bool ReviveCharacter(int price)
	{
		if (price > 0)
		{
			if (!hudSystem.UseRevive(price))
			{
				UISoundLibrary.PlayWrong();
				return false;
			}
			
		}
		
		if (playerModel.costume.hasScarf)
		{
			playerModel.equipments.scarf.gameObject.SetActive(true);
		}
		
		hudSystem.AddRevive();
		
		
		// Reviving during a boss battle makes the boss die instantly.
		if (bossBattle) {
			RunnerEnemyBoss.InstantKill = true;
		}
		playerModel.VoiceRevive();
		isDying = false;
		GetReviveHud().SetActive(false);
		playerModel.equipments.deathParticle.gameObject.SetActive(false);
		hudSystem.gameObject.SetActive(true);
		GiveTemporaryInvincibility();
		ActivateState(m_DeathPitfall, false);
		ActivateState(m_Death, false);
		playerModel.costume.animator.Play("Locomotion", 0);
		ResetCamera();
		// Slash(0) runs the normal attack path right after isDying was cleared.
		Slash(0);
		UISoundLibrary.PlayOkay();
		movementSpeed = 0;
		return true;
	}
	
	/// <summary>
	/// Hit reaction, and on a fatal hit the death sequence. A fatal hit (health at most 1 and not
	/// invincible) freezes time, shows the revive HUD and then slowly raises the time scale up to
	/// 0.9 until the revive HUD is hidden. If the player is still dying at that point, the game
	/// ends. Non-fatal hits only pick the knockback speed and restore the time scale in the same
	/// frame.
	/// </summary>
	IEnumerator CoroutineDamageSlowdown (PlayerDeath death, bool damaged) {
		bool die = false;
		float timeToStop = 0f;
		if (damaged) {
			// KillMe starts this coroutine before the HUD loses health, so health 1 here means
			// this hit is fatal.
			if (hudSystem.health <= 1 && !current.isInvincible()) {
				die = true;
				if (playerModel.costume.hasScarf) {
					playerModel.equipments.scarf.gameObject.SetActive(false);
				}
				isDying = true;
				cameraAnimator.Play("None", 1);
				cameraAnimator.Play("None", 2);
				cameraAnimator.Play("None", 3);
				cameraAnimator.Play("None", 4);
				
				// Lane alerts are hidden so they do not show over the death camera.
				for (int i = 0; i <  hudSystem.movementGridsAlert.Length; i++)
				{
					hudSystem.movementGridsAlert[i].gameObject.SetActive(false);
				}
				
				hudSystem.StopPauseScreen();
				
				playerModel.VoiceDeath();
				// The gameplay HUD is hidden here and shown again by ReviveCharacter.
				hudSystem.gameObject.SetActive(false);
				
				if (pitfallZone) {
					cameraAnimator.SetBool("Pit", true);
				} else {
					cameraAnimator.SetBool("Pit", false);
				}
				
				cameraAnimator.SetTrigger("Death");
				if (pitfallZone) {
					ActivateState(m_DeathPitfall, true);
				} else {
					ActivateState(m_DeathPitfall, false);
				}
				
				ActivateState(m_Death, true);
				
				if (playerModel.equipments.deathParticle.particleSystem != null) {
					playerModel.equipments.deathParticle.particleSystem.playbackSpeed = 10;
					playerModel.equipments.deathParticle.particleSystem.Play();
				}
				
				playerModel.equipments.deathParticle.gameObject.SetActive(true);
				
				// This value is replaced further down before it is used.
				timeToStop = Time.realtimeSinceStartup + 0.1f;
				
				DamageSlash.gameObject.SetActive(true);
				GetReviveHud().SetActive(true);
				// One frame passes before the full freeze, so the death animator flags and revive
				// HUD take effect first.
				yield return null;
				
				Time.timeScale = 0;
				yield return null;
				
			} 
			
		}
		// Any buff is dropped on damage, whether the hit is fatal or not.
		RemoveBuff();
		DisableSkillParticle();
		
		bool shake = true;
		Vector3 originalEuler = GetMainCamera().transform.localRotation.eulerAngles;
		if (shake) {
			GetMainCamera().transform.localRotation = Quaternion.Euler(originalEuler.x, originalEuler.y + UnityEngine.Random.Range(-1,1), originalEuler.z);
		}
		Time.timeScale = 0.02f;
		float timeToStart = Time.realtimeSinceStartup;
		float duration = 0.1f;
		if (damaged) {
			duration = 0.4f;
			DamageSlash.gameObject.SetActive(true);
		}
		// For a fatal hit, the scale is set to 1 and then back to 0.02 below, and the dust trail
		// is turned off.
		if (die)
		{
			Time.timeScale = 1;
			duration = 1;
			RunDustParticle.current.gameObject.SetActive(false);
		}
		timeToStop = Time.realtimeSinceStartup + duration;
		float FOV = originalFOV;
		GetMainCamera().fieldOfView = FOV - 0.5f;
		
		int shakes = 30;
		float shakeStrength = 1;
		if (damaged) {
			shakeStrength = 5;
		}
		
		
		GetMainCamera().transform.localRotation = Quaternion.Euler(originalEuler.x + 10, originalEuler.y, originalEuler.z);
		
		float dissolveVal = 1.2f;
		if (die)
		{
			Time.timeScale = 0.02f;
		}
		// Knockback away from the attacker: the sign of 20 follows the camera direction, so the
		// player is pushed backward in both views.
		if( death == PlayerDeath.Mook || death == PlayerDeath.Jumper || death == PlayerDeath.Berserker )
		{
			if(this.BackwardScene())
			{
				movementSpeed = 20;
			}
			else
			{
				movementSpeed = -20;
			}
		}
		else
		{
			// Other causes keep a ±20 knockback set earlier and otherwise stop the hero.
			if(Mathf.Abs(movementSpeed) != 20)
			{
				movementSpeed = 0;
			}
		}
		// Runs only for a fatal hit; without one, the restore code below runs in the same frame.
		while (die) {
			yield return null;
			if (die) {
				// Raises the scale by 5 per second below 0.3, by 3.5 per second below 0.9, and
				// then holds it at 0.9.
				if (Time.timeScale < 0.3f)
				{
					Time.timeScale += Time.deltaTime * 5;
				} else if (Time.timeScale < 0.9f)
				{
					Time.timeScale += Time.deltaTime * 3.5f;
				} else {
					Time.timeScale = 0.9f;
				}
				// The loop ends when the revive HUD is hidden, either by a revive or by other
				// code.
				if (!GetReviveHud().activeSelf) {
					break;
				}
				if (dissolveVal > 0.1f) {
					dissolveVal -= Time.deltaTime * 2;
				}
			} else {
				Time.timeScale = 0.1f;
			}
			// Instant fix to distortion.
			if (die || IsPlaying("death") || IsPlaying("death_pit")) {
				
			} else {
				
				GetMainCamera().fieldOfView = FOV - 0.5f + (Time.realtimeSinceStartup-timeToStart) * 0.5f;
				
				if (shake) {
					shakes--;
					if (shakes > 0) {
								
						GetMainCamera().transform.localRotation = Quaternion.Euler(originalEuler.x + UnityEngine.Random.Range(-shakeStrength,shakeStrength), originalEuler.y + UnityEngine.Random.Range(-shakeStrength,shakeStrength), originalEuler.z);
						shakeStrength *= 0.9f;
					}
				}
			}
		}
		GetMainCamera().fieldOfView = FOV;
		
		Time.timeScale = newTimeScale;
		
		if (shake) {
			GetMainCamera().transform.localRotation = Quaternion.Euler(8.3f, 0f,0f);
		}
		if (damaged) {
			DamageSlash.gameObject.SetActive(false);
		}
		
		// Ends the game only if nothing revived the player while the loop waited.
		if (die && isDying) {
			EndGame();
		}
	}
	
	/// <summary>
	/// Skipped while unlimited shurikens are active. Swipe slashes freeze for 1 frame (1/60 second)
	/// and tap slashes for 2 frames.
	/// </summary>
	private void AttackSlowdown (bool shuriken) {
		if(current.isSkillUsable(BuffSkills.UnlimitedShuriken)){
			return;
		}
		cameraAnimator.SetTrigger("Zoom Quake");
		
		if (swipeSlash) {
			HitStop(1);
		} else {
			HitStop(2);
		}
		
	}
	
	/// <summary>
	/// Moves the shared kill particle to the target, restarts it by toggling it, gives it a random
	/// tilt of -10 to 9 degrees and skips 0.2 seconds ahead.
	/// </summary>
	public void GenerateKillParticle (Transform target) {
		KillParticle.transform.position = target.position;
		KillParticle.gameObject.SetActive(false);
		KillParticle.gameObject.SetActive(true);
		KillParticle.transform.rotation = target.rotation;
		KillParticle.transform.Rotate(270 + UnityEngine.Random.Range(-10,10), 90f, 0);
		
		// Simulate advances the effect by 0.2 seconds before Play, so it starts already partly
		// open.
		KillParticle.particleSystem.Simulate(0.2f);
		KillParticle.particleSystem.Play();
	}
	
	public void ShowDustAttack () {
		ShowDustAttack(playerModel.transform.position);
	}
	
	public void ShowSparkAttack (Vector3 pos) {
		AttackSparkParticle.current.transform.position = pos;
		AttackSparkParticle.current.gameObject.SetActive(false);
		AttackSparkParticle.current.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Each of these helpers moves a shared particle object and toggles it off and on, so it
	/// restarts at the new position.
	/// </summary>
	public void ShowDustAttack (Vector3 pos) {
		AttackDustParticle.current.transform.position = pos;
		AttackDustParticle.current.gameObject.SetActive(false);
		AttackDustParticle.current.gameObject.SetActive(true);
	}
	
	public void ShowDustSmallLocomotion () {
		LocomotionDustSmallParticle.current.transform.position = playerModel.transform.position;
		LocomotionDustSmallParticle.current.gameObject.SetActive(false);
		LocomotionDustSmallParticle.current.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Landing dust also plays a weak quake and asks UpdateRunSpeed for a short speed burst.
	/// </summary>
	public void ShowDustLocomotion () {
		QuakeWeak();
		LocomotionDustParticle.current.transform.position = playerModel.transform.position;
		LocomotionDustParticle.current.gameObject.SetActive(false);
		LocomotionDustParticle.current.gameObject.SetActive(true);
		// Sets quickSpeedup, which UpdateRunSpeed applies on the next frame it runs.
		RemoveSuddenMovementSpeed();
	}
	
	public bool ShowCombo() {
		return true;
	}
	/// <summary>
	/// Adds to the HUD score, creates a score popup at the hit and restarts the shared score
	/// splatter there.
	/// </summary>
	public void AddScore (int score, Vector3 position) {
		hudSystem.AddScore(score);
		Instantiate(scorePopup, position, Quaternion.identity);
		splatterScore.transform.position = position;
		splatterScore.SetActive(false);
		splatterScore.SetActive(true);
	}
	
	/// <summary>
	/// "n0" adds group separators and drops decimals: 1500 is shown as "+1,500" under an English
	/// culture.
	/// </summary>
	public void AddBonusScorePopup (int score) {
		scoreTextPopup.text = "+" + score.ToString("n0");
		scoreTextPopup.animation.Stop();
		scoreTextPopup.transform.gameObject.SetActive(false);
		scoreTextPopup.transform.gameObject.SetActive(true);
		scoreTextPopup.animation.Play();
	}
	
	/// <summary>
	/// Moves the combo popup to the hit and plays a slash or shuriken animation. The text is the
	/// combo counter followed by X, but never below 2: a counter of 0 or 1 shows "2X", and 5 shows
	/// "5X".
	/// </summary>
	public void AddCombo(Transform hit, Vector3 shadowPosition, bool shuriken) {
		bool showCombo = false;
		if (ShowCombo()) {
			showCombo = true;
			string comboText = current.comboCounter.ToString() + "X";
			// Counters below 2 show "2X", since the popup appears only when a hit continues a
			// combo.
			if (current.comboCounter < 2) {
				comboText = "2X";
			}
			comboTextPopup.text = comboText;
		}
		if (showCombo) {
			splatterCombo.transform.localRotation = Quaternion.Euler(UnityEngine.Random.Range(350, 360), UnityEngine.Random.Range(-40, 40), 0f);
			comboTextPopup.transform.parent.parent.position = hit.position;
			comboTextPopup.transform.parent.parent.gameObject.SetActive(false);
			comboTextPopup.transform.parent.parent.gameObject.SetActive(true);
			comboTextPopup.transform.parent.parent.rotation = Quaternion.Euler(0f, Camera.allCameras[0].transform.rotation.eulerAngles.y, 0f);
		}
		if (!shuriken) {
			if (showCombo) {
				comboTextPopup.transform.parent.localRotation = Quaternion.Euler(0f, UnityEngine.Random.Range(-30, 30), UnityEngine.Random.Range(-10, 10));
				// The integer Random.Range excludes its upper bound, so this picks animation 1 or
				// 2.
				comboTextPopup.animation.Play("combo counter inworld slash " + UnityEngine.Random.Range(1, 3));
			}
		} else if (showCombo) {
			comboTextPopup.transform.parent.localRotation = Quaternion.Euler(0f, 0f, 0f);
			comboTextPopup.animation.Play("combo counter inworld shuriken");
		}
	}
	
	/// <summary>
	/// Shows the hit particle and camera reaction and the impact dust, then hit-stops the game and
	/// keeps the combo popup at least 8 units in front of the camera.
	/// </summary>
	public void ImpactObject(Transform hit, Vector3 shadowPosition, bool shuriken, bool withSlowdown) {
		HitConfirmParticle.shuriken = shuriken;
		HitConfirmParticle.mini = !withSlowdown;
		HitConfirmParticle.transform.parent.position = hit.position;
		HitConfirmParticle.transform.parent.gameObject.SetActive(false);
		HitConfirmParticle.transform.parent.gameObject.SetActive(true);
		if (shuriken == false) {
			brushLetterBox.Show();
			if (swipeSlash) {
				if (!isSkillUsable(BuffSkills.SpeedUp)) {
					switch (swipeSlashDirection) {
					case AlertIcon.Up:
						cameraAnimator.SetTrigger("Slash Sway Up");
						break;
					case AlertIcon.Down:
						cameraAnimator.SetTrigger("Slash Sway Down");
						break;
					case AlertIcon.Left:
						cameraAnimator.SetTrigger("Slash Sway Left");
						break;
					case AlertIcon.Right:
						cameraAnimator.SetTrigger("Slash Sway Right");
						break;
					}
				}
				// Set to Cant after one use, so the directional sway plays once per swipe.
				swipeSlashDirection = AlertIcon.Cant;
			}
			cameraAnimator.SetTrigger("Slash Zoom");
		} else {
			if (current.isSkillUsable(BuffSkills.UnlimitedShuriken)) {
				
			} else {
				cameraAnimator.SetTrigger("Slash Sway Forward");
			}
		}
		
		// A zero shadow position means none was given, and the dust appears at the hit transform
		// instead.
		if (shadowPosition != Vector3.zero) {
			ShowDustAttack(shadowPosition);
		} else {
			ShowDustAttack(hit.position);
		}
		AttackSlowdown(shuriken);
		
		
		// Clamps the popup's local z to at least 8 forward, or at most -8 backward, so it never
		// ends up right at the camera.
		Vector3 popupPosition = comboTextPopup.transform.parent.parent.localPosition;
		if (BackwardScene()) {
			if (popupPosition.z >= -8f) {
				popupPosition.z = -8f;
			}
		} else {
			if (popupPosition.z <= 8f) {
				popupPosition.z = 8;
			}
		}
		comboTextPopup.transform.parent.parent.localPosition = popupPosition;
	}
	
	public void ImpactObject(Transform hit) {
		ImpactObject(hit, Vector3.zero, false, true);
	}
	
	/// <summary>
	/// Only Enemy and Enemy Unprepared tags count. A dying or unslashable enemy is not hit; any
	/// other enemy has KillMe called and shows impact effects if it then dies or is stunned.
	/// Returns true whenever KillMe was called.
	/// </summary>
	public bool AttackEnemy(Transform hit) {
		
		if (isDying) {
			return false;
		}
		// Tags are compared as strings, so a renamed tag stops matching.
		if (hit.transform.tag == "Enemy" || hit.transform.tag == "Enemy Unprepared") {
			RunnerEnemy enemy = hit.transform.GetComponent<RunnerEnemy>();
			if (enemy.isDying) {
				return false;
			}

			if (!enemy.isSlashable()) {
				return false;
			}
			// Impact effects appear only if the enemy actually reacted; KillMe may leave it
			// neither dying nor stunned.
			enemy.KillMe();
			
			// The shadow's position puts the dust on the ground under the enemy when a shadow
			// exists.
			if (enemy.isDying || enemy.hitStun) {
				
				if (enemy.shadowObject != null) {
					ImpactObject(enemy.transform, enemy.shadowObject.position, false, true);
				} else {
					ImpactObject(enemy.transform);
				}
			}


			
			
			return true;
			
		}
		
		return false;
	}
	
	/// <summary>
	/// Breakable objects are destroyed and count as a successful slash; everything else goes
	/// through AttackEnemy.
	/// </summary>
	private bool Slash (RaycastHit hit) {
		lastAttackUsed = AttackType.Slash;
		
		if (hit.transform.tag == "Breakable") {
			Destroy(hit.transform.gameObject);
			return true;
		}
		return AttackEnemy(hit.transform);
	}
	
	/// <summary>
	/// Relative to the model, which shifts between lanes, so x is the offset from the player's
	/// current lane.
	/// </summary>
	public Vector3 GetTransformPoint(Vector3 fromPosition) {
		return playerModel.transform.InverseTransformPoint(fromPosition);
	}
	
	/// <summary>
	/// Relative to the hero transform on the rail, so x is the offset from the rail centre.
	/// </summary>
	public Vector3 GetTransformPointNotModel(Vector3 fromPosition) {
		return transform.InverseTransformPoint(fromPosition);
	}
	
	/// <summary>
	/// Kills the touching enemy and plays the slash animation with sound and without a miss.
	/// </summary>
	public void KillEnemyWithAutoSlash(Transform enemy) {
		current.AttackEnemy(enemy);
		current.AnimateSlash(true, false);
	}
	
	/// <summary>
	/// Returns false when the contact was turned into an automatic kill because the slash hit box
	/// is active; backward scenes and all other contacts return true.
	/// </summary>
	public bool TouchPlayer(Transform enemy) {
		if (current.BackwardScene()) {
			return true;
		} else if (slashHitBox.gameObject.activeInHierarchy) {
			KillEnemyWithAutoSlash(enemy);
			return false;
		}
		return true;
	}
	
	public void HideSlashHitBox () {
		slashHitBox.gameObject.SetActive(false);
	}

	public void ExtraInvincibilitySlide() {
		UseSlashHitBox(1);
	}
	
	void UseSlashHitBox () {
		UseSlashHitBox(0);
	}
	/// <summary>
	/// Opens the slash hit box, skipping groggy players, tutorials that forbid moving left, and
	/// backward scenes. Toggling it off and on restarts the box.
	/// </summary>
	void UseSlashHitBox (float offset) {
		if (IsGroggy()) {
			return;
		}
		if (moveList.moveLeft == false) {
			return;
		}
		if (current.BackwardScene()) {
			return;
		}
		slashHitBox.ResetHitBox(offset);
		slashHitBox.gameObject.SetActive(false);
		slashHitBox.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Slashes every hit in reach. Unless AllRange is active or slashOnly is set, a hit needs a
	/// local x within ±1.3 and a local z of at most attackRange (13). slashUsed becomes true after
	/// the first successful hit, and it decides whether the model plays a hit or a miss.
	/// </summary>
	private void Slash(RaycastHit [] hitAll, bool slashOnly) {
		
		if (BackwardScene()) {
			lastAttackUsed = AttackType.NoSlash;
			return;
		}
		
		bool slashUsed = false;
		for (int i = 0; i < hitAll.Length; i++) {
			Vector3 localPoint = GetTransformPoint(hitAll[i].point);
			bool minimumRange = false;
			// slashOnly calls (screen-point and locked-target slashes) skip the range test.
			if (hasAttackRangeLimits () && slashOnly == false) {
				if (localPoint.x >= 1.3f || localPoint.x <= -1.3f) {
					continue;
				}
				if (localPoint.z > attackRange) {
					continue;
				}
			}
			bool slashHit = Slash(hitAll[i]);
			// Once one slash succeeds, the attack type stays Slash for the rest of the loop.
			if (slashUsed == false) {
				slashUsed = slashHit;
				lastAttackUsed = AttackType.Slash;	
			}
				
			if (!slashUsed && !slashHit) {
				lastAttackUsed = AttackType.NoSlash;
			}
		}
		if (slashUsed) {
			playerModel.SlashHit();
		} else {
			playerModel.SlashMiss();
		}
	}
	
	public void BossKilled (int id) {
		hudSystem.AddBossKill(id);
		
		bossBattle = false;
		FogReset();
	}
	
	/// <summary>
	/// Ends any bullet-time dash and reports the kill. A sword kill without SpeedUp starts the
	/// slash speed burst and the hiccup animation.
	/// </summary>
	public void EnemyKilled (int id, bool shuriken, PlayerDeath playerDeath) {
		bulletTimeDash = false;
		cameraAnimator.SetBool("Bullet Time Dash", false);
		
		hudSystem.AddKill(id, shuriken, playerDeath);
		hudSystem.AddQuotaCurrent();
		
		// Sudden slow down to regular speed if slashed (and not using speed up)
		if (shuriken == false && isSkillUsableTime(BuffSkills.SpeedUp) == false) {
			// UpdateRunSpeed turns this into a short burst at double run speed that then brakes
			// back.
			quickSpeedupSlash = true;
			quickSpeedup = false;
			quickSpeedupSlashSlowdown = false;
			ActivateState(m_SlashHiccup);
			m_SlashHiccup_bool = true;
		}
	}
	
	
	
	

	/// <summary>
	/// -10 selects the screen-point attack mode in Slash.
	/// </summary>
	public void SlashButton() {
		Slash(-10);
	}
	/// <summary>
	/// Shifts the requested direction by the player's lane: in a right lane (spotX at least 1)
	/// direction 0 becomes -1, and in a left lane it becomes 1.
	/// </summary>
	public void SlashButton(int direction) {
		if (spotX >= 1f) {
			Slash(-1+direction);
		}
		else if (spotX <= -1f) {
			Slash(1+direction);
		} else {
			Slash(direction);
		}
	}
	
	/// <summary>
	/// Two sphere casts of radius 5 along moveRotation, toward the back of the track in backward
	/// scenes. Both start 7 units behind the model and run 87 units; the second starts 5 units
	/// lower. The upper hits come first in the result.
	/// </summary>
	private RaycastHit[] RaycastGameDirection(int direction, float range) {
		Vector3 finalDirection = Vector3.forward;
		if (BackwardScene()) {
			finalDirection = Vector3.back;
		}
		float distancing = 7f;
		Vector3 position = playerModel.transform.position;
		// Starting 7 units behind the model also catches enemies already overlapping the player.
		Vector3 center = position + moveRotation * -finalDirection * distancing;
		RaycastHit[] upperHits = Physics.SphereCastAll(center, 5f,
		                                              moveRotation * (finalDirection),
		                                              shurikenRange + distancing);
		// The lower cast catches low targets the upper sphere misses.
		center.y -= 5f;
		RaycastHit[] lowerHits = Physics.SphereCastAll(center, 5f,
		                                             moveRotation * (finalDirection),
		                                             shurikenRange + distancing);

		Debug.DrawLine(center, center + moveRotation * finalDirection * shurikenRange);

		// The results are concatenated without removing duplicates, so an object hit by both casts
		// appears twice.
		var raycasts = new RaycastHit[upperHits.Length + lowerHits.Length];
		upperHits.CopyTo(raycasts, 0);
		lowerHits.CopyTo(raycasts, upperHits.Length);
		return raycasts;
	}
	
	/// <summary>
	/// A local x within ±1.3 and a local z below attackRange (13); the z test has no lower bound.
	/// </summary>
	public bool IsAtAttackRange_TrasformPoint (Vector3 localPoint) {
		if (localPoint.x >= 1.3f || localPoint.x <= -1.3f) {
			return false;
		}
		if (localPoint.z < attackRange) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Only the lateral bound applies; distance is limited by the cast length instead.
	/// </summary>
	public bool IsAtShurikenRange_TrasformPoint (Vector3 localPoint) {
		if (localPoint.x >= 1.3f || localPoint.x <= -1.3f) {
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// A 100-unit radius during a boss battle makes screen-point casts hit anything in front.
	/// </summary>
	private float getSlashRadius() {
		if (bossBattle)
			return 100;
		return slashRadius;
	}
	
	/// <summary>
	/// The screen-point variants turn the point into a ray through the main camera and sphere-cast
	/// along it for shurikenRange.
	/// </summary>
	private bool SlashToPointSlashOnly (Vector3 position, bool last) {
		Ray ray = GetMainCamera().ScreenPointToRay(position);
		RaycastHit[] hitAll = Physics.SphereCastAll(ray, getSlashRadius(), shurikenRange);
		return SlashToPoint(hitAll, last, false, true, true);
	}
	private bool SlashToPoint(Vector3 position, bool last) {
		Ray ray = GetMainCamera().ScreenPointToRay(position);
		RaycastHit[] hitAll = Physics.SphereCastAll(ray, getSlashRadius(), shurikenRange);
		
		return SlashToPoint(hitAll, last, false, true, false);
	}
	
	private bool SlashToPoint(Vector3 position, bool last, bool lockOnly) {
		Ray ray = GetMainCamera().ScreenPointToRay(position);
		RaycastHit[] hitAll = Physics.SphereCastAll(ray, getSlashRadius(), shurikenRange);
		
		return SlashToPoint(hitAll, last, lockOnly, true, true);
	}
	
	/// <summary>
	/// Boss battles only throw a shuriken at the boss, once per lock and only after the HUD popup
	/// has finished. Otherwise it finds the closest enemy or breakable by local z (flipped in
	/// backward scenes) within ±1.3 in x. In forward scenes a closest target nearer than
	/// blindAttackRange, or any slashOnly call, leads to a slash; everything else leads to a
	/// shuriken throw. Example: a closest enemy at z 10 is slashed, while one at z 30 gets a
	/// shuriken.
	/// </summary>
	private bool SlashToPoint(RaycastHit[] hits, bool addCollider, bool lockOnly, bool lockOnlyOne, bool slashOnly) {
		// The boss path returns before any range or tag test.
		if (IsBossBattle()) {
			if(HudSystem.FinishedPopup == false) {
				return false;
			}
			
			if (RunnerEnemyBoss.current.runnerEnemy.shurikenLocked) {
				return false;
			}
			RunnerEnemyBoss.current.runnerEnemy.shurikenLocked = true;
			UseShuriken(RunnerEnemyBoss.current.transform);
			return true;
			
		}
		// Enabling the boundary collider makes the boundary itself hittable; when it is the only
		// hit, nothing is attacked.
		if (addCollider) {
			AttackBoundary.collider.enabled = true;
		}
		if (hits.Length > 0) {
			playerModel.equipments.slashParticle.transform.LookAt(hits[0].point);
			playerModel.equipments.slashParticle.transform.Rotate(UnityEngine.Random.Range(-30,30), 90, UnityEngine.Random.Range(-30,30), Space.World);
			// A single hit on the boundary means no real target was under the point.
			if (hits.Length == 1 && hits[0].transform == AttackBoundary.transform) {
				return false;
			}
			// 1000 acts as "no target yet"; if no enemy is found it stays there, so the slash
			// branch is taken only for slashOnly calls, which then return false.
			lastAttackDistance = 1000;
			int closestId = -1;
			// Pattern A: Slash --> Shuriken --> Slash --> Shuriken, so have an LIFO counter towards Shuriken --> Slash
			if (lockOnly && slashOnly == false) {
				// Lock-only taps throw a shuriken at the first valid hit and never slash.
				swipeSlash = false;
				ThrowShuriken(hits, true, lockOnlyOne, 0);
				return true;
			}
			string hitNames = string.Empty;
			for (int i = 0; i < hits.Length; i++) {
				hitNames = hitNames + hits[i].transform.name + " ";
				Vector3 localPoint = playerModel.transform.InverseTransformPoint(hits[i].point);
				if (BackwardScene()) {
					localPoint.z *= -1;
				}
				
				// Lateral filter; AllRange and slashOnly lift it.
				if (hasAttackRangeLimits()
				    && slashOnly == false
				    && (localPoint.x >= 1.3f || localPoint.x <= -1.3f)) {
					continue;
				}
				if (hits[i].transform.tag == "Enemy"
				    || hits[i].transform.tag == "Enemy Unprepared"
				    || hits[i].transform.tag == "Breakable") {
					if (lastAttackDistance > localPoint.z) {
						lastAttackDistance = localPoint.z;
						closestId = i;
					}
				}
			}
			// With no braces, this condition controls the whole block below, so backward scenes
			// never take the slash branch.
			if (!BackwardScene())
			if (slashOnly || lastAttackDistance < blindAttackRange) {
				if(closestId == -1) {
					return false;
				}
				Slash(hits, slashOnly);
				return true;
			}
			// Spin attacks never fall back to a shuriken.
			if (slashIsSpinAttack) {
				return false;
			}
			// Returns true even when no shuriken was thrown.
			if (!ThrowShuriken(hits, false, lockOnlyOne, closestId)) {
				Debug.DrawRay(playerModel.transform.position, hits[0].point - playerModel.transform.position);
			}
			return true;
		}
		return true;
	}
	
	/// <summary>
	/// The AllRange skill lifts every lateral and distance limit on attacks.
	/// </summary>
	private bool hasAttackRangeLimits() {
		if(isSkillUsable(BuffSkills.AllRange)) {
			return false;
		}
		return true;
	}
	
	
	/// <summary>
	/// Needs the tutorial permission, the Shuriken character skill (or All) and a costume that
	/// allows shurikens.
	/// </summary>
	public bool CanShuriken () {
		if (moveList.shuriken == false) {
			return false;
		}
		if (HasSkill(CharacterSkill.Shuriken) == false) {
			return false;
		}
		if (playerModel.costume.CanNoShuriken()) {
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Throws at most one shuriken, trying the closest hit first and then the hits after it in
	/// array order. Only the exact Enemy tag counts, and the enemy must be attackable and within
	/// the lateral range. A hit-stunned enemy gets no shuriken, but the call still reports success.
	/// </summary>
	private bool ThrowShuriken(RaycastHit[] hits, bool lockOnly, bool lockOnlyOne, int closestId) {
		if (IsBulletTime()) {
			return false;
		}
		if (!lockOnly && moveList.shuriken == false) {
			return false;
		}
		if (!CanShuriken()) {
			return false;
		}
		
		// The first pass jumps straight to closestId; the loop then continues from closestId + 1,
		// so hits before it are not tried.
		bool nextIsClosestId = true;
		
		for (int i = 0; i < hits.Length; i++) {
			if (nextIsClosestId) {
				if (closestId >= 0) {
					i = closestId;
					closestId = -1;
					nextIsClosestId = false;
				}
			}
			// Enemy Unprepared targets cannot be hit by shurikens, although slashes accept them.
			if (hits[i].transform.tag != "Enemy") {
				continue;
			}
			Vector3 localPoint = GetTransformPoint(hits[i].point);

			
			if (hasAttackRangeLimits()) {
				if (localPoint.x >= 1.3f || localPoint.x <= -1.3f) {
					continue;
				}
			}
			
			RunnerEnemy runnerEnemy = hits[i].transform.GetComponent<RunnerEnemy>();
			if (!runnerEnemy.isAttackable()) {
				continue;
			}
			lastAttackUsed = AttackType.Shuriken;
			
			// The shuriken aims at the root bone when there is one, so it homes in on the body
			// instead of the object's pivot.
			if (!runnerEnemy.hitStun) {
				if (runnerEnemy.rootBone!=null) {
					
					UseShuriken(runnerEnemy.rootBone);
					
				} else {
					
					UseShuriken(hits[i].transform);
				}
			}
			// Marks the last input as a shuriken, so ImpactObject plays the forward sway.
			swipeSlashDirection = AlertIcon.Shuriken;
			
			return true;
			
		}		
		return false;
	}
	
	/// <summary>
	/// Places the slash particle at the upper body, sparks 4 units ahead, restarts the particle and
	/// pulses the Slash flag, which LateUpdate clears.
	/// </summary>
	public void AnimateSlash () {
		playerModel.equipments.slashParticle.transform.position = playerModel.costume.characterUpperBody.position;
		ShowSparkAttack(playerModel.costume.characterUpperBody.position + playerModel.transform.forward * 4f);
		playerModel.equipments.slashParticle.SetActive(false);
		playerModel.equipments.slashParticle.SetActive(true);
		
		ActivateState(m_Slash);
		m_Slash_bool = true;
	}
	
	/// <summary>
	/// An enemy may veto the player's slash animation through AnimateSlashPlayer; other targets
	/// always animate.
	/// </summary>
	public void AnimateSlash (Transform target, bool hasSound, bool whiffed) {
		RunnerEnemy runnerEnemy = target.GetComponent<RunnerEnemy>();
		if (runnerEnemy != null) {
			if (runnerEnemy.AnimateSlashPlayer()) {
				AnimateSlash(hasSound, whiffed);
			}
		} else {
			AnimateSlash(hasSound, whiffed);
		}
		
	}
	
	public void AnimateSlash (Transform target, bool hasSound) {
		AnimateSlash(target, hasSound, false);
	}
	
	/// <summary>
	/// Ignored while dying. Under SpeedUp, the particle gets a random rotation that faces sideways,
	/// mirrored in backward scenes.
	/// </summary>
	public void AnimateSlash (bool hasSound, bool whiffed) {
		if(isDying){
			return;
		}
		
		// During SpeedUp the slash particle gets a random rotation, so repeated slashes look
		// different.
		if(currentBuff.skill == BuffSkills.SpeedUp){
			float directionX = 90;
			if (BackwardScene()) {
				directionX = -directionX;
			}
			directionX += UnityEngine.Random.Range(-10,10);
			playerModel.equipments.slashParticle.transform.localRotation = Quaternion.Euler(UnityEngine.Random.Range(-90,90),directionX, UnityEngine.Random.Range(-90,90));
		}
		
		if(whiffed){
			playerModel.SlashMiss();
		} else {
			playerModel.SlashHit();
		}
		
		AnimateSlash();
	}
	
	/// <summary>
	/// direction encodes the attack: -100 or lower slashes locked enemy number -(direction + 100),
	/// so -102 means index 2. -11 throws at the pointer in lock-only mode. -10 tries several screen
	/// points between the first press and the pointer. Any other value is clamped to -1, 0 or 1 and
	/// sphere-cast forward. Afterwards a miss or slash plays the swing, with matching voice lines.
	/// </summary>
	public void Slash (int direction) {
		if(isDying){
			return;
		}
		if (skidTurnDirection != 0) {
			return;
		}
		// A frozen game or a slash cancelled this frame ignores the input.
		if (Time.timeScale == 0 || cancelSlash) {
			return;
		}

		if (isCovering) {
			return;
		}
		if (isCover) {
			return;
		}
		
		// Tutorials can forbid tap attacks.
		if (!moveList.tapAttack) {
			return;
		}
		
		
		// During bullet time a tap becomes a dash instead of an attack.
		if (IsBulletTime()) {
			BulletTimeDash();
			return;
		}
		
		swipeSlashDirection = AlertIcon.Sword;
		
		swipeSlash = false;
		UnityEngine.Random.seed -= 2;
		float directionX = 0;
		RaycastHit hit;
		Vector3 distance = Vector3.forward;
		lastAttackUsed = AttackType.None;
		
		// Locked-enemy slashes use the enemy's lock position on screen, and a zero position is
		// skipped.
		if (direction <= -100) {
			int enemyId = (direction+100)*-1;
			Vector3 pos = RunnerEnemy.lockedEnemies[enemyId].GetLockPosition();
			if (pos != Vector3.zero) {
				SlashToPointSlashOnly(GetMainCamera().WorldToScreenPoint(pos), false);
			}
		} else if (direction == -11) {
			// -11 returns here, so none of the swing effects below play.
			SlashToPoint(Input.mousePosition, false, true);
			return;
		} else if (direction == -10) {
			// Either or
			if (!SlashToPoint(firstPressSlash, false)) {
				// Tries the current pointer and then points 25 %, 75 % and 50 % of the way from
				// the first press, stopping at the first hit. Only the last try adds the boundary
				// collider.
				if(!SlashToPoint(Input.mousePosition, false)) {
					// Then confirm
					if(!SlashToPoint(Vector3.Lerp(firstPressSlash, Input.mousePosition, 0.25f), false)) {
						if (!SlashToPoint(Vector3.Lerp(firstPressSlash, Input.mousePosition, 0.75f), false)) {
							SlashToPoint(Vector3.Lerp(firstPressSlash, Input.mousePosition, 0.5f), true);
						}
					}
				}
			}
		} else {
			// Mirrored in backward scenes, then clamped to -1, 0 or 1.
			if (BackwardScene()) {
				direction = -direction;
			}
			if (direction > 0)
				direction = 1;
			if (direction < 0)
				direction = -1;
			
			
			
			// Slash angle from the direction: -1 gives 45 degrees, 0 gives 90 and 1 gives 135,
			// negated in backward scenes, plus an integer jitter of -10 to 9.
			directionX = 90 + 45 * direction;
			if (BackwardScene()) {
				directionX = -directionX;
			}
			directionX += UnityEngine.Random.Range(-10,10);
			playerModel.equipments.slashParticle.transform.localRotation = Quaternion.Euler(UnityEngine.Random.Range(-30,30),directionX, UnityEngine.Random.Range(-30,30));
			Vector3 position = playerModel.transform.position;
			// The forward cast ignores direction and range, so every lane slash searches the same
			// area ahead.
			SlashToPoint(RaycastGameDirection(direction, attackRange), true, false, true, false);
			// A clean miss counts as None here, so the miss effects below play.
			if (lastAttackUsed == AttackType.NoSlash) {
				lastAttackUsed = AttackType.None;
			}
			// Backward scenes never count as a slash, so no swing animation plays there.
			if (BackwardScene()) {
				lastAttackUsed = AttackType.NoSlash;
			}
			// A forward slash also opens the slash hit box for passing enemies.
			UseSlashHitBox();
		}
		// A slash and a miss both play the swing; a miss also adds dust, a weak quake and the miss
		// reaction.
		if (lastAttackUsed == AttackType.Slash || lastAttackUsed == AttackType.None) {
			if (lastAttackUsed == AttackType.None) {
				ShowDustSmallLocomotion();
				QuakeWeak();
				playerModel.SlashMiss();
			}
			AnimateSlash();
			lastAttackDistance = 0;
		}
		
		if (lastAttackUsed == AttackType.Slash) {
			playerModel.VoiceSlash();
		}
		if (lastAttackUsed == AttackType.Shuriken) {
			playerModel.VoiceThrowShuriken();
		}
		
		
		
		// Cleared again at the start of the next RunForward.
		stopRunning = true;
		
		
		// Tells the button layer that a slash happened this frame.
		NinjaGuiNewButtons.justSlashed = true;
	}
	
	/// <summary>
	/// Pulses the shot animation even if the pool has nothing to spawn. Otherwise it spawns a
	/// shuriken 5 units ahead of the hand, aims it at the target, gives it the target to home in on
	/// and adds spark and dust effects.
	/// </summary>
	public void UseShuriken (Transform target) {
		ActivateState(m_ShurikenShot);
		m_ShurikenShot_bool = true;
		
		// An empty pool stops the throw after the animation flag is set.
		if (shurikenObject.CanSpawn() == false) {
			return;
		}
		GameObject shuriken = shurikenObject.GetSpawn();
		
		// The spawn point lies 5 units in front of the model, so the shuriken does not start
		// inside the player.
		shuriken.transform.position = playerModel.costume.shurikenSpawn.transform.position + playerModel.transform.forward * 5;
		shuriken.transform.rotation = Quaternion.identity;
		
		shuriken.transform.LookAt(target.position);
		shuriken.GetComponent<Shuriken>().target = target;
		shuriken.gameObject.SetActive(true);
		ShowDustSmallLocomotion();
		if (BackwardScene()) {
			ShowSparkAttack(playerModel.costume.shurikenSpawn.transform.position - playerModel.transform.forward * 2f);
		} else {
			ShowSparkAttack(playerModel.costume.shurikenSpawn.transform.position + playerModel.transform.forward * 4f);
		}
		hudSystem.UseShuriken ();

	}
	
	
	/// <summary>
	/// Returns the object within 10 units straight below the hero, or null.
	/// </summary>
	public Transform GetStandingGround() {
		RaycastHit hit;
		if (Physics.Raycast(transform.position, Vector3.down, out hit, 10)) {
			return hit.transform;
		}
		return null;
	}
	
	/// <summary>
	/// Keeps the double-move flags consistent: a slide still playing clears doubleJump, a jump
	/// playing or about to play clears doubleSlide, and an idle player clears both.
	/// </summary>
	public void UpdatePlatforming() {
		// PC Test.
		if (DebugMode && Input.GetKeyDown(KeyCode.J)) {
			Jump(true);
		}
		if (DebugMode && Input.GetKeyDown(KeyCode.M)) {
			Slide(true);
		}
		
		// Slide up to normalized time 1 or Slide 2 up to 0.9 counts as sliding.
		if (IsPlaying(0, "Slide", 1f) || IsPlaying(0, "Slide 2", 0.9f)) {
			doubleJump = false;
		} else if (IsPlaying(0, "Jump", -1f, 1f) || IsPlaying(0, "Jump 2", -1f, 1f) || IsPlayingNext(0, "Jump", -1f, 1f)) {
			doubleSlide = false;
		}

		// An idle platform state always ends both double moves.
		if (platformState == PlatformState.None) {
			doubleJump = doubleSlide = false;
		}
	}
	
	public void Slide() {
		Slide(false);
	}
	
	public void Jump () {
		Jump(false);
	}
	
	
	/// <summary>
	/// Builds a camera animation name from the current angle's integer value, such as
	/// "Camera1-0-Jump" for angle value 0.
	/// </summary>
	void AnimateCameraExtension (string animation) {
		AnimateCamera("Camera1" + "-" + (int)currentAngle + "-" + animation);
	}
	
	void AnimateCamera (string animation) {
		AnimateCamera(animation, false);
	}
	
	void AnimateCamera (string animation, bool instant) {
		
	}
	
	/// <summary>
	/// Queued instead of run while groggy, during a double slide, or when the costume cannot double
	/// slide. Backward scenes set the double-slide animator flag and stop. A normal slide plays
	/// dust, the camera slide for the default angle, the Slide pulse and a voice line, and opens
	/// the slash hit box.
	/// </summary>
	public void Slide (bool force) {
		
		
		// The queued slide is replayed by DoQueue after StateToNone.
		if (IsGroggy()) {
			queueMove = PlatformState.Slide;
			return;
		}
		if (isDying) {
			return;
		}
		// Doesn't work as smoothly as using the slides first before jumping
		if (doubleSlide) {
			// A second double slide waits in the queue.
			queueMove = PlatformState.Slide;
			return;
		}

		swipeSlashDirection = AlertIcon.Down;
		if (skidTurnDirection != 0) {
			return;
		}

		if (!moveList.slide) {
			return;
		}
		
		// Pressing again in the first 70 % of a slide turns it into a double slide.
		if (IsPlaying(0, "Slide", 0.7f)) {
			doubleSlide = true;
		}
		playerModel.costume.animator.SetBool("Double Slide", doubleSlide);
		// Backward scenes get the animator flag but no slide.
		if (BackwardScene()) {
			return;
		}
		// Costumes without double slides queue the move instead.
		if (playerModel.costume.CanDoubleSlide() == false && doubleSlide) {
			queueMove = PlatformState.Slide;
			return;
		}

		Transform ground = GetStandingGround();
		if (ground != null)
		if (ground.tag == "RampUp") {
			
		}
		
		// The landing dust also starts a speed burst, through RemoveSuddenMovementSpeed.
		ShowDustLocomotion();
		RunDustParticle.current.gameObject.SetActive(false);
		RunDustParticle.current.gameObject.SetActive(true);
		
		if (currentAngle == CameraState.Default) {
			cameraAnimator.SetTrigger("Slide");
		}
		// Read by isPlayerIdle; StateToNone and DoQueue set it back to None.
		platformState = PlatformState.Slide;
		
		ActivateState(m_Slide);
		m_Slide_bool = true;
		
		playerModel.Slide();
		playerModel.VoiceSlide();
		
		if (Time.timeScale > 0.3f)
		{
			playerModel.equipments.slashParticle.transform.localRotation = Quaternion.Euler(0,90,0);
		}
		
		// Marks this as a swipe move, so a following slash hit uses the swipe hit stop and camera
		// sway.
		swipeSlash = true;
		UseSlashHitBox();
		playerModel.costume.StateCancel();
	}
	
	/// <summary>
	/// Same pattern as Slide. force skips the tutorial permission and the backward-scene check, but
	/// not the groggy, dying or double-jump queuing.
	/// </summary>
	public void Jump (bool force) {
		
		
		if (IsGroggy()) {
			queueMove = PlatformState.Jump;
			return;
		}
		if (isDying) {
			return;
		}
		// Doesn't work as smoothly as using the slides first before jumping
		if (doubleJump) {
			queueMove = PlatformState.Jump;
			return;
		}
		swipeSlashDirection = AlertIcon.Up;
		
		// Pressing again in the first 70 % of a jump turns it into a double jump.
		if( IsPlaying( 0, "Jump", 0.7f ) ) {
			doubleJump = true;
		}
		
		playerModel.costume.animator.SetBool("Double Jump", doubleJump);
		if (skidTurnDirection != 0) {
			return;
		}
		// Unforced jumps respect tutorials and never start in backward scenes.
		if (force == false) {
			
			if (moveList.jump == false) {
				return;
			}
			if (BackwardScene()) {
				return;
			}
		}
		
		// Costumes without double jumps queue the move instead.
		if (playerModel.costume.CanDoubleJump() == false && doubleJump) {
			queueMove = PlatformState.Jump;
			return;
		}
		
		// Even forced double jumps are refused in backward scenes.
		if (doubleJump && BackwardScene()) {
			return;
		}
		
		ShowDustLocomotion();
		RunDustParticle.current.gameObject.SetActive(false);
		
		if (currentAngle == CameraState.Default) {
			cameraAnimator.SetTrigger("Jump");
		}
		
		// Read by isPlayerIdle; StateToNone and DoQueue set it back to None.
		platformState = PlatformState.Jump;
		
		ActivateState(m_Jump);
		m_Jump_bool = true;
		
		playerModel.Jump();
		playerModel.VoiceJump();
		
		if (Time.timeScale > 0.3f)
		{
			playerModel.equipments.slashParticle.transform.localRotation = Quaternion.Euler(0,90,0);
		}
		
		swipeSlash = true;
		UseSlashHitBox();
		playerModel.costume.StateCancel();
		
	}
	
	public void AddCollectable(CollectableType collectableType) {
		hudSystem.AddCollectable(collectableType);
	}
	
	/// <summary>
	/// Ends bullet time completely, but only while it is the active, in-use buff.
	/// </summary>
	public void StopBulletTimeDash() {
		if (currentBuff.skill != BuffSkills.BulletTime) {
			return;
		}
		if (currentBuff.useSkill == false) {
			return;
		}
		// Zeroing useLeft and useSkill makes IsBulletTime false from now on.
		currentBuff.useLeft = 0;
		currentBuff.useSkill = false;
		bulletTimeDash = false;
		// Both the target and the live time scale are set to 1, since SetTimeScale alone never
		// raises the live value.
		SetTimeScale(1);
		Time.timeScale = 1;
		cameraAnimator.SetBool("Bullet Time Dash", false);
	}
	
	/// <summary>
	/// While set, RunForward moves 10 times as far and Update calls AnimateMove three times per
	/// frame; EnemyKilled clears it.
	/// </summary>
	public void BulletTimeDash () {
		bulletTimeDash = true;
		cameraAnimator.SetBool("Bullet Time Dash", true);
	}
	
	public void BulletTimeGotoLane (int lane) {
		GotoLane(lane);
	}
	
	/// <summary>
	/// Jumps the lane target straight to the given marker, with no lock or cover checks.
	/// </summary>
	public void GotoLane (int lane) {
		cameraRunner.SwitchShake();
		spotX = laneSpot[lane].transform.localPosition.x;
		hudSystem.HighlightGrid (lane);
	}
	
	/// <summary>
	/// direction is the absolute target lane (-1, 0 or 1), not a step. It is ignored in the first
	/// 0.1 s after load, while dying, when out of range, while covering, when already in that lane
	/// and while a lane lock holds. From cover, moving across returns to the centre and moving
	/// outward goes to ±4. Otherwise spotX jumps to the chosen marker, and the hit box and effects
	/// start.
	/// </summary>
	private void Move(int direction) {
		
		
		// Ignores input during the first 0.1 seconds of a level.
		if (Time.timeSinceLevelLoad < 0.1f) {
			return;
		}
		
		if (isDying) {
			return;
		}
		
		// Values other than -1, 0 and 1 are rejected rather than clamped.
		if (direction < -1) {
			return;
		}
		if (direction > 1) {
			return;
		}
		
		if (isCovering) {
			return;
		}
		// Mirrored in backward scenes, so the move follows the screen.
		if (BackwardScene()) {
			direction = -direction;
		}
		
		// Already in the requested lane: 0 in the middle, -1 left of centre or 1 right of centre.
		if (spotX == 0f && direction == 0)
			return;
		if (spotX < 0 && direction == -1)
			return;
		if (spotX > 0 && direction == 1)
			return;

		// A lane lock from MapSectionLockX blocks every change; ActivateSection calls Move before
		// it sets the lock.
		if (onRailLockToArray != -1)
			return;

		if (IsBossBattle() == false) {
			ShowDustSmallLocomotion();
		}
		cameraRunner.SwitchShake();
		
		returnToX = false;
		// Leaving cover turns off the cover object's collider before moving.
		if (isCover) {
			
			coverObject.collider.enabled = false;
			if (spotX > 0 && direction > 0) {
				return;
			} else if (spotX < 0 && direction < 0) {
				return;
			}

			Animate("cover-from");

			// Moving across from a side lane returns to the centre with returnToX set; otherwise
			// the player steps 4 units out.
			if ((spotX > 0 && direction < 0) || (spotX < 0 && direction > 0)) {
				spotX = 0f;
				returnToX = true;
			} else {
				// 4 × direction gives ±4, or 0 when direction is 0.
				spotX = 4f * direction;
			}
			playerModel.SwitchLane();
			
		} else {
			if (spotX > 1f && direction > 0) {
				return;
			} else if (spotX < -1f && direction < 0) {
				return;
			}
			
			playerModel.SwitchLane();
			// -1, 0 and 1 map to markers 0, 1 and 2.
			spotX = laneSpot[direction+1].transform.localPosition.x;
		}
		// The grid highlight uses the mirrored direction, so it matches the lane on screen.
		hudSystem.HighlightGrid (direction+1);
		
		isCover = false;
		
		playerModel.equipments.quickParticle.SetActive(false);
		playerModel.equipments.quickParticle.SetActive(true);
		
		swipeSlash = true;
		
		UseSlashHitBox();
		playerModel.VoiceDodge();
	}
	
	public void MoveMiddle() {
		Move(0);
	}
	
	
	/// <summary>
	/// A swipe that changes side (left after right, or right after left) first tries a spin attack.
	/// The very first right swipe never spins, because LastMoveWasLeft starts false. It also sets
	/// the slash particle angle for the swipe.
	/// </summary>
	public void MoveIncrements (int direction) {
		if (direction == 1) {
			swipeSlashDirection = AlertIcon.Right;
			// A right swipe after a left one tries a spin attack.
			if (LastMoveWasLeft) {
				SpinAttack();
			}
			LastMoveWasLeft = false;
			playerModel.equipments.slashParticle.transform.localRotation = Quaternion.Euler(270,90,0);
		} else {
			swipeSlashDirection = AlertIcon.Left;
			if (!LastMoveWasLeft) {
				SpinAttack();
			}
			LastMoveWasLeft = true;
			playerModel.equipments.slashParticle.transform.localRotation = Quaternion.Euler(90,90,0);
		}
		MoveIncrements(direction, true);
	}
	
	/// <summary>
	/// Local x of the pivot after the current one, seen from the model: a negative value means the
	/// route turns left.
	/// </summary>
	public float GetDriftDirection() {
		return playerModel.transform.InverseTransformPoint(pivotPath[currentPivot+1].transform.position).x;
	}
	
	/// <summary>
	/// A swipe toward a turn while standing on a turn pivot starts a skid, and the skid then blocks
	/// the lane change. Otherwise the current lane (-1, 0 or 1 from spotX) plus the direction gives
	/// the target lane: left lane plus 1 is the middle, and right lane plus 1 gives 2, which Move
	/// rejects.
	/// </summary>
	public void MoveIncrements (int direction, bool withSkid) {
		
		// Only turn pivots start skids, and only when the swipe matches the turn's direction.
		if (withSkid && pivotPath[currentPivot].transform.tag == "OnrailPivotTurn") {
			float turnDirection = GetDriftDirection();
			
			if (turnDirection < 0f) {
				if (direction < 0){
					SkidTurnLeft();
				} 
			} else {
				if (direction > 0){
					SkidTurnRight();
				}
			}
		}
		// Skids and lane changes exclude each other.
		if (current.skidTurnDirection != 0) {
			return;
		}
		if (direction < 0 && moveList.moveLeft == false) {
			return;
		}
		if (direction > 0 && moveList.moveRight == false) {
			return;
		}
		// spotX must pass ±1 to count as a side lane.
		int lane = 0;

		if (spotX < -1) {
			lane = -1;
		}
		if (spotX > 1) {
			lane = 1;
		}
		
		

		if (direction > 1)
			direction = 1;
		if (direction < -1)
			direction = -1;

		// Mirrored only from a side lane in backward scenes; Move mirrors the direction once more.
		if (lane != 0 && BackwardScene ()) {
			direction = -direction;
		}
		

		// The sway trigger names are the opposite of the move direction.
		if (direction < 0 && CanSway()) {
			cameraAnimator.SetTrigger("Sway Right");
		}
		if (direction > 0 && CanSway()) {
			cameraAnimator.SetTrigger("Sway Left");
		}

		// Turns the step into an absolute lane for Move.
		Move(lane+direction);
	}
	
	/// <summary>
	/// No camera sway during bullet time or SpeedUp.
	/// </summary>
	public bool CanSway () {
		if (IsBulletTime()) {
			return false;
		}
		if (currentBuff.skill == BuffSkills.SpeedUp) {
			return false;
		}
		return true;
	}
	
	public bool isPlayerIdle() {
		
		return platformState == PlatformState.None;
	}

	/// <summary>
	/// Needs a costume that allows spin attacks, an idle platform state, and a model still more
	/// than 0.1 units from its lane target, so a spin happens only in the middle of a lane change.
	/// </summary>
	public void SpinAttack () {
		if (playerModel.costume.CanSpinAttack() == false)
			return;
		// Only activate in idle mode
		if (isPlayerIdle()) {
			
			// The model has not reached its lane yet.
			if (Mathf.Abs(spotX - playerModel.transform.localPosition.x) > 0.1f)
			{
				// The flag makes BackwardScene read false inside Slash, so the spin uses the
				// forward attack rules; it is cleared right after.
				slashIsSpinAttack = true;
				Slash(0);
				slashIsSpinAttack = false;
				TriggerState("SpinSlash");
			}
		}
	}
	
	public void MoveLeft() {
		Move(-1);
	}
	
	public void MoveRight() {
		Move(1);
	}
	
	/// <summary>
	/// Processes the hits of the forward ray. Every Enemy hit is told to attack, so enemies within
	/// 10 units ahead start their attacks. Coverable objects put the player into cover, after
	/// snapping spotX to a lane marker taken from the model's local x.
	/// </summary>
	private void RayCastForCovers(RaycastHit [] hitAll, bool withCovers) {
		for (int i = 0; i < hitAll.Length; i++) {
			RaycastHit hit = hitAll[i];
			if (hit.transform.tag == "Spikes") {
				if (hudSystem.condition == QuotaCondition.Platformer) {
					
				}
			}
			// Every enemy touched by the 10-unit ray is told to attack at once.
			if (hit.transform.tag == "Enemy") {
				if (hudSystem.condition == QuotaCondition.Platformer) {
					
				}
				
				RunnerEnemy enemy = hit.transform.GetComponent<RunnerEnemy>();
				enemy.Attack();
			}
			// Cover is checked only when the caller asks for it.
			if (withCovers) {
				if (hit.transform.tag == "Coverable") {
					// At walking speed or below, cover is taken only within 3 units of the hit
					// point; faster runs take it at any distance along the ray.
					if (movementSpeed <= walkSpeed) {
					
						float distance = Vector3.Distance(transform.position, hit.point);
						if (distance > 3) {
							continue;
						}
						if (DebugMode)
						{
							Debug.Log(distance);
						}
					}
					// No cover while already covered or while a cover animation is playing.
					if (isCover || IsPlaying("cover-from") || IsPlaying("cover-to")) {
						continue;
					}
					// Model x above 1 selects marker 0, below -1 marker 2, and anything else
					// marker 1.
					if (playerModel.transform.localPosition.x > 1f) {
						spotX = laneSpot[0].transform.localPosition.x;
					}
					else if (playerModel.transform.localPosition.x < -1f) {
						spotX = laneSpot[2].transform.localPosition.x;
					} else {
						spotX = laneSpot[1].transform.localPosition.x;
					}
					// spotX is snapped before Cover, so the player stays in that lane behind the
					// cover.
					Cover(hit.transform);
				}
				
			}
		}
	}
	/// <summary>
	/// A 10-unit ray from the model along the movement heading.
	/// </summary>
	private void RayCastForCovers() {
		float distance = 10f;
		Vector3 position = playerModel.transform.position;
		
		RayCastForCovers(Physics.RaycastAll(position, moveRotation * Vector3.forward, distance), true);
	}
	
	/// <summary>
	/// A stopped hero reports the run speed instead of 0.
	/// </summary>
	public float GetMovementSpeed(){
		if(movementSpeed == 0f){
			return GetRunSpeed();
		}
		return movementSpeed;
	}
	
	public float GetRunSpeed() {
		return 30f * GetSpeedValue();
	}
	
	/// <summary>
	/// The speed multiplier grows by 0.03 per spawn: 1.1 at spawn count 0, and 1.4 at count 10,
	/// which gives a run speed of 42.
	/// </summary>
	public float GetSpeedValue() {
		return 1.1f + GetSpawnCountForSpeed() * 0.03f;
	}
	
	/// <summary>
	/// Ignores input while groggy or while the HUD is hidden. In DebugMode, keys drive moves,
	/// attacks and camera angles; touch always goes through UpdateSwipe.
	/// </summary>
	private void SwipeControls() {
		
		if (IsGroggy()) {
			return;
		}
		
		// A hidden HUD means a death or menu screen is up, so input is ignored.
		if (hudSystem.gameObject.activeSelf == false) {
			return;
		}
		
		// Debug keys: A and D swipe, W and S jump and slide, Space slashes, and 1 to 5 switch the
		// camera angle.
		if (DebugMode)
		{
			if (Input.GetKeyDown(KeyCode.A)) {
				MoveIncrements(-1);
			}
			if (Input.GetKeyDown(KeyCode.W)) {
				Jump();
				
			}
			if (Input.GetKeyDown(KeyCode.S)) {
				Slide();
			}
			
			if (Input.GetKeyDown(KeyCode.D)) {
				MoveIncrements(1);
			}
			if (Input.GetKeyDown(KeyCode.Space)) {
				Slash(0);
			}
			if (Input.GetKeyUp(KeyCode.Alpha1)) {
				ChangeCamera(CameraState.Default);
			}
			if (Input.GetKeyUp(KeyCode.Alpha2)) {
				ChangeCamera(CameraState.Backward);
			}
			if (Input.GetKeyUp(KeyCode.Alpha3)) {
				ChangeCamera(CameraState.Topdown);
			}
			if (Input.GetKeyUp(KeyCode.Alpha4)) {
				ChangeCamera(CameraState.Sideview);
			}
			if (Input.GetKeyUp(KeyCode.Alpha5)) {
				ChangeCamera(CameraState.Falling);
			}
		}
		
		if (DebugMode && (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.D)) || Input.GetMouseButton(0)) {
			moveHeld = true;
		} else {
			moveHeld = false;
		}
		moveHeld = true;
		// Mobile controls
		UpdateSwipe();
	}
	
	/// <summary>
	/// Reads the first touch and turns it into actions. While moving, a per-frame movement above
	/// swipeMagnitude acts immediately. On release, a swipe lasting 0.03 to 0.5 s and longer than
	/// minSwipeDist acts by its direction. A release with no earlier action counts as a tap and
	/// slashes.
	/// </summary>
	private void UpdateSwipe() {
		// A cancelled slash marks the touch as already acted on, so its release is not taken as a
		// tap.
		if (cancelSlash) {
			isSwipe = false;
			didAction = true;
		}
		
		// A reported DPI of 0 (unknown) is treated as 150.
		float dpi = GetDpi();
		if (dpi == 0f) {
			dpi = 150f;
		}
		// Thresholds scale with DPI relative to 326.
		float dpiScale = dpi / 326f;
		
		// Sensitivity 2 gives 6 × 8 = 48 and 0.75 × 8 = 6 before DPI scaling; other values give 64
		// and 8. At 163 DPI the scale is 0.5, so the normal setting becomes 32 px of swipe
		// distance and 4 px of per-frame movement.
		int sensitivity = GameSettings.GetSensitivity();
		if (sensitivity == 2) {
			minSwipeDist = 6f;
			swipeMagnitude = 0.75f;
		} else {
			minSwipeDist = 8f;
			swipeMagnitude = 1f;
		}
		// The ×8 is applied each frame to freshly set values, so it does not pile up across
		// frames.
		minSwipeDist *= 8f;
		swipeMagnitude *= 8f;
		minSwipeDist = minSwipeDist * dpiScale;
		swipeMagnitude = swipeMagnitude * dpiScale;
		
		if (Input.touchCount > 0) {
			Touch myTouch = Input.touches[0];
			
			// Handle finger movements based on touch phase
			switch (myTouch.phase) {
			// Record initial touch position.
			case TouchPhase.Began:
				// A new touch starts a fresh gesture: timing starts, and the gesture is not yet
				// acted on.
				isSwipe = true;
				didAction = false;
				fingerStartTime = Time.time;
				fingerStartPos = myTouch.position;
				break;
				
				// Determine if the touch is a moving swipe
			case TouchPhase.Moved:
				// isSwipe falls to false after the first action, so one touch triggers at most one
				// moving-swipe action.
				if (isSwipe) {
					// The per-frame movement must pass swipeMagnitude on either axis.
					if (Math.Abs(myTouch.deltaPosition.y) > swipeMagnitude || Math.Abs(myTouch.deltaPosition.x)  > swipeMagnitude) {
						// The larger axis wins; the 0.1 dead zone ignores tiny opposite movement.
						if (Math.Abs(myTouch.deltaPosition.x) > Math.Abs(myTouch.deltaPosition.y)) {
							// Horizontal swipe
							if(myTouch.deltaPosition.x > 0.1f) {
								MoveIncrements(1);
								didAction = true;
							} else if (myTouch.deltaPosition.x < -0.1f) {
								MoveIncrements(-1);
								didAction = true;
							}
							
						} else if (myTouch.deltaPosition.y > 0.1f) {
							Jump();
							didAction = true;
						} else if (myTouch.deltaPosition.y < -0.1f) {
							Slide();
							didAction = true;
						}
					}
				}
				break;
				
			case TouchPhase.Canceled:
				
				isSwipe = false;
				break;
				
				// Report that a direction has been chosen when the finger is lifted.
			case TouchPhase.Ended:
				
				// Measured in scaled time, so slow motion changes how fast a swipe must be.
				float swipeTime = Time.time - fingerStartTime;
				
				Vector2 directionSwipe = myTouch.position - fingerStartPos;
				// Vertical movement is weighted 1.5 times, making up and down swipes easier to
				// register.
				directionSwipe.y *= 1.5f;
				float swipeDistance = directionSwipe.magnitude;
				// All four conditions must hold to count as a swipe; anything else is a tap
				// candidate.
				if (isSwipe && swipeTime < maxSwipeTime && swipeDistance > minSwipeDist && swipeTime > minSwipeTime) {
					if (DebugMode)
					{
						Debug.Log("direction" + directionSwipe + " "+ swipeDistance + " " + (swipeTime));
					}
					
					// Horizontal swipes need at least 10 px of x movement.
					if (Math.Abs(directionSwipe.x) > Math.Abs(directionSwipe.y)) {
						// Horizontal swipe
						if (directionSwipe.x >= 10f ) {
							MoveIncrements(1);
							didAction = true;
						}
						if (directionSwipe.x <= -10f) {
							MoveIncrements(-1);
						}
						
					} else if (directionSwipe.y >= 0) {
						Jump();
						didAction = true;
					} else {
						Slide();
						didAction = true;
					}
				} else if (!didAction) {
					// Recognised as a tap
					Slash(0);
				} 
				break;
			}
		}
		
		
		// Once a touch has acted, the rest of its movement is ignored until a new touch begins.
		if (didAction) {
			isSwipe = false;
		}
	}
	
	private void AllowBlock () {
	}
	
	/// <summary>
	/// Ends blocking one frame late: a block that just finished survives one extra call before the
	/// animation stops.
	/// </summary>
	private void DisableBlock () {
		if (justFinishedBlocking) {
			justFinishedBlocking = false;
			return;
		}
		if (isBlocking) {
			playerModel.animation.Stop();
		}
		isBlocking = false;
	}
	
	
	/// <summary>
	/// Tilt follows the lateral part of the movement direction: it grows by 15 × speed per second,
	/// clamped to ±10, and eases back toward 0 at 3 × deltaTime once the lateral part falls within
	/// ±0.1. straightLane is true when it falls within ±0.001.
	/// </summary>
	void UpdateTilt (Vector3 speed) {
		speed = moveRotation * speed;
		// Tiles rotated around Y reverse the tilt direction.
		if (tileCanvas.GetRotationY() != 0) {
			speed = speed * -1;
		}
		float newSpeed = speed.x;
		straightLane = false;
		if (newSpeed > 0.1f || newSpeed < -0.1f) {
			// Accumulated and clamped, so a long turn holds the tilt at ±10.
			tiltRotation += newSpeed * Time.deltaTime * 15f;
			tiltRotation = Mathf.Clamp(tiltRotation, -10f, 10f);
		} else {
			// Eases back gradually rather than snapping to 0.
			tiltRotation = Mathf.Lerp(tiltRotation, 0, Time.deltaTime * 3f);
		}
		// A near-zero lateral part marks a straight lane.
		if (newSpeed < 0.001f && newSpeed > -0.001f) {
			straightLane = true;
		}
	}
	
	/// <summary>
	/// Every animator helper below sets editedMechanim, so ResetMecanimValues knows it has flags to
	/// clear this frame.
	/// </summary>
	void TriggerState (string trigger) {
		editedMechanim = true;
		playerModel.costume.animator.SetTrigger(trigger);
	}
	
	void ActivateState (int parameter) {
		editedMechanim = true;
		playerModel.costume.animator.SetBool(parameter, true);
	}
	
	void ActivateState (int parameter, bool value) {
		editedMechanim = true;
		playerModel.costume.animator.SetBool(parameter, value);
	}
	
	void ToggleState(int parameter) {
		editedMechanim = true;
		playerModel.costume.animator.SetBool(parameter, !playerModel.costume.animator.GetBool(parameter));
	}
	
	void ActivateState (int parameter, float value) {
		editedMechanim = true;
		playerModel.costume.animator.SetFloat(parameter, value);
	}
	
	void ActivateStateInt (int parameter, int value) {
		editedMechanim = true;
		playerModel.costume.animator.SetInteger(parameter, value);
	}
	
	
	/// <summary>
	/// Runs in LateUpdate. It always clears mecanimDirection; when something was changed this
	/// frame, it also resets the pulsed parameters, so Stun, Slash, ShurikenShot and SlashHiccup
	/// each stay set for only one frame.
	/// </summary>
	void ResetMecanimValues () {
		
		mecanimDirection = 0;
		// Skipped when nothing was set this frame.
		if (editedMechanim == false) {
			return;
		}
		editedMechanim = false;
		
		// Triggers
		if (m_Stun_bool) {
			// Stun is an integer state, so clearing means 0.
			playerModel.costume.animator.SetInteger(m_Stun, 0);
		}
		if (m_Slash_bool) {
			playerModel.costume.animator.SetBool(m_Slash, false);
		}
		if (m_ShurikenShot_bool) {
			playerModel.costume.animator.SetBool(m_ShurikenShot, false);
		}
		if (m_SlashHiccup_bool) {
			playerModel.costume.animator.SetBool(m_SlashHiccup, false);
		}
		
		// All flags are cleared, including those with no parameter to reset.
		m_Stun_bool = false;
		m_Slash_bool = false;
		m_ShurikenShot_bool = false;
		m_SpinAttack_bool = false;
		m_Slide_bool = false;
		m_Jump_bool = false;
		m_SlashHiccup_bool = false;
	}
	
	/// <summary>
	/// Runs after every Update: replays queued moves, counts down the bomb and camera frame
	/// counters, refreshes the dizzy stars and clears the one-frame animator flags.
	/// </summary>
	void LateUpdate () {
		DoQueue();
		
		// Four frames after BombScreen, IsBombScreen turns false.
		if (bombScreenFrames > 0) {
			bombScreenFrames--;
		}
		
		UpdateGroggy();
		if (cameraJustChanged > 0) {
			cameraJustChanged--;
		}
		
		ResetMecanimValues();
	}
	
	
	/// <summary>
	/// Finishes a skid at the turn pivot: clears the sharp-turn value, plays the camera turn for
	/// the skid's direction, and exits at three times run speed, capped at 90. Example: a run speed
	/// of 33 gives 99, which is capped to 90.
	/// </summary>
	void SkidTurnEnd() {
		RunDustParticle.current.gameObject.SetActive(false);
		ShowDustLocomotion();
		
		// The platform state is cleared even while dying; the rest is skipped.
		platformState = PlatformState.None;
		if (isDying) {
			return;
		}
		playerModel.costume.animator.SetFloat(m_SharpTurn, 0);
		if (current.skidTurnDirection > 0) {
			cameraAnimator.SetTrigger("Turn Right");
		} else if (current.skidTurnDirection < 0) {
			cameraAnimator.SetTrigger("Turn Left");
		}
		current.skidTurnDirection = 0;
		// The turn exit boost is capped at 90.
		movementSpeed = runSpeed * 3f;
		if (movementSpeed > 90f)
		{
			movementSpeed = 90f;
		}
		playerModel.VoiceTurnCorner();
		
		hudSystem.AddSwipeTurn();
		if (currentTutorial != null)
		{
			if (currentTutorial.tutorialAction == TutorialAction.DriftEnd) {
				return;
			}
		}
	}
	
	/// <summary>
	/// Called manually
	/// </summary>
	void SkidTurnLeft() {
		// Starts a left skid. skidTurnDirection -1 blocks slashes, jumps, slides and lane moves
		// until ActivateCurrentSection reaches the turn pivot and calls SkidTurnEnd.
		ShowDustLocomotion();
		RunDustParticle.current.gameObject.SetActive(true);
		cameraAnimator.SetTrigger("Pre Turn Left");
		playerModel.costume.animator.SetFloat(m_SharpTurn, -2);
		// Set through current, which is the same instance while only one hero exists.
		current.skidTurnDirection = -1;
		
		RunnerEnemySpawner.JustTurned = true;
		// Unsure why I cannot make active while casting? Changed to None
		platformState = PlatformState.None;
	}
	
	/// <summary>
	/// Called manually
	/// </summary>
	void SkidTurnRight() {
		// Mirror of SkidTurnLeft with the opposite sign.
		platformState = PlatformState.None;
		ShowDustLocomotion();
		RunDustParticle.current.gameObject.SetActive(true);
		
		cameraAnimator.SetTrigger("Pre Turn Right");
		playerModel.costume.animator.SetFloat(m_SharpTurn, 2);
		current.skidTurnDirection = 1;
		RunnerEnemySpawner.JustTurned = true;
	}
	
	public void AnimateGameover () {
		StartEndScreenWindow();
	}
	
	
	/// <summary>
	/// Pushes the model 5 units down through the CharacterController, which stops on contact with
	/// ground.
	/// </summary>
	public void TeleportToGround() {
		float downPos = 5f;
		playerController.Move(Vector3.down * downPos);
	}
	
	public void TeleportToPivotZero() {
		TeleportToPivot(0);
	}
	
	/// <summary>
	/// Puts the hero 3 units above the given pivot, sets currentPivot to 1 and snaps the turn
	/// speed, then pushes the model 50 units down to land and faces pivot 1 at the hero's height.
	/// </summary>
	public void TeleportToPivot(int toPivot) {
		currentPivot = toPivot;
		Vector3 targetpos = pivotPath[toPivot].position;
		targetpos.y += 3f;
		transform.position = lastPosition = targetpos;
		lastPosition = transform.position;
		moveRotation = transform.rotation;
		onRailTurnSpeed = 1000f;
		// Move the position up, then do raycast to fall
		currentPivot = 1;
		// The CharacterController stops at the ground, so the large distance only makes sure the
		// model lands.
		float downPos = 50f;
		playerController.Move(Vector3.down * downPos);
		transform.LookAt(new Vector3(pivotPath[currentPivot].position.x, transform.position.y, pivotPath[currentPivot].position.z));
	}
	
	/// <summary>
	/// Only a non-turn tile queues a turn tile; the route is then reloaded as a teleport.
	/// </summary>
	public void QueueTurnTile() {
		if (!current.tileCanvas.IsCurrentTileTurn()) {
			Debug.Break();
			current.tileCanvas.QueueTurnTile();
			ContinueTileSet(true);
		}
	}
	
	/// <summary>
	/// Resets to the first pivot before loading a turn tile.
	/// </summary>
	public void TeleportToTurnTile() {
		TeleportToPivot(0);
		QueueTurnTile();
	}
	
	
	/// <summary>
	/// Keeps at most one locked enemy. Any enemy after the first is unlocked and the method returns
	/// at once, so only one extra lock is removed per frame. The first lock is dropped when the
	/// player is dying, when it is nearer than blindAttackRange ahead, when it is behind in a
	/// backward scene, or when it is out of lateral range.
	/// </summary>
	private void UpdateRemoveOutOfSightLock() {
		
		try {
			// ToArray copies the list, so unlocking during the loop is safe.
			RunnerEnemy [] runners = RunnerEnemy.lockedEnemies.ToArray();
			for (int i = 0; i < runners.Length; i++) {
				// Every later entry is unlocked; the return stops after one per frame.
				if (i > 0) {
					runners[i].UnlockEnemy();
					return;
				} else {
					Vector3 localPoint = playerModel.transform.InverseTransformPoint(runners[i].transform.position);
					if (BackwardScene()) {
						localPoint.z *= -1;
					}
					
					// The checks run in this order, and the first match unlocks.
					if (isDying) {
						runners[i].UnlockEnemy();
					} else if (!BackwardScene() && localPoint.z < blindAttackRange) {
						runners[i].UnlockEnemy();
					} else if (BackwardScene () && localPoint.z < -1) {
						runners[i].UnlockEnemy();
					} else
						if (!IsAtShurikenRange_TrasformPoint(localPoint))
					{
						runners[i].UnlockEnemy();
					}
				}
			}
		} catch (NullReferenceException) {
			
		}
		
	}
	
	/// <summary>
	/// Slashes every locked enemy within attack range in forward scenes, using the -100 - i
	/// encoding (index 0 becomes -100). Enemies behind the player are unlocked instead.
	/// </summary>
	private void UpdateLockAutoSlash () {
		
		try {
			RunnerEnemy [] runners = RunnerEnemy.lockedEnemies.ToArray();
			for (int i = 0; 
				i < runners.Length; 
				i++) {
				Vector3 localPoint = playerModel.transform.InverseTransformPoint(runners[i].transform.position);
				if (BackwardScene()) {
					localPoint.z *= -1;
				}
				// Behind the player means a local z below -1, after the flip for backward scenes.
				if (localPoint.z < -1) {
					runners[i].UnlockEnemy();
				} else if (!BackwardScene() && 
					IsAtAttackRange_TrasformPoint(localPoint)) {
					// Slash decodes -100 - i back to index i.
					Slash(-100-i);
				}
			}
		} catch (NullReferenceException) {
		}
	}
	
	/// <summary>
	/// Reenables this component and the main camera and starts the game animation.
	/// </summary>
	public void StartQuickPlayMission () {
		
		enabled = true;
		this.MainCameraPivot.SetActive(true);
		TriggerState("Start Game");
	}
	
	/// <summary>
	/// Builds the end screen: the hero goes back to pivot 0, the screen is cleared, the costume is
	/// scaled up three times and an end-screen window is created. Its camera sits 0.12 units right
	/// and 1.2 units above the hero, turned 130 degrees from the hero's heading.
	/// </summary>
	private void StartEndScreenWindow () {
		TeleportToPivotZero();
		this.BombScreen();
		
		float downPos = 50f;
		// Scaled up for the close-up camera of the end screen.
		playerModel.costume.transform.localScale = new Vector3(3, 3, 3);
		playerController.Move(Vector3.down * downPos);
		
		float forwardPos = 20f;
		
		GameObject windowObject = (GameObject)GameObject.Instantiate(endScreenWindow.gameObject);
		
		endScreenWindow = windowObject.GetComponent<QuickPlaySystem>();
		quickStartGame = false;
		playerModel.costume.animator.Play("EndScreen", 3);
		Vector3 cameraPosition = transform.position;
		// The offsets add up to 1.2 units up and 0.12 units right of the hero.
		cameraPosition.x += 0.12f;
		cameraPosition.y += 0.8f;
		
		cameraPosition.y += 0.4f;
		
		endScreenWindow.introCamera.transform.position = cameraPosition;
		if (playerModel.costume.specialEndscreen) {
			endScreenWindow.spinningCamera.transform.localRotation = Quaternion.Euler(0f, 80f, 0f);
			endScreenWindow.spinningCamera.GetComponent<AutoRotateObject>().speed = 3;
		}
		
		// The window's camera faces the hero's yaw plus 130 degrees.
		endScreenWindow.introCamera.transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y + 180f - 50f, 0);
		endScreenWindow.Init();
		
		playerModel.equipments.deathParticle.gameObject.SetActive(false);
		this.MainCameraPivot.SetActive(false);
		endScreenWindowActive = true;
	}
	
	/// <summary>
	/// Opens the title window once: the hero is moved down and forward, the window is created and
	/// initialised, and quickStartGame is cleared, so later Update calls do not open it again.
	/// </summary>
	private void StartQuickPlayWindow() {
		float downPos = 5f;
		playerController.Move(Vector3.down * downPos);
		
		float forwardPos = 20f;
		playerController.Move(transform.forward * forwardPos);
		
		GameObject windowObject = (GameObject)GameObject.Instantiate(quickPlaySystem.gameObject);
		
		quickPlaySystem = windowObject.GetComponent<QuickPlaySystem>();
		quickStartGame = false;
		playerModel.costume.animator.Play("Title Screen Intro", 3);
		Vector3 cameraPosition = transform.position;
		cameraPosition.x += 0.12f;
		cameraPosition.y -= 0.8f;
		cameraPosition.z += forwardPos;
		quickPlaySystem.introCamera.transform.position = cameraPosition;
		quickPlaySystem.Init();
		this.MainCameraPivot.SetActive(false);
		// Disabling this component stops Update until StartQuickPlayMission enables it.
		enabled = false;
	}
	
	/// <summary>
	/// True for the four LateUpdate frames after BombScreen.
	/// </summary>
	public bool IsBombScreen()
	{
		return (bombScreenFrames > 0);
	}
	
	/// <summary>
	/// Screen-wide slash effect: the slash animation, a strength 5 quake, the letterbox and dust.
	/// It also starts a four-frame window that IsBombScreen reports.
	/// </summary>
	private void BombScreen () {
		playerModel.equipments.slashParticle.transform.localRotation = Quaternion.Euler(0, 90, -90);
		AnimateSlash();
		
		Quake(5);
		// Counted down in LateUpdate.
		bombScreenFrames = 4;
		
		brushLetterBox.Show();
		ShowDustAttack();
		
	}
	
	/// <summary>
	/// Skipped in backward scenes. It flashes the pickup particle at upper-body height and, while
	/// the charge meter is not full, sends the next ruby particle from the pickup with a random
	/// scatter offset.
	/// </summary>
	public void AnimateSkillParticle (Vector3 position) {
		if (BackwardScene()) {
			return;
		}
		position.y = playerModel.costume.characterUpperBody.transform.position.y;
		pickupConfirmParticle.position = position;
		pickupConfirmParticle.gameObject.SetActive(false);
		pickupConfirmParticle.particleSystem.Play();
		pickupConfirmParticle.gameObject.SetActive(true);
		
		// A full charge meter skips the ruby particle.
		if (hudSystem.chargeSpriteFull.activeSelf) {
			return;
		}
		
		// Six ruby particles are used round-robin; index = count modulo 6.
		rubySkillParticle[rubyParticleCount % rubySkillParticle.Length].transform.position = position;
		rubySkillParticle[rubyParticleCount % rubySkillParticle.Length].gameObject.SetActive(true);
		rubySkillParticleOffset[rubyParticleCount % rubySkillParticle.Length].x = UnityEngine.Random.Range(-4f,4f);
		rubySkillParticleOffset[rubyParticleCount % rubySkillParticle.Length].y = UnityEngine.Random.Range(-1f,1f);
		rubySkillParticleOffset[rubyParticleCount % rubySkillParticle.Length].z = UnityEngine.Random.Range(-1f,1f);
		rubyParticleCount++;
		chargeFeedbackObject.Stop();
		chargeFeedbackObject.Play();
		
	}
	
	/// <summary>
	/// Pulls each active ruby particle toward its parent's origin at 10 × deltaTime, plus a scatter
	/// offset moving at 100 × its value per second that decays at the same rate. A particle is
	/// hidden within 0.1 units of the origin and scales with distance: local z 0 gives 0.3, z 5
	/// gives 3.3.
	/// </summary>
	void UpdateRubySkillParticle () {
		for (int i = 0; i < rubySkillParticle.Length; i++) {
			GameObject particle = rubySkillParticle[i];
			if (particle.activeSelf == false) {
				continue;
			}
			
			
			// The lerp pulls toward the parent origin, where the charge feedback sits.
			Vector3 newPosition = Vector3.Lerp(particle.transform.localPosition, Vector3.zero, Time.deltaTime * 10f);
			// The scatter offset pushes sideways first, giving the particle a curved path.
			newPosition += rubySkillParticleOffset[i]*Time.deltaTime*100f;
			particle.transform.localPosition = newPosition;
			
			rubySkillParticleOffset[i] = Vector3.Lerp(rubySkillParticleOffset[i], Vector3.zero, Time.deltaTime * 10f);
			
			// Within 0.1 units the particle counts as arrived and is hidden.
			if (particle.transform.localPosition.magnitude < 0.1f) {
				particle.SetActive(false);
				continue;
			}
			
			// Scale is (|z| × 2 + 1) × 0.3.
			float localScale = Mathf.Abs(particle.transform.localPosition.z*2f)+1f;
			localScale *= 0.3f;
			particle.transform.localScale =  Vector3.one * localScale;
		}
	}
	
	/// <summary>
	/// Adds a share of the meter per call, only after the tutorial. Before the first skill use the
	/// share is 2.5 % (1.5 seconds of the 60), after one use 0.2 %, and after that, or without a
	/// current score, 0.1 %, times the multiplier. Reaching a full meter calls ResetSkill.
	/// </summary>
	public void AddExtraChargeBar(float multiplier) {
		if (!TutorialObject.tutorialSkip) {
			return;
		}
		// The share shrinks with each skill use, so the first activation comes fastest.
		float skillMeter = 0.001f;
		if(hudSystem.currentScore != null) {
			if(hudSystem.currentScore.activeSkillUse < 1) {
				skillMeter = 0.025f;
			} else if(hudSystem.currentScore.activeSkillUse < 2) {
				skillMeter = 0.002f;
			}
		}
		
		// Example: before the first use, a multiplier of 1 adds 60 × 0.025 = 1.5 seconds.
		skillCharge += chargeSeconds*skillMeter * multiplier;
		if (skillCharge >= chargeSeconds) {
			ResetSkill();
		}
	}
	
	/// <summary>
	/// Per-frame loop. A quick start opens the title window and stops; a dying player only keeps
	/// moving forward. Otherwise it charges the skill, tidies locks, updates platforming and timed
	/// sections, steers toward the pivot, reads covers and input, updates speed, lane slide,
	/// forward motion, jump and camera, flattens the rotation, tries to end the section and updates
	/// invincibility, look-at and buffs.
	/// </summary>
	void Update () {
		if (DebugMode && Input.GetKey(KeyCode.G))
		{
			ForceLag();
		}
		// Ruby particles keep moving even on the quick-start and dying frames.
		UpdateRubySkillParticle();
		// Opens the title window and stops this frame; the window clears quickStartGame.
		if (quickStartGame) {
			StartQuickPlayWindow();
			return;
		}
		
		if (DebugMode && Input.GetKey(KeyCode.Delete)) {
			BombScreen();
		}
		if (DebugMode && Input.GetKey (KeyCode.F12)) {
			PlayerPrefs.DeleteAll();
		}
		// While dying, only speed and forward motion run, so the knockback plays out.
		if (isDying) {
			UpdateRunSpeed();
			RunForward();
			return;
		}
		
		// Charged before input is read, so a skill that fills this frame is equipped before the
		// player's input.
		UpdateSkillCharge();
		
		if (DebugMode && Input.GetKeyDown(KeyCode.N)) {
			TeleportToTurnTile();
		}
		
		// Out-of-range locks are dropped before any slash this frame uses them.
		UpdateRemoveOutOfSightLock();
		
		// The costume slides to 1.5 units behind its parent in the backward view, and back to 0
		// otherwise, at 3 × deltaTime.
		Vector3 localPos = playerModel.costume.transform.localPosition;
		if (currentAngle == CameraState.Backward) {
			localPos.z = -1.5f;
		} else {
			localPos.z = 0f;
		}
		if (playerModel.transform.parent.localPosition != localPos) {
			playerModel.costume.transform.localPosition = Vector3.Lerp(playerModel.costume.transform.localPosition, localPos, Time.deltaTime * 3f);
		}
		
		// Double-move flags are refreshed before swipe input can start a jump or slide.
		UpdatePlatforming();
		
		if (DebugMode) {
			if (Input.GetKeyDown(KeyCode.H)) {
				if (Input.GetKey(KeyCode.LeftShift)) {
					hudSystem.AddCollectable(CollectableType.SlotMachine);
				}
				
				godMode = false;
				KillMe (PlayerDeath.None);
			}
			
			if (Input.GetKeyDown(KeyCode.Alpha0) || Input.GetKeyDown(KeyCode.Tab)) {
				RunnerEnemy.KillAllEnemies();
			}
		}
		
		// Timer for the current timed section, in scaled seconds.
		timeSinceLastPivot += Time.deltaTime;
		if (DebugMode && Input.GetKeyDown(KeyCode.Space)) {
			timeSinceLastPivot += 1000f;
		}
		// A timed section fires once, after its delay, and is then cleared.
		if (currentTimedSection != null && timeSinceLastPivot > currentTimedSection.timeToActivate) {
			ChangeState(currentTimedSection.newState);
			ChangeCamera(currentTimedSection.newCamera);
			currentTimedSection = null;
		}
		
		// Saved so the rotation can be restored below when onRailRotate is off.
		Quaternion prevRotation = transform.rotation;
		
		Quaternion beforeMovement = moveRotation;
		// Every positive turn speed becomes 1000; Lerp clamps its factor to 1, so at any frame
		// time above 0.001 seconds the heading snaps to the pivot. Only 0 keeps the heading.
		if (onRailTurnSpeed > 0) {
			onRailTurnSpeed = 1000;
		}
		// Steers only while pivots remain, and never while covering or Standing.
		if (pivotPath.Length != currentPivot) {
			if (!isCovering && !isCover && state != MapSectionState.Standing) {
				// Without gravity the heading follows the pivot in full 3D; otherwise it aims at a
				// point at the hero's own height, so it stays level.
				if (onRailNoGravity) {
					
					
					transform.LookAt(pivotPath[currentPivot].position);
				
					moveRotation = transform.rotation = Quaternion.Lerp(moveRotation, transform.rotation, onRailTurnSpeed * Time.deltaTime);
				} else {
					transform.LookAt(new Vector3(pivotPath[currentPivot].position.x, transform.position.y, pivotPath[currentPivot].position.z));
					moveRotation = transform.rotation = Quaternion.Lerp(moveRotation, transform.rotation, onRailTurnSpeed * Time.deltaTime);
				}
			}
		}
		// Covers and nearby enemies are checked before input, so cover is taken ahead of this
		// frame's lane move.
		RayCastForCovers();
		
		// Input comes after steering, so moves this frame use the updated heading.
		SwipeControls();
		
		DisableBlock();

		// Speed is updated before anything moves, so this frame's motion uses it.
		UpdateRunSpeed();
		AnimateMove();
		// A bullet-time dash moves the model toward its lane three times per frame.
		if (bulletTimeDash) {
			AnimateMove();
			AnimateMove();
		}

		// Forward motion may reach a pivot and advance the route, load the next tile or end the
		// game.
		RunForward();

		UpdateJump();
		UpdateCamera();

		
		// The rotation from steering is thrown away when onRailRotate is off; otherwise pitch and
		// roll are cleared unless onRailWithY keeps them.
		if (onRailRotate == false)
		{
			transform.rotation = prevRotation;
		} else {
			if (!onRailWithY)
			transform.rotation = Quaternion.Euler(0f, transform.eulerAngles.y, 0f);
		}
		if (allowSectionEnd)
		{
			EndLoopSection();
		}
		if (DebugMode && Input.GetKey(KeyCode.LeftShift) && fastForward == false) {
			fastForward = true;
		}
		
		if (DebugMode && Input.GetKey(KeyCode.BackQuote)) {
			ActivateCurrentSkill();
		}
		
		UpdateTemporaryInvincibility();
		
		// Picks the nearest enemy ahead for the costume's look-at every frame.
		LookAtUpcomingEnemy();
		
		// Buffs update last, so bullet time can set the time scale for the next frame.
		UpdateBuff();
		// Recorded after all movement this frame.
		lastPosition = transform.position;
		// The cancel lasts for one frame only.
		cancelSlash = false;
		
		if (DebugMode && Input.GetKey(KeyCode.LeftAlt))
		{
			godMode = true;
			Time.timeScale = 10;
		}
		
		if (DebugMode && Input.GetKeyUp(KeyCode.LeftAlt))
		{
			Time.timeScale = newTimeScale;
		}
	}
	
	/// <summary>
	/// True while a bullet-time buff is in its active period.
	/// </summary>
	public bool IsBulletTime () {
		return currentBuff.isUsableTime(BuffSkills.BulletTime);
	}
	/// <summary>
	/// Advances the buff. During bullet time the target scale is 0.3, and a dash makes the animator
	/// run at 2 / timeScale: at 0.3 that is about 6.67, so animations run at about twice real-time
	/// speed. Outside bullet time the target is set back to 1.
	/// </summary>
	private void UpdateBuff() {
		currentBuff.Update();
		if (IsBulletTime()) {
			// The dash doubles the animation speed relative to real time.
			if (bulletTimeDash) {
				SetTimeScale(0.3f);
				// Reads the live time scale, which SetTimeScale may have lowered only this frame.
				playerModel.costume.animator.speed = 1f/Time.timeScale*2f;
			} else {
				SetTimeScale(0.3f);
				playerModel.costume.animator.speed = 1f;
			}
			cameraAnimator.speed = playerModel.costume.animator.speed;
		} else {
			// Only the target is raised here; the live scale rises when something assigns
			// newTimeScale.
			current.SetTimeScale(1f);
		}
		if(currentBuff.skill == BuffSkills.SpeedUp) {
			
		}
	}
	
	/// <summary>
	/// Skipped while clashing. Falling speeds up by 30 per second to fallingSceneSpeed; Standing
	/// slows by 30 per second to 0; Walk speeds up to walkSpeed. Running aims at runSpeed, or 50
	/// while skidding. It applies the quick-speedup, slash burst and fast-forward jumps, then
	/// speeds up by 50 per second (10 while dying) or slows down by 100 per second (500 after a
	/// slash burst).
	/// </summary>
	private void UpdateRunSpeed () {
		if (isClashing) {
			return;
		}
		// Each non-running state has its own speed ramp and cap.
		if (state == MapSectionState.Falling) {
			movementSpeed += Time.deltaTime * 30f;
			if (movementSpeed >= fallingSceneSpeed) {
				movementSpeed = fallingSceneSpeed;
			}
		} else if (state == MapSectionState.Standing) {
			movementSpeed -= Time.deltaTime * 30f;
			if (movementSpeed <= 0) {
				movementSpeed = 0;
			}
		} else if (state == MapSectionState.Walk) {
			movementSpeed += Time.deltaTime * 30f;
			if (movementSpeed >= walkSpeed) {
				movementSpeed = walkSpeed;
			}
		} else {
			// changed to float because we need that extra fine tuning speed
			float speed = 0f;
			// SpeedUp sets the speed to 100 every frame, so braking only reduces it within the
			// frame.
			if (isSkillUsableTime(BuffSkills.SpeedUp)) {
				movementSpeed = 100f;
			}
			if (speed == 0) {
				speed = runSpeed;
			}
			// Skids run at 50.
			if (skidTurnDirection != 0) {
				speed = 50;
			}
			
			// Quick speedup: the target becomes 1.75 times run speed below spawn count 10, and the
			// speed is raised to it at once.
			if (quickSpeedup) {
				if(GetSpawnCountForSpeed() < 10) {
					speed = runSpeed * 1.75f;
				}
				if(movementSpeed < speed) {
					movementSpeed = speed;
				}
				quickSpeedup = false;
				quickSpeedupSlash = false;
				quickSpeedupSlashSlowdown = false;
			}
			
			// The slash burst doubles the target below spawn count 10, raises the speed to it and
			// sets the slowdown flag.
			if (quickSpeedupSlash) {
				if(GetSpawnCountForSpeed() < 10) {
					speed *= 2f;
				}
				
				if(movementSpeed < speed) {
					movementSpeed = speed;
				}
				quickSpeedupSlash = false;
				quickSpeedupSlashSlowdown = true;
			}
			if (isDying) {
				speed = 0;
			}
			// The slowdown flag just set resets the target to runSpeed in the same frame, so the
			// burst brakes from its first frame. Example: run speed 33 jumps to 66 and falls back
			// at 500 per second, about 0.07 seconds.
			if (quickSpeedupSlashSlowdown) {
				speed = runSpeed;
			}
			
			// Fast forward doubles the target below spawn count 10, sets the speed to it at once
			// and is used up.
			if (fastForward) {
				if(GetSpawnCountForSpeed() < 10) {
					speed *= 2f;
				}
				QuakeWeak();
				movementSpeed = speed;
				fastForward = false;
			}
			// Accelerate
			if (movementSpeed < speed) {
				// A speed below the target while the slowdown flag is set snaps to the target,
				// ending the slowdown.
				if (quickSpeedupSlashSlowdown) {
					movementSpeed = speed;
				}
				quickSpeedupSlashSlowdown = false;
				if (isDying) {
					movementSpeed += Time.deltaTime * 10f;
				} else {
					movementSpeed += Time.deltaTime * 50f;
				}
				// Cap on maximum
				if (movementSpeed > speed) {
					movementSpeed = speed;
				}
			} else {
				// Braking to the target: 500 per second after a slash burst, otherwise 100.
				if (movementSpeed > speed) {
					if (quickSpeedupSlashSlowdown) {
						movementSpeed -= Time.deltaTime * 500f;
					} else {
						movementSpeed -= Time.deltaTime * 100f;
					}
				}
				if (movementSpeed < speed) {
					movementSpeed = speed;
				}
			}
		}
	}
	/// <summary>
	/// Lifts the model by jumpStrength × 0.3 per second and eases the strength toward 0 at 4 ×
	/// deltaTime.
	/// </summary>
	private void UpdateJump () {
		if (jumpStrength > 0f) {
			playerController.Move(Vector3.up * jumpStrength * 0.3f * Time.deltaTime);
			jumpStrength = Mathf.Lerp(jumpStrength, 0, Time.deltaTime * 4);
			
			if (DebugMode)
			{
				Debug.Log(jumpStrength);
			}
		}
	}
	
	/// <summary>
	/// Slides the model's local x toward its lane target (0 while returnToX is set) at 13 ×
	/// deltaTime, three times as fast for costumes with instant lanes. Example: at 1/60 s the
	/// factor is about 0.217, so from 0 toward 4 the first step is about 0.87. It sets returnToX
	/// once the model arrives, while not in cover, not jumping and without a held move.
	/// </summary>
	private void AnimateMove () {
		float targetSpotX = spotX;
		if (returnToX) {
			targetSpotX = 0;
		}
		
		// Time-based, so the lane slide slows down in slow motion.
		float animateMoveSpeed = Time.deltaTime;
		animateMoveSpeed *= 13f;
		
		// Costumes with instant lanes move three times as fast.
		if (playerModel.costume.CanInstantLane()) {
			animateMoveSpeed *= 3f;
		}
		Vector3 spot = new Vector3(targetSpotX, 0f, 0f);
		Vector3 currentSpot = new Vector3(playerModel.transform.localPosition.x, 0f, 0f);
		// The step is the lerped point minus the current x, so the model moves a fraction of the
		// remaining distance each frame.
		Vector3 step = Vector3.Lerp(currentSpot, spot, animateMoveSpeed) - currentSpot;
		
		// mecanimDirection adds up 20 × the step, and ResetMecanimValues clears it every
		// LateUpdate.
		mecanimDirection += step.x * 20f;
		playerController.Move(transform.rotation * step);
		
		// Once the model is within 0.1 of its target, it heads back to 0 unless a move is held.
		if (Vector3.Distance(spot, currentSpot) < 0.1 && !isCover && jumpStrength == 0 && !moveHeld) {
			returnToX = true;
		}
	}
	
	/// <summary>
	/// True once currentPivot reaches the end of pivotPath.
	/// </summary>
	private bool RouteEnded() {
		return pivotPath.Length <= currentPivot;
	}
	
	/// <summary>
	/// Moves the model along the heading by speed × deltaTime (ten times as far during a
	/// bullet-time dash), applies gravity and tilt, and advances the route once the current pivot
	/// is less than 1 unit ahead. With onRailWithY, the hero must also be within ±2 of the pivot's
	/// height.
	/// </summary>
	private void RunForward() {
		if (isCover) {
			return;
		}
		if (stopRunning) {
			stopRunning = false;
		}
		
		// No movement and no pivot checks once the route has ended or the speed is 0.
		if (!RouteEnded() && movementSpeed != 0f) {
			float multiplier = 0f;
			Vector3 movementVector = moveRotation * Vector3.forward;
			Vector3 moveRate = movementVector * Time.deltaTime * movementSpeed;
			// The dash covers ten times the distance.
			if (bulletTimeDash) {
				moveRate *= 10;
			}
			ForceMove(moveRate, true);
			UpdateTilt(movementVector);
			// A pivot counts as reached when its local z from the model drops below 1 unit.
			if (GetTransformPoint(pivotPath[currentPivot].position).z < 1f) {
				if (!onRailWithY || (transform.position.y < 2f + pivotPath[currentPivot].position.y
					&& transform.position.y > pivotPath[currentPivot].position.y - 2f)) {
					if (pivotPath.Length > currentPivot) {
						ActivateCurrentSection();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Places the hero 6 units above the pivot.
	/// </summary>
	private void TeleportToPivot(Transform pivot) {
		Vector3 targetPosition = pivot.position;
		targetPosition += new Vector3(0f, 6f, 0f);
		lastPosition = transform.position = targetPosition;
	}
	
	/// <summary>
	/// Is at the end of the loop
	/// </summary>
	private bool IsAtEnd() {
		// Same test as RouteEnded.
		return pivotPath.Length <= currentPivot;
	}
	
	/// <summary>
	/// Handles reaching a pivot. A turn pivot completes an active skid; with no skid, an invincible
	/// player or a boss battle gets an automatic right skid, and anyone else dies and the pivot is
	/// not advanced. It then activates the section, applies the special pivot settings, advances,
	/// and either ends the route (end game or next tile) or prepares the next pivot.
	/// </summary>
	private void ActivateCurrentSection() {
		if (state == MapSectionState.Falling) {
		}
		// An active skid always completes at this pivot.
		if (skidTurnDirection != 0) {
			
		} else if (pivotPath[currentPivot].transform.tag == "OnrailPivotTurn") {
			if (current.isInvincible() || bossBattle) {
				skidTurnDirection = 1;
			}
		}
		
		// A skid snaps the hero onto the pivot at its current height and snaps the heading to the
		// next pivot.
		if (skidTurnDirection != 0) {
			Vector3 pivotTarget = pivotPath[currentPivot].position;
			pivotTarget.y = transform.position.y;
			
			lastPosition = transform.position = pivotTarget;
			
			onRailTurnSpeed = 1000;
			
			SkidTurnEnd();
		} else if (pivotPath[currentPivot].transform.tag == "OnrailPivotTurn")
		{
			// Turn speed 0 keeps the heading, and the early return leaves currentPivot unchanged,
			// so the same pivot is checked again next frame.
			onRailTurnSpeed = 0f;
			KillMe(PlayerDeath.None);
			return;
		}
		
		// The section's effects come before currentPivot advances, so loop starts record this
		// pivot's index.
		ActivateSection(pivotPath[currentPivot]);
		SpecialPivot specialPivot = pivotPath[currentPivot].GetComponent<SpecialPivot>();
		// Gravity comes back at every pivot unless the next pivot's settings turn it off again.
		onRailNoGravity = false;
		if (specialPivot != null) {
			onRailRotate = specialPivot.onRailRotate;
			onRailTurnSpeed = specialPivot.onRailTurnSpeed;
			if (pivotPath[currentPivot].transform.tag == "OnrailPivotTurn")
			{
				onRailTurnSpeed = 100f;
			}
		}
		// Advancing after the section means a loop-end rewind sets currentPivot before this
		// increment.
		currentPivot++;
		
		// The route end either stops the run (no tile canvas, or its end reached) or loads the
		// next tile.
		if (IsAtEnd()) {
			if (tileCanvas == null || tileCanvas.endReached) {
				onRailWithY = false;
				ChangeState(MapSectionState.Standing);
				EndGame();
			} else {
				ContinueTileSet();
			}
		} else {
			specialPivot = pivotPath[currentPivot].GetComponent<SpecialPivot>();
			onRailWithY = false;
			// The next pivot being a turn shows a drift alert balloon at it.
			if (pivotPath[currentPivot].transform.tag == "OnrailPivotTurn") {
				AlertBalloon(pivotPath[currentPivot].transform.position, AlertState.Drift);
			}
			if (specialPivot != null) {
				if(specialPivot.startAnimationBefore){
					specialPivot.startAnimationBefore.Play();
				}
				onRailWithY = specialPivot.onRailWithY;
				onRailNoGravity = specialPivot.onRailNoGravity;
			}
		}
	}
	
	/// <summary>
	/// Checks whether there is ground below the player.
	/// </summary>
	private bool isAboveGround() {
		// Casts up to 200 units along the heading's down direction from the model.
		float range = 200f;
		Vector3 position = playerModel.transform.position;
		if(Physics.Raycast(position, moveRotation * Vector3.down, range)){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Pulls the model down at 16 units per second. It is skipped during cinematics, while dying,
	/// on no-gravity pivots and, with collisionBugsFallback, when no ground lies within 200 units,
	/// so a missing floor does not make the player fall forever. Touching ground cancels the jump
	/// force.
	/// </summary>
	private void UpdateGravity () {
		if (cinematicCamera.Running()) {
			return;
		}
		if (isDying) {
			return;
		}
		if(onRailNoGravity) {
			return;
		}
		
		// Without ground below, gravity is skipped rather than letting the player fall.
		if (collisionBugsFallback) {
			if(!isAboveGround()) {
				return;
			}
		}

		// Gravity is part of ForceMove, so it runs once per forced move.
		playerController.Move(Vector3.down * Time.deltaTime * gravity);
		if (playerController.isGrounded) {
			jumpStrength = 0;
			return;
		}
		
	}
	
	public void SetQuota (int newMax) {
		hudSystem.SetQuota(newMax);
	}
	

	
	/// <summary>
	/// Ends the clash state unless dying.
	/// </summary>
	public void ActivateClash () {
		if (isDying) {
			return;
		}
		isClashing = false;
	}
	
	/// <summary>
	/// Stops the hero and starts a backward knockback of force 130 through ClashForce, after
	/// stopping any earlier one by name.
	/// </summary>
	public void ActivateHitStun () {
		if (isDying) {
			return;
		}
		movementSpeed = 0;
		isClashing = false;
		Animate("hit");
		StopCoroutine("ClashForce");
		StartCoroutine(ClashForce(true, 0));
	}
	/// <summary>
	/// Same as ActivateHitStun, but with a force of 200 for a longer push.
	/// </summary>
	public void ActivateHitStunTutorial () {
		if (isDying) {
			return;
		}
		movementSpeed = 0;
		isClashing = false;
		Animate("hit");
		StopCoroutine("ClashForce");
		StartCoroutine(ClashForce(true, 200));
	}
	
	public void RemoveMovementSpeed () {
		movementSpeed = 0;
	}
	
	/// <summary>
	/// Starts a quick speed burst on the next UpdateRunSpeed, replacing any slash burst.
	/// </summary>
	public void RemoveSuddenMovementSpeed () {
		quickSpeedup = true;
		quickSpeedupSlash = false;
		quickSpeedupSlashSlowdown = false;
	}
	
	/// <summary>
	/// Sets the forward speed to 20 and starts a knockback of force 130.
	/// </summary>
	public void ActivateHeavyAttackStun () {
		if (isDying) {
			return;
		}
		movementSpeed = 20;
		isClashing = false;
		StopCoroutine("ClashForce");
		StartCoroutine(ClashForce(true, 0));
	}
	
	/// <summary>
	/// Knockback. The force falls by a factor of (1 - 6 × deltaTime) each frame, and the hero moves
	/// back by deltaTime × force until the force drops below 0.4 (quick) or 0.2. Example: 130 at 60
	/// fps shrinks by 10 % per frame, about 21.7 units in total. isClashing stays true throughout,
	/// which pauses UpdateRunSpeed and blocks KillMe.
	/// </summary>
	private IEnumerator ClashForce (bool quick, float forceStrength) {
		// A knockback already running makes this call do nothing.
		if (isClashing == false) {
			RunDustParticle.current.particleSystem.Stop();
			isClashing = true;
			// A positive forceStrength replaces the default of 130 (quick) or 100.
			float force = quick ? 130:100;
			if (forceStrength > 0) {
				force = forceStrength;
			}
			Vector3 direction = Vector3.back;
			
			if (BackwardScene()) {
				direction = Vector3.forward;
			}
			
			// The loop ends once the force falls below the threshold.
			while (force > (quick ? 0.4f : 0.2f)) {
				float addDis = Time.deltaTime*force;
				
				// Exponential decay, once per frame.
				force *= (1f - Time.deltaTime * 6f);
				
				Vector3 vectorAdd = direction * addDis;
				
				// Rotated by the model's rotation, so the push follows the track.
				vectorAdd = playerModel.transform.rotation * vectorAdd;
				ForceMove(vectorAdd, true);
				
				
				yield return new WaitForEndOfFrame();
			}
			RunDustParticle.current.particleSystem.Play();
			
			isClashing = false;
		}
	}
	
	/// <summary>
	/// Moves the model by motion through its CharacterController and optionally applies gravity.
	/// The resulting forward and vertical displacement is then moved onto the hero transform, and
	/// the model goes back to its lane x with zero local y and z. The forward part is added to the
	/// HUD distance.
	/// </summary>
	public void ForceMove(Vector3 motion, bool withGravity) {
		// Only the lane x is kept; local y and z are measured from 0 and are 0 again afterward.
		Vector3 posPrev = new Vector3(playerController.transform.localPosition.x, 0f, 0f);
		playerController.Move(motion);
		if (withGravity) {
			UpdateGravity();
		}
		
		// The displacement includes collision and gravity effects, not just motion.
		Vector3 distance = playerController.transform.localPosition - posPrev;
		if (distance == Vector3.zero) {
			if (collisionBugsFallback) {
			}
		} else {
			hudSystem.AddDistance(distance.z);
		}
		// Lateral movement stays on the model; only forward and vertical movement pass to the
		// parent.
		distance.x = 0;
	
		// The hero transform takes the displacement, so the camera and rail follow the model.
		UpdateCamera(distance);
		elevationRotation = distance.y;
		
		// Resets the model to its lane offset after the parent has moved.
		playerController.transform.localPosition = posPrev;
	}
	
	public bool HasSkill (CharacterSkill skill) {
		return HasSkill(skill, false);
	}
	/// <summary>
	/// notAll true requires the exact skill; otherwise the All value grants every skill.
	/// </summary>
	public bool HasSkill(CharacterSkill skill, bool notAll) {
		if (notAll) {
			return characterSkill == skill;
		} else {
			
			return characterSkill == skill ||
				characterSkill == CharacterSkill.All;
		}
	}
	
	public void PlayOneShot(AudioClip audio) {
		if (GameSettings.GetSound()) {
			playerModel.audio.PlayOneShot(audio);
		}
	}
	
	/// <summary>
	/// Clears the found flag and opens the slot machine screen.
	/// </summary>
	public void StartSlotMachine() {
		slotMachineFound = false;
		slotMachineScreen.SetActive(true);
	}
	
	
	
	public void UpdateGroggy() {
		dizzyStars.SetActive(IsGroggy());
	}
	
	/// <summary>
	/// quickGroggyCheck reports groggy before any Stun animation has started.
	/// </summary>
	public bool IsGroggy() {
		if (quickGroggyCheck == true)
			return true;
		return IsPlaying("Stun") || IsPlaying("Stun Left") || IsPlaying("Stun Right");
	}
	
	public float GetSpotX () {
		return spotX;
	}
	
	
	/// <summary>
	/// Hitting a static platform object. An invincible player is not stunned, but may still be
	/// moved aside. A pillar hit in the middle lane picks a side at random and steps there; from a
	/// side lane the player returns to the middle. Other objects stun in place. The object is
	/// disabled afterwards.
	/// </summary>
	public void Groggy(PlatformObjectStatic platformStatic) {
		bool canKill = true;

		// Invincible players only shake and move; they are never stunned.
		if (isInvincible()) {
			canKill = false;
		}

		QuakeWeak();
		if (IsGroggy()) {
			
		}
		if (canKill) {
			// While this flag is set, IsGroggy is true, so the lane moves below skip the slash hit
			// box.
			quickGroggyCheck = true;
		}
		// A pillar pushes the player aside; other objects only stun.
		if (platformStatic.IsPillar()) {
			if (spotX == 0) {
				// Random.Range(0, 2) on integers returns 0 or 1: 0 moves right with stun 3, and 1
				// moves left with stun 1.
				if (UnityEngine.Random.Range(0, 2) == 0) {
					if (canKill) {
						ActivateStateInt(m_Stun, 3);
						m_Stun_bool = true;
					}
					MoveIncrements(1);
				} else {
					if (canKill) {
						ActivateStateInt(m_Stun, 1);
						m_Stun_bool = true;
					}
					MoveIncrements(-1);
				}
			} else {
				// From a side lane: stun 1 on the right, stun 3 on the left, stun 2 in between,
				// then back to the middle lane.
				if (spotX > 1f) {
					if (canKill) {
						ActivateStateInt(m_Stun, 1);
						m_Stun_bool = true;
					}
				} else if (spotX < -1f) {
					if (canKill) {
						ActivateStateInt(m_Stun, 3);
						m_Stun_bool = true;
					}
				} else {
					if (canKill) {
						ActivateStateInt(m_Stun, 2);
						m_Stun_bool = true;
					}
				}
				// Move(0) sends the player back to the middle lane.
				Move(0);
			}
		} else {
			// A non-pillar object stuns in place with stun 2.
			if (canKill) {
				ActivateStateInt(m_Stun, 2);
				m_Stun_bool = true;
			}
		}
		// The object is disabled, so it cannot hit the player again.
		platformStatic.Disable();
		cameraAnimator.Play("None", 1);
		if (!canKill) {
			return;
		}
		// The flag is cleared only on the stun path; an invincible hit returned above.
		quickGroggyCheck = false;
	}
	
	/// <summary>
	/// Shows the smash particle, counts a bash on the HUD and plays the smash sound if sound is on.
	/// </summary>
	public void SmashEffect(Vector3 position) {
		smashParticle.transform.position = position;
		smashParticle.SetActive(false);
		smashParticle.SetActive(true);
		hudSystem.AddBash();
		if (GameSettings.GetSound()) {
			audio.PlayOneShot(smashDoodadAudio);
		}
	}
	
	/// <summary>
	/// Static, so it survives between scenes and instances.
	/// </summary>
	private static bool IsMute;
	
	/// <summary>
	/// Does nothing while this component is disabled. Pausing the app opens the pause screen;
	/// resuming restores the audio pause state recorded when pausing.
	/// </summary>
	void OnApplicationPause (bool pauseStatus) {
		if (this.enabled == false) {
			return;
		}
		// Recorded on every call, so the state restored on resume is the one read at this moment.
		IsMute = AudioListener.pause;
		// Activate pause screen
		if (pauseStatus) {
			IsMute = AudioListener.pause;
			current.hudSystem.StartPauseScreen();
		} else {
			AudioListener.pause = IsMute;
		}
		
	}
	
	/// <summary>
	/// Casts PlatformState to AlertState, so the numeric values of the two enums must match.
	/// </summary>
	public AlertBalloon AlertBalloon (Vector3 pos, PlatformState platformState) {
		return AlertBalloon (pos, (AlertState)platformState);
	}
	public AlertBalloon AlertBalloon (Vector3 pos, AlertState alertState) {
		return AlertBalloon (pos, alertState, null);
	}
	
	/// <summary>
	/// Balloons are allowed only up to mission 15 and only while the spawn count is 1 or less.
	/// </summary>
	public bool CanAlertBalloon () {
		if (GetMission().missionNumber > 15) {
			return false;
		}
		if (GetSpawnCount() > 1) {
			return false;
		}
		if (TutorialObject.tutorialSkip == false) {
			return true;
		}
		return true;
	}
	
	/// <summary>
	/// Spawns a pooled alert balloon at the position. Missions above 15 never get one, and only
	/// Drift alerts ignore the spawn count limit. Returns null when the pool cannot spawn.
	/// </summary>
	public AlertBalloon AlertBalloon (Vector3 pos, AlertState alertState, MovingTrap movingTrap) {
		if (alertBalloon.CanSpawn() == false) {
			return null;
		}
		if(GetMission().missionNumber > 15) {
			return null;
		}
		// Drift alerts are exempt from the spawn limit, so turn warnings always appear.
		if (alertState != AlertState.Drift) {
			if (GetSpawnCount() > 1) {
				return null;
			}
		}
		GameObject balloonObject = alertBalloon.GetSpawn();
		AlertBalloon alert = balloonObject.GetComponent<AlertBalloon>();
		alert.SetAlert(alertState);
		alert.SetTrap(movingTrap);
		balloonObject.SetActive(true);
		balloonObject.transform.position = pos;
		
		return alert;
	}
	
	/// <summary>
	/// One shared balloon: each call moves and reparents the same object.
	/// </summary>
	public CantAttackBalloon CantAttackBalloon (Transform parent, Vector3 position) {
		cantAttackBalloon.transform.position = position;
		cantAttackBalloon.transform.parent = parent;
		cantAttackBalloon.gameObject.SetActive(true);
		return cantAttackBalloon;
	}
	
	public void AddSuddenLoadScreen () {
		
	}
	
	/// <summary>
	/// Clears the double moves and the platform state and schedules the queued move.
	/// </summary>
	public void StateToNone () {
		doubleJump = false;
		doubleSlide = false;
		current.platformState = PlatformState.None;
		// DoQueue runs the move on the third LateUpdate: 3 becomes 2 and 1 with a return each
		// time, and it runs when the count reaches 0.
		doQueue = 3;
	}

	/// <summary>
	/// Frames left before DoQueue replays queueMove; 0 means nothing is scheduled.
	/// </summary>
	private int doQueue = 0;

	/// <summary>
	/// Counts down the frames after StateToNone and, when the count reaches 0, replays a queued
	/// jump or slide and clears both the queue and the platform state.
	/// </summary>
	public void DoQueue () {
		if (doQueue > 0) {
			doQueue --;
			if (doQueue > 0) {
				return;
			}
		} else {
			return;
		}
		// Jump and Slide may queue the move again if their checks still fail.
		if (queueMove == PlatformState.Jump) {
			Jump();
		}
		if (queueMove == PlatformState.Slide) {
			Slide();
		}
		queueMove = PlatformState.None;
		current.platformState = PlatformState.None;
	}
	/// <summary>
	/// -1 means not read yet; GetDpi fills it on first use.
	/// </summary>
	public static float DPI = -1;
	
	public static bool GameQualitySet = false;
	
	/// <summary>
	/// Runs once per process: caches Screen.dpi in DPI.
	/// </summary>
	public static void SetGameQuality() {
		if(GameQualitySet)
			return;
		GameQualitySet=true;
		DPI = Screen.dpi;
		bool low = false;
		if(low) {
			float quality = 0.5f;
			DPI *= quality;
			Screen.SetResolution((int)(Screen.width * quality), (int)(Screen.height * quality), true);
		}
	}
	
	
	
	/// <summary>
	/// Reads the DPI lazily. Screen.dpi reports 0 when it is unknown, which UpdateSwipe replaces
	/// with 150.
	/// </summary>
	public static float GetDpi () {
		if (DPI < 0) {
			SetGameQuality();
		}
		return DPI;
	}
	
	
	/// <summary>
	/// True only when a mission with details and special settings exists.
	/// </summary>
	public bool HasSpecialMission () {
		if (GetMission() == null) {
			return false;
		}
		if (GetMission().missionMapDetails == null) {
			return false;
		}
		return GetMission().missionMapDetails.special != null;
	}
	
	/// <summary>
	/// The doodad, speed and enemy counts all add the same doodadLevelOffset, on top of
	/// GetSpawnCount, which already includes spawnStart.
	/// </summary>
	public int GetSpawnCountForDoodads () {
		if (HasSpecialMission()) {
			return GetSpawnCount() + GetMission().missionMapDetails.special.doodadLevelOffset;
		}
		return GetSpawnCount();
	}
	
	public int GetSpawnCountForSpeed () {
		if (HasSpecialMission()) {
			return GetSpawnCount() + GetMission().missionMapDetails.special.doodadLevelOffset;
		}
		return GetSpawnCount();
	}
	
	
	public int GetSpawnCountForEnemies () {
		if (HasSpecialMission()) {
			return GetSpawnCount() + GetMission().missionMapDetails.special.doodadLevelOffset;
		}
		return GetSpawnCount();
	}
	/// <summary>
	/// Gets the spawn count static. Used for quick access instead of current
	/// variable (to make player save)
	/// </summary>
	/// <returns>The spawn count static.</returns>
	public static int GetSpawnCountStatic () {
		// Returns 0 when no instance exists, or when a null reference is hit while counting.
		try {
			if (current == null) {
				return 0;
			}
		    return current.GetSpawnCount ();
		} catch (NullReferenceException) {
			return 0;
		}
	}
	/// <summary>
	/// Number of spawns this run; AddSpawnCount raises it and recomputes the speeds.
	/// </summary>
	int spawnCount;
	public int GetSpawnCountReal () {
		
		
		return spawnCount;
	}
	/// <summary>
	/// Special missions start counting from spawnStart: spawnStart 5 with 2 spawns gives 7.
	/// </summary>
	public int GetSpawnCount () {
		if (HasSpecialMission()) {
			return spawnCount + GetMission().missionMapDetails.special.spawnStart;
		}
		return spawnCount;
	}
	
	/// <summary>
	/// Each spawn makes the game slightly faster by recomputing runSpeed and walkSpeed.
	/// </summary>
	public void AddSpawnCount () {
		spawnCount++;
		UpdateSpeed();
	}
	/// <summary>
	/// Example with no special mission: count 0 gives 1.1, so a run speed of 33 and a walk speed of
	/// 13.2. With spawnStart 5, offset 2 and 3 spawns, the count is 10, giving 1.4 and a run speed
	/// of 42.
	/// </summary>
	public void UpdateSpeed () {
		runSpeed = 30 * GetSpeedValue();
		walkSpeed = 12 * GetSpeedValue();
	}
	
	/// <summary>
	/// This method is for debugging lag in the system, as there are various lags that
	/// need resolving.
	/// </summary>
	void ForceLag () {
		// Blocks the main thread for 500 million iterations; it is reached only by holding G in
		// DebugMode.
		for (int i = 1; i < 500000000; i++) {
			float result = i/5f;
		}
	}
	
	/// <summary>
	/// Static shortcut that plays through the current hero.
	/// </summary>
	public static void PlaySound (AudioClip clip, Transform transformOwner) {
		current.PlaySound3DClip(clip, transformOwner);
	}
	
	public void StopSpotAudioListener (Transform transformOwner) {
		
	}
	
	public bool AssignSpotAudioListener (Transform transformOwner) {
		return true;
	}
	
	public void UnAssignSpotAudioListener (Transform transformOwner) {
		
	}
	
	/// <summary>
	/// Checks the sound setting here and again in PlayOneShot; the clip plays on the model's audio
	/// source, not at transformOwner.
	/// </summary>
	public void PlaySound3DClip (AudioClip clip, Transform transformOwner) {
		if (GameSettings.GetSound() == false) {
			return;
		}
		PlayOneShot(clip);
		
	}
}
