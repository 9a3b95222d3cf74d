/*
 * Protobuf message shapes for a legion join flow: legion summaries, legion details, the player's
 * application state, and the requests and responses that carry them. It also holds integer codes
 * for join results and join conditions. Legion has a local isApplied flag that is not serialized
 * and is recomputed from a list of applied legion ids.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class Legion {
	[ProtoMember(1, IsRequired=true)]
	public int id = -1;

	[ProtoMember(2, IsRequired=true)]
	public string name;

	[ProtoMember(3, IsRequired=true)]
	public int level;

	[ProtoMember(4, IsRequired=true)]
	public int member;

	[ProtoMember(5, IsRequired=true)]
	public int maxMember;

	[ProtoMember(6, IsRequired=true)]
	public string cheifId;

	[ProtoMember(7, IsRequired=true)]
	public string cheifName;

	/// <summary>
	/// Not a ProtoMember, so it never travels over the wire; checkIsApplied sets it on the client.
	/// </summary>
	public bool isApplied;

	/// <summary>
	/// Scans the list in order and resets the flag first, so a stale true is cleared. For example,
	/// id 12 with appliedIds [5, 12] gives true; an empty list gives false.
	/// </summary>
	public void checkIsApplied(List<int> appliedIds) {
		isApplied = false;
		for (int i = 0; i < appliedIds.Count; i++) {
			if (id == appliedIds[i]) {
				isApplied = true;
				break;
			}
		}
	}
}


[ProtoContract]
public sealed class LegionDetail {
	[ProtoMember(1, IsRequired=true)]
	public Legion legion;

	[ProtoMember(2, IsRequired=true)]
	public int needLevel;

	[ProtoMember(3, IsRequired=true)]
	public int cond;

	[ProtoMember(4, IsRequired=true)]
	public string flag;

	[ProtoMember(5, IsRequired=true)]
	public string declaration;
}

[ProtoContract]
public sealed class AddLegionInfo {
	[ProtoMember(1, IsRequired=true)]
	public int maxApplyCount;

	[ProtoMember(2, IsRequired=true)]
	public List<int> appliedIds;

	[ProtoMember(3, IsRequired=true)]
	public int legionId;

	[ProtoMember(4, IsRequired=true)]
	public string legionName;

	[ProtoMember(5, IsRequired=true)]
	public int createMoney;

	public AddLegionInfo() {
		this.appliedIds = new List<int>();
	}

	/// <summary>
	/// Copies only maxApplyCount, legionId and appliedIds; legionName and createMoney keep their
	/// current values. Clearing and refilling keeps this object's own list instance instead of
	/// sharing the source list.
	/// </summary>
	public void CopyFrom(AddLegionInfo info) {
		this.maxApplyCount = info.maxApplyCount;
		this.legionId = info.legionId;
		this.appliedIds.Clear();
		this.appliedIds.AddRange(info.appliedIds);
	}
}


[ProtoContract]
public sealed class AddLegionResp {
	[ProtoMember(1, IsRequired=true)]
	public List<Legion> legions;

	[ProtoMember(2, IsRequired=true)]
	public AddLegionInfo legionInfo;

	[ProtoMember(3, IsRequired=true)]
	public LegionDetail detail;

	public AddLegionResp() {
		this.legions = new List<Legion>();
	}
}

[ProtoContract]
public sealed class LegionDetailReq {
	[ProtoMember(1, IsRequired=true)]
	public int legionId;
}

[ProtoContract]
public sealed class LegionDetailResp {
	[ProtoMember(1, IsRequired=true)]
	public LegionDetail detail;

	[ProtoMember(2, IsRequired=true)]
	public AddLegionInfo info;
}

[ProtoContract]
public sealed class LegionAddReq {
	[ProtoMember(1, IsRequired=true)]
	public int legionId;
}

[ProtoContract]
public sealed class LegionAddResp {
	[ProtoMember(1, IsRequired=true)]
	public AddLegionInfo info;

	/// <summary>
	/// Holds one of the AddLegionStatus codes.
	/// </summary>
	[ProtoMember(2, IsRequired=true)]
	public int status;

	[ProtoMember(3, IsRequired=true)]
	public int level;
}

/// <summary>
/// Result codes read from LegionAddResp.status; addLegionUIManager also builds the message key
/// "addStatus_" plus the code.
/// </summary>
public sealed class AddLegionStatus {
	public const int status_success = 0;
	public const int status_WaitApproval = 1;
	public const int status_isFull = 2;
	public const int status_needLevel = 3;
	public const int status_Nobody = 4;
	public const int status_isMember = 5;
	public const int status_maxApplied = 6;
	public const int status_noLegion = 7;
}

/// <summary>
/// Join conditions; addLegionUIManager shows the text for "legioncond_" plus detail.cond.
/// </summary>
public sealed class AddLegionCond {
	public const int cond_verification = 0;
	public const int cond_any = 1;
	public const int cond_nobody = 2;
}
