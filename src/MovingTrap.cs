/*
 * A trap that waits until the hero is close enough, then fires once: it plays its start sound,
 * restarts its animation and plays its particles. Afterwards it deactivates itself when it falls
 * behind the hero, or at once on a bomb screen or a backward scene. OnEnable resets the flags so
 * that a reactivated trap can trigger again. HasEnded and HasEndedOrNearEnd let other code check
 * how far the trap has progressed.
 */
using System;
using UnityEngine;

public class MovingTrap : MonoBehaviour
{
    public float distancePlay = 15f;
    public ParticleSystem particle;
    public bool randomFlipX = false;
    public AudioClip trapStart;
    public AudioClip trapEnd;
    public Animation anim;

    public bool manualTrapStart;
    public bool manualParticleStart;

    bool ended = false;
    bool spotAudioListenerAssigned;

    bool rebootAnim = false;

    /// <summary>
    /// Returns true when the trap has ended, when the animation has stopped, or when the clip time
    /// is outside 40% to 80% of its length. For example, with a 1 s clip, 0.5 s gives false and 0.3
    /// s gives true.
    /// </summary>
    public bool HasEndedOrNearEnd()
    {
        if (HasEnded())
            return true;
        if (anim != null)
        {
            var state = anim[anim.clip.name];
            if (!anim.isPlaying)
            {
                return true;
            }
            if (state.time < state.length * 0.4f)
            {
                return true;
            }
            if (state.time > state.length * 0.8f)
            {
                return true;

            }
        }

        return false;
    }
    /// <summary>
    /// While the animation is playing this returns false even if the trap has triggered. Otherwise
    /// it reports the ended flag.
    /// </summary>
    public bool HasEnded()
    {

        if (anim != null)
        {

            if (anim.isPlaying)
            {
                return false;
            }
        }



        return ended;
    }

    public void SmallQuake()
    {
        RunnerHero.current.QuakeWeak();
    }

    public void HeavyQuake()
    {
        CustomQuake(1);
    }

    public void CustomQuake(int strength)
    {
        RunnerHero.current.Quake(strength);
    }

    public void PlayTrapStartSound()
    {
        if (GameSettings.GetSound() && trapStart != null)
        {
            audio.PlayOneShot(trapStart);
        }
    }
    public void PlayTrapEndSoundButDontEnd()
    {
        if (GameSettings.GetSound() && trapEnd != null)
        {
            RunnerHero.PlaySound(trapEnd, transform);
        }
    }

    /// <summary>
    /// Stops the object's own audio source first, cutting off any start sound, then plays the end
    /// sound at this transform.
    /// </summary>
    public void PlayTrapEndSound()
    {
        if (GameSettings.GetSound() && trapEnd != null)
        {
            audio.Stop();
            RunnerHero.PlaySound(trapEnd,transform);
        }
    }

    private void ShakeScreen()
    {
        RunnerHero.current.Quake();
    }

    void Awake()
    {

        // Falls back to the object's legacy Animation component when none is assigned.
        if (anim == null)
            if (animation != null)
            {

                anim = animation;
            }
    }



    void OnEnable()
    {

        // The animation played here is stopped again on the first Update through rebootAnim, so
        // the trap waits in a stopped state until it triggers.
        rebootAnim = true;
        ended = false;
        try
        {
            try
            {
                if (anim != null)
                    anim.Play();
                if (particle != null)
                    particle.Stop();

                // Mirrors the X scale with a 50% chance on each enable.
                if (randomFlipX)
                    transform.localScale = new Vector3(transform.localScale.x * (UnityEngine.Random.Range(0, 2) == 0 ? 1 : -1), transform.localScale.y, transform.localScale.z);

                if (RunnerHero.current != null)
                {

                    var platform = GetComponentInChildren<PlatformObjectStatic>();
                    if (platform != null)
                    {
                        // The platform state is converted to an alert state by its numeric value
                        // before the hero shows a warning balloon at the trap.
                        AlertState alertState = (AlertState)platform.platformState;

                        RunnerHero.current.AlertBalloon(transform.position, alertState , this);
                    }
                }

            }
            catch (System.NullReferenceException)
            {


            }
        }
        catch (MissingReferenceException)
        {
        }


    }
    /// <summary>
    /// Worked example: the default of 15 becomes 20, and a spawn count of 50 scales it by 1.5 to
    /// 30.
    /// </summary>
    private float GetDistancePlay()
    {
        float dist = distancePlay + 5;

        dist *= 1 + (RunnerHero.current.GetSpawnCountForSpeed() * 0.01f);

        return dist;
    }
    void Update()
    {


        if (RunnerHero.current.IsBombScreen())
        {
            DestroyMe();
            return;
        }

        if (rebootAnim)
        {
            try
            {

                if (anim != null)
                    anim.Stop();
                if (particle != null)
                    particle.Stop();
                rebootAnim = false;
            }
            catch (System.NullReferenceException)
            {
            }
        }

        if (RunnerHero.current.BackwardScene())
        {
            DestroyMe();
            return;
        }

        // The position is converted into the hero's local space, so z is the distance ahead of the
        // hero.
        Vector3 position = RunnerHero.current.GetTransformPoint(transform.position);

        // Once triggered, the trap only waits until it is past DestroySpawnDistance behind the
        // hero, then deactivates.
        if (ended)
        {
            if (position.z < RunnerHero.DestroySpawnDistance())
            {
                DestroyMe();
            }
            return;
        }
        // Subtracting 12 means the trap fires when it is within GetDistancePlay plus 12 units of
        // the hero. With the default values that is 32 units.
        float heroOffset= 12;
        position.z -= heroOffset;
        if (position.z < GetDistancePlay())
        {

            // When manualTrapStart is set, the automatic start sound is skipped.
            if (!manualTrapStart)
                if (GameSettings.GetSound() && trapStart != null)
                    if (GameSettings.GetSound())
                        audio.PlayOneShot(trapStart);
            // Setting ended before starting the effects makes the trigger fire only once per
            // enable.
            ended = true;

            try
            {


                if (anim != null)
                {
                    anim.Stop();
                    anim.Play();
                }
                if (particle != null)
                {
                    particle.Stop();

                    // When manualParticleStart is set, the particles stay stopped after the
                    // trigger.
                    if (!manualParticleStart)
                        particle.Play();
                }
            }
            catch (System.NullReferenceException)
            {
            }
        }
    }

    /// <summary>
    /// The object is deactivated rather than destroyed, so a later re-enable resets it through
    /// OnEnable.
    /// </summary>
    private void DestroyMe()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stops and then plays the particles, so they restart from the beginning.
    /// </summary>
    void StartParticle()
    {
        if (particle == null)
            return;

        particle.Stop();
        particle.Play();
    }
}
