/// <summary>
/// Explicit values start at one, so zero names no member here.
/// </summary>
public enum ERankRewardType
{
	
	Roulette = 1,
	
	LimitWuJiang = 2,
	
	BigMillionaire = 3,
}
