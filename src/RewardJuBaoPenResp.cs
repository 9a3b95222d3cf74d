/*
 * Protobuf-net messages for claiming jubaopen rewards. One holds the claim result with the updated
 * activity state, player info and gold won. The other is one reward line: a player name, the gold
 * used and the gold received.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public sealed class RewardJuBaoPenResp
{
	[ProtoMember(1, IsRequired = true)] public bool success;
	[ProtoMember(2, IsRequired = true)] public JuBaoPenResp resp;
	[ProtoMember(3, IsRequired = true)] public PlayerInfo playerInfo;
	[ProtoMember(4, IsRequired = true)] public int rewardGold;
}

[ProtoContract]
public sealed class JuBaoPenRewardItem
{
	[ProtoMember(1, IsRequired = true)] public string playerName;
	[ProtoMember(2, IsRequired = true)] public int useGold;
	[ProtoMember(3, IsRequired = true)] public int rewardGold;
}
