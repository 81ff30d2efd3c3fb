/*
 * Each frame, sets one local rotation axis to a twist built from the player model's local X offset
 * and the hero's tilt, and keeps the other axes.
 */
using UnityEngine;

public class FollowCameraTwist : MonoBehaviour {

    public bool newAngleZ = false;

    void Update () {
        var euler = transform.localRotation.eulerAngles;
        
        // Example: x = 2 and tiltRotation = 5 give a twist of 6, so Z becomes 6 or Y becomes -6.
        float twist = (RunnerHero.current.playerModel.transform.localPosition.x * 0.5f) + RunnerHero.current.tiltRotation;
        if (newAngleZ)
        {
            euler.z = twist * 1f;
        }
        else
        {
            euler.y = twist*-1f;
        }


        transform.localRotation = Quaternion.Euler(euler);
	}
}
