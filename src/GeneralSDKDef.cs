/*
 * Holds string keys that name why gold was spent or why items were gained. The class has only
 * constants. Keys that contain {0} or {1} are composite-format templates to be filled with
 * string.Format before use; keys without placeholders are used as they are.
 */
using UnityEngine;

public sealed class GeneralSDKDef
{
    /// <summary>
    /// Worked example: string.Format(BuySilver, 3) yields "BuySilver_3". Every placeholder key
    /// follows this pattern.
    /// </summary>
    public const string BuySilver = "BuySilver_{0}";//花钱买银两
    public const string BuyPower = "BuyPower";//花钱买体力
    public const string BuySaodangling = "BuySaodangling";//花钱买扫荡令
    public const string BuyStoreItem = "BuyStoreItem_{0}";//买商店道具
    public const string RefreshStore = "RefreshStore_{0}"; //刷新商店
    /// <summary>
    /// The stored text starts with "BuyPVECount", not "Reset". Anything that reads these keys will
    /// see "BuyPVECount_a_b" and needs two arguments. ResetLieZhuanCount works the same way.
    /// </summary>
    public const string ResetPVECount = "BuyPVECount_{0}_{1}";
    public const string ResetPVPCount = "BuyPVPCount";
    public const string ResetPVPCD = "ResetPVPCD";
    public const string BuyWangZheCount = "BuyWangZheCount";
    public const string ResetWangZheCD = "ResetWangZheCD";
    public const string ResetLieZhuanCount = "BuyLieZhuanCount_{0}_{1}";
    public const string ResetSkillNum = "ResetSkillNum";
    public const string GoldLookFor = "GoldLookFor_{0}";//元宝寻访
    public const string GoldHuntSoul = "GoldHuntSoul_{0}";//元宝猎魂
    public const string MoWangBuff = "MoWangBuff_{0}";
    public const string XianRenBuff = "XianRenBuff_{0}";
    public const string Roulette = "Roulette_{0}";
    public const string LimitWuJiang = "LimitWuJiang_{0}";

    /// <summary>
    /// From here on, the keys mostly describe items received or rewards claimed. The constants
    /// above mostly describe spending gold.
    /// </summary>
    public const string ExploreVisit = "ExploreVisit"; //民情拜访
    public const string BookTechResearch = "BookTechResearch"; //<<无双斩>>研究
    public const string HorseConcise = "HorseConcise"; //普通坐骑洗练
    public const string RewardMail = "RewardMail"; //领取奖励邮件
    public const string DailyTask = "DailyTask"; //领取日常任务
    public const string OnlineGift = "OnlineGift"; //领取在线奖励
    public const string RewardCaiShen = "RewardCaiShen"; //领取财神奖励
    public const string PickPacket = "PickPacket"; //使用招财金红包
    public const string Sign = "Sign"; //领取签到物品
    public const string HuBaoReward = "HuBaoReward"; //虎符领取奖励
    public const string HuBaoBattleEnd = "HuBaoBattleEnd"; //虎符作战结束
    public const string MonthCardGift = "MonthCardGift";//月卡奖励
    public const string MonthCard = "MonthCard";//月卡
    public const string LifeTimeCardGift = "LifeTimeCardGift";//万年卡成尊享卡奖励
    public const string LifeTimeCard = "LifeTimeCard";//万年卡成尊享卡
    /// <summary>
    /// Templates with {0} and {1} need two format arguments. If only one is passed, string.Format
    /// throws a FormatException.
    /// </summary>
    public const string PayGift = "PayGift_{0}_{1}"; //首充礼包
    public const string LookForGift = "LookForGift_{0}_{1}"; //幻境寻访
    public const string PayDayGift = "PayDayGift_{0}_{1}"; //充值到账
    public const string SpendGoldGift = "SpendGoldGift_{0}_{1}"; //消费到账
    public const string DailyPayGift = "DailyPayGift_{0}_{1}"; //每日充值
    public const string HuntSoulGift = "HuntSoulGift_{0}_{1}"; //元宝猎魂
    public const string VIPGift = "VIPGift_{0}"; //vip礼包
    public const string VIPLevelGift = "VIPLevelGift_{0}"; //vip等级礼包
    public const string GrowthFund = "GrowthFund_{0}"; // 成长基金
    public const string LevelGift = "LevelGift_{0}"; //冲级奖励
    public const string LoginGift = "LoginGift_{0}"; //登录奖励
    public const string FightReward = "FightReward_{0}"; //战力奖励
    public const string GoalTask = "GoalTask_{0}"; //目标任务
    public const string GiftCode = "GiftCode_{0}";
    public const string DaGuanReward = "DaGuanReward_{0}";
    public const string PassReward = "PassReward_{0}";
    /// <summary>
    /// These plain resource names carry no placeholder. Formatting them with arguments leaves them
    /// unchanged.
    /// </summary>
    public const string Power = "Power";
    public const string Silver = "Silver";
    public const string SaoDangLing = "SaoDangLing";
    public const string HuBaoLing = "HuBaoLing";
    public const string RobPower = "RobPower";
    public const string Soul = "Soul_{0}";
    public const string FightSoul = "FightSoul_{0}";
    public const string JingYanYaoShui = "JingYanYaoShui_{0}";
    public const string ZhanHunFu = "ZhanHunFu_{0}";
}
