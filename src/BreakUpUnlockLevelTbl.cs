/// <summary>
/// Finds the highest break level a player level has unlocked by scanning the table's breakLevel
/// keys from last to first and returning the first whose unlockLevel is at most playerLevel, or 0
/// if none; e.g. unlock levels 10, 20, 30 for keys 1, 2, 3 give 2 at level 25.
/// </summary>
public sealed class BreakUpUnlockLevelTbl
{
    public const string tblName = "breakupunlocklevel";
    public const string breakLevel = "breakLevel";
    public const string unlockLevel = "unlockLevel";
    /// <summary>
    /// 当前等级可以升破的等级，如果等级不足，返回0
    /// </summary>
    public static int getCurrentMaxBreakLevel(int playerLevel)
    {
        IResTable res = ResTableContainer.Load(tblName);
        string[] ks = res.GetCol(breakLevel);
        for (int i = ks.Length - 1; i >= 0; i--)
        {
            int uLevel = int.Parse(res.Get(ks[i], unlockLevel));
            if(playerLevel >= uLevel)
                return int.Parse(ks[i]);
        }
        return 0;
    }
}
