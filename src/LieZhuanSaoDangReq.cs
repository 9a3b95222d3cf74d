/*
 * Protobuf request message with three required fields: wuJiangName, xiaoguanId and count.
 */
using ProtoBuf;

[ProtoContract]
public sealed class LieZhuanSaoDangReq
{
	[ProtoMember(1, IsRequired = true)]
	public string wuJiangName;

	[ProtoMember(2, IsRequired = true)]
	public int xiaoguanId;

	[ProtoMember(3, IsRequired = true)]
	public int count;
}
