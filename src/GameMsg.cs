
/// <summary>
/// MsgCenterT<int> message ids.
/// </summary>
public enum GameMsg
{
	UI_POPWINDOW = 120,
	// The player rose a level: the id that saodangUIManager and dailyTaskUIManager broadcast (122).
	PLAY_LEVEL_UP_SOUND = MsgDef.T,
}
