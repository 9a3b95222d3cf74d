/// <summary>
/// Three progress states, NotStart, Started and Passed, numbered zero to two.
/// </summary>
public enum EAlwaysAttackStatus
{
	
	NotStart,
	
	Started,
	
	Passed,
}
