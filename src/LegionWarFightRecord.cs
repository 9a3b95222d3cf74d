/*
 * Protobuf record of one fight, holding a win flag plus player and enemy fighters.
 */
using ProtoBuf;

[ProtoContract]
public sealed class LegionWarFightRecord
{
	[ProtoMember(1, IsRequired = true)]
	public bool isWin;
	[ProtoMember(2, IsRequired = true)]
	public LegionWarFightPlayer player;
	[ProtoMember(3, IsRequired = true)]
	public LegionWarFightPlayer enemy;
}
