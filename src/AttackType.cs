/// <summary>
/// Four attack kinds, with None first as the default value, zero.
/// </summary>
public enum AttackType
{
	None,
	Slash,
	NoSlash,
	Shuriken,
}
