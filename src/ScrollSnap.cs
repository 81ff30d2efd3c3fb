using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class ScrollSnap : MonoBehaviour
{
	public Transform _aPoint;
	public Transform _bPoint;
	public Transform _cPoint;
    //If you treat each screen or panel as an object... This will be the container
	[Tooltip("the container the screens or pages belong to")]
	public Transform ScreensContainer;
    //What point to start on when starting up. Unity is zero-indexed so this starts at one for clarity.
	[Tooltip("which point to start on (starting at 1 for you designers)")]
    public int StartingPoint = 1;
    //To work this needs a set of screens or panels to work with... This defines how many.
	[Tooltip("How Many points to add")]
    public int Screens = 1;
    //Storing position information
    public Vector3[] _positions;
    private ScrollRect _scroll_rect;
    //Output Target
    private Vector3 _lerp_target;
    //Is a lerp in process?
    private bool _lerp;

	// Use this for initialization
	void Start ()
	{
		_scroll_rect = gameObject.GetComponent<ScrollRect>();
		_scroll_rect.inertia = true;
		// _lerp_target is still Vector3.zero here, so the first glide heads to the container's
		// local origin.
		_lerp = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (_lerp)
		{
			// Moves a fixed share of the remaining gap each frame: at 60 fps, 10 × 1/60 ≈ 0.17 of
			// it.
			ScreensContainer.localPosition = Vector3.Lerp(ScreensContainer.localPosition, _lerp_target, 10f*Time.deltaTime);
			// The glide ends once _cPoint has reached _bPoint's height in world space.
			if (_cPoint.position.y >= _bPoint.position.y)
			{
				_lerp = false;
			}

		}
	}

	public void DragEnd()
	{
		// Snapping applies only to vertical scroll rects.
		if (_scroll_rect.vertical)
		{
			_lerp = true; 
			_lerp_target = CheckPosition(_cPoint.localPosition);
		}
	}
	public void OnDrag()
	{
		// Cancels any glide so the container does not pull against the user's drag.
		_lerp = false;
	}
	
	/// <summary>
	/// Clamps start.y between _aPoint and _bPoint, and x and z pass through: with a at -100 and b
	/// at 0, -150 becomes -100 and 20 becomes 0.
	/// </summary>
	private Vector3 CheckPosition(Vector3 start)
	{
		Vector3 slot = start;
			if (start.y < _aPoint.localPosition.y)
			{
				slot.y = _aPoint.localPosition.y;
				if (RunnerHero.DebugMode)
				Debug.Log ("Yesh a");
			}
			if (start.y > _bPoint.localPosition.y)
			{
				slot.y = _bPoint.localPosition.y;
				if (RunnerHero.DebugMode)
				Debug.Log ("Yesh b");
			}

		return slot;
	}
}
