
/// <summary>
/// MsgCenterT<int> battle message ids (the numbers the fighters broadcast).
/// </summary>
public enum MessageType
{
	ADD_FIGHT_WJ = 114,
	COMBACTANT_UPDATE_DAMAGE = 115,
	BATTLE_RELOADLVLSWITCH = 116,
	SOLDIER_DEAD = 117,
	SOLDIER_VANISH = 118,
	EVENT_BATTLE_END = 119,
}
