
/// <summary>
/// 主城界面用到的常量.
/// </summary>
public static class GameDefines
{
	public const string zhangfeiName = "wujiang_zhangfei";
	// The kneeling zhangfei waits in the main city until the player passes this level.
	public const int zhangfeiId = 3;

	public const float mainWuJiangScale = 0.6f;
	// Models are built this far to the left, out of view, before being placed.
	public const float mainWuJiangHideX = -100f;
	public const float wujiangPlaneShadowTiling = 0.03f;
	public const float defaultNormalFadeTime = 0.1f;

	public const string colon = "：";
	public const float mainChatTimeDelta = 5f;
	public const float mainPanelSayTimeDelta = 1f;
}
