/*
 * Declares protobuf messages for the friend feature. They cover friend and player records, and
 * responses for loading friends and applications and for refresh results. Others handle single and
 * multiple applications, agreeing, rewards, gains, search and deletion. Every serialized member is
 * required and has a fixed field number. Those numbers are the wire contract, so they must stay
 * stable and must not be reused. Each message that carries a list creates an empty one in its
 * constructor, so a new instance never holds a null list.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class FriendRecord
{
	[ProtoMember (1, IsRequired = true)]
	public string playerId;
	[ProtoMember (2, IsRequired = true)]
	public string nickName;
	[ProtoMember (3, IsRequired = true)]
	public string headTexture;
	[ProtoMember (4, IsRequired = true)]
	public int level;
	[ProtoMember (5, IsRequired = true)]
	public int vipLevel;
	[ProtoMember (6, IsRequired = true)]
	public int fight;
	[ProtoMember (7, IsRequired = true)]
	public bool hasPower;
	[ProtoMember (8, IsRequired = true)]
	public bool canReward;
	[ProtoMember (9, IsRequired = true)]
	public string loginTime;
	[ProtoMember (10, IsRequired = true)]
	public bool hasChat;
	/// <summary>
	/// Has no ProtoMember, so it is never serialized; it is local selection state and starts false
	/// on every record.
	/// </summary>
	private bool selected;
	public bool isSelected {
		get {
			return this.selected;
		}
		set {
			this.selected = value;
		}
	}
}
[ProtoContract]
public sealed class PlayerRecord
{
	/// <summary>
	/// Fields 1 to 6 line up with FriendRecord, but field 7 is loginTime here and hasPower there.
	/// The two messages cannot be read as each other.
	/// </summary>
	[ProtoMember (1, IsRequired = true)]
	public string playerId;
	[ProtoMember (2, IsRequired = true)]
	public string nickName;
	[ProtoMember (3, IsRequired = true)]
	public string headTexture;
	[ProtoMember (4, IsRequired = true)]
	public int level;
	[ProtoMember (5, IsRequired = true)]
	public int vipLevel;
	[ProtoMember (6, IsRequired = true)]
	public int fight;
	[ProtoMember (7, IsRequired = true)]
	public string loginTime;
}
[ProtoContract]
public sealed class InitFriendResp
{
	[ProtoMember (1, IsRequired = true)]
	public List<FriendRecord> friends;
	[ProtoMember (2, IsRequired = true)]
	public bool hasApply;
	[ProtoMember (3, IsRequired = true)]
	public PlayerBaseInfo myInfo;
	[ProtoMember (4, IsRequired = true)]
	public int maxCount;

	public InitFriendResp ()
	{
		this.friends = new List<FriendRecord> ();
	}
}
[ProtoContract]
public sealed class InitApplyResp
{
	[ProtoMember (1, IsRequired = true)]
	public List<PlayerRecord> applies;
	[ProtoMember (2, IsRequired = true)]
	public bool canInviteFriend;
	public InitApplyResp ()
	{
		this.applies = new List<PlayerRecord> ();
	}
}
[ProtoContract]
public sealed class RefreshFriendResp
{
	[ProtoMember (1, IsRequired = true)]
	public List<PlayerRecord> players;

	public RefreshFriendResp ()
	{
		this.players = new List<PlayerRecord> ();
	}
}
[ProtoContract]
public sealed class SingleReq
{
	[ProtoMember (1, IsRequired = true)]
	public string playerId;
}
[ProtoContract]
public sealed class RewardResp
{
	[ProtoMember (1, IsRequired = true)]
	public int count;
}
[ProtoContract]
public sealed class GainResp
{
	[ProtoMember (1, IsRequired = true)]
	public int count;
	[ProtoMember (2, IsRequired = true)]
	public PlayerInfo playerInfo;
}
[ProtoContract]
public sealed class SingleAgreeResp
{
	[ProtoMember (1, IsRequired = true)]
	public FriendRecord friend;
}
[ProtoContract]
public sealed class AllAgreeResp
{
	[ProtoMember (1, IsRequired = true)]
	public List<FriendRecord> friends;
	public AllAgreeResp ()
	{
		this.friends = new List<FriendRecord> ();
	}
}
[ProtoContract]
public sealed class MultApply
{
	/// <summary>
	/// Carries several target ids in one message, unlike SingleReq, which carries one playerId.
	/// </summary>
	[ProtoMember (1, IsRequired = true)]
	public List<string> targetIds;
	public MultApply ()
	{
		this.targetIds = new List<string> ();
	}
}
[ProtoContract]
public sealed class SingleApplyResp
{
	[ProtoMember (1, IsRequired = true)]
	public int status;
}
[ProtoContract]
public sealed class MultApplyResp
{
	[ProtoMember (1, IsRequired = true)]
	public int count;
}
[ProtoContract]
public sealed class SearchResult
{
	[ProtoMember (1, IsRequired = true)]
	public int status;
	[ProtoMember (2, IsRequired = true)]
	public PlayerRecord record;
}
[ProtoContract]
public sealed class DeleteFriendReq
{
	/// <summary>
	/// Ids go in a list, so one request can name several friends.
	/// </summary>
	[ProtoMember (1, IsRequired = true)]
	public List<string> ids;

	public DeleteFriendReq ()
	{
		this.ids = new List<string> ();
	}
}
