//任命职位的返回状态
public sealed class AppointStatus
{
	public const int status_Success = 0;
	public const int status_NoAuthority = 1;
	/// <summary>
	/// Status 2: the member detail window shows a warning, then asks its caller to remove this
	/// member.
	/// </summary>
	public const int status_NoSuchMember = 2;
	public const int status_NoSuchArmy = 3;
	/// <summary>
	/// Status 4: the window warns, then refreshes the member from the reply's member when one is
	/// present.
	/// </summary>
	public const int status_MaxCount = 4;
}
