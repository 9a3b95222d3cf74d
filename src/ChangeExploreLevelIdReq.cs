/*
 * Protobuf request message carrying one required explore level id.
 */
using ProtoBuf;

[ProtoContract]
public sealed class ChangeExploreLevelIdReq
{
	[ProtoMember(1, IsRequired = true)]
	public int levelId;
}
