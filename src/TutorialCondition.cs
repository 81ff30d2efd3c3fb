/// <summary>
/// Twelve tutorial conditions; Default is 0, the value unset fields hold.
/// </summary>
public enum TutorialCondition
{
	Default,
	BuffTutorial,
	CollectRubies,
	AvoidCollectTutorial,
	ShurikenTutorial,
	SwipeTurnTutorial,
	SwipeKillTutorial,
	SlashAllTutorial,
	GeneralTutorial,
	KillTutorial,
	TapTutorial,
	Ready,
}
