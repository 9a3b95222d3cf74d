/// <summary>
/// Three members with explicit values: PayGift zero, DailyPay one, SpendGold two.
/// </summary>
public enum ENewActivities
{
	
	PayGift = 0,
	
	DailyPay = 1,
	
	SpendGold = 2,
}
