/*
 * Opens a social network page in the system browser when the object's collider is clicked.
 */
using UnityEngine;

public class VisitFacebookButton : MonoBehaviour
{
	private void OnMouseDown()
	{
		Application.OpenURL("https://fb.me/");
	}
}
