/// <summary>
/// Explicit states zero to three, from UnFinished through Completed and LimitCompleted to Received.
/// </summary>
public enum EGoalTaskStatus
{
	
	UnFinished = 0,
	
	Completed = 1,
	
	LimitCompleted = 2,
	
	Received = 3,
}
