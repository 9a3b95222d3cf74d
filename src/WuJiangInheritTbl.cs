/// <summary>
/// Static getters that each read one integer column from the row keyed "1" of the wujianginherit
/// resource table through ResTableFullNameWrapper.GetIntItem. The string constants are the column
/// names. Every getter reads that same fixed row, so the table supplies a single set of values, and
/// each call does a fresh lookup. GetNormalDefense reads the "normaldefense" column through the
/// constant named normaldenfense.
/// </summary>
public sealed class WuJiangInheritTbl
{
    public const string tblName = "wujianginherit";

    public const string life = "life";
    public const string hurt = "hurt";
    public const string hit = "hit";
    public const string normaldenfense = "normaldefense";
    public const string dodge = "dodge";
    public const string crit = "crit";
    public const string magicdefense = "magicdefense";

    public static int GetLife()
    {
        return ResTableFullNameWrapper.GetIntItem(tblName, 1.ToString(), life);
    }

    public static int GetHurt()
    {
        return ResTableFullNameWrapper.GetIntItem(tblName, 1.ToString(), hurt);
    }

    public static int GetHit()
    {
        return ResTableFullNameWrapper.GetIntItem(tblName, 1.ToString(), hit);
    }

    public static int GetNormalDefense()
    {
        return ResTableFullNameWrapper.GetIntItem(tblName, 1.ToString(), normaldenfense);
    }

    public static int GetDodge()
    {
        return ResTableFullNameWrapper.GetIntItem(tblName, 1.ToString(), dodge);
    }

    public static int GetCrit()
    {
        return ResTableFullNameWrapper.GetIntItem(tblName, 1.ToString(), crit);
    }

    public static int GetMagicDefense()
    {
        return ResTableFullNameWrapper.GetIntItem(tblName, 1.ToString(), magicdefense);
    }
}
