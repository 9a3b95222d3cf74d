/// <summary>
/// Names of the localization resource table and its key, value and base64-flag columns.
/// </summary>
public sealed class LocalizationTbl 
{
    public const string tblName = "localization";
    public const string keyName = "key";
    public const string valueName = "value";
    public const string isBase64 = "base64";
}
