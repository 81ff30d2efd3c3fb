/*
 * Moves the title-screen camera toward a chosen pivot's position and rotation. ChangePivot records
 * the new target and resets a transition timer, and Update eases toward that target each frame.
 * The static current field exposes the instance and is set in the constructor.
 */
using UnityEngine;
using UnityEngine.UI;


public class TitleScreenMainCameraPivot : MonoBehaviour
{
	public TitleScreenPivot currentPivot;
	public int currentId = 3;
	public static TitleScreenMainCameraPivot current;
	public bool isMoving = false;
	Quaternion originalRotation;
	float transitionTime = 0;
	bool fromDiorama = false;
	
	public TitleScreenMainCameraPivot()
	{
		current = this;
	}
	
	public void ChangePivot( int id, TitleScreenPivot pivot )
	{
		// Picking the pivot that is already the target does nothing, so the timer is not reset.
		if(currentPivot == pivot)
			return;
		
		fromDiorama = false;
		// When coming from the diorama, Update uses speed 10000, which pushes the lerp factor past
		// 1, so the camera snaps to the pivot.
		if(TitleScreen.FromDiorama)
		{
			fromDiorama = true;
		}
		
		currentPivot = pivot;
		currentId = id;
		TitleScreen.current.RevertCharacterChange();
		
		transitionTime = 0;
		originalRotation = transform.rotation;
	}
	
	private void Update()
	{
		if(currentPivot != null)
		{
			var speed = 10f;
			if(fromDiorama)
				speed = 10000f;
			// The timer grows by 3.5 per second, so isMoving turns true about 0.14 s after a pivot
			// change.
			transitionTime += Time.deltaTime * 3.5f;
			transform.localPosition = Vector3.Lerp( transform.localPosition, currentPivot.position, Time.deltaTime * speed );
			
			var originalRot = transform.localRotation;
			transform.localRotation = Quaternion.Lerp( transform.localRotation, Quaternion.Euler(currentPivot.rotation), Time.deltaTime * speed );
			if( transitionTime >= 0.5f )
			{
				if(transitionTime >= 0.5f)
					isMoving = true;
			}
			else
				isMoving = false;
		}
	}
}
