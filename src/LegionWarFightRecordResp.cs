/*
 * Protobuf message holding LegionWarFightRecord entries, created as an empty list.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class LegionWarFightRecordResp
{
	[ProtoMember(1, IsRequired = true)]
	public List<LegionWarFightRecord> records = new List<LegionWarFightRecord>();
}
