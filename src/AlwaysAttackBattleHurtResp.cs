using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// Outcome of one siege battle: the round reached, the result and each general's losses.
/// </summary>
[ProtoContract]
public sealed class AlwaysAttackBattleHurtResp
{
	[ProtoMember(1, IsRequired = true)]
	public int currentHuihe;
	[ProtoMember(2, IsRequired = true)]
	public bool isWin;
	[ProtoMember(3, IsRequired = true)]
	public List<AlwaysAttackWuJiangHurt> hurts = new List<AlwaysAttackWuJiangHurt>();
}
