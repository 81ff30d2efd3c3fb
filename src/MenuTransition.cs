/*
 * Each time the object is enabled, it jumps to an offset position and then eases back to where it
 * started. The easing uses Time.realtimeSinceStartup, so the slide also runs when the time scale
 * is zero.
 */
using UnityEngine;

public class MenuTransition : MonoBehaviour
{
    public Vector3 offset;

    Vector3 originalPosition = Vector3.zero;

    float realTime;
    void Awake()
    {
        // The inspector offset is multiplied by four and then turned into an absolute target by
        // adding the starting local position.
        offset = offset * 4;

        originalPosition = this.transform.localPosition;
        this.offset += this.transform.localPosition;
    }
    void OnEnable()
    {
        this.realTime = Time.realtimeSinceStartup;
        transform.localPosition = offset;
    }
    void Update()
    {
        // The lerp factor is five times the real seconds since the last frame. For example, a 0.02
        // s frame gives 0.1, which closes a tenth of the remaining gap.
        this.transform.localPosition = Vector3.Lerp(this.transform.localPosition,this.originalPosition,(Time.realtimeSinceStartup - this.realTime) * 5.0f);
        this.realTime = Time.realtimeSinceStartup;
    }
}
