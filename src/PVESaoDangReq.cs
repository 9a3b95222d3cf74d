/*
 * Protobuf request message with required daguanID, xiaoguanID and count fields.
 */
using ProtoBuf;

/// <summary>
/// 扫荡
/// </summary>
[ProtoContract]
public sealed class PVESaoDangReq
{
	[ProtoMember(1, IsRequired = true)]
	public int daguanID;
	
	[ProtoMember(2, IsRequired = true)]
	public int xiaoguanID;
	
	[ProtoMember(3, IsRequired = true)]
	public int count;
}
