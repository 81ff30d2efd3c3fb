/*
 * Drives one enemy in a lane-based runner. Each frame, Update takes the enemy's position in the
 * hero's local space from RunnerHero.current.GetTransformPoint: z says how far ahead or behind the
 * enemy is, and x gives its lane offset. From these it decides when to prepare an attack, slash,
 * hurt the hero on passing, count an evade or despawn. KillMe handles player hits, spending extra
 * life on stun and knockback before the death sequence. KillImmediate and KillMeForce deactivate
 * the object and set restartVariables, so the next Update after reactivation runs
 * RestartVariables. Static lists of locked and remaining enemies, and the hashed animator
 * parameters, are shared by every instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RunnerEnemy : MonoBehaviour {

	/// <summary>
	/// Automatically alert lanes in the HUD that the enemy is on
	/// </summary>
	public bool autoAlertLane = false;
	/// <summary>
	/// Per-spawn copy of autoAlertLane. While true, Update calls AlertLane each frame.
	/// DetectIfDamage clears it once the enemy has crossed the hero.
	/// </summary>
	private bool autoAlertLaneCurrent= false;

	public bool isJumper = false;

	public RunnerEnemyBoss enemyBoss = null;
	public RunnerEnemyProjectile ShootsProjectile = null;
	public bool cinematicDeath = false;

	public PlayerDeath playerDeath = PlayerDeath.Mook;

	public EnemyPatternSystem patternObject = null;

	public Transform playerModel, playerModelRenderer = null;
	public Animator enemyAnimator = null;
	/// <summary>
	/// When 0 or more, RestartVariables plays the Intro state on layers 0 through this value before
	/// the Restart trigger; a value of 1 covers layers 0 and 1. When negative, only the trigger is
	/// set.
	/// </summary>
	public int canManualMecanimRestart = -1;
	public Transform rootBone = null;
	public Transform lockTransform = null;
	public ParticleSystem particleObject = null;

	public GameObject attackableTransform = null;
	public bool canAttack = true, attackable = true;
	/// <summary>
	/// Working copy of attackable. It is changed by SetAttackable and read by LockEnemy and
	/// isAttackable.
	/// </summary>
	private bool attackableCurrent = true;
	public int deathAnimations = 0;
	public bool clashable = false;
	public bool avoidObstacles = true;

	public bool specialEnemy = false;
	public bool allLanesAttack = false;
	public bool canRandomSpawn = true;
	public bool lowerChanceOfVoice = false;

	public bool patternAfterPrepare = false;
	public bool appearAfterPrepare = false;

	public bool canDestroyDoodads = false;
	
	/// <summary>
	/// Whether or not this enemy has a prepare attack pattern.
	/// If the prepare distance is reached and the player is on the same lane, the attack pattern will start
	/// </summary>
	public bool hasPreAttack = false;
	/// <summary>
	/// Makes Update call PreAttack from any lane instead of only when the lane offset is within one
	/// unit.
	/// </summary>
	public bool hasPreAttackAll = false;

	public int life = 1;
	public bool shurikenVulnerable = true;
	
	/// <summary>
	/// Half-width of the z window, on either side of the hero, in which an allLanesAttack enemy
	/// calls SlashDeath whatever the lane. LookAtPlayer_Instant also stops turning inside this
	/// window.
	/// </summary>
	public float allLanesAttackDistance = 5f;
	/// <summary>
	/// Base half-width of the z window that starts the prepare animation. RestartCurrent adjusts it
	/// by the hero's run speed.
	/// </summary>
	public float attackPrepareDistance = 5f;

	public bool canBeKilled = true;

	[HideInInspector]
	public float allLanesAttackDistanceCurrent = 5f;	
	/// <summary>
	/// Also used as a state: 0 means the prepare step is done, and 1000 or more is a one-second
	/// countdown after the enemy appears (see UpdateAttackPrepare).
	/// </summary>
	public float attackPrepareDistanceCurrent = 5f;

	/// <summary>
	/// Ground means the enemy can be slashed whatever the hero's state; any other value requires
	/// the hero's platformState to match it.
	/// </summary>
	public PlatformState attackableState;
	/// <summary>
	/// When not Ground, a hero in this state dodges the enemy in KillPlayer instead of dying.
	/// </summary>
	public PlatformState evadeableState;

	public Transform breakableArmor = null;
	public ParticleSystem armorParticle = null;

	public AudioClip[] soundSpawn;
	public AudioClip[] soundHit;
	public AudioClip[] soundDeath;
	public AudioClip[] soundWin;
	public AudioClip[] soundAttack;
	public AudioClip[] soundSwitchLanes;
	public AudioClip[] soundSteps;
	public AudioClip[] soundJump;
	public AudioClip[] soundSlide;
	
	public bool dontDestroyParent = false;
	public bool dontDestroyWithCounter = false;

	public bool enemyIsBoss = false;
	public bool extraDeathLimitTime = false;

	public bool startOnlyWhenLocked = false;

	public bool tutorialStatic = false;
	public bool positionStatic = false;

	public bool cantBeKilledCameraChange = false;
	public bool cantBeKilledCameraChangeTutorial = false;
	public bool forceCameraBack = false;

	public Vector3 debugSpawnedPosition = Vector3.zero;
	/// <summary>
	/// Captured in Awake. Update writes it back every frame while tutorialStatic or positionStatic
	/// holds the enemy in place.
	/// </summary>
	public Vector3 originalLocalPosition = Vector3.zero;

	public bool randomIntro = false;
	
	private bool canBeKilledCurrent = true;

	public GameObject destroyOnDeath = null;
	public Transform shadowObject = null;

	public GameObject[] disableWhenKilled = null;

	public ScarfSystem scarf = null;

	/// <summary>
	/// This enemy will be attached to the player as it will also be spawned according to the player's view
	/// </summary>
	public bool bossParentToPlayer = false;

	public bool isFlyingEnemy = false;
	
	public bool patternAfterPrepareCurrent= false;
	public bool appearAfterPrepareCurrent = false;

	public bool rigidBodyOn = true;

	public bool canKill = true, isDying = false;

	public bool patternPause = false;

	/// <summary>
	/// Set the first time the model renderer is visible. Only after that does time off screen count
	/// toward despawning.
	/// </summary>
	private bool haveAppearedOnScreen = false;
	private bool isLocked = false;
	private bool enemyShouted = false;
	private GameObject lockedObject;


	/// <summary>
	/// -1 turns toward the player every frame. A positive value turns for that many frames,
	/// counting down. 0 is off.
	/// </summary>
	private int alwaysLook = 0;

	/// <summary>
	/// Static, so it is shared by all enemies. LockEnemy sets it and nothing in this class clears
	/// it.
	/// </summary>
	public static bool justLocked = false;

	public bool hitStun = false;

	private float mecanimSpeed = 100f;
	
	private bool spawnAtBack = false;

	/// <summary>
	/// Positive values accumulate seconds off screen. Negative values count time on screen down,
	/// which delays the spawn shout.
	/// </summary>
	private float timeNotVisible = 0f;

	public static float autoAttackTill = 0f;

	public static int distanceActivation = 40;

	/// <summary>
	/// Becomes true once the enemy crosses the hero's z = 0 plane. It gates the single
	/// DetectIfDamage call and the later evade despawn.
	/// </summary>
	private bool passThroughGrid = false;

	private float mecanimDirection = 0f;

	private int currentLife = 1;

	/// <summary>
	/// Static list of enemies locked by LockEnemy and removed by UnlockEnemy.
	/// </summary>
	public static List<RunnerEnemy> lockedEnemies = new List<RunnerEnemy>();

	/// <summary>
	/// Static registry of live enemy objects, shared by all instances and capped at maxEnemy by
	/// AddRemainingEnemiesToKill.
	/// </summary>
	public static List<GameObject> remainingEnemies = new List<GameObject>();
	public static int maxEnemy = 50;

	/// <summary>
	/// Set by KillMeForce as the object is deactivated, so that the first Update after reactivation
	/// runs RestartVariables.
	/// </summary>
	private bool restartVariables = false;
	
	/// <summary>
	/// Becomes true after the first sound passes the lowerChanceOfVoice filter in PlaySound or
	/// PlaySoundDeath.
	/// </summary>
	private bool talked = false;

	public bool shurikenLocked = false;
	/// <summary>
	/// Set once the hero auto-throws a shuriken at this enemy. While true, KillMe skips the
	/// unprepared-tag, shuriken-immunity and attackable checks.
	/// </summary>
	private bool autoShurikened = false;

	public bool enemyWinPose = false;
	
	/// <summary>
	/// Warning balloon created in StartExtra and parented to the enemy. It is detached and hidden
	/// on death or despawn.
	/// </summary>
	private AlertBalloon alert = null;

	/// <summary>
	/// Copies the inspector settings into per-spawn working fields. Example: attackPrepareDistance
	/// 5 with a run speed of 28 gives 5 - (30 - 28) = 3; a run speed above 30 widens the window. A
	/// result of 0 or less never triggers, since z cannot be both below it and above its negative.
	/// </summary>
	public void RestartCurrent(){
		canBeKilledCurrent = canBeKilled;
		
		allLanesAttackDistanceCurrent = allLanesAttackDistance;
		if(RunnerHero.current != null)
			attackPrepareDistanceCurrent = attackPrepareDistance - (30f - RunnerHero.current.GetRunSpeed());
		else
			attackPrepareDistanceCurrent = attackPrepareDistance;

		patternAfterPrepareCurrent = patternAfterPrepare;
		appearAfterPrepareCurrent = appearAfterPrepare;
		attackableCurrent = attackable;

	}

	private bool firstAnimateSlash = true;
	
	/// <summary>
	/// Resets this pooled enemy for a new spawn. Update calls it after KillMeForce has flagged the
	/// deactivated object. RestartCurrent runs before canAttack and currentLife are reset, and
	/// StartExtra then repeats the spawn setup that Start does only once. The closing blink lasts 1
	/// s in backward scenes, 0.5 s while SpeedUp is usable and 1.5 s otherwise.
	/// </summary>
	public void RestartVariables(){

		if(enemyAnimator != null){
			EnemyPatternModel enemyIK = enemyAnimator.GetComponent<EnemyPatternModel>();

			if(enemyIK != null){
				enemyIK.IKenabledCurrent = enemyIK.IKenabled;
			}
		}

		alreadyVoicedJump = false;
		alreadyVoicedSlide = false;
		
	    ResetBlink("_Blink");
	    ResetBlink("_Invincibility");
	    ResetBlink("_DamageBlink");
		
		enemyShouted = false;
		
		spotAudioListenerAssigned = false;

		if(attackableTransform != null){
			attackableTransform.SetActive(false);
		}

		autoShurikened = false;
		animatedRunning = true;

		debugSpawnedPosition = transform.position;

		if(scarf != null)
			scarf.Restart();
		
		EnterPitfall(false);

		patternObject.ResetVariables();

		stopRunning = false;
		
		autoAlertLaneCurrent = autoAlertLane;

		enemyWinPose = false;

		foreach(GameObject part in disableWhenKilled){
			if(part != null)
				part.SetActive(true);
		}
		
		shurikenLocked = false;
		
		timesStoppedRunning = 0;

		RunnerHero.current.cameraJustChanged = 0;

		// Restores the per-spawn working copies, including attackPrepareDistanceCurrent, which
		// UpdateAttackPrepare has set to 0 or 1001.
		RestartCurrent();
		canAttack = true;
		talked = false;
		currentLife = life;
		
		if(collider)
			collider.enabled = true;

		if(rigidbody != null)
			rigidbody.isKinematic = false;
		
		if(rigidbody != null)
			rigidbody.useGravity = true;

		restartVariables = false;

		canKill = true;
	    isDying = false;
		
		rigidBodyOn = true;
		patternPause = false;
		haveAppearedOnScreen = false;
		isLocked = false;
		
		alwaysLook = 0;

		hitStun = false;

		spawnAtBack = false;

		timeNotVisible = 0f;
		
		lastGetTransformPoint = Vector3.zero;
		
		passThroughGrid = false;
	
		mecanimSpeed = 100f;
		mecanimDirection = 0f;
		
		if(patternObject){
			patternObject.enabled = true;
		}
		
		if(enemyAnimator != null){
			enemyAnimator.StopPlayback();

            if (canManualMecanimRestart >= 0)
            {
                // The bound is inclusive, so a value of 0 still replays Intro on layer 0.
                for (int layer = 0; layer <= canManualMecanimRestart; layer++)
                {
                    enemyAnimator.Play(m_Intro, layer);
                }
                enemyAnimator.SetTrigger(m_Restart);
            }
            else
                enemyAnimator.SetTrigger(m_Restart);
		
			enemyAnimator.SetBool(m_Death, false);
		}

		StartExtra();

        if (RunnerHero.current.isSkillUsable(BuffSkills.SpeedUp))
        {
            Blink(RunnerHero.current.BackwardScene() ? 1f : 0.5f);
        }
        else
        {
            Blink(RunnerHero.current.BackwardScene()? 1f : 1.5f);
        }
	}
	
	public bool IsLocked(){
		return isLocked;
	}

	public Vector3 GetLockPosition(){
		if(lockedObject != null){
			return lockedObject.transform.position;
		}
		return Vector3.zero;
	}
	
	/// <summary>
	/// Dereferences attackableTransform, so it must be assigned. Turning attackability off also
	/// releases a lock. Turning it on clears shurikenLocked and hides the hero's cannot-attack
	/// balloon.
	/// </summary>
	public void SetAttackable(bool newAttackable){
		attackableCurrent = newAttackable;

		attackableTransform.SetActive(attackableCurrent);

		if(!attackableCurrent){
			UnlockEnemy();
		}else{
			shurikenLocked = false;
			RunnerHero.current.cantAttackBalloon.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Does nothing if the enemy is not locked, so repeated calls are harmless.
	/// </summary>
	public void UnlockEnemy(){
		if(!IsLocked()) return;
		isLocked = false;
		lockedEnemies.Remove(this);
		if(lockedObject != null){
			lockedObject.SetActive(false);
		}
	}

	/// <summary>
	/// An active attackable object overrides attackableCurrent and makes the enemy attackable.
	/// </summary>
	public bool isAttackable(){
		
		if(attackableTransform != null && attackableTransform.gameObject.activeInHierarchy){
			return true;
		}

		if(!attackableCurrent) return false;
		return true;
	}

	/// <summary>
	/// Returns true only when the enemy was already locked. A new lock, a different lane or a
	/// non-attackable enemy all return false. A startOnlyWhenLocked enemy is released here: it is
	/// unparented, turned 180 degrees, and its pattern resumes.
	/// </summary>
	public bool LockEnemy(){

		if(!RunnerHero.current.IsSameLane(transform.position)) return false;
		if(!attackableCurrent) return false;
		if(IsLocked()) return true;
		
		if(startOnlyWhenLocked){
			tutorialStatic = false;
			patternPause = false;
			transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
			transform.parent = null;
		}

		lockedEnemies.Add(this);
		justLocked = true;
		// Opens a 0.5 s window on the static autoAttackTill.
		autoAttackTill = Time.time + 0.5f;
		isLocked = true;
		if(lockedObject != null){
			lockedObject.SetActive(true);
		}
		return false;
	}

	public void PlayParticle(){
		if(particleObject != null){
			// Stopping before Play restarts the effect from its beginning even when it is still
			// running.
			particleObject.Stop();
			particleObject.gameObject.SetActive(true);
			particleObject.Play();
		}
	}

	public void RigidBodyOff(){
	}
	
	public void GravityOff(){
	}
	
	
	public void RandomRotate(){
		RandomRotate_Degree(40f);
	}

	/// <summary>
	/// Adds a uniform offset in [-degree/2, degree/2] to the current yaw and zeroes pitch and roll.
	/// With the default 40 degrees, the result is within 20 degrees either side.
	/// </summary>
	public void RandomRotate_Degree(float degree){
		Random.seed += 3;

		float randomRotate = Random.Range(0f, degree);
		randomRotate -= degree/2f;
		transform.localRotation = Quaternion.Euler(0f, transform.localRotation.eulerAngles.y + randomRotate, 0f);
	}

	private Vector3 lastGetTransformPoint = Vector3.zero;

	public void LookAtPlayer(){
	}

	public void LookAtPlayer_AlwaysDirect(){
		alwaysLook = -1;
	}

	public void LookAtPlayer_Always(){
		alwaysLook = 50;
	}

	public void LookAtPlayer_AlwaysOff(){
		alwaysLook = 0;
	}

	/// <summary>
	/// Turns the enemy toward a point ahead of the player model: 20 units times the speed value
	/// while counting frames, and 5 times otherwise, including the -1 mode. It keeps only the yaw.
	/// It does nothing inside the all-lanes z window and, unless the enemy is dying, alerts the
	/// hero's current lane.
	/// </summary>
	public void LookAtPlayer_Instant(){
		Vector3 distance = RunnerHero.current.GetTransformPoint(transform.position);
		if(distance.z < allLanesAttackDistanceCurrent &&  distance.z > -allLanesAttackDistanceCurrent){
			return;
		}

		if(!gameObject) return;
		Vector3 copyPlayerModelPosition = RunnerHero.current.playerModel.transform.position;

		if(alwaysLook > 0){
			copyPlayerModelPosition += RunnerHero.current.transform.rotation * Vector3.forward * 20f * RunnerHero.current.GetSpeedValue();
		}else{
			
			copyPlayerModelPosition += RunnerHero.current.transform.rotation * Vector3.forward * 5f * RunnerHero.current.GetSpeedValue();
		}

		transform.LookAt(copyPlayerModelPosition);
		transform.rotation = Quaternion.Euler(0f, transform.rotation.eulerAngles.y, 0f);

		if(alwaysLook > 0){
			alwaysLook--;
		}

		if(isDying) return;

		RunnerHero.current.AlertOnCurrentLane(0f);		
	}
	
	void AlertLane(){
		if(isDying) return;
		RunnerHero.current.AlertOnLane(RunnerHero.current.GetLaneBoolInPosition(transform.position));
	}

	/// <summary>
	/// Faces the enemy and its model opposite to the hero's rotation, so it looks back along the
	/// hero's path.
	/// </summary>
	private void GetSpawnRotation(){
		transform.rotation = RunnerHero.current.transform.rotation;
		transform.Rotate(0f, 180f, 0f);
		playerModel.transform.rotation = transform.rotation;
	}
	
	public void QuakeCameraWeak(){
		RunnerHero.current.QuakeWeak();
	}
	
	public void QuakeCamera(){
		RunnerHero.current.Quake();
	}

	void ResetBlink(string materialName)
	{
		SetBlink(materialName, 0f);
	}

	/// <summary>
	/// Prefers the dedicated renderer object over the model's own renderer. It writes the same
	/// float to the named property of every material, with negative values clamped to 0.
	/// </summary>
	void SetBlink(string materialName, float alpha)
	{
		Renderer modelRenderer = null;
		
		if(playerModelRenderer != null){
			modelRenderer = playerModelRenderer.renderer;
		}else if(playerModel.renderer != null){
			modelRenderer = playerModel.renderer;
		}
		
		if(modelRenderer == null) return;
		
		for(int i = 0; i < modelRenderer.materials.Length; ++i)
		{
			Material material = modelRenderer.materials[i];
			
			if(alpha < 0f) alpha = 0f;
			
			
			if(material != null)
				material.SetFloat(materialName, alpha);
		}
		
	}
	
	/// <summary>
	/// Skipped entirely during bullet time.
	/// </summary>
	private void Blink(float duration) 
	{
		if(RunnerHero.current.IsBulletTime()) return;
		ResetBlink("_Blink");
		StartCoroutine(BlinkCoroutine("_Blink", duration, 1f));
	}

	void BlinkDamage()
	{
		ResetBlink("_Blink");
		StartCoroutine(BlinkDamageCoroutine());
	}

	private void InvincibilityBlink(float duration)
	{
		ResetBlink("_Invincibility");
		StartCoroutine(BlinkCoroutine("_Invincibility", duration, 3f));
	}
	
	
	/// <summary>
	/// Holds the damage flash at 3 for two rendered frames, then clears it.
	/// </summary>
	private IEnumerator BlinkDamageCoroutine()
	{
		string materialName = "_DamageBlink";
		int frames = 2;
		do
		{
			SetBlink(materialName, 3f);

			yield return null;
			
			--frames;
		} while(frames > 0);
		
		SetBlink(materialName, 0f);	
	}
	
	/// <summary>
	/// The alpha equals the remaining duration, so the flash fades linearly to 0. Speed scales how
	/// fast it drains: a duration of 1 at speed 3 ends after about a third of a second.
	/// </summary>
	private IEnumerator BlinkCoroutine(string materialName, float duration, float speed)
	{
		
		while(duration > 0f)
		{
			
			duration -= Time.deltaTime * speed;
			
			if(duration < 0f)
				break;
			
			SetBlink(materialName, duration);

			yield return null;
		}
		
		SetBlink(materialName, 0f);	
	}	
	
	
	/// <summary>
	/// Knocks the enemy back with strength 30, but only when it has breakable armor.
	/// </summary>
	public void DestroyArmor(){
		if(breakableArmor != null)
			StartCoroutine(Enemy_HitStun(30f));
	}
	
	public void KillMe(){
		KillMe(false);
	}


	/// <summary>
	/// Returns true until the first call on which the enemy is not slashable. That call still
	/// returns true, and every later call returns false.
	/// </summary>
	public bool AnimateSlashPlayer(){
		if(!firstAnimateSlash) return false;

		if(!isSlashable()){
			firstAnimateSlash = false;
		}

		return true;
	}

	public bool isSlashable(){
		if(!canBeKilledCurrent) return false;

		if(attackableState != PlatformState.Ground && RunnerHero.current.platformState != attackableState) return false;

		return true;
	}

	/// <summary>
	/// Marks the enemy as resisting a shuriken and shows the hero's cannot-attack balloon. The
	/// balloon is anchored to the attackable object's parent, else to lockTransform, else to the
	/// enemy itself. It then flashes invincibility.
	/// </summary>
	void InvulnerablityBlink(){
		shurikenLocked = true;

		if(attackableTransform != null){
			RunnerHero.current.CantAttackBalloon(attackableTransform.transform.parent, attackableTransform.transform.position);
		}else if(lockTransform != null){
			RunnerHero.current.CantAttackBalloon(lockTransform, lockTransform.position);
		}else{
			RunnerHero.current.CantAttackBalloon(transform, transform.position);
		}

		InvincibilityBlink(1f);	
	}

	/// <summary>
	/// Waits one second in total, then removes a boss that KillMe has just killed.
	/// </summary>
	IEnumerator DelayedKillMeForce(){
		yield return new WaitForSeconds(0.8f);

		yield return new WaitForSeconds(0.2f);
		
		KillImmediate();
	}

	/// <summary>
	/// Handles a hit from the hero. A bomb screen bypasses every vulnerability check. Otherwise a
	/// hit is ignored while hit-stunned, while the hero is dying, or while the tag is "Enemy
	/// Unprepared" (unless auto-shurikened). A rejected shuriken or slash triggers
	/// InvulnerablityBlink. Hits while currentLife is above 1 stun and push the enemy.
	/// </summary>
	public void KillMe(bool shuriken){

		if(isDying) return;

		if(!autoShurikened && transform.tag == "Enemy Unprepared"){
			return;
		}


		if(!RunnerHero.current.IsBombScreen()){
			if(hitStun){ shurikenLocked = false; return; }
			
			if(RunnerHero.current.isDying) return;

			if(!autoShurikened && !shurikenVulnerable && shuriken){
				InvulnerablityBlink();
				return;
			}
			
			if(!autoShurikened && !isAttackable()){
				
				InvulnerablityBlink();
				return;
			}
			
			if(!shuriken && !isSlashable()){
				
				InvulnerablityBlink();
				return; //Can't attack;
			}
		}


		if(lockTransform != null){
			RunnerHero.current.GenerateKillParticle(lockTransform);
		}else{
			RunnerHero.current.GenerateKillParticle(transform);
		}

		if(specialEnemy){
			armorParticle.gameObject.SetActive(true);
			armorParticle.Play();
			if(GameSettings.GetSound())
				armorParticle.audio.Play();
		}

		BlinkDamage();
		hitStun = true;
		
		shurikenLocked = false;

		// Example: with life 3, the first hit lowers currentLife to 2 and returns. The second hit
		// lowers it to 1 and falls through to the death sequence in the same call. With life 1,
		// the block is skipped and the first hit kills.
		if(currentLife > 1){
			
			PlaySound(soundHit);

			if(enemyIsBoss){
				RunnerHero.current.HeavyAttackQuake();
			}else{
				RunnerHero.current.Quake();
			}

			if(shuriken){
				RunnerHero.current.RemoveMovementSpeed();
			}else{
				RunnerHero.current.ActivateHeavyAttackStun();
			}

			StartCoroutine(Enemy_HitStun(50f));
			
			if(breakableArmor != null)
				DestroyArmor();
			
			currentLife--;

			if(enemyIsBoss){
				GetComponent<RunnerEnemyBoss>().Damage();
			}

			ActivateState(m_Damage, true);
			m_Damage_bool = true;

			if(currentLife <= 1){
				if(bossParentToPlayer)
					transform.parent.parent = null;
			}else{
				PlaySound(soundHit);
				return;
			}
		}

		cantBeKilledCameraChange = false;
		
		if(rigidbody != null)
			rigidbody.isKinematic = true;

		// A slash scores 90, and a shuriken scores 90 / 1.5 = 60.
		RunnerHero.current.AddScore((int)(90f / (shuriken? 1.5f : 1f)), transform.position);
		
		if(enemyAnimator != null){
			EnemyPatternModel enemyIK = enemyAnimator.GetComponent<EnemyPatternModel>();
			
			if(enemyIK != null){
				enemyIK.IKenabledCurrent= false;
			}
		}

		PlaySoundDeath(soundDeath);

		if(shadowObject != null && shadowObject.gameObject.activeSelf){
			shadowObject.gameObject.SetActive(false);
		}
		if(gameObject.activeInHierarchy)
			StartCoroutine(Enemy_HitStun(30f));

		if(specialEnemy){
			if(shuriken){
				RunnerHero.current.RemoveMovementSpeed();
			}else{
				RunnerHero.current.ActivateHeavyAttackStun();
			}
		}


		if(enemyIsBoss)
			RunnerHero.current.BossKilled(0);
		else
			RunnerHero.current.EnemyKilled(0, shuriken, playerDeath);

		if(shadowObject != null)
			RunnerHero.current.AddCombo(transform, shadowObject.position, shuriken);
		else
			RunnerHero.current.AddCombo(transform, transform.position, shuriken);
		

		// Bosses drop 40 coins, multi-life enemies 10 and others 4.
		if(enemyIsBoss){
			DropLoot(40);
		}else if(life > 1){
			DropLoot (10);
		}else{
			DropLoot(4);
		}

		
		isDying = true;

		if(destroyOnDeath != null){
			destroyOnDeath.SetActive(false);
		}

		RemoveCollider();

		if(animation){
			animation.Stop();
		}

		UnlockEnemy();
		
		RemoveRemainingEnemiesToKill(this);
		
		canAttack = false;
		if(enemyIsBoss){
			enemyBoss.Restart();
			RunnerHero.current.tileCanvas.EndCurrentTile();

			StartCoroutine(DelayedKillMeForce());
		}
		
		// Without death animations or a model, the enemy is removed at once. Otherwise the dying
		// branch of Update removes it when the death animation finishes.
		if(deathAnimations <= 0 || playerModel == null){
			
			KillImmediate();
			return;
		}
		
		if(enemyAnimator != null){
			if(shuriken){
				// The integer Random.Range excludes its upper bound: shuriken deaths pick a
				// Randomizer value from 100 to 107, and slash deaths from 0 to 17.
				ActivateState(m_Randomizer, Random.Range(100, 108), true);
			}else{
				ActivateState(m_Randomizer, Random.Range(0, 18), true);
			}
			ActivateState(m_Death);
			m_Death_bool = true;
		}else{
			
			// Picks a legacy clip from default_enemy_death1 to default_enemy_deathN and starts it
			// 0.15 s in.
			int deathAni = Random.Range(0, deathAnimations);
			deathAni++;
			
			try{
				if(deathAnimations > 0 && playerModel.animation["default_enemy_death" + deathAni]){
					GetSpawnRotation();
					playerModel.animation.Play("default_enemy_death" + deathAni);
					
					playerModel.animation["default_enemy_death" + deathAni].time = 0.15f;
				}
			}catch(MissingComponentException)
			{}
		}

		RunnerHero.current.UnAssignSpotAudioListener(transform);


		if(patternObject){
			patternObject.enabled = false;
		}

		foreach(GameObject part in disableWhenKilled){
			if(part != null)
				part.SetActive(false);
		}


	}
	
	/// <summary>
	/// Spawns coins from the tile's collectable pool and stops early if the pool returns null.
	/// AutoMagnetize is on only while these coins are spawned. Each coin is placed 5 units from the
	/// enemy at a yaw of i times 30 degrees (coin 3 sits at 90 degrees), so the angles repeat every
	/// 12 coins.
	/// </summary>
	private void DropLoot(int amount){
		if(RunnerHero.current.HasTutorial()) return;

		CollectableObject.AutoMagnetize = true;
		for(int i = 0; i < amount; i++){
			GameObject goldSpawn = RunnerHero.current.tileCanvas.GetCollectableSpawn(true).GetSpawn();
			
			if(goldSpawn == null) break;
			
			goldSpawn.transform.position = transform.position + Quaternion.Euler(
				Random.Range(0, 0), 
				Random.Range(0, 0) + i * 30, 
				Random.Range(0, 0)) * Vector3.forward * Random.Range(5f, 5f);
			
			goldSpawn.SetActive(true);
		}
		CollectableObject.AutoMagnetize = false;
	}

	/// <summary>
	/// For 0.3 s, pushes the enemy along the hero's forward at strength units per second, so
	/// strength 50 moves it about 15 units. KillMe ignores hits until hitStun clears at the end.
	/// </summary>
	IEnumerator Enemy_HitStun(float strength){
		hitStun = true;
		
		float timeToEnd = Time.time + 0.3f;
		while(Time.time < timeToEnd){
			transform.position += RunnerHero.current.transform.forward * Time.deltaTime * strength;
			yield return null;
		}
		
		hitStun = false;
	}
	
	public void ForceRandomSpawnOff(){
	}

	public void ForceTeleport(){
		patternObject.ForceTeleport();
	}

	/// <summary>
	/// Removes the enemy without a death sequence and returns false when refused. It is refused
	/// during the end screen (except for bosses) and while either camera-change guard is set.
	/// During a boss battle, a boss must already be dying unless InstantKill is on, in which case
	/// the current tile ends.
	/// </summary>
	public bool KillImmediate(){

		if(RunnerHero.current.endScreenWindowActive && !enemyIsBoss) return false;
		if(cantBeKilledCameraChange) return false;
		if(cantBeKilledCameraChangeTutorial) return false;

		if(RunnerHero.current.IsBossBattle() && enemyIsBoss){

			if(!RunnerEnemyBoss.InstantKill){
				if(!isDying) return false;
			}else{
				RunnerHero.current.tileCanvas.EndCurrentTile();
			}
		}

		RemoveCollider();
		RemoveRemainingEnemiesToKill(this);
		
		if(audio != null){
			audio.Stop();
		}
		// Deactivates the object and flags it for RestartVariables. The lock and alert are
		// released afterwards so they don't stay attached to the pooled object.
		KillMeForce();
		UnlockEnemy();
		if(alert != null){
			alert.SlowDownEnded();
			alert.gameObject.SetActive(false);
			alert.transform.parent = null;
			alert = null;
		}

		if(enemyIsBoss)
			RunnerHero.current.FogReset();

		return true;
	}

	public void InstantSlash(){
		if(enemyAnimator == null){
			try{
				if(playerModel != null && playerModel.animation["slash"]){
					playerModel.animation.Play("slash");
					playerModel.animation["slash"].time = 0.15f;
				}
			}catch(MissingComponentException)
			{}
		}else{
			ActivateState(m_Slash);
			m_Slash_bool = true;
		}
	}

	public void ActivateClash(){
		KillMe();
	}
	
	public void RemoveCollider(){
		if(collider){
			collider.enabled = false;
		}
	}

	/// <summary>
	/// Reports visible when no renderer is found, so an enemy without a renderer is never treated
	/// as off screen.
	/// </summary>
	bool IsVisible(){
		if(playerModelRenderer != null && playerModelRenderer.renderer != null){
			return playerModelRenderer.renderer.isVisible;
		}else if(playerModel != null && playerModel.renderer != null){
			return playerModel.renderer.isVisible;
		}
		return true;
	}
	
	/// <summary>
	/// Returns true only when the hero is killed. Hidden enemies, and ground enemies not touching
	/// the hero, do nothing. In a tutorial the enemy always dies, slashed when SpeedUp is usable.
	/// Outside one, SpeedUp, invincibility or an active slash hitbox on a ground enemy also kill
	/// it.
	/// </summary>
	public bool KillPlayer(){

		if(!IsVisible()) return false;

		if(attackableState == PlatformState.Ground && !RunnerHero.current.TouchPlayer(transform)) return false;

		if(RunnerHero.current.currentTutorial != null){
			if(RunnerHero.current.isSkillUsable(BuffSkills.SpeedUp)){
				RunnerHero.current.AnimateSlash(transform, true);
				KillMe();
				
				return false;
			}else{
				KillImmediate();
				return false;
			}
		}else if(RunnerHero.current.isSkillUsable(BuffSkills.SpeedUp) || RunnerHero.current.isInvincible() || (RunnerHero.current.slashHitBox.gameObject.activeInHierarchy && attackableState == PlatformState.Ground)){

			RunnerHero.current.AnimateSlash(transform, true);
			RunnerHero.current.playerModel.costume.DamageBlink();
			
			KillMe();
			return false;
		}
		
		// A hero in the evade state, or in the attack state with this enemy locked, survives. The
		// enemy stops attacking and, if unlocked, its collider is disabled so it passes through.
		if(evadeableState != PlatformState.Ground){
			if(RunnerHero.current.platformState == evadeableState || (RunnerHero.current.platformState == attackableState && isLocked)){
				canAttack = false;
				isDying = false;
				if(!isLocked)
					collider.enabled = false;
				
				return false;
			}
		}

		UnlockEnemy();
		RunnerHero.current.KillMe(playerDeath, transform);
		EnemyWin();
		canBeKilledCurrent = true;
		
		return true;//Player is dying
	}

	private bool spotAudioListenerAssigned = false;
		
	/// <summary>
	/// Does nothing if the object is already inactive. Otherwise it deactivates the parent, which
	/// is first detached and moved to the origin, unless dontDestroyParent is set or there is no
	/// parent. In that case only this object is deactivated. restartVariables makes the next
	/// activation reset the enemy.
	/// </summary>
	public void KillMeForce(){
		
		if(!gameObject.activeSelf) return;
		
		RunnerEnemySpawner.AllowEnd(true);
		
		restartVariables = true;

		autoShurikened = false;
		
		if(!dontDestroyParent && transform.parent != null && transform.parent != RunnerHero.current){
			transform.parent.parent = null;
			transform.parent.localPosition = Vector3.zero;
			transform.parent.gameObject.SetActive(false);
		}else{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Puts the enemy in its victory pose: killed-time parts hidden, physics frozen, Randomizer 0
	/// to 8, IK off. enemyWinPose then makes Update only ease the locomotion values down.
	/// </summary>
	public void EnemyWin(){

		foreach(GameObject part in disableWhenKilled){
			if(part != null)
				part.SetActive(false);
		}

		if(rigidbody != null)
			rigidbody.isKinematic = true;
		
		ActivateState(m_Randomizer, Random.Range(0, 9), true);
		
		if(shadowObject != null && shadowObject.gameObject.activeSelf){
			shadowObject.gameObject.SetActive(false);
		}
		
		// winVoiced is static, so once any enemy has played its win sound, no other instance plays
		// one.
		if(!winVoiced){
			PlaySound(soundWin);
			winVoiced = true;
		}
		
		ActivateState(m_EnemyWin);
		
		if(enemyAnimator != null){
			EnemyPatternModel enemyIK = enemyAnimator.GetComponent<EnemyPatternModel>();
			
			if(enemyIK != null){
				enemyIK.IKenabledCurrent = false;
			}
		}

		enemyWinPose = true;
	}
	
	/// <summary>
	/// Plays the slash first. Only when KillPlayer actually kills the hero does it start a clash or
	/// a hit stun.
	/// </summary>
	public void SlashDeath(){
		if(!canAttack) return;

		ActivateState(m_Slash);
		m_Slash_bool = true;

		if(!KillPlayer()) return;
		if(clashable){
			RunnerHero.current.StartClashable(this);
		}else{
			RunnerHero.current.ActivateHitStun();
		}
	}

	/// <summary>
	/// Runs once per instance. It hashes the animator parameters into the shared statics and
	/// records the spawn offset for bosses and parented enemies. patternAfterPrepare stops the
	/// legacy animation from autoplaying until UpdateAttackPrepare calls Play.
	/// </summary>
	public void Awake(){
		
		RestartCurrent();

		if(enemyIsBoss){
			originalLocalPosition = transform.localPosition;
		}else if(transform.parent != null){
			originalLocalPosition = transform.localPosition;
		}else{
			originalLocalPosition = Vector3.zero;
		}

		InitMecanimAll();
		currentLife = life;
		if(canRandomSpawn){
			ActivateState(0);
		}

		if(patternAfterPrepareCurrent){
			animation.playAutomatically = false;
		}
	}

	/// <summary>
	/// Registers the enemy when it is first created. If the registry is already at maxEnemy, the
	/// enemy is deactivated at once.
	/// </summary>
	void Start(){
		StartExtra();
		
		if(!AddRemainingEnemiesToKill(this)){
			KillMeForce();
			return;
		}
	}
	
	/// <summary>
	/// Spawn setup shared by Start and RestartVariables.
	/// </summary>
	void StartExtra(){
		
		if(bossParentToPlayer){
			
			
			// Moves the enemy's parent under the hero at zero offset and with the hero's yaw, so
			// it spawns relative to the hero's view.
			transform.parent.parent = RunnerHero.current.transform;
			transform.parent.localPosition = Vector3.zero;
			transform.parent.rotation = Quaternion.Euler(0f, RunnerHero.current.transform.rotation.eulerAngles.y , 0f);
			
			transform.parent.gameObject.SetActive(true);
		}

		if(appearAfterPrepareCurrent){
			// Hides the model and shadow, and the tag makes KillMe ignore hits until
			// UpdateAttackPrepare reveals the enemy.
			transform.tag = "Enemy Unprepared";
			enemyAnimator.gameObject.SetActive(false);
			shadowObject.gameObject.SetActive(false);
		}

		if(forceCameraBack){
			RunnerHero.current.ChangeCamera(CameraState.Backward);
		}

		if(startOnlyWhenLocked){
			patternPause = true;
		}else{
			patternPause = false;
		}

		if(RunnerHero.current.BackwardScene()){
			spawnAtBack = true;
		}else{
			spawnAtBack = false;
		}
		
		if(enemyIsBoss){
			enemyShouted = true;
			PlaySound(soundSpawn);
		}else{
			enemyShouted = false;
		}
		
		// Bosses, extra-time enemies and dontDestroyWithCounter enemies get no despawn timer.
		if(!enemyIsBoss && !extraDeathLimitTime && !dontDestroyWithCounter){
			StartCoroutine(StartDeath());
		}

		if(alert != null)
			alert.gameObject.SetActive(false);

		// Any earlier balloon is hidden, and only non-boss enemies get a new one, parented so it
		// follows the enemy.
		alert = null;
		if(!enemyIsBoss){
			alert = RunnerHero.current.AlertBalloon(transform.position,AlertState.Attack);
			if(alert != null){
				alert.SetEnemy(this, enemyBoss);
				alert.transform.parent = transform;
			}
		}
		
	}
	
	/// <summary>
	/// Plays a random clip on the enemy's own audio source. With lowerChanceOfVoice, each attempt
	/// before the first success is skipped when Random.Range(0, 3) gives 1 or 2, a 2-in-3 chance.
	/// After one clip plays, talked is set and the filter no longer applies.
	/// </summary>
	void PlaySound(AudioClip[] sound){
		if(sound.Length == 0) return;

		if(audio != null){
			int r = Random.Range (0, sound.Length);
			
			if(r >= sound.Length) return;
			
			if(lowerChanceOfVoice && !talked){
				if(Random.Range(0, 3) > 0) return;
				talked = true;
			}
			
			PlaySoundForce(sound[r]);
		}
	}

	/// <summary>
	/// Same selection and filter as PlaySound, but it stops the enemy's own source and plays the
	/// clip through RunnerHero.PlaySound at the enemy's transform.
	/// </summary>
	void PlaySoundDeath(AudioClip[] sound){
		if(sound.Length == 0) return;
		
		if(audio != null){
			int r = Random.Range (0, sound.Length);
			
			if(r >= sound.Length) return;
			
			if(lowerChanceOfVoice && !talked){
				if(Random.Range(0, 3) > 0) return;
				talked = true;
			}

			audio.Stop();
			RunnerHero.PlaySound(sound[r], transform);
		}
	}
	
	public void PlaySoundForce(AudioClip sound){
		if(GameSettings.GetSound()){
			audio.PlayOneShot(sound);
		}
	}
	
	/// <summary>
	/// If the enemy doesn't die normally, this enemy will still die while running in during this amount of time
	/// </summary>
	IEnumerator StartDeath(){
		// Started from StartExtra only when extraDeathLimitTime is false. That flag is read
		// immediately, so this path waits 15 s.
		yield return new WaitForSeconds(extraDeathLimitTime? 30 : 15);
		
		KillImmediate();
	}
	
	/// <summary>
	/// Extra-time enemies are exempt until they first come within 200 units. That clears the flag
	/// for good, after which the normal rule applies: more than 160 units from the hero is out of
	/// bounds. Example: at 180 units this returns false before the first approach and true after
	/// it.
	/// </summary>
	public bool IsOutofBounds(){

		if(extraDeathLimitTime){
			if(Vector3.Distance(transform.position, RunnerHero.current.transform.position) < 200f){
				extraDeathLimitTime = false;
			}else{
				return false;
			}
		}

		if(Vector3.Distance(transform.position, RunnerHero.current.transform.position) > 160f){
			return true;
		}
		return false;
	}
		
	/// <summary>
	/// Pushes the enemy straight back through its rigidbody with attacks disabled. The force starts
	/// at 50 and drops by 1 per second of game time, so the push slows linearly until it reaches 0.
	/// Afterwards it resumes the animation and restores the pattern's enabled state.
	/// </summary>
	IEnumerator ClashForce(){
		canAttack = false;
		
		bool originalEnabled = patternObject.enabled;
		
		float distance = 0f;
		float force = 50f; 
		animation.Stop();
		while(force > 0f){
			float addDis = Time.deltaTime * force;
			force -= Time.deltaTime;
			distance += addDis;
			
			Vector3 vectorAdd = transform.rotation * Vector3.back * addDis;
			rigidbody.MovePosition(transform.position + vectorAdd);
			yield return null;
		}

		canAttack = true;
		animation.Play();
		patternObject.enabled = originalEnabled;
	}
	
	private int timesStoppedRunning = 0;
	
	private bool CanDetectDamage(){

		return CanDetectDamage(RunnerHero.current.GetTransformPoint(transform.position));
	}

	/// <summary>
	/// A usable SpeedUp auto-slashes the enemy and returns true. Otherwise damage counts only when
	/// the model is on screen and its hero-relative height is between -5 and 1.
	/// </summary>
	private bool CanDetectDamage(Vector3 distance){

		if(isDying || RunnerHero.current.isDying) return false;

		if(RunnerHero.current.isSkillUsable(BuffSkills.SpeedUp)){
			RunnerHero.current.KillEnemyWithAutoSlash(transform);
			return true;
		}

		Renderer modelRenderer = null;
		if(playerModel != null && playerModel.renderer != null){
			modelRenderer = playerModel.renderer;
		}

		if(playerModelRenderer != null && playerModelRenderer.renderer != null){
			modelRenderer = playerModelRenderer.renderer;
		}

		if(modelRenderer != null && !modelRenderer.isVisible){
			return false;
		}
		
		if(distance.y > 1f) return false;
		if(distance.y < -5f) return false;
		
		return true;
	}
	
	/// <summary>
	/// Detects if the enemy has damaged the player, causing the player to fall
	/// </summary>
	private void DetectIfDamage(Vector3 distance){

		if(RunnerHero.current.AutoKillPassingEnemies()){
			RunnerHero.current.KillEnemyWithAutoSlash(transform);	
			return;
		}

		if(!CanDetectDamage(distance)){
			return;
		}

		autoAlertLaneCurrent = false;

		if(RunnerHero.current.BackwardScene()){
			distance *= -1f;
		}
		if(distance.x > 1f){
			if(RunnerHero.current.CheckKillOnLane(LanePosition.Right)){
				if(enemyIsBoss || RunnerHero.current.TouchPlayer(transform)){
					RunnerHero.current.KillMe(playerDeath);
				}
			}
		}else if(distance.x < -1f){
			if(RunnerHero.current.CheckKillOnLane(LanePosition.Left)){
				if(enemyIsBoss || RunnerHero.current.TouchPlayer(transform)){
					RunnerHero.current.KillMe(playerDeath);
				}
			}
		}else{
			if(RunnerHero.current.CheckKillOnLane(LanePosition.Middle)){
				if(enemyIsBoss || RunnerHero.current.TouchPlayer(transform)){
					RunnerHero.current.KillMe(playerDeath);
				}
			}
		}

	}
	
	void Update () {
		// A reactivated pooled enemy resets here. Otherwise any pending camera change removes the
		// enemy.
		if(restartVariables){
			RestartVariables();
		}else if(RunnerHero.current.cameraJustChanged > 0){
			KillImmediate();
			return;
		}

		if(enemyIsBoss && !isDying && !RunnerHero.current.IsBossBattle()){
			KillImmediate();
			return;
		}

		// A bomb screen kills every enemy through KillMe, which skips its vulnerability checks
		// during bombs. If the end screen is up, the enemy is only force-removed.
		if(RunnerHero.current.IsBombScreen()){
			if(RunnerHero.current.endScreenWindowActive){
				KillMeForce();
			}else{
				KillMe();
			}
			return;
		}

		// The balloon of a dying enemy is moved far below the scene and dropped. The spawner is
		// allowed to end only while the enemy is dying.
		if(isDying){
			if(alert != null){
				alert.transform.parent = null;
				alert.transform.position = Vector3.down * 1000f;
				alert.gameObject.SetActive(false);
				alert = null;
			}
			RunnerEnemySpawner.AllowEnd(true);
		}else{
			RunnerEnemySpawner.AllowEnd(false);
		}
		
		cantBeKilledCameraChangeTutorial = false;

		// While the camera reverses after a turn, the boss model is hidden and the rest of the
		// frame is skipped.
		if(RunnerHero.current.reverseCameraAfterTurn){
			if(enemyIsBoss && playerModel != null && playerModel.gameObject.activeSelf){
				playerModel.gameObject.SetActive(false);
			}
			return;
		}else if(RunnerHero.current.IsBossBattle()){
			if(playerModel != null && !playerModel.gameObject.activeSelf)
				playerModel.gameObject.SetActive(true);

			if(RunnerHero.current.isDying){
				EnemyWin();
			}
		}

		if(autoAlertLaneCurrent){
			AlertLane();
		}

		if(!collider.enabled){
			rigidbody.useGravity = false;
		}

		if(tutorialStatic || positionStatic){
			transform.localPosition = originalLocalPosition;
		}

		
		// Eases Speed and Direction toward 0 (a factor of 19 and 10 times deltaTime) and skips the
		// rest of the frame.
		if(enemyWinPose){
			mecanimSpeed = Mathf.Lerp(mecanimSpeed, 0f, Time.deltaTime * 19f);
			mecanimDirection = Mathf.Lerp(mecanimDirection, 0f, Time.deltaTime * 10f);
					
			ActivateState(m_Speed, mecanimSpeed);
			ActivateState(m_Direction, mecanimDirection);
			return;
		}

		// Hero-relative position. In forward scenes positive z is ahead of the hero, and backward
		// scenes flip that sign.
		Vector3 distance = RunnerHero.current.GetTransformPoint(transform.position);

		// When the hero dies, enemies closer than 10 units on the approach side strike the win
		// pose and release their lock.
		if(RunnerHero.current.isDying){

			if( (!RunnerHero.current.BackwardScene() && distance.z < 10f) || 
			   (RunnerHero.current.BackwardScene() && distance.z > -10f)){

				EnemyWin();
				UnlockEnemy();
			}
		}
		
		// At normal time scale, UnlimitedShuriken auto-throws once at a visible enemy within 60
		// units ahead, or 70 in backward scenes.
		if(Time.timeScale >= 1f && RunnerHero.current.isSkillUsable(BuffSkills.UnlimitedShuriken)){

			if(!autoShurikened && IsVisible()){
				
				if((!RunnerHero.current.BackwardScene() && distance.z < 60f) || (RunnerHero.current.BackwardScene() && distance.z > -70f)){
					autoShurikened = true;
					RunnerHero.current.UseShuriken(transform);
				}
			}
		}else if(hasPreAttack){
			// The range is 30 units in forward scenes and 25 on |z| in backward scenes. Without
			// hasPreAttackAll, the lane offset must also be within 1.
			float range = 30f;
			float z = distance.z;

			if(RunnerHero.current.BackwardScene()){
				z = Mathf.Abs(z);
				range = 25f;
			}

			if(hasPreAttackAll){
				if(z < range){
					PreAttack();
				}
			}else if(distance.x > -1f && distance.x < 1f && z < range){
				PreAttack();				
			}
		}

		if(!passThroughGrid){
			// The first position is stored only once, so later frames compare the spawn side with
			// the current side of the z = 0 plane. Example: spawned at z = 40, the first frame
			// with z < 0 sets passThroughGrid and runs the damage test.
			if(lastGetTransformPoint == Vector3.zero){
				lastGetTransformPoint = distance;
			}else{
				if((!RunnerHero.current.BackwardScene() && lastGetTransformPoint.z >= 0f)
				   || (RunnerHero.current.BackwardScene() && lastGetTransformPoint.z <= 0f)){
					if((!RunnerHero.current.BackwardScene() && distance.z < 0f) || (RunnerHero.current.BackwardScene() && distance.z > 0f)){
						passThroughGrid = true;

						DetectIfDamage(RunnerHero.current.GetTransformPointNotModel(transform.position));
					}
				}	
			}
		}


		if(passThroughGrid && !enemyIsBoss){
			// After crossing, a non-boss enemy counts as evaded and is removed once it is 10 units
			// behind the hero. In backward scenes the margin is 0.
			float range = 10f;
			if(RunnerHero.current.BackwardScene()){
				range = 0f;
			}

			if( (!RunnerHero.current.BackwardScene() && distance.z < -range) || 
			   (RunnerHero.current.BackwardScene() && distance.z > range)){


				if(!isDying)
					RunnerHero.current.hudSystem.AddEvadeEnemy();
				KillImmediate();
				return;
			}
		}

		UpdateAttackPrepare(distance);

		if(allLanesAttack && distance.z < allLanesAttackDistanceCurrent && distance.z > -allLanesAttackDistanceCurrent){
			SlashDeath();
			return;
		}
		
		if(enemyWinPose && rigidbody != null){
			rigidbody.useGravity = false;
			animation.Stop();
			return;
		}
		
		Renderer modelRenderer = null;
		if(playerModel != null && playerModel.renderer != null){
			modelRenderer = playerModel.renderer;
		}

		if(playerModelRenderer != null && playerModelRenderer.renderer != null){
			modelRenderer = playerModelRenderer.renderer;
		}

		// After first appearing, 3 s off screen removes the enemy. In a backward scene, an enemy
		// lost within 2 s while ahead counts as evaded, and the timer jumps to 2.8, so it is
		// removed about 0.2 s later. While visible, the timer runs negative, and after 0.1 s the
		// spawn shout plays once.
		if(modelRenderer != null){
			if(!modelRenderer.isVisible){
				if(haveAppearedOnScreen){
					if(timeNotVisible < 0f) timeNotVisible = 0f;
					timeNotVisible += Time.deltaTime;

					if(timeNotVisible < 2f && RunnerHero.current.BackwardScene()){
						if(RunnerHero.current.GetTransformPoint(transform.position).z > 0f){
							if(!isDying)
								RunnerHero.current.hudSystem.AddEvadeEnemy();
							timeNotVisible = 2.8f;
						}
					}

					if(timeNotVisible > 3f){
						KillImmediate();
					}
					return;
				}
			}else{
				haveAppearedOnScreen = true;
				if(timeNotVisible > 0f){
					timeNotVisible = 0f;
				}else{
					timeNotVisible -= Time.deltaTime;
					if(timeNotVisible < -0.1f && !enemyShouted){
						enemyShouted = true;
						PlaySound(soundSpawn);
					}
				}
			}
		}

		
		if(alwaysLook > 0 || alwaysLook == -1){
			LookAtPlayer_Instant();
		}

		// A dying enemy waits until layer 0 of the animator is in "Death", or its legacy animation
		// has stopped. It then spawns the kill particle and removes itself, and it never runs the
		// logic below.
		if(isDying){
			try{
				if((enemyAnimator != null && enemyAnimator.GetCurrentAnimatorStateInfo(0).IsName("Death")) ||
				    (playerModel != null && playerModel.animation != null && !playerModel.animation.isPlaying)){
					
					if(lockTransform != null){
						RunnerHero.current.GenerateKillParticle(lockTransform);
					}else{
						RunnerHero.current.GenerateKillParticle(transform);
					}
					KillImmediate();
				}
			}catch(MissingComponentException)
			{}

			return;
		}
		
		// The enemy leaves the pitfall once the Jump state is between 70% and 100% of its
		// normalized time.
		if(pitfallZone){
			if(IsPlaying(0, "Jump", 0.7f, 1f)){
				EnterPitfall(false);
			}
		}

		// Keeps legacy models looping their run clip whenever nothing else is playing.
		if(enemyAnimator == null && playerModel != null && playerModel.animation != null){
			if(!playerModel.animation.isPlaying && playerModel.animation["run"]){
				playerModel.animation.Play("run");
			}
		}
		
		if(RunnerHero.DebugMode && Input.GetKeyDown(KeyCode.R)){
			if(audio != null){
				audio.Stop();
			}
			KillImmediate();
			return;
		}


		
		if(IsOutofBounds()){
			if(audio != null){
				audio.Stop();
			}
			KillImmediate();
			return;
		}
		
		// Any enemy that gets this far in the frame keeps camera rotation disabled.
		RunnerHero.current.AllowCameraRotate(false);
	}
	
	/// <summary>
	/// Three states: 1000 or more is a countdown, 0 is done, and any other value triggers the
	/// prepare step when |z| is below it. Example: at 3, a z of 2.5 triggers. An appearing enemy is
	/// revealed with a random intro from 0 to 2, and its value is set to 1001. One second later,
	/// the tag becomes "Enemy" and the value becomes 0.
	/// </summary>
	public void UpdateAttackPrepare(Vector3 distance){

		if(attackPrepareDistanceCurrent >= 1000f){
			attackPrepareDistanceCurrent -= Time.deltaTime;

			if(attackPrepareDistanceCurrent <= 1000f){
				transform.tag = "Enemy";
				attackPrepareDistanceCurrent = 0f;
			}
			return;
		}

		if(attackPrepareDistanceCurrent != 0f && distance.z < attackPrepareDistanceCurrent &&  distance.z > -attackPrepareDistanceCurrent){
			ActivateState(m_AttackPrepare);
			attackPrepareDistanceCurrent = 0f;
			
			if(appearAfterPrepareCurrent){
				attackPrepareDistanceCurrent = 1001f;
				
				animation.Play();
				
				appearAfterPrepareCurrent = false;

				enemyAnimator.gameObject.SetActive(true);
				shadowObject.gameObject.SetActive(true);

				ActivateState(m_Intro, Random.Range(0,3),true);
				Blink(1f);
			}
			
			if(patternAfterPrepareCurrent){
				animation.Play();
				
				patternAfterPrepareCurrent = false;
			}
		}
	}

	public void ShootAt_Player(){
		GameObject projectile = ShootAt();
		projectile.transform.LookAt(RunnerHero.current.playerModel.transform.position);
	}

	public void ShootAt_Front(){
		GameObject projectile = ShootAt();
		projectile.transform.rotation = transform.rotation;
	}

	/// <summary>
	/// Creates a new copy of the projectile prefab at the enemy's position. The two callers then
	/// set its direction.
	/// </summary>
	private GameObject ShootAt(){
		GameObject projectile = (GameObject) Instantiate(ShootsProjectile.gameObject);
		projectile.transform.position = transform.position;

		return projectile;
	}
	
	/// <summary>
	/// Does nothing once attacks are disabled. A legacy model doesn't restart a slash that is
	/// already playing.
	/// </summary>
	public void Attack(){
		if(!canAttack) return;
		
		if(enemyAnimator == null){
			if(playerModel.animation != null)
			{
				if(playerModel.animation.IsPlaying("slash")) return;
				if(playerModel.animation["slash"])
					playerModel.animation.Play("slash");
			}
		}else{
			ActivateState(m_Slash);
			m_Slash_bool = true;
		}

		canKill = true;
	}
	
	/// <summary>
	/// Adds the enemy to the list of remaining enemies.
	/// </summary>
	/// <returns><c>true</c>, if the enemy was added, <c>false</c> if the list is full or missing.</returns>
	/// <param name="enemy">Runner enemy.</param>
	public static bool AddRemainingEnemiesToKill(RunnerEnemy enemy){
		
		// Returns false without adding when the list is missing or holds maxEnemy entries. The
		// caller then deactivates the enemy.
		if(remainingEnemies == null) return false;

		if(remainingEnemies.Count >= maxEnemy) return false;

		remainingEnemies.Add(enemy.gameObject);
		
		return true;
	}
	
	/// <summary>
	/// Removes the enemy from the list of remaining enemies.
	/// </summary>
	/// <param name="removeEnemy">Runner enemy.</param>
	public static bool RemoveRemainingEnemiesToKill(RunnerEnemy removeEnemy){
		return RemoveRemainingEnemiesToKill(removeEnemy.gameObject);
	}

	
	/// <summary>
	/// Removes the enemy's game object from the list of remaining enemies.
	/// </summary>
	/// <returns><c>true</c>, if the enemy was removed, <c>false</c> otherwise.</returns>
	/// <param name="removeEnemy">Enemy game object.</param>
	public static bool RemoveRemainingEnemiesToKill(GameObject removeEnemy){
		// Returns false when the object was not in the list.
		return remainingEnemies.Remove(removeEnemy);
	}
	
	public static void KillAllEnemies(){
		// Iterates a copy because KillImmediate already removes each enemy from the list. The
		// second Remove then returns false, and enemies that refuse to die stay listed.
		foreach(GameObject enemy in remainingEnemies.ToArray()){
			if(enemy.GetComponent<RunnerEnemy>().KillImmediate()){
				remainingEnemies.Remove(enemy);
			}
		}	
	}

	
	/// <summary>
	/// Animator parameter hashes shared by all instances. They are -1 until the first Awake fills
	/// them.
	/// </summary>
	public static int m_Slash = -1;
	private static int m_Jump = -1;
	private static int m_Slide = -1;

	public static int m_EnemyWin = -1;
	
	public static int m_Speed = -1;
	public static int m_Direction = -1;
	public static int m_AttackPrepare = -1;
	public static int m_Restart = -1;
	public static int m_Death = -1;
	public static int m_Intro = -1;
	public static int m_Damage = -1;
	public static int m_PrepareSlash = -1;
	public static int m_Randomizer = -1;
	public static int m_PitfallJump = -1;

	/// <summary>
	/// These flags record which one-frame parameters were set this frame, so ResetMecanimValues
	/// knows which to clear.
	/// </summary>
	public bool m_Speed_bool = false;
	public bool m_Direction_bool = false;
	public bool m_Slash_bool = false;
	public bool m_EnemyWin_bool = false;
	public bool m_AttackPrepare_bool = false;
	public bool m_Death_bool = false;
	public bool m_Intro_bool = false;
	public bool m_Damage_bool = false;
	public bool m_PrepareSlash_bool = false;
	public bool m_Randomizer_bool = false;
	public bool m_PitfallJump_bool = false;
	public bool m_Jump_bool = false;
	public bool m_Slide_bool = false;

	private void InitMecanim(ref int variable, string parameter){
		variable = Animator.StringToHash(parameter);
	}
	
	private void InitMecanimAll(){
		
		InitMecanim(ref m_Slash, "Slash");
		InitMecanim(ref m_Jump, "Jump");
		InitMecanim(ref m_Slide, "Slide");
		InitMecanim(ref m_Randomizer, "Randomizer");
		
		InitMecanim(ref m_EnemyWin, "Enemy Win");
		
		
		InitMecanim(ref m_Death, "Death");
		InitMecanim(ref m_Restart, "Restart");
		
		
		InitMecanim(ref m_Speed, "Speed");
		InitMecanim(ref m_Direction, "Direction");
		
		InitMecanim(ref m_AttackPrepare, "Attack Prepare");
		InitMecanim(ref m_Intro, "Intro");
		InitMecanim(ref m_Damage, "Damage");
		InitMecanim(ref m_PrepareSlash, "Prepare Slash");
		InitMecanim(ref m_PitfallJump, "Pitfall Jump");
	}
	
	public void ActivateState(int state){
		if(enemyAnimator){
			enemyAnimator.SetBool(state, true);
		}
	}
	
	public void ActivateState(int state, bool value){
		
		if(enemyAnimator){
			enemyAnimator.SetBool(state, value);
		}
	}

	public void ToggleState(int state){
		if(enemyAnimator){
			enemyAnimator.SetBool(state, !enemyAnimator.GetBool(state));
		}		
	}
	
	public void ActivateState(int state, float value){
		if(enemyAnimator){
			enemyAnimator.SetFloat(state, value);
		}	
	}
	
	/// <summary>
	/// The isInt argument only selects this integer overload; its value is ignored.
	/// </summary>
	public void ActivateState(int state, int value, bool isInt){
		
		if(enemyAnimator){
			enemyAnimator.SetInteger(state, value);
		}
	}
	
	/// <summary>
	/// Clears the one-frame bools and the PrepareSlash integer after the animator has had one
	/// update to read them. It also sets the Backward bool by name every frame. Randomizer, Enemy
	/// Win, Intro and Attack Prepare are not cleared here.
	/// </summary>
	private void ResetMecanimValues(){
		
		if(enemyAnimator == null) return;
		
		if(m_Slash_bool)
			enemyAnimator.SetBool(m_Slash, false);
		
		
		if(m_Slide_bool)
			enemyAnimator.SetBool(m_Slide, false);
		
		
		if(m_Jump_bool)
			enemyAnimator.SetBool(m_Jump, false);

		if(m_Death_bool)
			enemyAnimator.SetBool(m_Death, false);
		
		if(m_Damage_bool)
			enemyAnimator.SetBool(m_Damage, false);
		
		
		if(m_PrepareSlash_bool)
			enemyAnimator.SetInteger(m_PrepareSlash, 0);
		
		m_Death_bool = false;
		m_Damage_bool = false;
		m_PrepareSlash_bool = false;
		m_Slash_bool = false;
		m_Jump_bool = false;
		m_Slide_bool = false;

		if(RunnerHero.current.BackwardScene()){
			enemyAnimator.SetBool("Backward", true);
		}else{
			enemyAnimator.SetBool("Backward", false);
		}
	}
	
	void LateUpdate(){
		if(enemyAnimator == null) return;
		
		
		ResetMecanimValues();
	}
	
	/// <summary>
	/// Moves the stored speed toward the target by a factor of 50 times deltaTime. It sends the
	/// Speed parameter only when crossing 0.1: 1 when rising above, 0 when falling below. Because
	/// animatedRunning starts true, the first drop below 0.1 after a restart sends nothing.
	/// </summary>
	public void SetMecanimLocomotion(float direction, float speed){
		
		if(mecanimSpeed == speed) return;
		
		mecanimSpeed = Mathf.Lerp(mecanimSpeed, speed, Time.deltaTime * 50f);
		
		if(mecanimSpeed < 0.1f){
			if(!animatedRunning){
				ActivateState(m_Speed, 0f);
			}
			animatedRunning = true;
		}else{
			if(animatedRunning){
				ActivateState(m_Speed, 1f);
			}
			animatedRunning = false;
		}
	}

	void OnCollisionEnter(Collision hit){	
		CollideWithObjects(hit.collider);
	}	

	void OnTriggerEnter(Collider hit){	
		CollideWithObjects(hit);
	}
	
	/// <summary>
	/// OnTriggerStay fires on every physics step while overlapping, which is why Jump and Slide
	/// each fire only once per spawn.
	/// </summary>
	void OnTriggerStay(Collider hit){	
		CollideWithObjects(hit);
	}

	private void CollideWithObjects(Collider hit){
		switch(hit.transform.tag){
			case "Enemy":
				CollidedWithAnEnemy();
				break;
			// backwardOnly triggers act only in backward scenes, and all others act only in
			// forward scenes. A moving trap that isn't near its end stops the enemy. A crate is
			// smashed by enemies allowed to destroy doodads. Otherwise the platform state chooses
			// jump, slide or stop. A trigger without a platform makes the enemy stop if enemyStand
			// is set and jump otherwise.
			case "EnemyTrigger":

				EnemyTrigger enemyTrigger = hit.GetComponent<EnemyTrigger>();
				PlatformObjectStatic platform = null;
				MovingTrap movingTrap = null;
				if(enemyTrigger != null){

					if(enemyTrigger.backwardOnly){
						if(!RunnerHero.current.BackwardScene()) return;
					}else{
						if(RunnerHero.current.BackwardScene()) return;
					}
					movingTrap = enemyTrigger.movingTrap;
					platform = enemyTrigger.platformObjectStatic;
					if(platform != null){

						if(movingTrap != null && !movingTrap.HasEndedOrNearEnd()){
							CollidedWithAnObject();

						}else if(platform.crate && canDestroyDoodads){
							platform.Smash();
						}else{
							if(platform.pitfall){
								EnterPitfall(true);
							}
							switch(platform.platformState){
							case PlatformState.Jump:
								Jump();
								break;
							case PlatformState.Slide:
								Slide();
								break;
							default:
								if(avoidObstacles){
									CollidedWithAnObject();
								}
								break;
							}
						}
					}else if(enemyTrigger.enemyStand){

						CollidedWithAnObject();
					}else{

						Jump();
					}
				}

				break;
		}
	}

	bool alreadyVoicedJump = false;
	bool alreadyVoicedSlide = false;
	void Slide(){
		if(alreadyVoicedSlide) return;
		alreadyVoicedSlide = true;
		ActivateState(m_Slide);
		m_Slide_bool = true;
		PlaySound(soundSlide);
	}

	/// <summary>
	/// The flag is consumed before the flying check, so a flying enemy also never jumps later in
	/// the same spawn.
	/// </summary>
	void Jump(){
		if(alreadyVoicedJump) return;
		alreadyVoicedJump = true;

		if(isFlyingEnemy) return;

		ActivateState(m_Jump);
		m_Jump_bool = true;
		PlaySound(soundJump);
	}

	/// <summary>
	/// Steps 3 units backward along the enemy's own forward axis, unless it has stopped running.
	/// </summary>
	void MoveBack(){
		if(stopRunning) return;

		transform.Translate(Vector3.forward * -3f, Space.Self);
	}

	void CollidedWithAnEnemy(){
		// After more than one stop, contact with other enemies no longer pushes it back.
		if(timesStoppedRunning > 1) return;

		MoveBack();
	}

	void CollidedWithAnObject(){
		StopRunning();
	}

	/// <summary>
	/// Requires an assigned animator. It sets its bool by name, so LateUpdate never clears it.
	/// </summary>
	void PreAttack(){
		patternObject.SlowDown();
		enemyAnimator.SetBool("AttackPrepare", true);
	}

	private bool animatedRunning = true;
	
	private void StopRunning(){

		timesStoppedRunning++;

		stopRunning = true;
	}
	
	public bool stopRunning = false;
	
	public bool pitfallZone = false;

	public bool IsPlaying(int layer, string anim){
		return IsPlaying(layer, anim, 0.2f, 1f);
	} 
	
	/// <summary>
	/// Matches the state name and a normalized-time window. Once a looping state passes its first
	/// cycle, normalizedTime exceeds 1 and the default window no longer matches.
	/// </summary>
	public bool IsPlaying(int layer, string anim, float normStart, float normEnd){
		AnimatorStateInfo state = enemyAnimator.GetCurrentAnimatorStateInfo(layer);
		
		if(state.IsName(anim) && state.normalizedTime >= normStart && state.normalizedTime <= normEnd){
			return true;
		}
		return false;
	}
	
	
	/// <summary>
	/// The shadow is hidden while the enemy is in a pitfall, and Update exits the pitfall partway
	/// through the Jump state.
	/// </summary>
	public void EnterPitfall(bool enter){
		
		ActivateState(m_PitfallJump, enter);
		if(shadowObject != null)
			shadowObject.gameObject.SetActive(!enter);
		pitfallZone = enter;
	}

	private static bool winVoiced = false;
	
}
