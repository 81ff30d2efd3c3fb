/*
 * Moves an enemy by following the frame-to-frame change in this object's local position. Each step
 * is scaled along z by a speed factor and fed to the enemy's Mecanim locomotion. It is then
 * applied through a local Translate or a rigidbody MovePosition, and may turn the model toward the
 * step. SlowDown eases the speed factor down; in forward scenes only ResetVariables restores it.
 * Stopped, stunned or dying enemies halt their animation unless they are in a pitfall zone.
 */
using UnityEngine;

public class EnemyPatternSystem : MonoBehaviour
{
    public RunnerEnemy runnerEnemy;
    /// <summary>
    /// Factor applied to the z step. It eases toward speedZ normally and toward 0 while slowing.
    /// </summary>
    float speedZCurrent = 1f;
    public float speedZ = 1f;
    public bool moveRotation = true;

    bool flipxOnRandom = false;

    /// <summary>
    /// Local position on the previous frame; each frame's step is measured from it.
    /// </summary>
    Vector3 lastPosition = Vector3.zero;
    /// <summary>
    /// While true, the next frame only records a baseline and moves nothing.
    /// </summary>
    bool noLastPosition = true;

    /// <summary>
    /// Sideways offset still to apply, eased out over several frames.
    /// </summary>
    float moveLane = 0;
    bool slowDown = false;

    public void SlowDown()
    {
        slowDown = true;
    }

    public void ResetVariables()
    {
        slowDown = false;
        lastPosition = Vector3.zero;
        noLastPosition = true;
        flipxOnRandom = false;
        moveLane = 0;
        speedZCurrent = speedZ;
    }

    /// <summary>
    /// Makes the current local position the baseline and shifts the enemy by that same vector in
    /// its own local space.
    /// </summary>
    public void ForceTeleport()
    {
        lastPosition = transform.localPosition;
        runnerEnemy.transform.Translate(lastPosition);
    }

    void Update()
    {
        if (RunnerHero.DebugMode)
        {
            if (Input.GetKeyDown(KeyCode.X))
            {
                MoveIncrement(1);
            }
            if (Input.GetKeyDown(KeyCode.Z))
            {
                MoveIncrement(-1);
            }
        }

        if (runnerEnemy.isDying)
            return;

        // Nothing moves while the game is effectively paused.
        if (Time.timeScale <= 0.01f)
            return;

        if (slowDown)
        {
            // Backward scenes slow gently and clear the flag below 0.5 so the speed recovers.
            // Forward scenes brake ten times faster and stay slowed.
            if (RunnerHero.current.BackwardScene())
            {
                speedZCurrent = Mathf.Lerp(speedZCurrent, 0, Time.deltaTime * 0.5f);
                if (speedZCurrent < 0.5f)
                {
                    slowDown = false;
                }
            }
            else
            {
                speedZCurrent = Mathf.Lerp(speedZCurrent, 0, Time.deltaTime * 5f);
            }
        }
        else
        {
            speedZCurrent = Mathf.Lerp(speedZCurrent, speedZ, Time.deltaTime * 10f);
        }

        if ((runnerEnemy.stopRunning || runnerEnemy.hitStun || runnerEnemy.enemyWinPose || runnerEnemy.isDying))
        {
            if(!runnerEnemy.pitfallZone)
            {
                runnerEnemy.SetMecanimLocomotion(0f, 0f);
                runnerEnemy.animation.Stop();
                return;
            }
        }

        // A stopped animation resets the baseline, so the jump when it restarts is not applied as
        // movement.
        if (!runnerEnemy.animation.isPlaying)
        {
            noLastPosition = true;
            if(!runnerEnemy.patternAfterPrepareCurrent)
            {
                runnerEnemy.animation.Play();
            }
        }

        if (noLastPosition)
        {
            lastPosition = transform.localPosition;
            noLastPosition = false;
        }
        else
        {
            Vector3 move = transform.localPosition - lastPosition;
            lastPosition = transform.localPosition;
            // A step over 20 units is skipped rather than applied; the baseline has already moved
            // past it.
            if (move.magnitude > 20)
            {
                return;
            }
            if (RunnerHero.current.BackwardScene())
            {
                // The z step grows with the hero's speed: a speed value of 0.5 multiplies it by
                // 1.8. While slowing, it is also scaled down.
                move.z *= (1 + RunnerHero.current.GetSpeedValue()) * 1.2f;
                if (speedZCurrent < speedZ)
                {
                    move.z *= speedZCurrent;
                }
            }
            else
            {
                move.z *= speedZCurrent;
            }


            //Move Lanes on shuriken hit
            if (moveLane < 0 || moveLane > 0)
            {
                // Each frame removes a share of the remaining offset that grows with frame time,
                // and snaps to zero within 0.1.
                float laneStep = Mathf.Lerp(0, moveLane, Time.deltaTime * 5);
                moveLane -= laneStep;
                if (moveLane < 0)
                {
                    move.x += laneStep;
                    if (moveLane > -0.1f)
                    {
                        moveLane = 0;
                    }
                }

                if (moveLane > 0)
                {
                    move.x += laneStep;
                    if (moveLane < 0.1)
                    {
                        moveLane = 0;
                    }
                }
            }


            try
            {
                // Mecanim receives the step scaled by 10 sideways and by 100 forward.
                runnerEnemy.SetMecanimLocomotion(move.x * 10, move.z * 100);

                if (move != Vector3.zero)
                {
                    if (runnerEnemy.rigidbody == null || !runnerEnemy.rigidBodyOn)
                    {

                        runnerEnemy.transform.Translate(move);
                    }
                    else
                    {
                        Vector3 worldMove = Vector3.zero;


                        // A rising step is lifted three times its height in world space.
                        if (move.y > 0)
                        {

                            float y = move.y;
                            move.y = 0;
                            worldMove = runnerEnemy.transform.rotation * move + Vector3.up * y * 3;
                            runnerEnemy.rigidbody.useGravity = true;
                        }
                        else
                        {
                            move.y = 0;
                            worldMove = runnerEnemy.transform.rotation * move;
                            runnerEnemy.rigidbody.useGravity = true;
                        }
                        if (runnerEnemy)
                        {
                            // A downward step is flattened so the enemy stays grounded.
                            if (worldMove.y < 0)
                            {
                                worldMove.y = 0;
                            }
                            runnerEnemy.rigidbody.MovePosition(runnerEnemy.transform.position + worldMove);
                        }
                        move.y = 0;
                    }
                    if (moveRotation)
                    {
                        if(runnerEnemy)
                        runnerEnemy.playerModel.transform.localRotation = Quaternion.LookRotation(move);
                    }
                }
            }
            catch (UnassignedReferenceException)
            { }
        }
    }

    public void AvoidLane()
    {




    }

    public void MoveIncrement(int direction)
    {



    }
}
