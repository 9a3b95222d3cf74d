
/// <summary>
/// Tabs of the reward window (jiangliUIManager.OnJiangLiItemClick ids).
/// </summary>
public static class JiangLiType
{
	public const int PayFirstGift = 0;		// 初回充值
	public const int PayHighGift = 5;		// 充值限时奖励
	public const int LookForFreeGift = 8;	// 特惠寻访
	public const int PayDayGift = 9;		// 充值送好礼
	public const int FightReward = 11;		// 战力奖励
	public const int DailyPayGift = 12;		// 每日充值
	public const int FindHouse = 14;		// 招募宝物
}
