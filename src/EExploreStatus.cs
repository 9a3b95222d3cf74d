/// <summary>
/// Three states, NotStart, Started and Done, implicitly numbered zero to two.
/// </summary>
public enum EExploreStatus
{
	
	NotStart,
	
	Started,
	
	Done,
}
