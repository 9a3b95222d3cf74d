using ProtoBuf;

/// <summary>
/// One unit's damage line in a battle record.
/// </summary>
[ProtoContract()]
public sealed class HurtRecordItem
{
    [ProtoMember(1, IsRequired = true)]
    public string wuJiangName; //the name of wujiang
    [ProtoMember(2, IsRequired = true)]
    public int hurt; //hurt value of the wujiang
    [ProtoMember(3, IsRequired = true)]
    public int breakLevel; //表示突破等级
    [ProtoMember(4, IsRequired = true)]
    public int star; //表示星星个数
    [ProtoMember(5, IsRequired = true)]
    public int level;//表示等级
}
