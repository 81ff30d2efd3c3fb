/*
 * Lets the pointer drag a GUI panel along one axis. OnMouseDown starts a drag. Each Update then
 * raycasts the pointer into the scene, moves the panel by the scaled change since the previous
 * hit, clamps its y between zero and a limit measured in Awake, and plays or stops a particle
 * effect. Releasing the button ends the drag. Enabling the object puts the panel back where it was
 * at Awake.
 */
using UnityEngine;

public class GuiSlideable : MonoBehaviour
{
    public Transform interfaceGui;
    public Transform guiStart;
    public Transform guiEnd;
    public bool verticalScroll = true;
    public float scrollSpeed = 0.5f;

    Vector3 lengthLimit = Vector3.zero;
    Vector3 lastPosition = Vector3.zero;
    bool touchHeld = false;
    Vector3 originalPosition = Vector3.zero;

    public ParticleSystem slideParticle;

    float pauseTime = 0.0f;

    void Awake()
    {
        // This is the offset between the start and end markers, scaled by the parent's Y scale.
        // Only its y is used, as the upper clamp below.
        lengthLimit = (guiStart.localPosition - guiEnd.localPosition) * guiStart.transform.parent.localScale.y;
        if (RunnerHero.DebugMode)
            Debug.Log("zcxvxcv" + lengthLimit);
        originalPosition = interfaceGui.localPosition;
    }
    Vector3 UpdateLastPosition()
    {
        Ray screenRay = Camera.allCameras[0].ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // When the ray hits nothing within 100 units, the previous point is returned, so that
        // frame's move is zero instead of a jump.
        if (Physics.Raycast(screenRay, out hit, 100))
        {
            return hit.point;
        }
        return lastPosition;
    }

    void OnEnable()
    {
        interfaceGui.localPosition = originalPosition;
    }

    void OnMouseDown()
    {
        touchHeld = true;

        // Records the first hit point, so the first Update measures movement from the press and
        // not from a stale point.
        lastPosition = UpdateLastPosition();
    }

    void Update()
    {
        // While not dragging, the slide effect is kept stopped.
        if (!touchHeld)
        {
            slideParticle.Stop();
            return;
        }

        if (!Input.GetMouseButton(0))
        {
            // On release, Stop followed by Play restarts the particle effect once before the drag
            // ends.
            slideParticle.Stop();
            slideParticle.Play();
            touchHeld = false;
            return;
        }
        Vector3 touchPoint = UpdateLastPosition();
        // Negating the speed makes the panel follow the pointer. Example: the pointer hit moves up
        // by 2 units, so last minus current is -2, and with speed 0.5 the panel moves up by 1.
        Vector3 newPositionMove = (lastPosition - touchPoint) * -scrollSpeed;

        if (verticalScroll)
        {
            // Only the scroll axis is kept. The clamp below acts on y alone.
            newPositionMove.x = newPositionMove.z = 0;
        }
        else
        {
            newPositionMove.y = newPositionMove.z = 0;

        }

        if (newPositionMove == Vector3.zero)
        {
            // Counts how long the pointer has been held without moving. Any movement resets it.
            pauseTime += Time.deltaTime;
        }
        else
        {
            pauseTime = 0;
        }

        if (newPositionMove != Vector3.zero)
        {
            slideParticle.Play();
        }
        Vector3 position = interfaceGui.localPosition;
        position += newPositionMove;

        // Keeps y between 0 and lengthLimit.y. If lengthLimit.y is negative, the second check runs
        // last, so y ends at that negative value.
        if (position.y <= 0)
        {
            position.y = 0;
        }
        if (position.y > lengthLimit.y)
        {
            position.y = lengthLimit.y;
        }

        interfaceGui.localPosition = position;
        // Stored after moving, so the next frame measures only new pointer movement.
        lastPosition = touchPoint;
    }
}
