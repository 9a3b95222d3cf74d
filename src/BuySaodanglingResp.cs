/*
 * Protobuf reply to a saodangling purchase: a success flag, the updated player info and the bought
 * package item.
 */
using ProtoBuf;

[ProtoContractAttribute()]
public sealed class BuySaodanglingResp
{
	
	public BuySaodanglingResp()
	{
	}
	
	[ProtoMemberAttribute(1, IsRequired = true)]
	public bool success;
	
	[ProtoMemberAttribute(2, IsRequired = true)]
	public PlayerInfo playerInfo;
	
	[ProtoMemberAttribute(3, IsRequired = true)]
	public PackageItemInfo item;
}
