/*
 * Protobuf record of one guide: index, finished flag, unlockLevel and unlockLevelId, and its
 * GuideItemPB steps, which start as an empty list.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class GuidePB
{
	[ProtoMember(1, IsRequired = true)]
	public int index;
	[ProtoMember(2, IsRequired = true)]
	public bool finished;
	[ProtoMember(3, IsRequired = true)]
	public int unlockLevel;
	[ProtoMember(4, IsRequired = true)]
	public int unlockLevelId;
	[ProtoMember(5, IsRequired = true)]
	public List<GuideItemPB> steps;

	public GuidePB()
	{
		steps = new List<GuideItemPB>();
	}
}
