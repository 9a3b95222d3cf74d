/*
 * Protobuf message of three ints. Clear sets all of them back to 0, the value a fresh instance
 * also starts with.
 */
using ProtoBuf;

[ProtoContract]
public sealed class TopRankResp
{
	[ProtoMember(1, IsRequired = true)]
	public int topRank;
	[ProtoMember(2, IsRequired = true)]
	public int topFight;
	[ProtoMember(3, IsRequired = true)]
	public int pveMaxLevel;

	public void Clear()
	{
		topRank = 0;
		topFight = 0;
		pveMaxLevel = 0;
	}
}
