using System.Collections.Generic;

/// <summary>
/// The qiji items the player holds, newest first when added forward.
/// </summary>
public sealed class QijiManager
{
	public List<QijiItem> items = new List<QijiItem>();

	public List<QijiItem> AddQijiItemRespItems(List<QijiItem> respItems, bool forward = false)
	{
		if (forward)
		{
			items.InsertRange(0, respItems);
		}
		else
		{
			items.AddRange(respItems);
		}
		return respItems;
	}
}
