/*
 * Protobuf request naming a daguan, a xiaoguan and a repeat count.
 */
using ProtoBuf;

[ProtoContract]
public sealed class QunXiongSaoDangReq
{
	[ProtoMember(1, IsRequired = true)]
	public int daguanID;

	[ProtoMember(2, IsRequired = true)]
	public int xiaoguanID;

	[ProtoMember(3, IsRequired = true)]
	public int count;
}
