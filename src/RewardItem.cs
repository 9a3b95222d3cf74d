/*
 * Protobuf reward entry, an item name and a count; CopyFrom copies both fields from another
 * instance.
 */
using ProtoBuf;

[ProtoContract()]
public sealed class RewardItem
{
    [ProtoMember(1, IsRequired = true)]
    public string itemName;
    [ProtoMember(2, IsRequired = true)]
    public int count;
    
    public void CopyFrom(RewardItem sou)
    {
        this.itemName = sou.itemName;
        this.count = sou.count;
    }
}
