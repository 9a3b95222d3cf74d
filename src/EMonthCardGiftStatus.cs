/// <summary>
/// Same three states as ELifeTimeCardGiftStatus, numbered zero to two, but a separate type.
/// </summary>
public enum EMonthCardGiftStatus
{
	
	CanNotBuy,
	
	CanBuy,
	
	CanReceive
}
