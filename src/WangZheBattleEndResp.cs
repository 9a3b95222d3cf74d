/*
 * Protobuf response with a win flag and the updated WangZheInfo.
 */
using ProtoBuf;

[ProtoContract]
public sealed class WangZheBattleEndResp
{
	[ProtoMember (1, IsRequired = true)]
	public bool isWin;
	
	[ProtoMember (2, IsRequired = true)]
	public WangZheInfo wangZheInfo;
}
