/*
 * Protobuf messages for a WangZhe battle: the request names an opponent and carries formations,
 * and the response returns level infos.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public sealed class WangZheBattleReq
{
	[ProtoMember (1, IsRequired = true)]
	public string oppId;
	
	[ProtoMember (2, IsRequired = true)]
	public bool changeFormation;
	
	[ProtoMember (3, IsRequired = true)]
	public List<Formation> formations;
}

[ProtoContract]
public sealed class WangZheBattleResp
{
	[ProtoMember (1, IsRequired = true)]
	public List<LevelInfo> levelInfos;
}
