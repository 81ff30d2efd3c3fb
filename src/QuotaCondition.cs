/// <summary>
/// Six quota kinds; NoQuota is 0, the value unset fields hold.
/// </summary>
public enum QuotaCondition
{
	NoQuota,
	KillQuota,
	TimeQuota,
	Tutorial,
	Collect,
	Platformer,
}
