/*
 * Protobuf message carrying two GuidePB lists, guides and playerGuides, both created empty by the
 * constructor.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class GuideListPB
{
	[ProtoMember(1, IsRequired = true)]
	public List<GuidePB> guides;
	[ProtoMember(2, IsRequired = true)]
	public List<GuidePB> playerGuides;

	public GuideListPB()
	{
		guides = new List<GuidePB>();
		playerGuides = new List<GuidePB>();
	}
}
