/// <summary>
/// Defines protobuf-net message contracts for the MoWang feature: a state request by playerId, the
/// full state reply, a start request carrying a wuJiangs string list, a damage report after a fight
/// and a buff purchase. Both result messages embed a whole MoWangResp, so one reply can refresh the
/// caller's stored state. Every member is marked required, so protobuf-net writes it even when it
/// holds its default value. The numbers in the attributes are the wire tags, and both sides must
/// keep them matching for fields to land in the right place.
/// </summary>
[global::ProtoBuf.ProtoContractAttribute()]
public sealed class MoWangReq {
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true)]
    public string playerId;
}

[global::ProtoBuf.ProtoContractAttribute()]
public sealed class MoWangResp {
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true)]
    public bool timesup;
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = true)]
    public long startTime;
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = true)]
    public long endTime;
    [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = true)]
    public long checkOutTime;
    [global::ProtoBuf.ProtoMemberAttribute(5, IsRequired = true)]
    public bool isunlocked;
    [global::ProtoBuf.ProtoMemberAttribute(6, IsRequired = true)]
    public int myRank;
    [global::ProtoBuf.ProtoMemberAttribute(7, IsRequired = true)]
    public int leaveCount;
    [global::ProtoBuf.ProtoMemberAttribute(8, IsRequired = true)]
    public int totalCount;
    [global::ProtoBuf.ProtoMemberAttribute(9, IsRequired = true)]
    public Formation formation = new Formation();
    [global::ProtoBuf.ProtoMemberAttribute(10, IsRequired = true)]
    public int buffType;
    [global::ProtoBuf.ProtoMemberAttribute(11, IsRequired = true)]
    public double buffValue;
    [global::ProtoBuf.ProtoMemberAttribute(12, IsRequired = true)]
    public int attackLowerLimit;
    [global::ProtoBuf.ProtoMemberAttribute(13, IsRequired = true)]
    public int attackHigherLimit;
    [global::ProtoBuf.ProtoMemberAttribute(14, IsRequired = true)]
    public int attackMoney;
    [global::ProtoBuf.ProtoMemberAttribute(15, IsRequired = true)]
    public int lifeLowerLimit;
    [global::ProtoBuf.ProtoMemberAttribute(16, IsRequired = true)]
    public int lifeHigherLimit;
    [global::ProtoBuf.ProtoMemberAttribute(17, IsRequired = true)]
    public int lifeMoney;
    [global::ProtoBuf.ProtoMemberAttribute(18, IsRequired = true)]
    public string startTimeStr;
    [global::ProtoBuf.ProtoMemberAttribute(19, IsRequired = true)]
    public string endTimeStr;
    [global::ProtoBuf.ProtoMemberAttribute(20, IsRequired = true)]
    public long secondStartTime;
    [global::ProtoBuf.ProtoMemberAttribute(21, IsRequired = true)]
    public long secondEndTime;
    [global::ProtoBuf.ProtoMemberAttribute(22, IsRequired = true)]
    public string secondStartTimeStr;
    [global::ProtoBuf.ProtoMemberAttribute(23, IsRequired = true)]
    public string secondEndTimeStr;
    [global::ProtoBuf.ProtoMemberAttribute(24, IsRequired = true)]
    public double buffValueLife;
    [global::ProtoBuf.ProtoMemberAttribute(25, IsRequired = true)]
    public double buffValueAttack;

    /// <summary>
    /// Overwrites each field of this instance with the values from source, so code holding a
    /// reference to this object sees the new state without replacing the object. A null source
    /// throws NullReferenceException at the first read. String fields end up sharing the source's
    /// instances, which is harmless because strings are immutable. A field added to the class must
    /// also be added here, or it keeps its old value after a copy.
    /// </summary>
    public void CopyFrom(MoWangResp source) {
      this.timesup = source.timesup;
      this.startTime = source.startTime;
      this.endTime = source.endTime;
      this.checkOutTime = source.checkOutTime;
      this.myRank = source.myRank;
      this.isunlocked = source.isunlocked;
      this.leaveCount = source.leaveCount;
      this.totalCount = source.totalCount;
      // Keeps this object's own formation reference and lets Formation.CopyFrom fill it, rather
      // than pointing at source.formation.
      this.formation.CopyFrom(source.formation);
      this.buffType = source.buffType;
      this.buffValue = source.buffValue;
      this.attackLowerLimit = source.attackLowerLimit;
      this.attackHigherLimit = source.attackHigherLimit;
      this.attackMoney = source.attackMoney;
      this.lifeLowerLimit = source.lifeLowerLimit;
      this.lifeHigherLimit = source.lifeHigherLimit;
      this.lifeMoney = source.lifeMoney;
      this.startTimeStr = source.startTimeStr;
      this.endTimeStr = source.endTimeStr;
      this.secondStartTime = source.secondStartTime;
      this.secondEndTime = source.secondEndTime;
      this.secondStartTimeStr = source.secondStartTimeStr;
      this.secondEndTimeStr = source.secondEndTimeStr;
      this.buffValueLife = source.buffValueLife;
      this.buffValueAttack = source.buffValueAttack;
    }
}

[global::ProtoBuf.ProtoContractAttribute()]
public sealed class StartMoWangReq {
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true)]
    public global::System.Collections.Generic.List<string> wuJiangs = new global::System.Collections.Generic.List<string>();
}

[global::ProtoBuf.ProtoContractAttribute()]
public sealed class MoWangBattleEndReq {
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true)]
    public int hurt;
}

[global::ProtoBuf.ProtoContractAttribute()]
public sealed class MoWangBattleEndResp {
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true)]
    public bool success;
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = true)]
    public int totalHurt;
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = true)]
    public MoWangResp moWangResp;
}

[global::ProtoBuf.ProtoContractAttribute()]
public sealed class MoWangBuffReq {
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true)]
    public int buffType;
}

[global::ProtoBuf.ProtoContractAttribute()]
public sealed class MoWangBuffResp {
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true)]
    public bool success;
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = true)]
    public MoWangResp moWangResp;
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = true)]
    public PlayerInfo playerInfo;
}
