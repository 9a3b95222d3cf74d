/*
 * Protobuf message with four required fields tagged 1 to 4: battle, pass and difficulty strings,
 * plus a raw byte payload.
 */
using ProtoBuf;

/// <summary>
/// 校验数据
/// </summary>
[ProtoContract]
public sealed class ValidationPB
{
    [ProtoMember(1, IsRequired = true)]
    public string battledID;         // 战斗ID

    [ProtoMember(2, IsRequired = true)]
    public string passID;       // 过的ID

    [ProtoMember(3, IsRequired = true)]
    public string difficulty;   // 难度

    [ProtoMember(4, IsRequired = true)]
    public byte[] bytes;

}
