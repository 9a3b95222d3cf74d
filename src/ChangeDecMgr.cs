/*
 * Wire messages for changing a legion's declaration: ChangeDecReq carries the player, the legion
 * id and the text, and ChangeDecResp returns an int status matched against LegionDecStatus
 * together with the updated LegionInfo. MemberType holds duty names as strings.
 */
using UnityEngine;
using ProtoBuf;


[ProtoContract]
public sealed class ChangeDecReq
{
	[ProtoMember(1, IsRequired = true)]
    public string playerId;
	[ProtoMember(2, IsRequired = true)]
    public int armyId;//军团Id
	[ProtoMember(3, IsRequired = true)]
    public string decalaration;
}

public sealed class LegionDecStatus
{
	public const int status_success = 0;
	public const int status_NoArmy = 1;
	public const int status_NoAuth = 2;
}

[ProtoContract]
public sealed class ChangeDecResp
{
	[ProtoMember(1, IsRequired = true)]
    public int status;
	[ProtoMember(2, IsRequired = true)]
    public LegionInfo legionInfo;
}

public sealed class MemberType
{
	public const string DUTY_CHIEF = "Chief";
	public const string DUTY_SUBCHIEF = "SubChief";
	public const string DUTY_SOLDIER = "Soldier";
}
