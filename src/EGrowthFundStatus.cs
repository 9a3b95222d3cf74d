/// <summary>
/// Three states, NotBought, CanReceive and Received, numbered zero to two.
/// </summary>
public enum EGrowthFundStatus
{
	
	NotBought,
	
	CanReceive,
	
	Received,
}
