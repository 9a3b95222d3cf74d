
/// <summary>
/// MsgCenterT<int> message ids.
/// </summary>
public enum MsgIDEnum
{
	rouletteListUpdate = 121,
}
