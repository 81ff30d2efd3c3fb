/// <summary>
/// The gear the store is previewing.
/// </summary>
public static class GearUseSystem
{
	public static int currentGearId;
}
