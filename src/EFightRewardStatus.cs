/// <summary>
/// SUCCESS is zero, and the other three results follow as one to three.
/// </summary>
public enum EFightRewardStatus
{
	
	SUCCESS = 0,
	
	RECEIVED,
	
	FIGHT_NOTENOUGH,
	
	NO_COUNT,
}
