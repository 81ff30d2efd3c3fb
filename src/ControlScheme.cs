/// <summary>
/// Four control schemes; Default is 0, the value unset fields hold.
/// </summary>
public enum ControlScheme
{
	Default,
	InvisibleKeys,
	InvisibleKeysWithSwipe,
	TapToWalk,
}
