/*
 * Protobuf message whose sole field is the headTexture string.
 */
using ProtoBuf;

[ProtoContract]
public sealed class CrossRank
{
	[ProtoMember(1, IsRequired = true)]
	public string headTexture;
}
