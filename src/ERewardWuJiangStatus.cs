/// <summary>
/// Explicit values: TODAY_CANRECEIVE zero, TODAY_RECEIVED one, FINISHED two.
/// </summary>
public enum ERewardWuJiangStatus
{
	
	TODAY_CANRECEIVE = 0,
	
	TODAY_RECEIVED = 1,
	
	FINISHED = 2,
}
