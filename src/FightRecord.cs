/*
 * A fight history entry for protobuf transfer, with fields tagged 1 to 9 and all marked required.
 * The opponent info, the WangZheRankPlayerInfo and the hurt list start out non-null, and
 * FightRecordItem reads oppInfo and hurtRecords.Count without checking for null.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class FightRecord
{
    [ProtoMember(1, IsRequired = true)]
    public long id;
    [ProtoMember(2, IsRequired = true)]
    public string time;
    [ProtoMember(3, IsRequired = true)]
    public int rankChange;
    [ProtoMember(4, IsRequired = true)]
    public bool win;
    [ProtoMember(5, IsRequired = true)]
    public bool myChanllenge;
    [ProtoMember(6, IsRequired = true)]
    public bool revenged;
    [ProtoMember(7, IsRequired = true)]
    public PlayerBaseInfo oppInfo;
    [ProtoMember(8, IsRequired = true)]
    public WangZheRankPlayerInfo wangzheInfo;
	[ProtoMember(9, IsRequired = true)]
	public List<HurtRecord> hurtRecords;

	/// <summary>
	/// Creates every nested member up front so a record built here never holds a null opponent,
	/// WangZheRankPlayerInfo or hurt list.
	/// </summary>
	public FightRecord()
	{
        oppInfo = new PlayerBaseInfo();
		wangzheInfo = new WangZheRankPlayerInfo();
		hurtRecords = new List<HurtRecord>();
	}
}
