//退出战队的返回状态
public sealed class QuitStatus
{
	public const int status_Success = 0;
	public const int status_NotInTheArmy = 1;
	public const int status_NoSuchArmy = 2;
	/// <summary>
	/// Status 3 is shown like any other code, using the text under QuitStatus_3.
	/// </summary>
	public const int status_ChiefCanNotQuit = 3;
}
