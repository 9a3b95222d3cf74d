/*
 * Server reply to a quit request; it carries only a status code from QuitStatus.
 */
using ProtoBuf;

//退出战队
//服务器发给客户端
[ProtoContract]
public sealed class QuitResp
{
	[ProtoMember(1, IsRequired = true)]
	public int status;
}
