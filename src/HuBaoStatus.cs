
/// <summary>
/// Status of an escort slot (HuBaoItem.status): 0 is an open slot, ready for a new escort.
/// </summary>
public enum HuBaoStatus
{
	UnLocked = 0,
}
