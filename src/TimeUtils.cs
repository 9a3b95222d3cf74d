
public static class TimeUtils
{
	/// <summary>
	/// The server's clock in milliseconds, as HttpWrapper keeps it running between replies.
	/// </summary>
	public static long ServerTimeMillis()
	{
		return SingletonBehaviour<HttpWrapper>.instance.ServerTime;
	}
}
