/*
 * Fieldless protobuf contract; it carries no data beyond its own type.
 */
using ProtoBuf;

[ProtoContract]
public sealed class BasicResp
{
}
