/*
 * Protobuf message of system-wide settings: many required int fields, one string and six lists,
 * all lists created empty in the constructor. The computed members search those lists by linear
 * scan on every read. They match against the player's current VIP level or the next pass reward
 * level id, read from the HttpWrapper singleton at that moment. Results therefore follow the
 * player's state, with nothing cached.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class SysInfo
{
	/// <summary>
	/// Tags run from 1 to 86 in declaration order. The tag, not the field name, identifies a field
	/// in the encoded message, so existing tags must stay as they are and a new field needs an
	/// unused one.
	/// </summary>
	[ProtoMember(1, IsRequired = true)]
	public int cashcowLevel;
	[ProtoMember(2, IsRequired = true)]
	public int cashcowLevelId;
	[ProtoMember(3, IsRequired = true)]
	public int dailyTaskLevel;
	[ProtoMember(4, IsRequired = true)]
	public int dailyTaskLevelId;
	[ProtoMember(5, IsRequired = true)]
	public int equipupLevel;
	[ProtoMember(6, IsRequired = true)]
	public int equipupLevelId;
	/// <summary>
	/// Indexes 0 to 4 are five separate fields, tags 7 to 11, rather than one list;
	/// fightSoulMaxLevel follows at tag 12.
	/// </summary>
	[ProtoMember(7, IsRequired = true)]
	public int fightSoul0Level;
	[ProtoMember(8, IsRequired = true)]
	public int fightSoul1Level;
	[ProtoMember(9, IsRequired = true)]
	public int fightSoul2Level;
	[ProtoMember(10, IsRequired = true)]
	public int fightSoul3Level;
	[ProtoMember(11, IsRequired = true)]
	public int fightSoul4Level;
	[ProtoMember(12, IsRequired = true)]
	public int fightSoulMaxLevel;
	[ProtoMember(13, IsRequired = true)]
	public int huodongLevel;
	[ProtoMember(14, IsRequired = true)]
	public int huodongLevelId;
	[ProtoMember(15, IsRequired = true)]
	public int levelupLevel;
	[ProtoMember(16, IsRequired = true)]
	public int levelupLevelId;
	[ProtoMember(17, IsRequired = true)]
	public int lookForLevel;
	[ProtoMember(18, IsRequired = true)]
	public int lookForLevelId;
	[ProtoMember(19, IsRequired = true)]
	public int mainHuoDongLevel;
	[ProtoMember(20, IsRequired = true)]
	public int maxEquipLevel;
	[ProtoMember(21, IsRequired = true)]
	public int maxEquipStar;
	[ProtoMember(22, IsRequired = true)]
	public int maxFightSoulNum;
	[ProtoMember(23, IsRequired = true)]
	public int maxKillLevel;
	[ProtoMember(24, IsRequired = true)]
	public int maxSkillBreakLevel;
	[ProtoMember(25, IsRequired = true)]
	public int maxSkillLevel;
	[ProtoMember(26, IsRequired = true)]
	public int maxVipLevel;
	[ProtoMember(27, IsRequired = true)]
	public int maxWuJiangLevel;
	[ProtoMember(28, IsRequired = true)]
	public int maxWuJiangStar;
	[ProtoMember(29, IsRequired = true)]
	public int otherLevel;
	[ProtoMember(30, IsRequired = true)]
	public int otherLevelId;
	[ProtoMember(31, IsRequired = true)]
	public int pveLevel;
	[ProtoMember(32, IsRequired = true)]
	public int pveLevelId;
	[ProtoMember(33, IsRequired = true)]
	public int saodangVIPLevel;
	[ProtoMember(34, IsRequired = true)]
	public int saodanglingMaxBuyCount;
	[ProtoMember(35, IsRequired = true)]
	public int saodanglingPrice;
	[ProtoMember(36, IsRequired = true)]
	public int skillupLevel;
	[ProtoMember(37, IsRequired = true)]
	public int skillupLevelId;
	[ProtoMember(38, IsRequired = true)]
	public int starupLevel;
	[ProtoMember(39, IsRequired = true)]
	public int starupLevelId;
	[ProtoMember(40, IsRequired = true)]
	public int unLockHuBaoLevel;
	[ProtoMember(41, IsRequired = true)]
	public int unLockHuBaoLevelId;
	[ProtoMember(42, IsRequired = true)]
	public int unLockQunXiongLevel;
	[ProtoMember(43, IsRequired = true)]
	public int unlockBookTechLevel;
	[ProtoMember(44, IsRequired = true)]
	public int unlockChat;
	[ProtoMember(45, IsRequired = true)]
	public int unlockCrossPVP;
	[ProtoMember(46, IsRequired = true)]
	public int unlockExclusiveForgeLevel;
	[ProtoMember(47, IsRequired = true)]
	public int unlockExploreLevel;
	[ProtoMember(48, IsRequired = true)]
	public int unlockExploreLevelId;
	[ProtoMember(49, IsRequired = true)]
	public int unlockFightSoulLevel;
	[ProtoMember(50, IsRequired = true)]
	public int unlockFightSoulLevelId;
	[ProtoMember(51, IsRequired = true)]
	public int unlockGuoGuan;
	[ProtoMember(52, IsRequired = true)]
	public int unlockHorseLevel;
	[ProtoMember(53, IsRequired = true)]
	public int unlockHorseLevelId;
	[ProtoMember(54, IsRequired = true)]
	public int unlockJTLevel;
	[ProtoMember(55, IsRequired = true)]
	public int unlockJTLevelId;
	[ProtoMember(56, IsRequired = true)]
	public int unlockJiangliLevel;
	[ProtoMember(57, IsRequired = true)]
	public int unlockJiangliLevelId;
	[ProtoMember(58, IsRequired = true)]
	public int unlockKillLevel;
	[ProtoMember(59, IsRequired = true)]
	public int unlockKillLevelId;
	[ProtoMember(60, IsRequired = true)]
	public int unlockLegionBossLevel;
	[ProtoMember(61, IsRequired = true)]
	public int unlockLiezhuanLevel;
	[ProtoMember(62, IsRequired = true)]
	public int unlockLiezhuanLevelId;
	[ProtoMember(63, IsRequired = true)]
	public int unlockLilianLevel;
	[ProtoMember(64, IsRequired = true)]
	public int unlockMoWangLevel;
	[ProtoMember(65, IsRequired = true)]
	public int unlockPvpLadderLevel;
	[ProtoMember(66, IsRequired = true)]
	public int unlockPvpLadderLevelId;
	[ProtoMember(67, IsRequired = true)]
	public int unlockRankLevel;
	[ProtoMember(68, IsRequired = true)]
	public int unlockRankLevelId;
	/// <summary>
	/// Likewise unlockSkill0 to unlockSkill2 are three separate fields, tags 69 to 71.
	/// </summary>
	[ProtoMember(69, IsRequired = true)]
	public int unlockSkill0;
	[ProtoMember(70, IsRequired = true)]
	public int unlockSkill1;
	[ProtoMember(71, IsRequired = true)]
	public int unlockSkill2;
	[ProtoMember(72, IsRequired = true)]
	public int unlockTongTianLevel;
	[ProtoMember(73, IsRequired = true)]
	public int unlockWangZheLevel;
	[ProtoMember(74, IsRequired = true)]
	public int unlockXianRenLevel;
	[ProtoMember(75, IsRequired = true)]
	public int weaponupLevel;
	[ProtoMember(76, IsRequired = true)]
	public int weaponupLevelId;
	[ProtoMember(77, IsRequired = true)]
	public int wujiangDetailLevel;
	[ProtoMember(78, IsRequired = true)]
	public int wujiangDetailLevelId;
	[ProtoMember(79, IsRequired = true)]
	public int zhaoxiangLevelId;
	/// <summary>
	/// The only string scalar; every other single-valued field here is an int.
	/// </summary>
	[ProtoMember(80, IsRequired = true)]
	public string inheritItemId;
	[ProtoMember(81, IsRequired = true)]
	public List<int> wuJiangInheritCostArr;
	[ProtoMember(82, IsRequired = true)]
	public List<BuyCount> buyCountList;
	[ProtoMember(83, IsRequired = true)]
	public List<VIPLevelInfo> vipLevelInfos;
	[ProtoMember(84, IsRequired = true)]
	public List<WuJiangTradeCount> tradeCounts;
	[ProtoMember(85, IsRequired = true)]
	public List<PassReward> passRewards;
	[ProtoMember(86, IsRequired = true)]
	public List<DaGuanReward> daGuanRewards;

	public SysInfo()
	{
		// With every list created here, the Find calls below never run on a null list unless one
		// is set to null afterwards.
		wuJiangInheritCostArr = new List<int>();
		buyCountList = new List<BuyCount>();
		vipLevelInfos = new List<VIPLevelInfo>();
		tradeCounts = new List<WuJiangTradeCount>();
		passRewards = new List<PassReward>();
		daGuanRewards = new List<DaGuanReward>();
	}

	public BuyCount CurrentVIPBuyCount
	{
		// Returns the first entry whose vip equals the player's VipLevel, or the default value
		// when none does. For VipLevel 3 it finds the entry with vip 3, and any later duplicate is
		// ignored.
		get { return buyCountList.Find(b => b.vip == SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.VipLevel); }
	}

	public VIPLevelInfo CurrentVIPLevelInfo
	{
		// Same lookup over vipLevelInfos; a player level with no entry gives the default value.
		get { return vipLevelInfos.Find(v => v.vip == SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.VipLevel); }
	}

	public PassReward NextPassReward
	{
		// Matches levelId against HttpWrapper's NextPassRewardLevelId; no match gives null.
		get { return passRewards.Find(p => p.levelId == SingletonBehaviour<HttpWrapper>.instance.NextPassRewardLevelId); }
	}

	public bool PassRewardAllReceived
	{
		// True whenever no pass reward matches the next level id, including when passRewards is
		// empty.
		get { return NextPassReward == null; }
	}

	public WuJiangTradeCount GetTradeCount(string wuJiangName, int star)
	{
		// Both name and star must match. String == compares ordinally and by case, so "Abc" and
		// "abc" differ; no match gives the default value.
		return tradeCounts.Find(t => t.wuJiangName == wuJiangName && t.star == star);
	}
}
