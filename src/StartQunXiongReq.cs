/*
 * Protobuf request to start a fight on one daguan and xiaoguan with a list of wuJiang strings,
 * which starts empty.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public sealed class StartQunXiongReq
{
	[ProtoMember(1, IsRequired = true)]
	public int daGuanId;

	[ProtoMember(2, IsRequired = true)]
	public int xiaoGuanId;

	[ProtoMember(3, IsRequired = true)]
	public List<string> wuJiangs;

	public StartQunXiongReq()
	{
		wuJiangs = new List<string>();
	}
}
