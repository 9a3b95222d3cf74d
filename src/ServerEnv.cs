/// <summary>
/// Reports the server as ready only when the HttpBehaviour instance exists and its F string is
/// non-empty.
/// </summary>
public static class ServerEnv
{
	public static bool ServerOK()
	{
		return HttpBehaviour.instance != null && !string.IsNullOrEmpty(HttpBehaviour.instance.F);
	}
}
