/// <summary>
/// Four skills; None is 0, the value an unset field holds.
/// </summary>
public enum CharacterSkill
{
	None,
	HorizontalSlash,
	All,
	Shuriken,
}
