
public sealed class VIPLevelGiftWrapper
{
	private static readonly VIPLevelGiftWrapper instance = new VIPLevelGiftWrapper();

	public static VIPLevelGiftWrapper Instance
	{
		get { return instance; }
	}

	/// <summary>
	/// Whether the gift of vipLevel is in the given status (0 not yet, 1 can take, 2 taken).
	/// </summary>
	public bool isVIPLevelGiftOpen(int vipLevel, int status)
	{
		VIPLevelGiftItem item = SingletonBehaviour<HttpWrapper>.instance.GetVIPLevelGiftItem(vipLevel);
		return item != null && item.status == status;
	}
}
