/*
 * Client request to demote a sub-chief, naming the acting player, the legion id and the target
 * member's id.
 */
using ProtoBuf;

//撤销副总理
//客户端发给服务器
[ProtoContract]
public sealed class DemoteReq
{
	[ProtoMember(1, IsRequired = true)]
	public string playerId;
	[ProtoMember(2, IsRequired = true)]
	public int armyId;
	[ProtoMember(3, IsRequired = true)]
	public string memberId;
}
