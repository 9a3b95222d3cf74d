/*
 * Protobuf response to a reward-hero claim, carrying a required success flag (tag 1), the new
 * claim status (tag 2) and a WuJiangBase entry (tag 3).
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::ProtoBuf;

[global::ProtoBuf.ProtoContractAttribute()]
public sealed class RewardWuJiangResp
{
    public RewardWuJiangResp() {}
    
    private bool _success;
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true, Name=@"success", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool success
    {
        get { return _success; }
        set { _success = value; }
    }
    private int _rewardWuJiangStatus;
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = true, Name=@"rewardWuJiangStatus", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int rewardWuJiangStatus
    {
        get { return _rewardWuJiangStatus; }
        set { _rewardWuJiangStatus = value; }
    }
    /// <summary>
    /// Starts as null until it is set or deserialized.
    /// </summary>
    private WuJiangBase _info = null;
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = true, Name=@"info", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public WuJiangBase info
    {
        get { return _info; }
        set { _info = value; }
    }
}
#endregion
