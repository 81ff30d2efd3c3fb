/// <summary>
/// Seven icon kinds, in order: four directions, then Cant, Shuriken and Sword.
/// </summary>
public enum AlertIcon
{
	Up,
	Down,
	Left,
	Right,
	Cant,
	Shuriken,
	Sword,
}
