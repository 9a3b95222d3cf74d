/// <summary>
/// Result of a break attempt.
/// </summary>
public enum BreakupStatus
{
	
	Success,
	
	NotEnoughSoul,
	
	MaxBreakLevel,
}
