/*
 * Protobuf message types for the escort feature: a request carrying a player id, a response with
 * rob power, search cost, unlock level, the slot list and a formation, and the per-slot item.
 * CopyFrom merges a fresh response into an existing one, so HuBaoItem objects already handed out
 * stay current.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class HuBaoReq
{
    [ProtoMember(1, IsRequired = true)]
    public string playerId;
}

[ProtoContract]
public sealed class HuBaoResp
{
    [ProtoMember(1, IsRequired = true)]
    public int robPower;
    [ProtoMember(2, IsRequired = true)]
    public int maxRobPower;
    [ProtoMember(3, IsRequired = true)]
    public int searchMoney;
    [ProtoMember(4, IsRequired = true)]
    public int unlockLevel;
    [ProtoMember(5, IsRequired = true)]
    public List<HuBaoItem> items;
    [ProtoMember(6, IsRequired = true)]
    public Formation formation;

    public HuBaoResp()
    {
        items = new List<HuBaoItem>();        
        formation = new Formation();
    }
	
	public void CopyFrom(HuBaoResp sou)
	{
		robPower = sou.robPower;
		maxRobPower = sou.maxRobPower;
		searchMoney = sou.searchMoney;
		unlockLevel = sou.unlockLevel;
		formation.CopyFrom(sou.formation);
		// An empty list adopts the source list itself. A list of equal length is updated element
		// by element, so existing HuBaoItem references see the new values. A non-empty list of
		// another length is left unchanged.
		if(items.Count == 0)
		{
			items = sou.items;
		}
		else if(items.Count == sou.items.Count)
		{
			for(int i = 0; i < sou.items.Count; ++i)
			{
				items[i].CopyFrom(sou.items[i]);
			}
		}
	}
}

[ProtoContract]
public sealed class HuBaoItem
{
    [ProtoMember(1, IsRequired = true)]
    public int pos;
    [ProtoMember(2, IsRequired = true)]
    public int status;
    [ProtoMember(3, IsRequired = true)]
    public int type;
    [ProtoMember(4, IsRequired = true)]
    public int grade;
    [ProtoMember(5, IsRequired = true)]
    public long leaveTime;
    [ProtoMember(6, IsRequired = true)]
    public int gold;
    [ProtoMember(7, IsRequired = true)]
    public int val;
    [ProtoMember(8, IsRequired = true)]
    public int vipLevel;
    [ProtoMember(9, IsRequired = true)]
    public Formation formation;

    public HuBaoItem()
    {
    }
	
	public void CopyFrom(HuBaoItem sou)
	{
		pos = sou.pos;
		status = sou.status;
		type = sou.type;
		grade = sou.grade;
		leaveTime = sou.leaveTime;
		gold = sou.gold;
		val = sou.val;
		vipLevel = sou.vipLevel;
		formation.CopyFrom(sou.formation);
	}

    public bool IsLocked
    {
        // Locked while the player's VIP level is below the item's: VIP 3 against vipLevel 5 is
        // locked, while VIP 5 against 5 is not.
        get { return SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.VipLevel < vipLevel; }
    }
}
