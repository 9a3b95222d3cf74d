/*
 * Protobuf message pairing a HuBaoResp with a list of HuSongItem entries.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class InitHuBaoResp
{
	[ProtoMember(1, IsRequired = true)]
	public HuBaoResp resp;
	[ProtoMember(2, IsRequired = true)]
	public List<HuSongItem> items;

	/// <summary>
	/// The items list starts empty and is never null.
	/// </summary>
	public InitHuBaoResp()
	{
		items = new List<HuSongItem>();
	}
}
