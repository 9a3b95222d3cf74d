/*
 * Protobuf contracts for the WangZhe mode: the player's own state, opponent and ranking snapshots,
 * and small request/response messages for formation changes, purchases and cooldown resets.
 * WangZhePB is the only type with behaviour. Its CopyFrom refreshes an existing instance from
 * another, updating the info object and the formation list but taking over the source's record
 * list. Copied builds a fresh instance through the same path, and allFormationed is the readiness
 * check the UI runs before opening the opponent window.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class WangZhePB
{
    /// <summary>
    /// With IsRequired, protobuf-net writes the field even when it holds its default value.
    /// </summary>
    [ProtoMember (1, IsRequired = true)]
    public List<Formation> formations;

    [ProtoMember (2, IsRequired = true)]
    public WangZheInfo info;

    [ProtoMember (3, IsRequired = true)]
    public List<RewardRecord> records;
		
	/// <summary>
	/// Starts with an info object and empty lists so CopyFrom and CopyFormation can dereference
	/// them without null checks.
	/// </summary>
	public WangZhePB()
	{
		info = new WangZheInfo ();
		formations = new List<Formation>();
		records = new List<RewardRecord>();
	}
	
	/// <summary>
	/// The copy gets its own info and Formation objects, but its records field refers to the same
	/// list as this instance because CopyFrom assigns it.
	/// </summary>
	public WangZhePB Copied()
	{
		var pb = new WangZhePB();
		pb.CopyFrom(this);
		return pb;
	}
	
	/// <summary>
	/// When both lists have the same length, the existing Formation objects are overwritten in
	/// place, so anything holding them sees the new values. Otherwise the list is cleared and
	/// rebuilt from new Formation objects; for example, 3 existing against 2 incoming leaves two
	/// fresh objects. A null argument throws on its Count.
	/// </summary>
	public void CopyFormation(List<Formation> formations) {
		if (this.formations.Count == formations.Count) {
			for (int i = 0; i < this.formations.Count; i++) {
				this.formations[i].CopyFrom(formations[i]);
			} 
		} else {
			this.formations.Clear();
			for (int i = 0; i < formations.Count; i++) {
				var f = new Formation();
				f.CopyFrom(formations[i]);
				this.formations.Add(f);
			}
		}
	}
	
	public void CopyFrom(WangZhePB sou)
	{	
		info.CopyFrom(sou.info);
		CopyFormation(sou.formations);
		// This is a plain reference assignment, so afterwards both instances share one records
		// list.
		records = sou.records;
	}
	
	/// <summary>
	/// Returns true only when there are at least three formations and each of the first three has a
	/// non-null, non-empty wuJiangs list. Formations past index 2 are not checked, so four
	/// formations with an empty fourth still pass.
	/// </summary>
	public bool allFormationed() {
		if (formations.Count < 3) {
			return false;
		}
		for (int i = 0; i < 3; i++) {
			var formation = formations[i];
			if(formation.wuJiangs == null || formation.wuJiangs.Count == 0) {
				return false;
			}
		}
		return true;
	}
}

[ProtoContract]
public sealed class WangZheOpp {
	[ProtoMember (1, IsRequired = true)]
	public string playerId;

	[ProtoMember (2, IsRequired = true)]
	public string nickName;
	
	[ProtoMember (3, IsRequired = true)]
	public int rank;
	
	[ProtoMember (4, IsRequired = true)]
	public int level;
	
	[ProtoMember (5, IsRequired = true)]
	public string headTexture;
	
	[ProtoMember (6, IsRequired = true)]
	public List<Formation> formations;
	
	[ProtoMember (7, IsRequired = true)]
	public List<WuJiangBase> wuJiangs;
	
	[ProtoMember (8, IsRequired = true)]
	public int vipLevel;
	
	[ProtoMember (9, IsRequired = true)]
	public string armyName;

	/// <summary>
	/// A newly constructed opponent exposes empty lists rather than null.
	/// </summary>
	public WangZheOpp() {
		formations = new List<Formation> ();
		wuJiangs = new List<WuJiangBase> ();
	}
}

[ProtoContract]
public sealed class WangZheChangeFormationReq {
	[ProtoMember (1, IsRequired = true)]
	public List<Formation> formations;

	public WangZheChangeFormationReq() {
		formations = new List<Formation> ();
	}
}

[ProtoContract]
public sealed class WangZheChangeFormationResp {
	[ProtoMember (1, IsRequired = true)]
	public bool success;
}

[ProtoContract]
public sealed class WangZheRank
{
	[ProtoMember (1, IsRequired = true)]
	public int rank;
}

[ProtoContract]
public sealed class WangZheHositility
{
	[ProtoMember (1, IsRequired = true)]
	public WangZheOpp opp;
	
	[ProtoMember (2, IsRequired = true)]
	public string time;
}

[ProtoContract]
public sealed class BuyWangZheResp
{
	[ProtoMember (1, IsRequired = true)]
	public bool success;
	
	[ProtoMember (2, IsRequired = true)]
	public WangZheInfo wangZheInfo;
	
	[ProtoMember (3, IsRequired = true)]
	public PlayerInfo playerInfo;
}

[ProtoContract]
public sealed class WangZheResetCDResp
{
	[ProtoMember (1, IsRequired = true)]
	public bool success;
	
	[ProtoMember (2, IsRequired = true)]
	public WangZheInfo wangZheInfo;
	
	[ProtoMember (3, IsRequired = true)]
	public PlayerInfo playerInfo;
}

[ProtoContract]
public sealed class WangZheRankPlayerInfo
{
	[ProtoMember (1, IsRequired = true)]
	public string playerId;
	
	[ProtoMember (2, IsRequired = true)]
	public string nickName;
	
	[ProtoMember (3, IsRequired = true)]
	public int rank;
	
	[ProtoMember (4, IsRequired = true)]
	public string headTexture;
	
	[ProtoMember (5, IsRequired = true)]
	public int level;
	
	[ProtoMember (6, IsRequired = true)]
	public int val;
	
	[ProtoMember (7, IsRequired = true)]
	public List<Formation> formations;
	
	[ProtoMember (8, IsRequired = true)]
	public List<WuJiangBase> wuJiangs;

	public WangZheRankPlayerInfo() {
		formations = new List<Formation> ();
		wuJiangs = new List<WuJiangBase> ();
	}
}
