/// <summary>
/// MoveList.StartTutorial turns every move off for any value but None.
/// </summary>
public enum TutorialAction
{
	None,
	Drift,
	DriftEnd,
}
