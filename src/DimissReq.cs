/*
 * Client request to dismiss a member, naming the acting player, the legion id and the target
 * member's id.
 */
using ProtoBuf;

//开除军团成员
//客户端发给服务器
[ProtoContract]
public sealed class DimissReq
{
	[ProtoMember(1, IsRequired = true)]
	public string playerId;
	[ProtoMember(2, IsRequired = true)]
	public int armyId;
	[ProtoMember(3, IsRequired = true)]
	public string memberId;
}
