/*
 * Protobuf request that reports a finished WangZhe battle with the opponent id, win and loss
 * counts, and hurt records. The constructor starts hurtRecords as an empty list.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class WangZheBattleEndReq
{
	[ProtoMember (1, IsRequired = true)]
	public string 					oppId;
	
	[ProtoMember(2, IsRequired = true)]
	public int						winCount;
	
	[ProtoMember(3, IsRequired = true)]
	public int						loseCount;
	
	[ProtoMember(4, IsRequired = true)]
	public List<HurtRecord>			hurtRecords;

    public WangZheBattleEndReq ()
	{
		hurtRecords = new List<HurtRecord> ();
	}
}
