/*
 * Protobuf request wrapping one GuideListPB as its only field.
 */
using ProtoBuf;

[ProtoContract]
public sealed class GuideFinishReq
{
	[ProtoMember(1, IsRequired = true)]
	public GuideListPB guideList;
}
