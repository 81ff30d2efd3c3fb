/// <summary>
/// Four spawn orders; Queue is 0, the value unset fields hold.
/// </summary>
public enum SpawnOrder
{
	Queue,
	Shuffle,
	ShuffleAllowRepeat,
	NoPlayDebug,
}
