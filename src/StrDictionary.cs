
public static class StrDictionary
{
	/// <summary>
	/// The localized text for a server result code, under the key "resultCode_" + code.
	/// </summary>
	public static string GetFormatStr(int resultCode)
	{
		return Localization.instance.Get("resultCode_" + resultCode);
	}
}
