/*
 * Protobuf contract for the mail things reply; it declares no fields.
 */
using ProtoBuf;

[ProtoContract]
public sealed class MailthingsResp
{
}
