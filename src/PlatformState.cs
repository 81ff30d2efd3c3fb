/// <summary>
/// Six platform states; None is 0, the value unset fields hold.
/// </summary>
public enum PlatformState
{
	None,
	Jump,
	Slide,
	Run,
	Ground,
	Normal,
}
