/*
 * Protobuf request that carries how many saodangling items to buy, as field 1.
 */
using ProtoBuf;

[ProtoContractAttribute()]
public sealed class BuySaodanglingReq
{
	
	public BuySaodanglingReq()
	{
	}
	
	[ProtoMemberAttribute(1, IsRequired = true)]
	public int count;
}
