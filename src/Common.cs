/*
 * Defines protobuf-net message contracts exchanged with the game server. One large aggregate
 * response bundles many per-feature sub-responses and item lists. A request carries a named
 * formation with its member identifiers, and a third type is a legion initialization response.
 * Each type is a plain field holder: the ProtoMember tag numbers, not field order or names, decide
 * the wire layout, so both ends must agree on them. Constructors pre-create list members so that
 * new instances expose empty collections instead of null.
 */
using System.Collections.Generic;
using ProtoBuf;
using ProtoTest;

/// <summary>
/// Every member is marked IsRequired, which makes protobuf-net write it even when it holds its
/// type's default, so an int of 0 or a false flag is still present on the wire rather than omitted.
/// </summary>
[ProtoContract]
public sealed class MainPBRespExt
{
    /// <summary>
    /// Tags must stay stable once in use: changing a number here breaks decoding of data produced
    /// with the old number, even if the field name is kept.
    /// </summary>
    [ProtoMember(1, IsRequired = true)] public MainPBResponse resp;
    [ProtoMember(2, IsRequired = true)] public List<WuJiangBase> wuJiangs;
    [ProtoMember(3, IsRequired = true)] public List<PackageItemInfo> packageItems;
    [ProtoMember(4, IsRequired = true)] public List<WuJiang> wuJiangDetails;
    [ProtoMember(5, IsRequired = true)] public List<LieZhuanItem> lieZhuans;
    [ProtoMember(6, IsRequired = true)] public List<DaGuanIndex> pveDaGuanIndex;
    [ProtoMember(7, IsRequired = true)] public List<DaGuanDetail> pveDaGuanDetails;
    [ProtoMember(8, IsRequired = true)] public List<StoreRefreshItem> storeRefreshItems;
    [ProtoMember(9, IsRequired = true)] public List<YaoShuiItem> yaoShuis;
    [ProtoMember(10, IsRequired = true)] public int currentDaGuanID;
    [ProtoMember(11, IsRequired = true)] public int currentXiaoGuanID;
    [ProtoMember(12, IsRequired = true)] public List<GiftItem> gifts;
    [ProtoMember(13, IsRequired = true)] public PayGiftResp payGiftResp;
    [ProtoMember(14, IsRequired = true)] public BuySilver buySilver;
    [ProtoMember(15, IsRequired = true)] public BuyResp buyPower;
    [ProtoMember(16, IsRequired = true)] public MonthCardResp monthCard;
    [ProtoMember(17, IsRequired = true)] public FirstPayGiftResp firstPayGift;
    [ProtoMember(18, IsRequired = true)] public LookForInitResp lookForInit;
    [ProtoMember(19, IsRequired = true)] public int refreshTime;
    [ProtoMember(20, IsRequired = true)] public PlayerMailInfo mails;
    [ProtoMember(21, IsRequired = true)] public PVPInfo pvpInfo;
    /// <summary>
    /// rewards, mowangRewards and xianrenRewards (tags 22, 34 and 42) share the RewardRecord
    /// element type, so only the tag tells the three lists apart on the wire.
    /// </summary>
    [ProtoMember(22, IsRequired = true)] public List<RewardRecord> rewards;
    [ProtoMember(23, IsRequired = true)] public AlwaysAttackInfo alwaysAttackInfo;
    [ProtoMember(24, IsRequired = true)] public List<AlwaysAttackDaGuanItem> alwaysAttackDaGuans;
    [ProtoMember(25, IsRequired = true)] public List<AlwaysAttackWuJiang> alwaysAttackWuJiangs;
    [ProtoMember(26, IsRequired = true)] public SignInitResp signInitResp;
    [ProtoMember(27, IsRequired = true)] public VIPGiftResp vipGiftResp;
    [ProtoMember(28, IsRequired = true)] public FreePowerResp freePowerResp;
    [ProtoMember(29, IsRequired = true)] public SysInfo sysInfo;
    [ProtoMember(30, IsRequired = true)] public HengSaoInitPB hengSaoInitPb;
    [ProtoMember(31, IsRequired = true)] public QunXiongInitPB qunxiong;
    [ProtoMember(32, IsRequired = true)] public MoWangResp mowang;
    [ProtoMember(33, IsRequired = true)] public List<FightSoulItem> fightSouls;
    [ProtoMember(34, IsRequired = true)] public List<RewardRecord> mowangRewards;
    [ProtoMember(35, IsRequired = true)] public InitHuBaoResp initHuBaoResp;
    [ProtoMember(36, IsRequired = true)] public TongTianInitResp tongTianInitResp;
    [ProtoMember(37, IsRequired = true)] public WangZhePB wangZheInfo;
    [ProtoMember(38, IsRequired = true)] public VIPLevelGiftResp vipLevelGiftResp;
    [ProtoMember(39, IsRequired = true)] public HuntSoulInitResp huntSoulInitResp;
    [ProtoMember(40, IsRequired = true)] public List<GrowthFundResp> growthFundResps;

