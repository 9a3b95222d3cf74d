/// <summary>
/// Explicit states NotStart, Started and Done, with values zero, one and two.
/// </summary>
public enum EHuBaoStatus
{
	
	NotStart = 0,
	
	Started = 1,
	
	Done = 2,
}
