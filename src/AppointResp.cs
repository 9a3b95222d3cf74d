/*
 * Server reply to an appointment, carrying the result status, the updated member record and the
 * member type that results.
 */
using ProtoBuf;

//任命职位
//服务器发给客户端
[ProtoContract]
public sealed class AppointResp
{
	[ProtoMember(1, IsRequired = true)]
	public int status;

	[ProtoMember(2, IsRequired = true)]
	public LegionMember member;

	[ProtoMember(3, IsRequired = true)]
	public string memberType;
}
