/*
 * Protobuf page of ChatHead entries under a title; the heads list starts empty, not null.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class ChatHeadsPage
{
	[ProtoMember(1, IsRequired = true)]
	public string title;
	[ProtoMember(2, IsRequired = true)]
	public List<ChatHead> heads;

	public ChatHeadsPage()
	{
		heads = new List<ChatHead>();
	}
}
