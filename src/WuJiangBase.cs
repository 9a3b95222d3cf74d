/*
 * Defines protobuf-net message contracts for wu jiang data, fight souls, exclusive weapon forging
 * and related requests and responses, plus a generic Unity base class for detail panels.
 * WuJiangBase is filled either by deserialization or by CopyFrom. Its Hint property combines
 * several private checks to decide whether any upgrade is currently possible for that entry. Those
 * checks read the shared HttpWrapper singleton's player info, system settings, current level id
 * and package items, and also read resource tables. The detail UI base takes its panels and close
 * button from attached containers in Awake. Show then stores the target entry and calls LoadValue
 * for subclasses to fill the view. Panel objects are either reused or created asynchronously
 * through the ObjectCache group "wujiangdetail", which OnDestroy clears.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

/// <summary>
/// IsRequired = true in protobuf-net makes each member be written even when it holds its default
/// value, so zero and false fields still appear on the wire; the member numbers are the wire tags
/// and must stay stable.
/// </summary>
[ProtoContract]
public sealed class WuJiangBase
{
	[ProtoMember(1, IsRequired = true)]
	public string name;

	[ProtoMember(2, IsRequired = true)]
	public int star;

	[ProtoMember(3, IsRequired = true)]
	public int level;

	[ProtoMember(4, IsRequired = true)]
	public bool isWuJiang;

	[ProtoMember(5, IsRequired = true)]
	public int posType;

	[ProtoMember(6, IsRequired = true)]
	public int fight;

	[ProtoMember(7, IsRequired = true)]
	public int county;

	[ProtoMember(8, IsRequired = true)]
	public int weaponHandType;

	[ProtoMember(9, IsRequired = true)]
	public string weapon;

	[ProtoMember(10, IsRequired = true)]
	public string assistWeapon;

	[ProtoMember(11, IsRequired = true)]
	public float height;

	[ProtoMember(12, IsRequired = true)]
	public int soulCount;

	[ProtoMember(13, IsRequired = true)]
	public int price;

	[ProtoMember(14, IsRequired = true)]
	public int life;

	[ProtoMember(15, IsRequired = true)]
	public int soulRescruit;

	[ProtoMember(16, IsRequired = true)]
	public int breakLevel;

	[ProtoMember(17, IsRequired = true)]
	public int nextStarupSoul;

	[ProtoMember(18, IsRequired = true)]
	public int weaponBreakLevel;

	[ProtoMember(19, IsRequired = true)]
	public int armBreakLevel;

	[ProtoMember(20, IsRequired = true)]
	public int accBreakLevel;

	[ProtoMember(21, IsRequired = true)]
	public int weaponLevel;

	[ProtoMember(22, IsRequired = true)]
	public int armLevel;

	[ProtoMember(23, IsRequired = true)]
	public int accLevel;

	[ProtoMember(24, IsRequired = true)]
	public int weaponNextMoney;

	[ProtoMember(25, IsRequired = true)]
	public int armNextMoney;

	[ProtoMember(26, IsRequired = true)]
	public int accNextMoney;

	[ProtoMember(27, IsRequired = true)]
	public int skill0BreakLevel;

	[ProtoMember(28, IsRequired = true)]
	public int skill1BreakLevel;

	[ProtoMember(29, IsRequired = true)]
	public int skill2BreakLevel;

	[ProtoMember(30, IsRequired = true)]
	public int killLevel;

	[ProtoMember(31, IsRequired = true)]
	public int killNum;

	/// <summary>
	/// Holds the type of each equipped fight soul; CanEquipFightSoul treats its Count as the number
	/// of filled slots.
	/// </summary>
	[ProtoMember(32, IsRequired = true)]
	public List<int> equipedSoulTypes;

	[ProtoMember(33, IsRequired = true)]
	public int skill0Level;

	[ProtoMember(34, IsRequired = true)]
	public int skill1Level;

	[ProtoMember(35, IsRequired = true)]
	public int skill2Level;

	[ProtoMember(36, IsRequired = true)]
	public int skill0Money;

	[ProtoMember(37, IsRequired = true)]
	public int skill1Money;

	[ProtoMember(38, IsRequired = true)]
	public int skill2Money;

	[ProtoMember(39, IsRequired = true)]
	public int nextBreakWeaponLevel;

	[ProtoMember(40, IsRequired = true)]
	public int nextBreakClothLevel;

	[ProtoMember(41, IsRequired = true)]
	public int nextBreakAccLevel;

	[ProtoMember(42, IsRequired = true)]
	public int fightSoulNeedTotalExp;

	/// <summary>
	/// The list is created up front so Count and ExistCanEquipFightSoul see an empty list rather
	/// than null when no soul types are set.
	/// </summary>
	public WuJiangBase()
	{
		this.equipedSoulTypes = new List<int>();
	}

	/// <summary>
	/// Returns what DestinyHelper.getFight computes from the name and the stored fight field, not
	/// the raw field itself.
	/// </summary>
	public int Fight
	{
		get
		{
			return DestinyHelper.getFight(this.name, this.fight);
		}
	}

	/// <summary>
	/// True only for entries flagged isWuJiang where at least one upgrade check passes; || stops at
	/// the first check that passes, so later checks and their table lookups run only when earlier
	/// ones fail.
	/// </summary>
	public bool Hint
	{
		get
		{
			return this.isWuJiang && (this.CanStarUp || this.CanLevelUp || this.CanBreakUp || this.CanSkillUp || this.CanEquipFightSoul);
		}
	}

	/// <summary>
	/// Needs at least one potion whose name has one or more items in the package, the level and
	/// level id gates open, and this level below both maxWuJiangLevel and the player's own level;
	/// e.g. level 30 with player level 30 fails the last test.
	/// </summary>
	private bool CanLevelUpWuJiang
	{
		get
		{
			PlayerInfo playerInfo = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
			SysInfo sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
			int currentLevelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
			List<YaoShuiItem> yaoShuis = SingletonBehaviour<HttpWrapper>.instance.GetYaoShuis();
			bool flag = yaoShuis.Exists((YaoShuiItem item) => MatEnough(item.name, 1));
			return flag && sysInfo.levelupLevel <= playerInfo.Level && currentLevelId >= sysInfo.levelupLevelId && this.level < sysInfo.maxWuJiangLevel && this.level < playerInfo.Level;
		}
	}

	/// <summary>
	/// Star-up needs the gates open, soulCount at least nextStarupSoul, and star below
	/// maxWuJiangStar; e.g. soulCount 40 with nextStarupSoul 50 gives false whatever the star.
	/// </summary>
	private bool CanStarUp
	{
		get
		{
			PlayerInfo playerInfo = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
			SysInfo sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
			int currentLevelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
			return sysInfo.starupLevel <= playerInfo.Level && currentLevelId >= sysInfo.starupLevelId && this.nextStarupSoul <= this.soulCount && this.star < sysInfo.maxWuJiangStar;
		}
	}

	/// <summary>
	/// Checks equipment level-up: after the equipupLevel and equipupLevelId gates, any one of
	/// weapon, arm or accessory passing CanLevelUpEquip is enough.
	/// </summary>
	private bool CanLevelUp
	{
		get
		{
			PlayerInfo playerInfo = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
			SysInfo sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
			int currentLevelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
			return sysInfo.equipupLevel <= playerInfo.Level && currentLevelId >= sysInfo.equipupLevelId && (this.CanLevelUpEquip(this.weaponLevel, this.weaponNextMoney) || this.CanLevelUpEquip(this.armLevel, this.armNextMoney) || this.CanLevelUpEquip(this.accLevel, this.accNextMoney));
		}
	}

	/// <summary>
	/// A piece can level only while its level is strictly below this level and silver covers the
	/// next cost; e.g. weaponLevel 20 with level 20 fails even with ample silver.
	/// </summary>
	private bool CanLevelUpEquip(int equipLevel, int needMoney)
	{
		PlayerInfo playerInfo = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
		return equipLevel < this.level && playerInfo.silver >= needMoney;
	}

	/// <summary>
	/// Loads the break-up material table once and passes each slot's column names in the order
	/// material 1, count 1, material 2, count 2, because CanBreakUpEquip reads the returned row by
	/// those positions; the gate uses the weaponupLevel settings.
	/// </summary>
	private bool CanBreakUp
	{
		get
		{
			PlayerInfo playerInfo = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
			SysInfo sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
			int currentLevelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
			IResTable resTable = ResTableContainer.jgv("wujiangbreakupmat");
			return playerInfo.Level >= sysInfo.weaponupLevel && currentLevelId >= sysInfo.weaponupLevelId && (this.CanBreakUpEquip(this.weaponBreakLevel, resTable, this.nextBreakWeaponLevel, new string[]
			{
				"weaponMat1",
				"weaponMat1Count",
				"weaponMat2",
				"weaponMat2Count"
			}) || this.CanBreakUpEquip(this.armBreakLevel, resTable, this.nextBreakClothLevel, new string[]
			{
				"armMat1",
				"armMat1Count",
				"armMat2",
				"armMat2Count"
			}) || this.CanBreakUpEquip(this.accBreakLevel, resTable, this.nextBreakAccLevel, new string[]
			{
				"accMat1",
				"accMat1Count",
				"accMat2",
				"accMat2Count"
			}));
		}
	}

	/// <summary>
	/// Rejects a slot already at maxEquipStar or whose break level exceeds this breakLevel. It then
	/// reads the row keyed by name and this breakLevel, not the slot's own level. Both materials
	/// must be in stock and level must reach needLevel. int.Parse throws if a count cell is not an
	/// integer. E.g. breakLevel 2, slot level 2, maxEquipStar 5 passes both early tests.
	/// </summary>
	private bool CanBreakUpEquip(int equipBreakLevel, IResTable tbl, int needLevel, params string[] cols)
	{
		if (equipBreakLevel >= SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxEquipStar)
		{
			return false;
		}
		if (equipBreakLevel > this.breakLevel)
		{
			return false;
		}
		string[] row = tbl.GetRow(BreakUpMatTbl.GetKey(this.name, this.breakLevel), cols);
		return this.MatEnough(row[0], int.Parse(row[1])) && this.MatEnough(row[2], int.Parse(row[3])) && this.level >= needLevel;
	}

	/// <summary>
	/// Maps skill.type 1 to unlockSkill0 and 2 to unlockSkill1; every other type, including 0,
	/// falls to unlockSkill2.
	/// </summary>
	public static int CheckNeedBreakLevel(Skill skill)
	{
		SysInfo sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
		if (skill.type == 1)
		{
			return sysInfo.unlockSkill0;
		}
		if (skill.type == 2)
		{
			return sysInfo.unlockSkill1;
		}
		return sysInfo.unlockSkill2;
	}

	/// <summary>
	/// Checks the gates, that the breakLevel field (not the breakLevel parameter) reaches
	/// unlockBreakLevel, and that level is below maxSkillLevel; then a plain level-up, or a break
	/// upgrade while breakLevel is below maxSkillBreakLevel, must be possible.
	/// </summary>
	public bool CanSkillup(int breakLevel, int level, int skillId, int money, int unlockBreakLevel)
	{
		PlayerInfo playerInfo = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
		SysInfo sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
		int currentLevelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
		return sysInfo.skillupLevel <= playerInfo.Level && currentLevelId >= sysInfo.skillupLevelId && this.breakLevel >= unlockBreakLevel && level < sysInfo.maxSkillLevel && (this.CanSkillLevelup(breakLevel, level, money) || (breakLevel < sysInfo.maxSkillBreakLevel && this.CanSkillUpgrade(breakLevel, skillId)));
	}

	/// <summary>
	/// The cap is the "level" column of the skillbreakuplevel row keyed by the break level as text;
	/// e.g. cap 10 lets level 9 pass but not 10. It also needs level below this level, a positive
	/// skillNum and enough silver.
	/// </summary>
	public bool CanSkillLevelup(int skillBreakLevel, int level, int money)
	{
		PlayerInfo playerInfo = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
		bool flag = level < ResTableFullNameWrapper.GetIntItem("skillbreakuplevel", skillBreakLevel.ToString(), "level");
		return level < this.level && flag && playerInfo.skillNum > 0 && playerInfo.silver >= money;
	}

	/// <summary>
	/// skillType 0 and 1 pick skill0Level and skill1Level; any other value picks skill2Level. An
	/// upgrade applies only when the skill sits exactly at the cap for its break level, where
	/// CanSkillLevelup stops; the wujiangskillupmat row must then show enough of its material.
	/// </summary>
	private bool CanSkillUpgrade(int skillBreakLevel, int skillType)
	{
		int skillLevel = skillType == 0 ? this.skill0Level : (skillType == 1 ? this.skill1Level : this.skill2Level);
		bool flag = skillLevel == ResTableFullNameWrapper.GetIntItem("skillbreakuplevel", skillBreakLevel.ToString(), "level");
		if (flag)
		{
			IResTable resTable = ResTableContainer.jgv("wujiangskillupmat");
			string[] row = resTable.GetRow(SkillUpMatTbl.GetKey(this.name, skillType, skillBreakLevel), new string[]
			{
				"skillMat",
				"skillMatCount"
			});
			return MatEnough(row[0], int.Parse(row[1]));
		}
		// flag is false here, so the result is false.
		return flag;
	}

	/// <summary>
	/// Indexes 0, 1 and 2 pair each skill's break level, level, cost and unlock setting; the first
	/// skill that can improve ends the evaluation.
	/// </summary>
	private bool CanSkillUp
	{
		get
		{
			SysInfo sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
			return this.CanSkillup(this.skill0BreakLevel, this.skill0Level, 0, this.skill0Money, sysInfo.unlockSkill0) || this.CanSkillup(this.skill1BreakLevel, this.skill1Level, 1, this.skill1Money, sysInfo.unlockSkill1) || this.CanSkillup(this.skill2BreakLevel, this.skill2Level, 2, this.skill2Money, sysInfo.unlockSkill2);
		}
	}

	/// <summary>
	/// Beyond the gates and ExistCanEquipFightSoul, an already unlocked slot must be free: slot n
	/// (0 to 4) opens at fightSoulnLevel and counts as free while fewer than n+1 souls are
	/// equipped. E.g. 2 equipped at fightSoul2Level gives true; with 5 equipped every clause fails.
	/// </summary>
	private bool CanEquipFightSoul
	{
		get
		{
			int count = this.equipedSoulTypes.Count;
			PlayerInfo playerInfo = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
			SysInfo sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
			int currentLevelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
			return playerInfo.Level >= sysInfo.unlockFightSoulLevel && currentLevelId >= sysInfo.unlockFightSoulLevelId && SingletonBehaviour<HttpWrapper>.instance.ExistCanEquipFightSoul(this.equipedSoulTypes) && ((playerInfo.Level >= sysInfo.fightSoul0Level && count < 1) || (playerInfo.Level >= sysInfo.fightSoul1Level && count < 2) || (playerInfo.Level >= sysInfo.fightSoul2Level && count < 3) || (playerInfo.Level >= sysInfo.fightSoul3Level && count < 4) || (playerInfo.Level >= sysInfo.fightSoul4Level && count < 5));
		}
	}

	/// <summary>
	/// A missing package item counts as none, so the result is false even when needCount is 0.
	/// </summary>
	private bool MatEnough(string matName, int needCount)
	{
		PackageItemInfo packageItem = SingletonBehaviour<HttpWrapper>.instance.GetPackageItem(matName);
		return packageItem != null && packageItem.count >= needCount;
	}

	/// <summary>
	/// Copies field by field; equipedSoulTypes is assigned by reference, so afterwards both objects
	/// share one list and a change through either shows in both.
	/// </summary>
	public void CopyFrom(WuJiangBase info)
	{
		this.name = info.name;
		this.star = info.star;
		this.level = info.level;
		this.isWuJiang = info.isWuJiang;
		this.posType = info.posType;
		this.fight = info.fight;
		this.county = info.county;
		this.weaponHandType = info.weaponHandType;
		this.weapon = info.weapon;
		this.assistWeapon = info.assistWeapon;
		this.height = info.height;
		this.soulCount = info.soulCount;
		this.price = info.price;
		this.life = info.life;
		this.soulRescruit = info.soulRescruit;
		this.breakLevel = info.breakLevel;
		this.nextStarupSoul = info.nextStarupSoul;
		this.weaponBreakLevel = info.weaponBreakLevel;
		this.armBreakLevel = info.armBreakLevel;
		this.accBreakLevel = info.accBreakLevel;
		this.weaponLevel = info.weaponLevel;
		this.armLevel = info.armLevel;
		this.accLevel = info.accLevel;
		this.weaponNextMoney = info.weaponNextMoney;
		this.armNextMoney = info.armNextMoney;
		this.accNextMoney = info.accNextMoney;
		this.skill0BreakLevel = info.skill0BreakLevel;
		this.skill1BreakLevel = info.skill1BreakLevel;
		this.skill2BreakLevel = info.skill2BreakLevel;
		this.killLevel = info.killLevel;
		this.killNum = info.killNum;
		this.equipedSoulTypes = info.equipedSoulTypes;
		this.skill0Level = info.skill0Level;
		this.skill1Level = info.skill1Level;
		this.skill2Level = info.skill2Level;
		this.skill0Money = info.skill0Money;
		this.skill1Money = info.skill1Money;
		this.skill2Money = info.skill2Money;
		this.nextBreakWeaponLevel = info.nextBreakWeaponLevel;
		this.nextBreakClothLevel = info.nextBreakClothLevel;
		this.nextBreakAccLevel = info.nextBreakAccLevel;
		this.fightSoulNeedTotalExp = info.fightSoulNeedTotalExp;
	}

	/// <summary>
	/// Flattens a nested WuJiang: weapon, cloth and accessory map to the weapon, arm and acc
	/// fields, while activeSkill, autoSkill1 and autoSkill2 map to skills 0, 1 and 2. Every nested
	/// object read here must be non-null or a NullReferenceException is thrown. soulCount, price,
	/// life and soulRescruit are not set, so they keep their previous values.
	/// </summary>
	public void CopyFrom(WuJiang detail)
	{
		this.name = detail.name;
		this.county = detail.county;
		this.star = detail.detail.star;
		this.level = detail.detail.level;
		this.fight = detail.detail.fight;
		this.weaponHandType = detail.weapon.extra;
		this.weapon = detail.weapon.detail.modelName;
		this.assistWeapon = detail.weapon.detail.assistModelName;
		this.height = detail.height;
		this.posType = detail.posType;
		// Entries built from a full WuJiang are always marked isWuJiang, which Hint requires.
		this.isWuJiang = true;
		this.breakLevel = detail.CurBreakLevel;
		this.nextStarupSoul = detail.nextStarupSoul;
		this.weaponBreakLevel = detail.weapon.detail.breakLevel;
		this.armBreakLevel = detail.cloth.detail.breakLevel;
		this.accBreakLevel = detail.accessory.detail.breakLevel;
		this.weaponLevel = detail.weapon.detail.level;
		this.armLevel = detail.cloth.detail.level;
		this.accLevel = detail.accessory.detail.level;
		this.weaponNextMoney = detail.weapon.nextLevelMoney;
		this.armNextMoney = detail.cloth.nextLevelMoney;
		this.accNextMoney = detail.accessory.nextLevelMoney;
		this.skill0BreakLevel = detail.activeSkill.detail.breakLevel;
		this.skill1BreakLevel = detail.autoSkill1.detail.breakLevel;
		this.skill2BreakLevel = detail.autoSkill2.detail.breakLevel;
		this.killLevel = detail.killLevel;
		this.killNum = detail.killNum;
		// Takes the type of each fight soul's soulItem, in fightSouls order.
		this.equipedSoulTypes = WPUtils.ConvertAll1<FightSoul, int>(detail.fightSouls, (FightSoul soul) => soul.soulItem.type);
		this.skill0Level = detail.activeSkill.detail.level;
		this.skill1Level = detail.autoSkill1.detail.level;
		this.skill2Level = detail.autoSkill2.detail.level;
		this.skill0Money = detail.activeSkillCost;
		this.skill1Money = detail.autoSkill1Cost;
		this.skill2Money = detail.autoSkill2Cost;
		this.nextBreakWeaponLevel = detail.nextBreakWeaponLevel;
		this.nextBreakClothLevel = detail.nextBreakClothLevel;
		this.nextBreakAccLevel = detail.nextBreakAccLevel;
		// Reset before summing, so repeating CopyFrom on the same object does not add to the old
		// total; e.g. souls needing 100 and 250 exp give 350.
		this.fightSoulNeedTotalExp = 0;
		foreach (FightSoul current in detail.fightSouls)
		{
			this.fightSoulNeedTotalExp += current.needExp;
		}
	}
}

/// <summary>
/// Integer codes for fight soul types: 0 is none, 1 to 5 are the named types, 6 is Exp and 7 is
/// Shaking.
/// </summary>
public sealed class FightSoulType
{
	public const int FightSoulType_None = 0;

	public const int FightSoulType_Jin = 1;

	public const int FightSoulType_Mu = 2;

	public const int FightSoulType_Shui = 3;

	public const int FightSoulType_Huo = 4;

	public const int FightSoulType_Tu = 5;

	public const int FightSoulType_Exp = 6;

	public const int Shaking = 7;
}

/// <summary>
/// Star grades 1 through 5, named by color from White to Orange.
/// </summary>
public sealed class FightSoulStar
{
	public const int FightSoulStar_White = 1;

	public const int FightSoulStar_Green = 2;

	public const int FightSoulStar_Blue = 3;

	public const int FightSoulStar_Purple = 4;

	public const int FightSoulStar_Orange = 5;
}

[ProtoContract]
public sealed class FightSoulItem
{
	[ProtoMember(1, IsRequired = true)]
	public int id;

	[ProtoMember(2, IsRequired = true)]
	public int type;

	[ProtoMember(3, IsRequired = true)]
	public int star;

	[ProtoMember(4, IsRequired = true)]
	public int level;

	[ProtoMember(5, IsRequired = true)]
	public int totalExp;

	[ProtoMember(6, IsRequired = true)]
	public float addVal;

	[ProtoMember(7, IsRequired = true)]
	public int count;

	/// <summary>
	/// Copies every member; all are value types or a string, so the copy shares no mutable state
	/// with item.
	/// </summary>
	public void CopyFrom(FightSoulItem item)
	{
		this.id = item.id;
		this.type = item.type;
		this.star = item.star;
		this.level = item.level;
		this.totalExp = item.totalExp;
		this.addVal = item.addVal;
		this.count = item.count;
	}
}

[ProtoContract]
public sealed class FightSoul
{
	[ProtoMember(1, IsRequired = true)]
	public int pos;

	[ProtoMember(2, IsRequired = true)]
	public FightSoulItem soulItem;

	[ProtoMember(3, IsRequired = true)]
	public int needExp;

	[ProtoMember(4, IsRequired = true)]
	public int curExp;

	[ProtoMember(5, IsRequired = true)]
	public float addVal;

	/// <summary>
	/// Creates soulItem so CopyFrom can copy into it in place.
	/// </summary>
	public FightSoul()
	{
		this.soulItem = new FightSoulItem();
	}

	/// <summary>
	/// Copies soulItem's fields into this object's own instance rather than taking the reference;
	/// the source's soulItem must not be null, since its fields are read.
	/// </summary>
	public void CopyFrom(FightSoul item)
	{
		this.pos = item.pos;
		this.soulItem.CopyFrom(item.soulItem);
		this.needExp = item.needExp;
		this.curExp = item.curExp;
		this.addVal = item.addVal;
	}
}

[ProtoContract]
public sealed class KillWuJiangItem
{
	[ProtoMember(1, IsRequired = true)]
	public string wuJiang;

	[ProtoMember(2, IsRequired = true)]
	public int killCount;

	public void CopyFrom(KillWuJiangItem item)
	{
		this.wuJiang = item.wuJiang;
		this.killCount = item.killCount;
	}
}

[ProtoContract]
public sealed class LegionTechInfo
{
	[ProtoMember(1, IsRequired = true)]
	public string type;

	[ProtoMember(2, IsRequired = true)]
	public int level;

	[ProtoMember(3, IsRequired = true)]
	public double addVal;

	public void CopyFrom(LegionTechInfo info)
	{
		this.type = info.type;
		this.level = info.level;
		this.addVal = info.addVal;
	}

	/// <summary>
	/// Sets the same three fields from loose values instead of from another instance.
	/// </summary>
	public void CopyFrom(string type, int level, double addVal)
	{
		this.type = type;
		this.level = level;
		this.addVal = addVal;
	}
}

/// <summary>
/// Has no fields, so it serializes to an empty message.
/// </summary>
[ProtoContract]
public sealed class ExclusiveForgeReq
{
}

[ProtoContract]
public sealed class ExclusiveForgeResp
{
	[ProtoMember(1, IsRequired = true)]
	public List<ExclusiveWeapon> exclusiveWeapons;

	[ProtoMember(2, IsRequired = true)]
	public List<QuenchingMaterialItem> quenchingMaterials;

	[ProtoMember(3, IsRequired = true)]
	public List<ForgeMaterialItem> forgeMaterials;

	[ProtoMember(4, IsRequired = true)]
	public int limitNum;

	[ProtoMember(5, IsRequired = true)]
	public int maxForgeLevel;

	[ProtoMember(6, IsRequired = true)]
	public int requireQuenchingExp;

	[ProtoMember(7, IsRequired = true)]
	public int forgeTotalTime;

	/// <summary>
	/// Lists start empty, so a response with no weapons or materials still exposes empty lists
	/// rather than null.
	/// </summary>
	public ExclusiveForgeResp()
	{
		this.exclusiveWeapons = new List<ExclusiveWeapon>();
		this.quenchingMaterials = new List<QuenchingMaterialItem>();
		this.forgeMaterials = new List<ForgeMaterialItem>();
	}
}

[ProtoContract]
public sealed class ExclusiveWeapon
{
	[ProtoMember(1, IsRequired = true)]
	public string weaponName;

	[ProtoMember(2, IsRequired = true)]
	public string wuJiangName;

	[ProtoMember(3, IsRequired = true)]
	public int weaponState;

	[ProtoMember(4, IsRequired = true)]
	public int currentQuenchingExp;

	[ProtoMember(5, IsRequired = true)]
	public int alreadyInputNum;

	[ProtoMember(6, IsRequired = true)]
	public long forgeRestTime;

	[ProtoMember(7, IsRequired = true)]
	public List<ExclusiveAttributeItem> exclusiveAttributes;

	[ProtoMember(8, IsRequired = true)]
	public int forgeLevel;

	[ProtoMember(9, IsRequired = true)]
	public int breakLevel;

	public ExclusiveWeapon()
	{
		this.exclusiveAttributes = new List<ExclusiveAttributeItem>();
	}

	/// <summary>
	/// Clears and refills this object's own list, so it keeps its list instance; the attribute
	/// items added are the source's objects, not copies.
	/// </summary>
	public void CopyFrom(ExclusiveWeapon weapon)
	{
		this.weaponName = weapon.weaponName;
		this.wuJiangName = weapon.wuJiangName;
		this.weaponState = weapon.weaponState;
		this.currentQuenchingExp = weapon.currentQuenchingExp;
		this.alreadyInputNum = weapon.alreadyInputNum;
		this.forgeRestTime = weapon.forgeRestTime;
		this.forgeLevel = weapon.forgeLevel;
		this.breakLevel = weapon.breakLevel;
		this.exclusiveAttributes.Clear();
		this.exclusiveAttributes.AddRange(weapon.exclusiveAttributes);
	}
}

[ProtoContract]
public sealed class QuenchingMaterialItem
{
	[ProtoMember(1, IsRequired = true)]
	public string itemId;

	[ProtoMember(2, IsRequired = true)]
	public int expAddition;

	[ProtoMember(3, IsRequired = true)]
	public int cost;
}

[ProtoContract]
public sealed class ExclusiveAttributeItem
{
	[ProtoMember(1, IsRequired = true)]
	public string attributeName;

	[ProtoMember(2, IsRequired = true)]
	public float formerAttribute;

	[ProtoMember(3, IsRequired = true)]
	public float laterAttribute;
}

public sealed class ExclusiveAttributeItemType
{
	public const string Life = "life";

	public const string Hurt = "hurt";

	public const string Crit = "crit";

	public const string Dodge = "dodge";

	public const string HitRate = "hitRate";

	public const string MagDam = "maghurt";
}

[ProtoContract]
public sealed class ForgeMaterialItem
{
	[ProtoMember(1, IsRequired = true)]
	public List<ForgeMaterialItemInfo> itemsInfo;

	[ProtoMember(2, IsRequired = true)]
	public int forgeLevel;

	[ProtoMember(3, IsRequired = true)]
	public int goldConsume;

	public ForgeMaterialItem()
	{
		this.itemsInfo = new List<ForgeMaterialItemInfo>();
	}
}

[ProtoContract]
public sealed class ForgeMaterialItemInfo
{
	[ProtoMember(1, IsRequired = true)]
	public string itemId;

	[ProtoMember(2, IsRequired = true)]
	public int requireNum;
}

/// <summary>
/// Generic base for detail panels; T is the component type that the static Show and CreateObj
/// attach to the panel object and hand back.
/// </summary>
public class WuJiangDetailUIBase<T> : MonoBehaviour where T : Component
{
	public UIPanel panel;

	public UIPanel successPanel;

	public OnClickWrapper onCloseBtnClick;

	protected WuJiang wuJiang;

	protected Action onPropUpdate;

	/// <summary>
	/// Relies on component order: panels[0] is the main panel, panels[1] the success panel and
	/// onClickWrappers[0] the close button; a missing container or too few entries throws.
	/// </summary>
	protected virtual void Awake()
	{
		List<UIPanel> list = base.GetComponent<UIPanelContainer>().panels;
		List<OnClickWrapper> list2 = base.GetComponent<OnClickContainer>().onClickWrappers;
		this.panel = list[0];
		this.successPanel = list[1];
		this.onCloseBtnClick = list2[0];
	}

	/// <summary>
	/// Hook for subclasses to fill the view from wuJiang; Show and ChangeWuJiang call it after
	/// wuJiang is set.
	/// </summary>
	protected virtual void LoadValue()
	{
	}

	/// <summary>
	/// The current UI manager must be a wujiangdetailUIManager, or the as-cast yields null and
	/// reading depth throws. The main panel sits 4 above that depth and the success panel one above
	/// it, e.g. 10 gives 14 and 15. wuJiang and onPropUpdate are stored before LoadValue so the
	/// override sees them.
	/// </summary>
	protected virtual void Show(WuJiang wuJ, Action update, int subType = -1)
	{
		base.gameObject.SetActive(true);
		int depth = (SingletonBehaviour<UIController>.instance.uiManager as wujiangdetailUIManager).depth;
		MarkChangedHelper.ResetAnchor(base.gameObject);
		this.panel.depth = depth + 4;
		this.panel.gameObject.SetActive(true);
		this.successPanel.depth = this.panel.depth + 1;
		this.wuJiang = wuJ;
		this.onPropUpdate = update;
		this.LoadValue();
		// Assigning rather than adding the handler means calling Show again does not stack close
		// callbacks.
		this.onCloseBtnClick.onClick = new Action<GameObject>(this.OnCloseBtnClick);
	}

	/// <summary>
	/// Reuses obj when it exists, adding T if the object lacks it, and calls onFinished at once;
	/// otherwise CreateObj loads the prefab and calls back later.
	/// </summary>
	protected static void Show(GameObject parent, GameObject obj, string prefabName, Action<T> onFinished)
	{
		if (obj != null)
		{
			obj.SetActive(true);
			Action<T> finished = onFinished;
			T tMonoBehaviour = obj.GetComponent<T>();
			if (tMonoBehaviour == null)
			{
				tMonoBehaviour = obj.AddComponent<T>();
			}
			finished(tMonoBehaviour);
		}
		else
		{
			WuJiangDetailUIBase<T>.CreateObj(parent, prefabName, onFinished);
		}
	}

	/// <summary>
	/// Releases the "wujiangdetail" cache group that CreateObj loads prefabs into.
	/// </summary>
	private void OnDestroy()
	{
		SingletonBehaviour<ObjectCache>.instance.ClearGroup("wujiangdetail", false);
	}

	/// <summary>
	/// Caches the prefab in group "wujiangdetail". The completion callback creates an instance and
	/// attaches it under parent. It then hands the instance's T component, added if absent, to
	/// onFinished when one is given.
	/// </summary>
	private static void CreateObj(GameObject parent, string prefabName, Action<T> onFinished)
	{
		SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, "wujiangdetail", null, delegate
		{
			GameObject gameObject = SingletonBehaviour<ObjectCache>.instance.CreateObject(prefabName, true) as GameObject;
			LocalUtils.Utils.MakeRelation(gameObject, parent, true);
			if (onFinished != null)
			{
				Action<T> finished = onFinished;
				T tMonoBehaviour = gameObject.GetComponent<T>();
				if (tMonoBehaviour == null)
				{
					tMonoBehaviour = gameObject.AddComponent<T>();
				}
				finished(tMonoBehaviour);
			}
		}, new string[]
		{
			prefabName
		});
	}

	/// <summary>
	/// Switches the shown entry without redoing the depth and handler setup that Show performs.
	/// </summary>
	protected virtual void ChangeWuJiang(WuJiang wuJ)
	{
		this.wuJiang = wuJ;
		this.LoadValue();
	}

	/// <summary>
	/// Tells the manager first, then hides; the same manager cast requirement as in Show applies.
	/// </summary>
	protected virtual void OnCloseBtnClick(GameObject sender)
	{
		(SingletonBehaviour<UIController>.instance.uiManager as wujiangdetailUIManager).ClickBackground();
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Changes only x of the local position, keeping y and z.
	/// </summary>
	protected void SetPositionX(GameObject obj, float x)
	{
		Vector3 localPosition = obj.transform.localPosition;
		obj.transform.localPosition = new Vector3(x, localPosition.y, localPosition.z);
	}
}

[ProtoContract]
public sealed class WuJiangReq
{
	[ProtoMember(1, IsRequired = true)]
	public string wuJiangName;
}

[ProtoContract]
public sealed class YaoShuiItem
{
	[ProtoMember(1, IsRequired = true)]
	public int id;

	[ProtoMember(2, IsRequired = true)]
	public int exp;

	[ProtoMember(3, IsRequired = true)]
	public string name;

	public void CopyFrom(YaoShuiItem item)
	{
		this.id = item.id;
		this.exp = item.exp;
		this.name = item.name;
	}
}

[ProtoContract]
public sealed class WuJiangInitResp
{
	[ProtoMember(1, IsRequired = true)]
	public WuJiang detail;

	[ProtoMember(2, IsRequired = true)]
	public List<WuJiangBase> wujiangs;

	[ProtoMember(3, IsRequired = true)]
	public List<YaoShuiItem> yaoshuis;

	/// <summary>
	/// Lists start empty, so a response without wujiangs or yaoshuis still exposes empty lists.
	/// </summary>
	public WuJiangInitResp()
	{
		this.wujiangs = new List<WuJiangBase>();
		this.yaoshuis = new List<YaoShuiItem>();
	}
}

[ProtoContract]
public sealed class WuJiangLevelupReq
{
	[ProtoMember(1, IsRequired = true)]
	public string wuJiangName;

	[ProtoMember(2, IsRequired = true)]
	public int yaoshuiID;

	[ProtoMember(3, IsRequired = true)]
	public int level;
}
