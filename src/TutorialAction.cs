public enum TutorialAction
{
	Drift,
	DriftEnd,
}
