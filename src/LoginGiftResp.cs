/*
 * Protobuf message carrying the login gift list; CopyFrom empties this list and appends sou's
 * items, keeping the same list instance.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class LoginGiftResp
{
	[ProtoMember(1, IsRequired = true)]
	public List<LoginGiftItem> items;

	public LoginGiftResp()
	{
		items = new List<LoginGiftItem>();
	}

	public void CopyFrom(LoginGiftResp sou)
	{
		items.Clear();
		items.AddRange(sou.items);
	}
}
