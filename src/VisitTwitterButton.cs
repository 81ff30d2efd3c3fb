/*
 * Opens a social network page in the system browser when the object's collider is clicked.
 */
using UnityEngine;

public class VisitTwitterButton : MonoBehaviour
{
	private void OnMouseDown()
	{
		Application.OpenURL("https://twitter.com/");
	}
}
