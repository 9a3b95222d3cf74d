
/// <summary>
/// MsgCenterT<int> message ids raised in battle.
/// </summary>
public enum EventID
{
	UseSkillSilence = 127,
}
