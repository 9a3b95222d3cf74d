/*
 * Server reply to a settings change, with a status and, on status 0, the updated legion.
 */
using ProtoBuf;

//军团设置
//服务器发给客户端
[ProtoContract]
public sealed class LegionSetResp
{
	[ProtoMember(1, IsRequired = true)]
	public int status;
	
	//status == 0时，会下发军团变化后的数据体
	[ProtoMember(2, IsRequired = true)]
	public LegionInfo legion;
}
