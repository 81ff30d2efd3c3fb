/// <summary>
/// Names go into saved keys, so Sword gives "EQUIPPED_Sword"; renaming a member orphans saved
/// choices.
/// </summary>
public enum Equipment
{
	Scarf,
	Shuriken,
	Sword,
}
