/// <summary>
/// Repeats PlatformState at the same values (trap states are cast to it), then adds its own.
/// </summary>
public enum AlertState
{
	None,
	Jump,
	Slide,
	Run,
	Ground,
	Normal,
	Drift,
	Attack,
}
