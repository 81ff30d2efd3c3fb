using UnityEngine;

public class SuddenLoadScreen:MonoBehaviour
{
	public static bool finishedLoading = false;
	void OnEnable()
	{
		// Cleared on enable so a true left from an earlier load does not close this screen at
		// once.
		finishedLoading = false;
	}
	// Update is called once per frame
	void Update ()
	{
		if(finishedLoading)
		{
			// Reset before destroying so the next load screen starts from false.
			finishedLoading = false;
			Object.Destroy(this.gameObject);
		}
	}
}
