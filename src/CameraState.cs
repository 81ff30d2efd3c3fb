/// <summary>
/// Five camera states; Default, value 0, is what an unset field holds.
/// </summary>
public enum CameraState
{
	Default,
	Backward,
	Falling,
	Topdown,
	Sideview,
}
