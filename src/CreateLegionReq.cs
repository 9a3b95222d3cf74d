/*
 * Protobuf request carrying the new legion's name and flag.
 */
using ProtoBuf;

[ProtoContract]
public sealed class CreateLegionReq {
	[ProtoMember(1, IsRequired = true)]
	public string name;
	[ProtoMember(2, IsRequired = true)]
	public string flag;
}
