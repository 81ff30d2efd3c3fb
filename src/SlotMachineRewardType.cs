/// <summary>
/// Six slot machine rewards; None is 0, the value unset fields hold.
/// </summary>
public enum SlotMachineRewardType
{
	None,
	Keys,
	RandomCharacter,
	Revive,
	Rubies,
	Sakura,
}
