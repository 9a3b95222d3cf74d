/*
 * Integer ids for rank categories, numbered 1 to 14. RankBtnItemProp checks Army to give that
 * entry's icon a fixed 80 by 80 size.
 */
using ProtoBuf;

public sealed class RankType
{
	public const int PVP = 1;
	public const int MoWang = 2;
	public const int WangZhe = 3;
	public const int XianRen = 4;
	public const int Level = 5;
	public const int Fight = 6;
	public const int Kill = 7;
	public const int ChangBanPo = 8;
	public const int QiXingGuan = 9;
	public const int Army = 10;
	public const int LimitBoss = 11;
	public const int BigMillionaire = 12;
	public const int Rank_Tianti = 13;
	public const int Rank_Tiantis = 14;
}
