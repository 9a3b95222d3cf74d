/*
 * Protocol-buffer message that packs a battle-end reply with the always-attack state, player info,
 * a hero list and package items. All five fields are marked required, and the constructor starts
 * both lists empty so callers can add to them straight away.
 */
using System.Collections.Generic;
using ProtoBuf;

[global::ProtoBuf.ProtoContractAttribute()]
public sealed class AlwaysAttackBattleEndRespEx
{
	[global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true)]
	public AlwaysAttackBattleEndResp resp;
	
	[global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = true)]
	public AlwaysAttackInfo alwaysAttackInfo;

	[global::ProtoBuf.ProtoMemberAttribute(3, IsRequired=true)]
	public PlayerInfo playerInfo;
    
    [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired=true)]
	public List<WuJiangBase> infos;

	[global::ProtoBuf.ProtoMemberAttribute(5, IsRequired=true)]
	public List<PackageItemInfo> packageItems;

	
	public AlwaysAttackBattleEndRespEx() {
    this.infos = new List<WuJiangBase>();
    this.packageItems = new List<PackageItemInfo>();
    }  
}
