/*
 * Protobuf contract for the mystery merchant reply, with no fields declared.
 */
using ProtoBuf;

[ProtoContract]
public sealed class MysteryMerchantResp
{
}
