
/// <summary>
/// Tabs of the reward window (jiangliUIManager.OnJiangLiItemClick ids).
/// </summary>
public static class ETabType
{
	public const int KD = 2;	// 每日登陆奖励
	public const int TL = 3;	// 达成等级领取大礼
	public const int CS = 10;	// 财神送礼
	public const int ZL = 11;	// 战力奖励
}
