
/// <summary>
/// MsgCenterT<int> message ids.
/// </summary>
public static class MsgEventType
{
	// hubaoUIManager takes the opponent of a plunder or rob battle on id 29.
	public const int StartPlunderOrRob = 29;
}
