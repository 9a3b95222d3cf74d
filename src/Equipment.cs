/*
 * Serializable equipment record with protobuf field numbers 1 to 7. CopyFrom copies values into an
 * existing object, and IsEqual identifies an item by name, type and owner only.
 */
using ProtoBuf;
using LocalUtils;

[ProtoContract]
public sealed class Equipment
{
	[ProtoMember(1, IsRequired = true)]
	public string name;
	[ProtoMember(2, IsRequired = true)]
	public int type;
	[ProtoMember(3, IsRequired = true)]
	public EquipAttrDetail detail;
	[ProtoMember(4, IsRequired = true)]
	public string owner;
	[ProtoMember(5, IsRequired = true)]
	public int nextLevelMoney;
	[ProtoMember(6, IsRequired = true)]
	public int successRate;
    [ProtoMember(7, IsRequired = true)]
    public int extra;

    public Equipment()
    {
        // detail is created up front so CopyFrom can copy into it instead of replacing the
        // reference.
        detail = new EquipAttrDetail();
    }

    public bool IsEqual(Equipment equip)
    {
        // Stats, levels and extra play no part in equality.
        return name.IsStrEqual(equip.name) && type == equip.type && owner.IsStrEqual(equip.owner);
    }

    public void CopyFrom(Equipment equip)
    {
        name = equip.name;
        type = equip.type;
        detail.CopyFrom(equip.detail);
        owner = equip.owner;
        nextLevelMoney = equip.nextLevelMoney;
        successRate = equip.successRate;
    }
}
