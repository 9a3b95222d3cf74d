public enum GiftType
{
	GT_COMMON = 0,
	GT_MONTH_CARD = 1,
	GT_GROWTH_FUND = 2,
	GT_PAY_DAY = 3,
	GT_LIFE_TIME_CARD = 4,
}
