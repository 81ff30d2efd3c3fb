/// <summary>
/// The int value keys the saved level ("BuffSkillLevel"+value) and indexes skillActivateEffects.
/// </summary>
public enum BuffSkills
{
	None,
	BulletTime,
	BackStep,
	RunStep,
	SlashAll,
	ComboMaker,
	UnlimitedShuriken,
	Sprint,
	Magnet,
	SpeedUp,
	ExtraLife,
	AllRange,
}
