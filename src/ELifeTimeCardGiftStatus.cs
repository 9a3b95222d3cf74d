/// <summary>
/// Three states, CanNotBuy, CanBuy and CanReceive, implicitly numbered zero to two.
/// </summary>
public enum ELifeTimeCardGiftStatus
{
	
	CanNotBuy,
	
	CanBuy,
	
	CanReceive
}
