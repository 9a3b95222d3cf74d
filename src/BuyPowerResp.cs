using ProtoBuf;

/// <summary>
/// Reply to a stamina purchase. It holds the purchase state together with the updated player info.
/// </summary>
[ProtoContract]
public sealed class BuyPowerResp
{
	[ProtoMember(1, IsRequired = true)]
	public BuyResp resp;
	
	[ProtoMember(2, IsRequired = true)]
	public PlayerInfo playerInfo;
	[ProtoMember(3, IsRequired = true)]
	public bool success;
	[ProtoMember(4, IsRequired = true)]
	public int freeCount;
	[ProtoMember(5, IsRequired = true)]
	public int deductType;
	[ProtoMember(6, IsRequired = true)]
	public int deductCount;
	[ProtoMember(7, IsRequired = true)]
	public int resultCode;
}
