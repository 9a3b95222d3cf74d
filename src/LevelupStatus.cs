/// <summary>
/// Five outcomes, AddExp through NoYaoShui, implicitly numbered zero to four.
/// </summary>
public enum LevelupStatus
{
	
	AddExp,
	
	Levelup,
	
	MaxLevel,
	
	PlayerLevel,
	
	NoYaoShui,
}
