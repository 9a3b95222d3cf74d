/*
 * Protobuf login reply with a status code and user id as required fields 1 and 2.
 */
using System.Security.Cryptography;
using ProtoBuf;
using ProtoBuf.Meta;

[ProtoContract]
public sealed class ZhmjPLayerZoneLoginResponse {
	[ProtoMember(1, IsRequired=true)]
	public int status { get; set; }

	[ProtoMember(2, IsRequired=true)]
	public int userId { get; set; }
}
