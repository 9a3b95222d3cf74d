/*
 * Protobuf message with the init state of a reward hero: a claim status, a soul name, day counts
 * and a validity value, all required fields. rewardwujiangUIManager reads it to fill its detail
 * panel and result count. CopyFrom overwrites every field of this instance from another one.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::ProtoBuf;

[global::ProtoBuf.ProtoContractAttribute()]
public sealed class RewardWuJiangInitResp
{
    public RewardWuJiangInitResp() {}
    
    private int _rewardWuJiangStatus;
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true, Name=@"rewardWuJiangStatus", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int rewardWuJiangStatus
    {
        get { return _rewardWuJiangStatus; }
        set { _rewardWuJiangStatus = value; }
    }
    /// <summary>
    /// rewardwujiangUIManager drops the first five characters of this value to get the hero name
    /// used for all its table lookups.
    /// </summary>
    private string _soulName;
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = true, Name=@"soulName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string soulName
    {
        get { return _soulName; }
        set { _soulName = value; }
    }
    private int _totalDay;
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = true, Name=@"totalDay", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int totalDay
    {
        get { return _totalDay; }
        set { _totalDay = value; }
    }
    private int _dailyCount;
    [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = true, Name=@"dailyCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int dailyCount
    {
        get { return _dailyCount; }
        set { _dailyCount = value; }
    }
    private int _validity;
    [global::ProtoBuf.ProtoMemberAttribute(5, IsRequired = true, Name=@"validity", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int validity
    {
        get { return _validity; }
        set { _validity = value; }
    }

    /// <summary>
    /// Assigns all five fields one by one; a null argument throws NullReferenceException on the
    /// first read.
    /// </summary>
    public void CopyFrom(RewardWuJiangInitResp sou)
    {
		this.rewardWuJiangStatus = sou.rewardWuJiangStatus;
		this.soulName = sou.soulName;
		this.totalDay = sou.totalDay;
		this.dailyCount = sou.dailyCount;
		this.validity = sou.validity;
    }
}
#endregion
