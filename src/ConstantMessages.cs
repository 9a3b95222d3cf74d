
/// <summary>
/// MsgCenterT<int> battle message ids.
/// </summary>
public static class ConstantMessages
{
	public const int COMBO_END = 123;
	// Raised by BattleCamera when the boss comes into view.
	public const int MSG_BOSS_COME = 124;
	public const int MSG_SOUL_ARRIVED = 126;
	// The id limitbossbattleUIManager starts its battle on.
	public const int START_PVE = 129;
}
