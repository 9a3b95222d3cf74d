/*
 * Protobuf description of one fighter: nickname, level, head texture name and a list of
 * LegionWarTeamWuJiang entries.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class LegionWarFightPlayer
{
	[ProtoMember(1, IsRequired = true)]
	public string nickName;
	[ProtoMember(2, IsRequired = true)]
	public int level;
	[ProtoMember(3, IsRequired = true)]
	public string headTexture;
	[ProtoMember(4, IsRequired = true)]
	public List<LegionWarTeamWuJiang> wuJiangs;

	/// <summary>
	/// The list is built here, so a fighter with no entries can still be iterated safely.
	/// </summary>
	public LegionWarFightPlayer()
	{
		wuJiangs = new List<LegionWarTeamWuJiang>();
	}
}
