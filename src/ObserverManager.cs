
/// <summary>
/// 数据变化通知: 把通知作为 MsgCenterT&lt;int&gt; 消息发给订阅者.
/// </summary>
public sealed class ObserverManager
{
	// The cached MoWangResp was replaced or merged; the message carries it.
	public const int MOWANG_RESP_CHANGED = 128;

	private static readonly ObserverManager instance = new ObserverManager();

	public static ObserverManager Instance
	{
		get { return instance; }
	}

	public void Post(int notification, object data)
	{
		MsgCenterT<int>.instance.Broadcast(notification, data);
	}
}
