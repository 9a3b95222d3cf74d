/*
 * Server reply to a dismissal; it carries only a status code from DimissStatus.
 */
using ProtoBuf;

//开除军团成员
//服务器发给客户端
[ProtoContract]
public sealed class DimissResp
{
	[ProtoMember(1, IsRequired = true)]
	public int status;
}
