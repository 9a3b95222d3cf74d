/*
 * Protobuf request message with one required int field, count (tag 1), sent as a standard varint.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::ProtoBuf;

[global::ProtoBuf.ProtoContractAttribute()]
public sealed class PVPOppReq
{
    public PVPOppReq() {}
    
    private int _count;
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true, Name=@"count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int count
    {
        get { return _count; }
        set { _count = value; }
    }
}
#endregion
