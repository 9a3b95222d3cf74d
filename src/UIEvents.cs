
/// <summary>
/// MsgCenterT<int> message ids.
/// </summary>
public enum UIEvents
{
	// pvexiaoguandetailUIManager starts a stage battle on 125 (MsgDef.W).
	PVE_StartFight = MsgDef.W,
}
