
/// <summary>
/// MsgCenterT<int> message ids of the start screen.
/// </summary>
public enum MsgT
{
	// The nickname window broadcasts 1001 when it goes back to the start screen.
	StartUI_NickBack = WorkMsg.Notify_ResetZone,
	StartUI_Restart = 1003,
}
