
/// <summary>
/// Kind of a pay item (giftType).
/// </summary>
public enum GiftType
{
	GT_COMMON,
	GT_MONTH_CARD,
	GT_GROWTH_FUND,
	GT_PAY_DAY,
	GT_LIFE_TIME_CARD,
}
