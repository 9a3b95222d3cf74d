
/// <summary>
/// MsgCenterT<int> message ids.
/// </summary>
public static class Messages
{
	// Broadcast when a kill battle ends; the same id the other battle-end windows broadcast (3).
	public const int PVE_KILL_NOTICE = 3;
	public const int OnPayGiftChange = 107;
}
