//开除军团成员的返回状态
public sealed class DimissStatus
{
	public const int status_Success = 0;
	public const int status_NoAuthority = 1;
	/// <summary>
	/// Status 2 is handled like success: the window closes and the member is removed through
	/// doDelete.
	/// </summary>
	public const int status_TargetNotInTheArmy = 2;
	public const int status_NoSuchArmy = 3;
	/// <summary>
	/// Status 4 only shows a warning, and the detail window stays open.
	/// </summary>
	public const int status_CanNotDismissTarget = 4;
}
