/// <summary>
/// All is 6 here, unlike EnemySpawn.SpawnPosition, where All is 0.
/// </summary>
public enum LanePosition
{
	Left,
	Middle,
	Right,
	NoLeft,
	NoMiddle,
	NoRight,
	All,
}
