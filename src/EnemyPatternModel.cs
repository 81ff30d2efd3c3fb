/*
 * Aims an Animator's look-at IK at the hero's player model during the IK pass and receives named
 * animation events. PopupBoss forwards its event to the linked boss. The state and dust handlers
 * have empty bodies, which still lets animation events with those names find a receiver.
 */
using UnityEngine;

public class EnemyPatternModel : MonoBehaviour
{
    public Animator anim;

    public bool IKenabled = true;
    public bool IKenabledCurrent = true;
    public float eyesWeight = 0.3f;
    public float headWeight = 0.6f;
    public float bodyWeight = 1.0f;
    public float clampWeight = 0.5f;
    public float lookAtWeight = 1;

    public RunnerEnemyBoss boss;

    void IKLookAt(Vector3 position)
    {
        anim.SetLookAtPosition(position);
        anim.SetLookAtWeight(lookAtWeight, eyesWeight, headWeight, bodyWeight, clampWeight);
    }

    void OnAnimatorIK(int layerIndex)
    {
        // Clearing IKenabledCurrent skips setting any look-at target for that IK pass.
        if (!IKenabledCurrent) return;
        IKLookAt(RunnerHero.current.playerModel.transform.position);
    }

    /// <summary>
    /// Event: PopupBoss
    /// </summary>
    public void PopupBoss()
    {
        // Requires boss to be assigned, because the event calls straight into it.
        boss.PopupBossSplash();
    }

    public void StateToDoubleJump()
    {

    }

    public void StateToJump()
    {

    }

    public void StateToDoubleSlide()
    {

    }

    public void StateToSlide()
    {

    }

    public void StateDoubleJumpToNone()
    {

    }

    public void StateJumpToNone()
    {

    }

    public void StateDoubleSlideToNone()
    {

    }

    public void StateSlideToNone()
    {

    }

    public void StateToNone()
    {

    }

    public void ShowDustSmallLocomotion()
    {

    }
}
