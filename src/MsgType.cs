
/// <summary>
/// MsgCenterT<int> message ids.
/// </summary>
public enum MsgType
{
	// The detail window starts a stage battle on 125 (MsgDef.W), which liezhuanUIManager takes.
	PVELieZhuanBegin = MsgDef.W,
}
