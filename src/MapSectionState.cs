/// <summary>
/// Seven map section states; Default is 0, the unset value.
/// </summary>
public enum MapSectionState
{
	Default,
	Falling,
	PrepareFalling,
	Backward,
	Standing,
	Walk,
	Platform,
}
