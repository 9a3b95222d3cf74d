/*
 * Protobuf reply giving the updated WuJiang, success and level-up flags, and the ids of the souls
 * that were removed.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract()]
public sealed class EatFightSoulResp {
	[ProtoMember(1, IsRequired = true)]
	public WuJiang wuJiang;
    [ProtoMember(2, IsRequired = true)]
    public bool success;
    [ProtoMember(3, IsRequired = true)]
    public bool isLevelup;
    [ProtoMember(4, IsRequired = true)]
    public List<int> removedSoulIds;
	
	/// <summary>
	/// An empty list means nothing was removed, so readers of removedSoulIds need no null check.
	/// </summary>
	public EatFightSoulResp ()
	{	
		removedSoulIds = new List<int>();
	}
}
