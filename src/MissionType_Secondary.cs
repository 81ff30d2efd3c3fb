/// <summary>
/// Eight secondary mission kinds; Mooks is 0, the unset value.
/// </summary>
public enum MissionType_Secondary
{
	Mooks,
	BuffMagnet,
	BuffMultiplier,
	BuffShuriken,
	BuffSpeed,
	Berserker,
	Jumper,
	SuddenMook,
}
