/*
 * Protobuf message reporting a battle outcome: a win flag, a HuBaoResp, the integers type, val and
 * gold, player info and a list of package items, all marked required.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class HuBaoBattleEndResp
{
	[ProtoMember(1, IsRequired = true)]
	public bool isWin;
	[ProtoMember(2, IsRequired = true)]
	public HuBaoResp resp;
	[ProtoMember(3, IsRequired = true)]
	public int type;
	[ProtoMember(4, IsRequired = true)]
	public int val;
	[ProtoMember(5, IsRequired = true)]
	public int gold;
	[ProtoMember(6, IsRequired = true)]
	public PlayerInfo playerInfo;
	[ProtoMember(7, IsRequired = true)]
	public List<PackageItemInfo> items = new List<PackageItemInfo>();
}
