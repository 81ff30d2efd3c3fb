// Assets/Script/RunnerRunCycle/PlatformObjectStatic.cs
using UnityEngine;

public class PlatformObjectStatic : MonoBehaviour
{
    public PlatformState platformState;
    public AlertState alertState;
    public Transform innerObject;
    public Transform spawnGap;
	public bool pitfall;
    public bool spawned;
    public bool randomFlipX;
    public bool randomFlipZ;
    public bool randomRotY;
    public bool crate;
    public float destroyOffset;
    public float spawnOffsetLag;   // minimum seconds between spawn
    public bool noPopup;
    /// <summary>
    /// While true, the next Update shows the pitfall alert and reruns Awake. OnEnable and DestroyMe
    /// both set it, so each activation repeats that setup.
    /// </summary>
    private bool initialize = true;

    void OnEnable()
    {
        // Some platform objects are disabled/enabled by parent spawner
        initialize = true;
    }
    // Use this for initialization
    void Awake()
    {
        // Update also calls Awake when initialize is set, so clearing the flag here limits that
        // setup to once per activation.
        initialize = false;
        Transform spawnObject = transform;
		if (innerObject != null)
        {
            spawnObject = innerObject;
        }
        if (crate)
        {
            // A crate with no lag set uses 0.4 seconds. The spawner's shared lag is only raised
            // here, never lowered; for example, a shared lag of 0.25 becomes 0.4.
            if (this.spawnOffsetLag == 0)
                this.spawnOffsetLag = 0.4f;
            // minimum spawn time
            if (RunnerEnemySpawner.spawnLag < spawnOffsetLag)
                RunnerEnemySpawner.spawnLag = spawnOffsetLag;
        }
        // Turns the collider back on after Disable switched it off during an earlier activation.
        if (collider)
            collider.enabled = true;
    }

    /// <summary>
    /// Only crates lose their collider; for every other platform the call does nothing.
    /// </summary>
    public void Disable()
    {
        if (!crate)
            return;
        if (collider)
            collider.enabled = false;
    }

    /// <summary>
    /// Crates only: hides the object and asks the hero to play a smash effect at its position.
    /// </summary>
    public void Smash()
    {
        if (!crate)
            return;
        gameObject.SetActive(false);
        RunnerHero.current.SmashEffect(transform.position);
    }

    /// <summary>
    /// True only for a crate in the Normal platform state.
    /// </summary>
    public bool IsPillar()
    {
        if (!crate)
            return false;
        if (platformState != PlatformState.Normal)
            return false;
        return true;
    }
    
    // Update is called once per frame
    void Update()
    {
        // On the bomb screen the object is cleared before any alert or setup can run.
        if (RunnerHero.current.IsBombScreen())
        {
            DestroyMe();
        }
		else if (initialize) // Some platform objects are disabled/enabled by parent spawner
        {
            // A pitfall raises an alert balloon when it activates, unless noPopup is set. An
            // explicit alertState takes priority over the platform state.
            if (pitfall && !noPopup)
            {
                if (alertState != AlertState.None)
                {
                    RunnerHero.current.AlertBalloon(transform.position, alertState);
                }
                else
                    RunnerHero.current.AlertBalloon(transform.position, platformState);
            }
            Awake();
        }
    }

	void FixedUpdate()
	{
        // Only objects flagged as spawned despawn or affect the camera here.
        if (!spawned)
            return;
        // The threshold is the hero's despawn distance plus destroyOffset minus 10. For example, a
        // distance of 5 with an offset of 2 gives -3, compared against the object's z in hero
        // space.
        if (RunnerHero.current.GetTransformPoint(transform.position).z < RunnerHero.DestroySpawnDistance() + destroyOffset - 10)
        {
            DestroyMe();
        }
        // On every fixed step that a spawned object is active, camera rotation is disallowed.
        RunnerHero.current.AllowCameraRotate(false);
        
        if (RunnerHero.current.BackwardScene()){
            DestroyMe();
        }
	}

    /// <summary>
    /// Deactivates the object instead of destroying it, and arms initialize so the next activation
    /// repeats the alert and Awake.
    /// </summary>
    private void DestroyMe()
    {
        this.gameObject.SetActive(false);
        this.initialize = true;
    }
}
