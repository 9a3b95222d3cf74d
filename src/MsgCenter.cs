/// <summary>
/// The scene's message hub on int ids, reached as MsgCenterT&lt;int&gt;.instance.
/// </summary>
public sealed class MsgCenter : MsgCenterT<int>
{
	public enum MsgT
	{
		ClearEmbattledWorldEffect = 140,
	}
}
