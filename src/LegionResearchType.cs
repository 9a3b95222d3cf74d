/// <summary>
/// Integer constants 0 to 2 naming research kinds: contribution, gold and token.
/// </summary>
public sealed class LegionResearchType
{
    public const int Contribution = 0;
    public const int Gold = 1;
    public const int Token = 2;
}
