// Assets/Script/RunnerRunCycle/SpecialPivot.cs
using UnityEngine;

public class SpecialPivot : MonoBehaviour
{
    /// <summary>
    /// Rail settings: rotation is on and turn speed is 3 by default, while no-gravity and Y
    /// tracking are off.
    /// </summary>
    public bool onRailNoGravity;
    public bool onRailWithY = false;
    public Animation startAnimationBefore;
    public bool onRailRotate = true;
    public float onRailTurnSpeed = 3;
}
