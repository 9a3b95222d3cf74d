/*
 * Protobuf reply giving the updated WuJiang, success and level-up flags, and the resulting
 * FightSoulItem.
 */
using ProtoBuf;

[ProtoContract()]
public sealed class EatFightSoulExpResp {
	[ProtoMember(1, IsRequired = true)]
	public WuJiang wuJiang;		
    [ProtoMember(2, IsRequired = true)]
    public bool success;
    [ProtoMember(3, IsRequired = true)]
    public bool isLevelup;
	[ProtoMember(4, IsRequired = true)]
	public FightSoulItem item;
}
