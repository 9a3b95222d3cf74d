/*
 * Declares the protobuf-net message contracts for monthly sign-in. They cover the initial state
 * (each day's reward plus the cumulative reward), the request to sign a day, and the responses to
 * signing and to claiming the cumulative reward. Constructors create lists and nested members so
 * they are never null, even when a decoded message leaves them out. The CopyFrom methods refresh
 * an existing client-side copy in place from a new response.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class SignReward
{
    /// <summary>
    /// Member numbers are the wire tags. Changing one breaks decoding of messages encoded with the
    /// old numbering.
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
    public int day;
    [ProtoMember(2, IsRequired = true)]
    public int vipLevel;
    [ProtoMember(3, IsRequired = true)]
    public int signStatus;
    [ProtoMember(4, IsRequired = true)]
    public RewardItem rewardItem;

    public SignReward()
    {
        rewardItem = new RewardItem();
    }

    /// <summary>
    /// Copies the scalars, then copies the reward item into the instance the constructor already
    /// created, so sou.rewardItem must not be null.
    /// </summary>
    public void CopyFrom(SignReward sou)
    {
        day = sou.day;
        vipLevel = sou.vipLevel;
        signStatus = sou.signStatus;
        rewardItem.CopyFrom(sou.rewardItem);
    }
}

[ProtoContract]
public sealed class TotalSignReward
{
    [ProtoMember(1, IsRequired = true)]
    public int currentDay;
    [ProtoMember(2, IsRequired = true)]
    public int needDay;
    [ProtoMember(3, IsRequired = true)]
    public int status;
    [ProtoMember(4, IsRequired = true)]
    public List<RewardItem> rewarItemList;

    public TotalSignReward()
    {
        rewarItemList = new List<RewardItem>();
    }

    public void CopyFrom(TotalSignReward sou)
    {
        currentDay = sou.currentDay;
        needDay = sou.needDay;
        status = sou.status;
        // The list reference is assigned, not copied, so after this call both objects share one
        // list.
        rewarItemList = sou.rewarItemList;
    }
}

[ProtoContract]
public sealed class SignInitResp
{
    /// <summary>
    /// Day status meaning the day can be signed now; signUIManager tests the same value 1.
    /// </summary>
    private const int SIGN_REWARD_READY_TO_SIGN = 1;

    [ProtoMember(1, IsRequired = true)]
    public int monthSignTotal;
    [ProtoMember(2, IsRequired = true)]
    public int month;
    [ProtoMember(3, IsRequired = true)]
    public List<SignReward> signRewards;
    [ProtoMember(4, IsRequired = true)]
    public TotalSignReward totalSignReward;

    public SignInitResp()
    {
        signRewards = new List<SignReward>();
    }

    public void CopyFrom(SignInitResp sou)
    {
        monthSignTotal = sou.monthSignTotal;
        month = sou.month;

        // Rebuilt from fresh SignReward copies, so later changes to sou.signRewards do not reach
        // this list.
        signRewards.Clear();
        for(int i = 0; i<sou.signRewards.Count;i++)
        {
            SignReward sr = new SignReward();
            sr.CopyFrom(sou.signRewards[i]);
            signRewards.Add(sr);
        }

        // totalSignReward is not created in the constructor, so one is created here when missing.
        if (totalSignReward == null)
        {
            totalSignReward = new TotalSignReward();
        }
        totalSignReward.CopyFrom(sou.totalSignReward);
    }

    public SignReward TodaySignReward()
    {
        // If any day is ready to sign, today's reward is the day after the signed total; otherwise
        // it is the last signed day. With monthSignTotal 4, a ready day gives day 5 and no ready
        // day gives day 4. Find returns null when no day matches.
        bool todayCanSign = signRewards.Exists(reward => reward.signStatus == SIGN_REWARD_READY_TO_SIGN);
        return signRewards.Find(reward => reward.day == (todayCanSign ? (monthSignTotal + 1) : monthSignTotal));
    }

    public string MonthWuJiang
    {
        get
        {
            // Strips the five-character soul_ prefix, so soul_wujiang_x becomes wujiang_x. If no
            // reward name starts with soul_wujiang_, Find returns null and this throws a
            // NullReferenceException.
            return signRewards.Find(r => r.rewardItem.itemName.StartsWith("soul_wujiang_")).rewardItem.itemName.Substring(5);
        }
    }
}

[ProtoContract]
public sealed class SignReq
{
    [ProtoMember(1, IsRequired = true)]
    public int day;
}

[ProtoContract]
public sealed class SignResp
{
    [ProtoMember(1, IsRequired = true)]
    public bool success;
    [ProtoMember(2, IsRequired = true)]
    public int signStatus;
    [ProtoMember(3, IsRequired = true)]
    public int monthSignTotal;
    [ProtoMember(4, IsRequired = true)]
    public PlayerInfo playerInfo;
    [ProtoMember(5, IsRequired = true)]
    public WuJiangBase info;
    [ProtoMember(6, IsRequired = true)]
    public PackageItemInfo packageItem;
    [ProtoMember(7, IsRequired = true)]
    public TotalSignReward totalSignReward;    
}

[ProtoContract]
public sealed class GetTotalSignRewardResp
{
    [ProtoMember(1, IsRequired = true)]
    public bool success;
    [ProtoMember(2, IsRequired = true)]
    public TotalSignReward totalSignReward;
    [ProtoMember(3, IsRequired = true)]
    public PlayerInfo playerInfo; 
    [ProtoMember(4, IsRequired = true)]
    public List<WuJiangBase> infos;
    [ProtoMember(5, IsRequired = true)]
    public List<PackageItemInfo> packageItems;

    public GetTotalSignRewardResp()
    {
        // Both lists start empty, so callers can iterate them even when the message carries none.
        infos = new List<WuJiangBase>();
        packageItems = new List<PackageItemInfo>();
    }
}
