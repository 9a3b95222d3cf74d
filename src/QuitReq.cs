/*
 * Client request to leave a legion; it sends only the acting player and the legion id, not a
 * member id.
 */
using ProtoBuf;

//退出战队
//客户端发给服务器
[ProtoContract]
public sealed class QuitReq
{
	[ProtoMember(1, IsRequired = true)]
	public string playerId;
	[ProtoMember(2, IsRequired = true)]
	public int armyId;
}
