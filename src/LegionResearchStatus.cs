/// <summary>
/// Integer constants 0 to 7 naming research outcome codes, from experience gained or level-up to
/// refusal reasons.
/// </summary>
public sealed class LegionResearchStatus
{
    public const int AddExp = 0;
    public const int LevelUp = 1;
    public const int NotInLegion = 2;
    public const int NoCount = 3;
    public const int LegionLevelTooLow = 4;
    public const int MaxTechLevel = 5;
    public const int CurrentLegionMaxTechLevel = 6;
    public const int MoneyNotEnough = 7;
}
