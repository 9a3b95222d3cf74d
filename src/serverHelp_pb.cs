#pragma warning disable CS1591, CS0612, CS3021

/// <summary>
/// The board state is nested inside StartDiceResp and can be copied into an existing instance with
/// CopyFrom.
/// </summary>
[global::ProtoBuf.ProtoContract()]
public sealed class DiceResp
{
    /// <summary>
    /// Tag numbers identify fields on the wire, so renumbering breaks compatibility with the
    /// server. IsRequired makes protobuf-net write the field even when it holds its default value.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true)]
    public bool timesup;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true)]
    public long leaveTime;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true)]
    public string startTimeString;
    [global::ProtoBuf.ProtoMember(4, IsRequired = true)]
    public string endTimeString;
    [global::ProtoBuf.ProtoMember(5, IsRequired = true)]
    public int laps;
    [global::ProtoBuf.ProtoMember(6, IsRequired = true)]
    public int pos;
    [global::ProtoBuf.ProtoMember(7, IsRequired = true)]
    public int sixCount;
    [global::ProtoBuf.ProtoMember(8, IsRequired = true)]
    public int diceCount;
    [global::ProtoBuf.ProtoMember(9, IsRequired = true)]
    public System.Collections.Generic.List<DiceItem> items;
    [global::ProtoBuf.ProtoMember(10, IsRequired = true)]
    public BoxRewardItem lapRewardItem;
    [global::ProtoBuf.ProtoMember(11, IsRequired = true)]
    public int sixRewardMaxCount;
    [global::ProtoBuf.ProtoMember(12, IsRequired = true)]
    public SingleRankResp singleRankResp;
    [global::ProtoBuf.ProtoMember(13, IsRequired = true)]
    public int myRank;
    [global::ProtoBuf.ProtoMember(14, IsRequired = true)]
    public int useGold;
    [global::ProtoBuf.ProtoMember(15, IsRequired = true)]
    public int unlockLevel;
    [global::ProtoBuf.ProtoMember(16, IsRequired = true)]
    public int diceNeedGold;

    public DiceResp()
    {
        // items and singleRankResp are created up front so that a message without them still
        // yields usable objects; lapRewardItem starts null.
        this.items = new System.Collections.Generic.List<DiceItem>();
        this.singleRankResp = new SingleRankResp();
    }

    /// <summary>
    /// This is a shallow copy: items, lapRewardItem and singleRankResp are shared by reference, so
    /// later changes through either instance show in both.
    /// </summary>
    public void CopyFrom(DiceResp val)
    {
        this.timesup = val.timesup;
        this.leaveTime = val.leaveTime;
        this.startTimeString = val.startTimeString;
        this.endTimeString = val.endTimeString;
        this.laps = val.laps;
        this.pos = val.pos;
        this.sixCount = val.sixCount;
        this.diceCount = val.diceCount;
        this.items = val.items;
        this.lapRewardItem = val.lapRewardItem;
        this.sixRewardMaxCount = val.sixRewardMaxCount;
        this.singleRankResp = val.singleRankResp;
        this.myRank = val.myRank;
        this.useGold = val.useGold;
        this.unlockLevel = val.unlockLevel;
        this.diceNeedGold = val.diceNeedGold;
    }

}

[global::ProtoBuf.ProtoContract()]
public sealed class DiceItem
{
    [global::ProtoBuf.ProtoMember(1, IsRequired = true)]
    public int id;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true)]
    public string itemName;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true)]
    public int count;
    /// <summary>
    /// All three fields are copied by value or as immutable strings, so the two instances stay
    /// independent afterwards.
    /// </summary>
    public void CopyFrom(DiceItem val)
    {
        this.id = val.id;
        this.itemName = val.itemName;
        this.count = val.count;
    }

}

[global::ProtoBuf.ProtoContract()]
public sealed class StartDiceResp
{
    [global::ProtoBuf.ProtoMember(1, IsRequired = true)]
    public bool success;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true)]
    public DiceResp resp;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true)]
    public PlayerInfo playerInfo;
    [global::ProtoBuf.ProtoMember(4, IsRequired = true)]
    public System.Collections.Generic.List<WuJiangBase> infos;
    [global::ProtoBuf.ProtoMember(5, IsRequired = true)]
    public System.Collections.Generic.List<PackageItemInfo> packageItems;
    [global::ProtoBuf.ProtoMember(6, IsRequired = true)]
    public System.Collections.Generic.List<DiceItem> resultItems;
    [global::ProtoBuf.ProtoMember(7, IsRequired = true)]
    public int steps;
    [global::ProtoBuf.ProtoMember(8, IsRequired = true)]
    public System.Collections.Generic.List<RewardItem> sixRewardItems;

    /// <summary>
    /// Three of the four lists are created here. resp, playerInfo and sixRewardItems stay null
    /// unless the message carries them.
    /// </summary>
    public StartDiceResp()
    {
        this.infos = new System.Collections.Generic.List<WuJiangBase>();
        this.packageItems = new System.Collections.Generic.List<PackageItemInfo>();
        this.resultItems = new System.Collections.Generic.List<DiceItem>();
    }

}

[global::ProtoBuf.ProtoContract()]
public sealed class RewardDiceResp
{
    [global::ProtoBuf.ProtoMember(1, IsRequired = true)]
    public bool success;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true)]
    public BoxRewardItem item;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true)]
    public PlayerInfo playerInfo;
    [global::ProtoBuf.ProtoMember(4, IsRequired = true)]
    public System.Collections.Generic.List<WuJiangBase> infos;
    [global::ProtoBuf.ProtoMember(5, IsRequired = true)]
    public System.Collections.Generic.List<PackageItemInfo> packageItems;

    /// <summary>
    /// Both lists start empty so that a reply without entries can be iterated directly; item and
    /// playerInfo keep their default of null.
    /// </summary>
    public RewardDiceResp()
    {
        this.infos = new System.Collections.Generic.List<WuJiangBase>();
        this.packageItems = new System.Collections.Generic.List<PackageItemInfo>();
    }

}

#pragma warning restore CS1591, CS0612, CS3021
