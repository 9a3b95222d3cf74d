/*
 * Protobuf messages for the growth fund: GrowthFundResp lists per-level items with claim status
 * and gold, RewardGrowthFundReq claims one level by fund id and level, and RewardGrowthFundResp
 * returns the refreshed fund plus updated player info.
 */
using ProtoBuf;
using System.Collections.Generic;

//成长1000-2000基金-----------------------------------
[ProtoContract]
public sealed class GrowthFundLevelItem
{
	[ProtoMember(1, IsRequired = true)]
    public int status;																		//-1:未达成 0:可领取 1:已领取
	[ProtoMember(2, IsRequired = true)]
    public int level;																			//等级
	[ProtoMember(3, IsRequired = true)]
    public int gold;																		//元宝合计

    public void CopyFrom(GrowthFundLevelItem sou)
    {
        status = sou.status;
        level = sou.level;
        gold = sou.gold;
    }
}

[ProtoContract]
public sealed class GrowthFundResp
{
	[ProtoMember(1, IsRequired = true)]
    public string id;	
	[ProtoMember(2, IsRequired = true)]
    public bool isBought;																	//是否购买
	[ProtoMember(3, IsRequired = true)]
    public List<GrowthFundLevelItem> levelItems = new List<GrowthFundLevelItem>();

    public void CopyFrom(GrowthFundResp sou)
    {
        id = sou.id;
        isBought = sou.isBought;
        // When both objects hold the same list instance, clearing first would also empty the
        // source before AddRange, so the items are copied one by one in place instead.
        if (levelItems == sou.levelItems)
        {
            for (int i = 0; i < sou.levelItems.Count; i++)
            {
                levelItems[i].CopyFrom(sou.levelItems[i]);
            }
        }
        else
        {
            // Otherwise the list is rebuilt from the source's item references, so both objects
            // then share the same GrowthFundLevelItem instances.
            levelItems.Clear();
            levelItems.AddRange(sou.levelItems);
        }
    }
}

[ProtoContract]
public sealed class RewardGrowthFundReq
{
	[ProtoMember(1, IsRequired = true)]
    public string id;																			//领取成长基金的id
	[ProtoMember(2, IsRequired = true)]
    public int level;																			//领取的等级
}
//
[ProtoContract]
public sealed class RewardGrowthFundResp
{
	[ProtoMember(1, IsRequired = true)]
    public bool success;
	[ProtoMember(2, IsRequired = true)]
    public GrowthFundResp resp;																//new成长基金信息
	[ProtoMember(3, IsRequired = true)]
    public PlayerInfo playerInfo;//更新铜钱、元宝、粮草
}
