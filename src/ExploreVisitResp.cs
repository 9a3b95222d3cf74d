/*
 * Protobuf reply to an explore visit, numbered 1 to 6: success flag, reward items, player info,
 * WuJiangBase entries, package items and a nested ExploreResp.
 */
using ProtoBuf;

[ProtoContract]
public sealed class ExploreVisitResp
{
	[ProtoMember(1, IsRequired = true)]
	public bool success;
	[ProtoMember(2, IsRequired = true)]
	public System.Collections.Generic.List<RewardItem> rewardItems = new System.Collections.Generic.List<RewardItem>();
	[ProtoMember(3, IsRequired = true)]
	public PlayerInfo playerInfo;
	[ProtoMember(4, IsRequired = true)]
	public System.Collections.Generic.List<WuJiangBase> infos = new System.Collections.Generic.List<WuJiangBase>();
	[ProtoMember(5, IsRequired = true)]
	public System.Collections.Generic.List<PackageItemInfo> packageItems = new System.Collections.Generic.List<PackageItemInfo>();
	[ProtoMember(6, IsRequired = true)]
	public ExploreResp resp;
}
