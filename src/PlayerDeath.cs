/// <summary>
/// The int value is the tip group (TipDatabase); None is negative, for a random tip.
/// </summary>
public enum PlayerDeath
{
	None = -1,
	TrapJump = 3,
	TrapSlide,
	TrapStatic,
	Mook,
	Berserker,
	Pitfall,
	Boss,
	Groggy,
	Projectile,
	Jumper,
	SuddenMook,
}
