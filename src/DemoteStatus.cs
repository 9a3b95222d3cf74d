//撤销副总理的返回状态
public sealed class DemoteStatus
{
	public const int status_Success = 0;
	public const int status_NoSuchArmy = 1;
	public const int status_NoAutority = 2;
	/// <summary>
	/// Even on status 3, the detail window copies the reply's member and passes it to doUpdate.
	/// </summary>
	public const int status_TargetIsNotSubChief = 3;
}
