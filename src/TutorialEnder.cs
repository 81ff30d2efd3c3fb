using UnityEngine;

/// <summary>
/// On a collider tagged "TutorialEnder": touching it finishes tutorialParent.
/// </summary>
public class TutorialEnder : MonoBehaviour
{
	public TutorialObject tutorialParent;
}
