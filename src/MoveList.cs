/// <summary>
/// The moves the player may make. All are allowed outside tutorials.
/// </summary>
[System.Serializable]
public class MoveList
{
	public bool moveLeft = true;
	public bool moveRight = true;
	public bool jump = true;
	public bool slide = true;
	public bool tapAttack = true;
	public bool shuriken = true;

	/// <summary>
	/// The drift actions teach the corner drift, which the swipe performs before any of these
	/// checks, so every move here is turned off and enemies spawn in the middle lane. A step with
	/// no action (None) keeps every move.
	/// </summary>
	public void StartTutorial(TutorialAction tutorialAction)
	{
		if (tutorialAction != TutorialAction.None)
			SetAll(false);
	}

	public void EndTutorial()
	{
		SetAll(true);
	}

	void SetAll(bool allowed)
	{
		moveLeft = moveRight = jump = slide = tapAttack = shuriken = allowed;
	}
}
