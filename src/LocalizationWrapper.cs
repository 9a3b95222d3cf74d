/*
 * Resolves a localized string. Localization is tried first, then a "localization" resource table
 * whose values may be stored Base64-encoded.
 */
using System;
using System.Text;

public sealed class LocalizationWrapper
{
    /// <summary>
    /// Decodes Base64 into UTF-8 text. Convert.FromBase64String throws FormatException on malformed
    /// input.
    /// </summary>
    private static string FromBase64Str(string str)
    {
        var res = Convert.FromBase64String(str);
        return UTF8Encoding.UTF8.GetString(res, 0, res.Length);
    }
    
    public static string getLocalStr(string key)
    {
        var localVal = Localization.instance.Get(key);

        // An empty result, or one equal to the key itself, is treated as missing and triggers the
        // table lookup.
        if (string.IsNullOrEmpty(localVal) || localVal == key)
        {
            var tbl = ResTableContainer.Get(LocalizationTbl.tblName);
            if (tbl != null && tbl.HasKey(key))
            {
                var vals = tbl.GetRow(key, LocalizationTbl.valueName, LocalizationTbl.isBase64);
                // Only the flag "1" means the stored value is Base64. Any other value returns it
                // as written.
                if (vals[1] == "1")
                {
                    return FromBase64Str(vals[0]);
                }
                else
                    return vals[0];
            }
        }

        // Reached when the table or the row is absent. The Localization result is returned even if
        // it is empty or equal to the key.
        return localVal;
        
    }
}