    [ProtoMember(41, IsRequired = true)] public XianRenResp xianren;
    [ProtoMember(42, IsRequired = true)] public List<RewardRecord> xianrenRewards;
    [ProtoMember(43, IsRequired = true)] public LevelGiftResp levelGiftResp;
    [ProtoMember(44, IsRequired = true)] public LoginGiftResp loginGiftResp;
    [ProtoMember(45, IsRequired = true)] public bool showGoalTask;
    [ProtoMember(46, IsRequired = true)] public bool showGiftCode;
    [ProtoMember(47, IsRequired = true)] public InitExploreResp initExploreResp;
    [ProtoMember(48, IsRequired = true)] public LookForGiftResp lookForGiftResp;
    [ProtoMember(49, IsRequired = true)] public PayDayGiftResp payDayGiftResp;
    [ProtoMember(50, IsRequired = true)] public OnlineGiftResp onlineGiftResp;
    [ProtoMember(51, IsRequired = true)] public CaiShenResp caiShenResp;
    [ProtoMember(52, IsRequired = true)] public FightRewardResp fightRewardResp;
    /// <summary>
    /// Uses the same element type as yaoShuis at tag 9, so the two lists are distinguished only by
    /// their tag.
    /// </summary>
    [ProtoMember(53, IsRequired = true)] public List<YaoShuiItem> wuJiangKillItems;
    [ProtoMember(54, IsRequired = true)] public DailyPayGiftResp dailyPayGiftResp;
    /// <summary>
    /// secretStoreStartTime and secretStoreEndTime are carried as 64-bit values, and nothing in
    /// this class converts or validates them, including whether start precedes end.
    /// </summary>
    [ProtoMember(55, IsRequired = true)] public List<bool> weekActivities;
    [ProtoMember(56, IsRequired = true)] public bool showMainHuoDong;
    [ProtoMember(57, IsRequired = true)] public bool showMainWuJiang;
    [ProtoMember(58, IsRequired = true)] public int showMainWuJiangType;
    [ProtoMember(59, IsRequired = true)] public string showMainWuJiangName;
    [ProtoMember(60, IsRequired = true)] public SpendGoldGiftResp spendGoldGiftResp;
    [ProtoMember(61, IsRequired = true)] public int nextPassRewardLevelId;
    [ProtoMember(62, IsRequired = true)] public List<bool> newActivities;
    [ProtoMember(63, IsRequired = true)] public HuntSoulGiftResp huntSoulGiftResp;
    [ProtoMember(64, IsRequired = true)] public long secretStoreStartTime;
    [ProtoMember(65, IsRequired = true)] public long secretStoreEndTime;
    [ProtoMember(66, IsRequired = true)] public string secretStoreMoneyId;
    [ProtoMember(67, IsRequired = true)] public string secretStoreMoneyIcon;
    [ProtoMember(68, IsRequired = true)] public LimitBossResp limitBossResp;
    /// <summary>
    /// Tags 69, 70 and 72 are not assigned in this class, so a new member should take an unused
    /// number and not assume the sequence is contiguous.
    /// </summary>
    [ProtoMember(71, IsRequired = true)] public bool isPlatformPay;
    [ProtoMember(73, IsRequired = true)] public bool showBuyGift;
    [ProtoMember(74, IsRequired = true)] public LifeTimeCardResp lifeTimeCardResp;
    [ProtoMember(75, IsRequired = true)] public List<LegionTechInfo> legionInfos;
    /// <summary>
    /// serverTime and the string in serverTimeFromat arrive as separate fields, and nothing here
    /// checks that they agree.
    /// </summary>
    [ProtoMember(76, IsRequired = true)] public long serverTime;
    [ProtoMember(77, IsRequired = true)] public string serverTimeFromat;
    [ProtoMember(78, IsRequired = true)] public List<StoreRefreshItem> storeInitItems;
    [ProtoMember(79, IsRequired = true)] public int lastYaoShuiID;

    /// <summary>
    /// Only the List members are created here; resp and the other single sub-response objects stay
    /// null until assigned or read from a message, so readers must null-check them.
    /// </summary>
    public MainPBRespExt()
    {
        wuJiangs = new List<WuJiangBase>();
        packageItems = new List<PackageItemInfo>();
        wuJiangDetails = new List<WuJiang>();
        lieZhuans = new List<LieZhuanItem>();
        pveDaGuanIndex = new List<DaGuanIndex>();
        pveDaGuanDetails = new List<DaGuanDetail>();
        storeRefreshItems = new List<StoreRefreshItem>();
        yaoShuis = new List<YaoShuiItem>();
        gifts = new List<GiftItem>();
        rewards = new List<RewardRecord>();
        alwaysAttackDaGuans = new List<AlwaysAttackDaGuanItem>();
        alwaysAttackWuJiangs = new List<AlwaysAttackWuJiang>();
        mowangRewards = new List<RewardRecord>();
        fightSouls = new List<FightSoulItem>();
        growthFundResps = new List<GrowthFundResp>();
        xianrenRewards = new List<RewardRecord>();
        wuJiangKillItems = new List<YaoShuiItem>();
        // weekActivities and newActivities are lists of flags whose meaning comes from element
        // position, and the class places no limit on their length.
        weekActivities = new List<bool>();
        newActivities = new List<bool>();
        legionInfos = new List<LegionTechInfo>();
    }
}

/// <summary>
/// Request naming a formation and listing the wuJiang identifiers placed in it; the list order is
/// kept when serialized.
/// </summary>
[ProtoContract]
public sealed class ChangeFormationReq
{
    [ProtoMember(1, IsRequired = true)] public string formationName;
    [ProtoMember(2, IsRequired = true)] public List<string> wuJiangs;

    /// <summary>
    /// Starting with an empty list lets callers Add identifiers straight away without a null check.
    /// </summary>
    public ChangeFormationReq()
    {
        wuJiangs = new List<string>();
    }
}

/// <summary>
/// Unlike the other contracts, this type has no constructor, so addLegion and legionInfo are null
/// on a new instance until set or deserialized.
/// </summary>
[ProtoContract]
public sealed class InitLegionResp
{
    [ProtoMember(1, IsRequired = true)] public bool isLegion;
    [ProtoMember(2, IsRequired = true)] public AddLegionResp addLegion;
    [ProtoMember(3, IsRequired = true)] public InitLegionInfo legionInfo;
}
