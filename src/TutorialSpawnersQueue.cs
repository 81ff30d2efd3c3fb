/*
 * Exposes its latest instance through a static field set in the constructor, along with an array
 * of queued transforms.
 */
using UnityEngine;

public class TutorialSpawnersQueue : MonoBehaviour 
{
	public static TutorialSpawnersQueue current;
	public Transform[] tutorialQueue;

	public TutorialSpawnersQueue()
	{
		current = this;
	}
}
