/*
 * Protobuf message for one chat head: name, icon and sound strings plus an integer star.
 */
using ProtoBuf;

[ProtoContract]
public sealed class ChatHead
{
	[ProtoMember(1, IsRequired = true)]
	public string name;
	[ProtoMember(2, IsRequired = true)]
	public string icon;
	[ProtoMember(3, IsRequired = true)]
	public int star;
	[ProtoMember(4, IsRequired = true)]
	public string sound;
}
