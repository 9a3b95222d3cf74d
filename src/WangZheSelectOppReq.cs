/*
 * Protobuf request holding a formation-changed flag and the player's formation list.
 */
using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// 王者请求
/// </summary>
[ProtoContract]
public sealed class WangZheSelectOppReq
{
	[ProtoMember (1, IsRequired = true)]
	public bool
		changeFormation;
	[ProtoMember (2, IsRequired = true)]
	public List<Formation> formations;
}
