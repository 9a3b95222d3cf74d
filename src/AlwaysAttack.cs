/*
 * Declares the protobuf messages exchanged when a battle ends. The request reports the win state,
 * each hero's and enemy's final condition and the kills; the response returns the win state,
 * silver, a game-over flag, drops and heroes.
 */
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;
using Pathfinding.Serialization.JsonFx;
using LocalUtils;


[ProtoContract]
public sealed class AlwaysAttackResultWuJiang
{
	/// <summary>
	/// IsRequired makes protobuf-net write the field even when it holds its default value, such as
	/// false or zero.
	/// </summary>
	[ProtoMember(1, IsRequired = true)]
	public string name;
	[ProtoMember(2, IsRequired = true)]
	public bool isDead;
	[ProtoMember(3, IsRequired = true)]
	public int bloodLoss;
	[ProtoMember(4, IsRequired = true)]
	public float anger;
}

[ProtoContract]
public sealed class AlwaysAttackResultEnemy
{
	[ProtoMember(1, IsRequired = true)]
	public int armyFormatID;
	[ProtoMember(2, IsRequired = true)]
	public int rowID;
	[ProtoMember(3, IsRequired = true)]
	public int posID;
	[ProtoMember(4, IsRequired = true)]
	public bool isDead;
	[ProtoMember(5, IsRequired = true)]
	public int bloodLoss;
}

[ProtoContract]
public sealed class AlwaysAttackBattleEndReq
{
	[ProtoMember(1, IsRequired = true)]
	public bool isWin;
	/// <summary>
	/// The lists start empty rather than null, so an empty list serialises as no entries and a
	/// message with nothing to report still builds.
	/// </summary>
	[ProtoMember(2, IsRequired = true)]
	public List<AlwaysAttackResultWuJiang> wuJiangs = new List<AlwaysAttackResultWuJiang>();
	[ProtoMember(3, IsRequired = true)]
	public List<AlwaysAttackResultEnemy> enemies = new List<AlwaysAttackResultEnemy>();
	[ProtoMember(4, IsRequired = true)]
	public List<KillWuJiangItem> killItems = new List<KillWuJiangItem>();
}

[ProtoContract]
public sealed class AlwaysAttackBattleEndResp
{
	[ProtoMember(1, IsRequired = true)]
	public bool isWin;
	[ProtoMember(2, IsRequired = true)]
	public int silver;
	[ProtoMember(3, IsRequired = true)]
	public bool isGameOver;
	[ProtoMember(4, IsRequired = true)]
	public List<BattleDropItem> rewardItems = new List<BattleDropItem>();
	[ProtoMember(5, IsRequired = true)]
	public List<AlwaysAttackWuJiang> wuJiangs = new List<AlwaysAttackWuJiang>();
}
