/*
 * Server reply to a demotion, with a status and the target's refreshed member record.
 */
using ProtoBuf;

//撤销副总理
//服务器发给客户端
[ProtoContract]
public sealed class DemoteResp
{
	[ProtoMember(1, IsRequired = true)]
	public int status;

	[ProtoMember(2, IsRequired = true)]
	public LegionMember member;
}
