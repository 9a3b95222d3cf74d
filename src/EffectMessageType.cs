
/// <summary>
/// MsgCenterT<int> battle message ids as the test battle window names them (same ids as MessageType).
/// </summary>
public enum EffectMessageType
{
	EffectAfterCalcHp = MessageType.ADD_FIGHT_WJ,
	EffectSingleCalcHp = MessageType.COMBACTANT_UPDATE_DAMAGE,
	EffectAfterCalcDie = MessageType.SOLDIER_DEAD,
	EffectAfterDisappear = MessageType.SOLDIER_VANISH,
	EffectBeginBattle = MessageType.EVENT_BATTLE_END,
}
