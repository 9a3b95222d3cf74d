/// <summary>
/// Integer codes, 1 through 8, for the kinds of drop source, kept as plain constants rather than as
/// an enum.
/// </summary>
public sealed class DropSourceType
{
    public const int PVE = 1;
    public const int LIEZHUAN = 2;
    public const int PVP = 3;
    public const int AlwaysAttack = 4;
    public const int JJCExchange = 5;
    public const int GCBZExchange = 6;
    public const int HengSao = 7;
    public const int QunXiong = 8;
}
