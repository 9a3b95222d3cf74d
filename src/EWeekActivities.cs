/// <summary>
/// Ten members numbered zero to nine by declaration order, with Roulette first.
/// </summary>
public enum EWeekActivities
{
	
	Roulette,
	
	LimitWuJiang,
	
	BuyPower,
	
	XianRen,
	
	HengSao,
	
	PVE,
	
	LegionBoss,
	
	PVEDoubleSoul,
	
	JuBaoPen,
	
	Dice,
}
