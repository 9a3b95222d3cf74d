/// <summary>
/// Eleven members with explicit values zero to ten, from LimitWuJiang first to Pay last.
/// </summary>
public enum EShowWuJiangType
{
	
	LimitWuJiang = 0,
	
	LoginGift = 1,
	
	LevelGift = 2,
	
	PayGift = 3,
	
	LookForGift = 4,
	
	PayDayGift = 5,
	
	FightReward = 6,
	
	DailyPayGift = 7,
	
	MonthCarGift = 8,
	
	Roulette = 9,
	
	Pay = 10,
}
