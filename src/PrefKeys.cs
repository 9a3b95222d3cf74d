/// <summary>
/// PlayerPrefs key strings for the last server address and database name.
/// </summary>
public static class PrefKeys
{
	public const string LastServerAddress = "LastServerAddress";
	public const string LastServerDBName = "LastServerDBName";
}
