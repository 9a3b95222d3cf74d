
/// <summary>
/// MsgCenterT<int> battle message ids.
/// </summary>
public static class LevelMsgType
{
	/// <summary>
	/// The first three ids alias MessageType values, so they follow that enum.
	/// </summary>
	public const int AddPerson = (int)MessageType.ADD_FIGHT_WJ;
	public const int DecreaseBlood = (int)MessageType.COMBACTANT_UPDATE_DAMAGE;
	public const int LevelLoaded = (int)MessageType.BATTLE_RELOADLVLSWITCH;
	/// <summary>
	/// GradeUp and GradeClear are bare literals, tied to no MessageType member.
	/// </summary>
	public const int GradeUp = 138;
	public const int GradeClear = 139;
}
