// Stand-in for the Facebook SDK for Unity's FB (global namespace): no sign-in service here, so never logged in.
public static class FB
{
	public static bool IsLoggedIn
	{
		get { return false; }
	}

	public static void Logout()
	{
	}
}
