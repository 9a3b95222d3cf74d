/*
 * Protobuf message with six required fields, four int amounts and two bool flags; CopyFrom
 * overwrites every field from another instance.
 */
using ProtoBuf;

[ProtoContract]
public sealed class HuntSoulInitResp
{
    [ProtoMember(1, IsRequired = true)]
    public int money;
    [ProtoMember(2, IsRequired = true)]
    public int tenMoney;
    [ProtoMember(3, IsRequired = true)]
    public int silverMoney;
    [ProtoMember(4, IsRequired = true)]
    public int silverTenMoney;
    [ProtoMember(5, IsRequired = true)]
    public bool isFirstTen;
    [ProtoMember(6, IsRequired = true)]
    public bool isFirstSilverTen;

    /// <summary>
    /// Assigns each field in turn from sou; a null sou throws on the first read, before any field
    /// of this instance changes.
    /// </summary>
    public void CopyFrom(HuntSoulInitResp sou)
    {
        money = sou.money;
        tenMoney = sou.tenMoney;
        silverMoney = sou.silverMoney;
        silverTenMoney = sou.silverTenMoney;
        isFirstTen = sou.isFirstTen;
        isFirstSilverTen = sou.isFirstSilverTen;
    }
}
