/*
 * Protobuf reply to a silver purchase, with the updated BuySilver state, player info and one
 * result per draw.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public sealed class BuySilverResp
{
	[ProtoMember(1, IsRequired = true)]
	public BuySilver resp;

	[ProtoMember(2, IsRequired = true)]
	public int multiple;

	[ProtoMember(3, IsRequired = true)]
	public int addSilver;

	[ProtoMember(4, IsRequired = true)]
	public PlayerInfo playerInfo;

	[ProtoMember(5, IsRequired = true)]
	public List<BuySilverResult> results;

	public BuySilverResp ()
	{
		// results starts as an empty list rather than null.
		results = new List<BuySilverResult> ();
	}
}
