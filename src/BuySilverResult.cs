using ProtoBuf;

/// <summary>
/// Result of a single silver purchase, holding the multiplier and the amount of silver gained.
/// </summary>
[ProtoContract]
public sealed class BuySilverResult
{
	/// <summary>
	/// 倍数
	/// </summary>
	[ProtoMember(1, IsRequired = true)]
	public int multiple;

	/// <summary>
	/// 银币数量
	/// </summary>
	[ProtoMember(2, IsRequired = true)]
	public int addSilver;

}
