/*
 * Defines the protobuf-net messages the client sends and receives for WuJiang kill items, horses,
 * fodder, horse souls and book tech. It also holds constant sets for status and type codes and
 * static helpers that build resource-table keys or read table columns. Requests mostly carry a
 * WuJiang name or a horse id. Most responses return an int status together with fresh WuJiang,
 * PlayerInfo, item or horse snapshots, which callers can copy into local state with the CopyFrom
 * methods. BookTechTbl reads the booktech table through ResTableFullNameWrapper and hands icon
 * binding to AtlasManager's asynchronous atlas load.
 */
using System.Collections.Generic;
using ProtoBuf;


/// <summary>
/// Every field in these contracts is tagged with a ProtoMember number and IsRequired, so the value
/// is written even when it equals its default. Those tag numbers form the wire format and must
/// match the other side; renumbering or reusing one breaks decoding.
/// </summary>
[ProtoContract]
public sealed class UpgradeWuJiangKillResp {
	[ProtoMember(1, IsRequired = true)]
    public bool success;
	[ProtoMember(2, IsRequired = true)]
    public WuJiang wuJiang;
	[ProtoMember(3, IsRequired = true)]
    public int life;
	[ProtoMember(4, IsRequired = true)]
    public int hurt;
	[ProtoMember(5, IsRequired = true)]
    public int normalDefense;
	[ProtoMember(6, IsRequired = true)]
    public int magicDefense;
	[ProtoMember(7, IsRequired = true)]
    public int hitRate;
	[ProtoMember(8, IsRequired = true)]
    public int dodge;
	[ProtoMember(9, IsRequired = true)]
    public int crit;
}



[ProtoContract]
public sealed class UseWuJiangKillItemReq {
	[ProtoMember(1, IsRequired = true)]
    public string wuJiangName;
	[ProtoMember(2, IsRequired = true)]
    public int killItemID;
}



/// <summary>
/// Unlike most responses here, this one also returns the item entry in the package, so the caller
/// can refresh its item count alongside the WuJiang.
/// </summary>
[ProtoContract]
public sealed class UseWuJiangKillItemResp {
	[ProtoMember(1, IsRequired = true)]
    public int status;
	[ProtoMember(2, IsRequired = true)]
    public WuJiang wuJiang;
	[ProtoMember(3, IsRequired = true)]
    public PackageItemInfo item;
}


// 武将坐骑的信息类=========================================================

[ProtoContract]
public sealed class Fodder {
	[ProtoMember(1, IsRequired = true)]
    public string fodderName;
	[ProtoMember(2, IsRequired = true)]
    public int star;
	[ProtoMember(3, IsRequired = true)]
    public int count;
	
	/// <summary>
	/// Copies the three fields one by one into this existing instance, so any holder of this
	/// reference sees the new values; a null source throws.
	/// </summary>
	public void CopyFrom(Fodder sou) {
		fodderName = sou.fodderName;
		star = sou.star;
		count = sou.count;
	}
}

[ProtoContract]
public sealed class InitHorseResp {
	/// <summary>
	/// The list initializers mean a response with no fodders or horses still deserializes to an
	/// empty list rather than null, because protobuf-net runs the constructor and writes no entries
	/// for an empty repeated field.
	/// </summary>
	[ProtoMember(1, IsRequired = true)]
    public List<Fodder> fodders = new List<Fodder>();
	[ProtoMember(2, IsRequired = true)]
    public List<HorseBase> horses = new List<HorseBase>();
	[ProtoMember(3, IsRequired = true)]
    public string horseConcise;
	[ProtoMember(4, IsRequired = true)]
    public int conciseMoney;
	[ProtoMember(5, IsRequired = true)]
    public int maxLevel;
}

[ProtoContract]
public sealed class HorseDetailReq {
	[ProtoMember(1, IsRequired = true)]
    public int horseId;
}

// 装备坐骑请求
[ProtoContract]
public sealed class EquipHorseReq {
	[ProtoMember(1, IsRequired = true)]
    public string wuJiang;
	[ProtoMember(2, IsRequired = true)]
    public int horseId;
}

// 装备坐骑响应
[ProtoContract]
public sealed class EquipHorseResp
{
	[ProtoMember(1, IsRequired = true)]
	public int status;
	[ProtoMember(2, IsRequired = true)]
	public WuJiang wuJiang;
	
	/// <summary>
	/// Reads wuJiang.name, so wuJiang must be set before this is called.
	/// </summary>
	public override string ToString()
	{
		return string.Format("EquipHorseResp: status {0}, wujiang.name {1}", status, wuJiang.name);
	}
}

// 切换坐骑响应
[ProtoContract]
public sealed class ChangeHorseResp {
	[ProtoMember(1, IsRequired = true)]
    public int status;
	[ProtoMember(2, IsRequired = true)]
    public WuJiang wuJiang;
	[ProtoMember(3, IsRequired = true)]
    public HorseBase horse;
}

[ProtoContract]
public sealed class EatFodderReq {
	[ProtoMember(1, IsRequired = true)]
    public string wuJiang;
	[ProtoMember(2, IsRequired = true)]
    public string fodderName;
}

// 吃饲料响应
[ProtoContract]
public sealed class EatFodderResp {
	[ProtoMember(1, IsRequired = true)]
    public int status;
	/// <summary>
	/// Carries whether the meal raised a level, next to the updated WuJiang and the fodder entry as
	/// it stands afterwards.
	/// </summary>
	[ProtoMember(2, IsRequired = true)]
    public bool isLevelup;
	[ProtoMember(3, IsRequired = true)]
    public WuJiang wuJiang;
	[ProtoMember(4, IsRequired = true)]
    public Fodder fodder;
}

[ProtoContract]
public sealed class AutoEatFodderReq {
	[ProtoMember(1, IsRequired = true)]
    public string wuJiang;
}

// 自动吃饲料响应
[ProtoContract]
public sealed class AutoEatFodderResp {
	[ProtoMember(1, IsRequired = true)]
	public int status;
	[ProtoMember(2, IsRequired = true)]
	public bool isLevelup;
	[ProtoMember(3, IsRequired = true)]
	public WuJiang wuJiang;
	/// <summary>
	/// Holds several fodder entries, where EatFodderResp holds a single one.
	/// </summary>
	[ProtoMember(4, IsRequired = true)]
	public List<Fodder> fodders = new List<Fodder>();
}

[ProtoContract]
public sealed class UnloadHorseReq {
	[ProtoMember(1, IsRequired = true)]
	public string wuJiang;
}

[ProtoContract]
public sealed class UnloadHorseResp {
	[ProtoMember(1, IsRequired = true)]
	public int status;
	[ProtoMember(2, IsRequired = true)]
	public WuJiang wuJiang;
	[ProtoMember(3, IsRequired = true)]
	public HorseBase horse;
}

[ProtoContract]
public sealed class HorseBreakupReq {
	[ProtoMember(1, IsRequired = true)]
    public string wuJiang;
	/// <summary>
	/// A single request can list several horse ids together with the WuJiang name.
	/// </summary>
	[ProtoMember(2, IsRequired = true)]
    public List<int> horseIds = new List<int>();
}

[ProtoContract]
public sealed class HorseBreakupResp {
	[ProtoMember(1, IsRequired = true)]
    public int status;
	[ProtoMember(2, IsRequired = true)]
    public WuJiang wuJiang;
}

[ProtoContract]
public sealed class HorseConciseReq {
	[ProtoMember(1, IsRequired = true)]
    public string wuJiang;
}

[ProtoContract]
public sealed class HorseConciseResp {
	[ProtoMember(1, IsRequired = true)]
    public int status;
	/// <summary>
	/// Besides the status, this reply carries three snapshots: a package item, the player info and
	/// the WuJiang.
	/// </summary>
	[ProtoMember(2, IsRequired = true)]
    public PackageItemInfo item;
	[ProtoMember(3, IsRequired = true)]
    public PlayerInfo playerInfo;
	[ProtoMember(4, IsRequired = true)]
    public WuJiang wuJiang;
}

[ProtoContract]
public sealed class HorseCompoundReq {
	[ProtoMember(1, IsRequired = true)]
    public string horseName;
}

[ProtoContract]
public sealed class HorseSoul {
	[ProtoMember(1, IsRequired = true)]
    public string horseName;
	[ProtoMember(2, IsRequired = true)]
    public int count;
	[ProtoMember(3, IsRequired = true)]
    public int needCount;
	
	/// <summary>
	/// Overwrites name, current count and needed count from the source in place; a null source
	/// throws.
	/// </summary>
	public void CopyFrom(HorseSoul sou) {
		horseName = sou.horseName;
		count = sou.count;
		needCount = sou.needCount;
	}
}

[ProtoContract]
public sealed class HorseCompoundResp {
	[ProtoMember(1, IsRequired = true)]
    public int status;
	[ProtoMember(2, IsRequired = true)]
    public HorseBase horse;
	[ProtoMember(3, IsRequired = true)]
    public HorseSoul horseSoul;
}

[ProtoContract]
public sealed class HorseBase {
	[ProtoMember(1, IsRequired = true)]
    public int horseId;
	[ProtoMember(2, IsRequired = true)]
    public string horseName;
	[ProtoMember(3, IsRequired = true)]
    public int star;
	[ProtoMember(4, IsRequired = true)]
    public int level;
	[ProtoMember(5, IsRequired = true)]
    public bool isAwake;
	
	/// <summary>
	/// Copies all five fields, id included, so after the call this instance describes the same
	/// horse as the source.
	/// </summary>
	public void CopyFrom(HorseBase sou) {
		horseId = sou.horseId;
		horseName = sou.horseName;
		star = sou.star;
		level = sou.level;
		isAwake = sou.isAwake;
	}
}



[ProtoContract]
public sealed class HorseDecomposeReq {
	[ProtoMember(1, IsRequired = true)]
    public int horseId;
}

[ProtoContract]
public sealed class HorseDecomposeResp {
	[ProtoMember(1, IsRequired = true)]
    public int status;
	[ProtoMember(2, IsRequired = true)]
    public List<Fodder> fodders = new List<Fodder>();
	[ProtoMember(3, IsRequired = true)]
    public List<Fodder> addFodders;
}

[ProtoContract]
public sealed class CheckHorseResp {
	[ProtoMember(1, IsRequired = true)]
    public List<HorseBase> horses = new List<HorseBase>();
}

[ProtoContract]
public sealed class CheckHorseSoulResp {
	[ProtoMember(1, IsRequired = true)]
    public List<HorseSoul> horseSouls = new List<HorseSoul>();
}

// 数据表构造：突破材料表
public sealed class BreakUpMatTbl {
	public const string tblName = "wujiangbreakupmat";
	public const string id = "id";
	public const string weaponMat1 = "weaponMat1";
	public const string weaponMat1Count = "weaponMat1Count";
	public const string weaponMat2 = "weaponMat2";
	public const string weaponMat2Count = "weaponMat2Count";
	public const string armMat1 = "armMat1";
	public const string armMat1Count = "armMat1Count";
	public const string armMat2 = "armMat2";
	public const string armMat2Count = "armMat2Count";
	public const string accMat1 = "accMat1";
	public const string accMat1Count = "accMat1Count";
	public const string accMat2 = "accMat2";
	public const string accMat2Count = "accMat2Count";
	
	/// <summary>
	/// Joins name and level with an underscore, so GetKey("A", 2) returns "A_2".
	/// </summary>
	public static string GetKey(string wuJiangName, int breakLevel) {
		return wuJiangName + "_" + breakLevel;
	}
}

// 数据表构造：技能升级材料表
public sealed class SkillUpMatTbl {
	public const string tblName = "wujiangskillupmat";
	public const string id = "id";
	public const string skillMat = "skillMat";
	public const string skillMatCount = "skillMatCount";
	
	/// <summary>
	/// Formats the key as name, "_SK", skill type, "_", level; GetKey("A", 1, 2) returns "A_SK1_2".
	/// </summary>
	public static string GetKey(string wuJiangName, int skillType, int breakLevel) {
		return string.Format("{0}_SK{1}_{2}", wuJiangName, skillType, breakLevel);
	}
}

// 数据表构造：坐骑表
public sealed class HorseTbl {
	public const string tblName = "horse";
	public const string horseName = "horseName";
	public const string horseChName = "horseChName";
	public const string atlasName = "atlasName";
	public const string icon = "icon";
	public const string color = "color";
	/// <summary>
	/// The field is named desp, but it maps to the column "desc1".
	/// </summary>
	public const string desp = "desc1";
}

// 武将的兵书信息
[ProtoContract]
public sealed class BookTech {
	[ProtoMember(1, IsRequired = true)]
    public string techType;
	[ProtoMember(2, IsRequired = true)]
    public int level;
	[ProtoMember(3, IsRequired = true)]
    public int maxLevel;
	[ProtoMember(4, IsRequired = true)]
    public int exp;
	[ProtoMember(5, IsRequired = true)]
    public int needExp;			// 升级还需的经验
	[ProtoMember(6, IsRequired = true)]
    public double addVal;		// 当前增益百分比
	[ProtoMember(7, IsRequired = true)]
    public double nextAddVal;	// 下级增益百分比
	[ProtoMember(8, IsRequired = true)]
    public int researchSilver;
	[ProtoMember(9, IsRequired = true)]
    public int researchGold;
	[ProtoMember(10, IsRequired = true)]
    public bool isActive;
	
	/// <summary>
	/// Copies every contract field one by one, keeping this reference while replacing all of its
	/// values.
	/// </summary>
	public void CopyFrom(BookTech sou) {
		techType = sou.techType;
		level = sou.level;
		maxLevel = sou.maxLevel;
		exp = sou.exp;
		needExp = sou.needExp;
		addVal = sou.addVal;
		nextAddVal = sou.nextAddVal;
		researchSilver = sou.researchSilver;
		researchGold = sou.researchGold;
		isActive = sou.isActive;
	}
}

[ProtoContract]
public sealed class BookTechActiveReq {
	[ProtoMember(1, IsRequired = true)]
    public string techType;
	[ProtoMember(2, IsRequired = true)]
    public string wuJiangName;
}

[ProtoContract]
public sealed class BookTechActivrResp {
	/// <summary>
	/// Compare status against the BookTechActiveStatus constants below; the reply also carries the
	/// book tech and the book item entry.
	/// </summary>
	[ProtoMember(1, IsRequired = true)]
    public int status;
	[ProtoMember(2, IsRequired = true)]
    public BookTech bookTech;
	[ProtoMember(3, IsRequired = true)]
    public PackageItemInfo bookItem;
}

public sealed class BookTechActiveStatus {
	// 激活
	public const int Success = 0;
	public const int NotWuJiang = 1;		// 不是武将
	public const int HaveNoBook = 2;		// 没有兵书
	public const int IsActive = 3;			// 已经是激活状态
}



[ProtoContract]
public sealed class BookTechResearchReq {
	[ProtoMember(1, IsRequired = true)]
    public int reserarchType;
	[ProtoMember(2, IsRequired = true)]
    public string techType;
	[ProtoMember(3, IsRequired = true)]
    public string wuJiangName;
}

[ProtoContract]
public sealed class BookTechResearchTenReq {
	[ProtoMember(1, IsRequired = true)]
    public BookTechResearchReq req;
	[ProtoMember(2, IsRequired = true)]
    public int count;
}

[ProtoContract]
public sealed class BookTechResearchResp {
	[ProtoMember(1, IsRequired = true)]
    public BookTechResearchResult result;
	[ProtoMember(2, IsRequired = true)]
    public WuJiang wuJiang;
	[ProtoMember(3, IsRequired = true)]
    public PlayerInfo playerInfo;
}

[ProtoContract]
public sealed class BookTechResearchResult {
	[ProtoMember(1, IsRequired = true)]
    public int status;
	/// <summary>
	/// multiple and addExp are plain ints; status uses the BookTechResearchStatus codes.
	/// </summary>
	[ProtoMember(2, IsRequired = true)]
    public int multiple;
	[ProtoMember(3, IsRequired = true)]
    public int addExp;
}

[ProtoContract]
public sealed class BookTechResearchTenResp {
	[ProtoMember(1, IsRequired = true)]
    public List<BookTechResearchResult> results = new List<BookTechResearchResult>();
	[ProtoMember(2, IsRequired = true)]
    public WuJiang wuJiang;
	[ProtoMember(3, IsRequired = true)]
    public PlayerInfo playerInfo;
}

public sealed class BookTechResearchStatus {
	// 研究
	public const int AddExp = 0;
	public const int LevelUp = 1;
	public const int NotWuJiang = 2;		// 没有武将
	public const int NotActive = 3;			// 兵法没有激活
	public const int MaxTechLevel = 4;		// 兵法已经最大等级
	public const int NoCount = 5;			// 研究次数不足
	public const int MoneyNotEnough = 6;	// 金钱不足
}

public sealed class BookTechResearchType {
	/// <summary>
	/// Values for BookTechResearchReq.reserarchType: 0 is silver, 1 is gold; the field name is
	/// spelled Glod.
	/// </summary>
	public const int Silver = 0;		// 银两
	public const int Glod = 1;			// 元宝
}

public sealed class BookTechTbl {
	/// <summary>
	/// Each getter below looks up the row keyed by techType in this table and returns a single
	/// column.
	/// </summary>
	public const string tableName = "booktech";
	
	public static string GetTechName(string techType) {
		return ResTableFullNameWrapper.GetItem(tableName, techType, "techname");
	}
	
	public static string GetDesc(string techType) {
		return ResTableFullNameWrapper.GetItem(tableName, techType, "desc");
	}
	
	// 掉落专用
	public static string GetDropDesc(string techType) {
		// Reads the "desc1" column, while GetDesc reads "desc"; per the existing comment, this one
		// is meant for drops.
		return ResTableFullNameWrapper.GetItem(tableName, techType, "desc1");
	}
	
	public static int GetFrame(string techType) {
		// Uses GetIntItem, so this column is read as an int rather than a string.
		return ResTableFullNameWrapper.GetIntItem(tableName, techType, "frame");
	}
	
	public static void BindIcon(string techType, UISprite icon, bool isBigPic) {
		string atlasName;
		
		// Atlas and sprite names come from the same row, so the sprite is looked up in the atlas
		// that belongs to this tech.
		atlasName = ResTableFullNameWrapper.GetItem(tableName, techType, "atlas");
		string spriteName = string.Empty;
		// isBigPic picks the "bigicon" column; otherwise the "smallicon" column is used.
		if (isBigPic) {
			spriteName = ResTableFullNameWrapper.GetItem(tableName, techType, "bigicon");
		} else {
			spriteName = ResTableFullNameWrapper.GetItem(tableName, techType, "smallicon");
		}
		
		// The atlas and the sprite name are both set inside the load callback, so the icon keeps
		// its old look until the atlas arrives. Setting the sprite first could point it at a name
		// the old atlas does not contain.
		SingletonBehaviour<AtlasManager>.instance.LoadAtlas(atlasName, (atlas) => {
			icon.atlas = atlas;
			icon.spriteName = spriteName;
		});
	}
	
	public static string GetDropIconAtlas(string techType) {
		// Reads the same "atlas" column that BindIcon uses.
		return ResTableFullNameWrapper.GetItem(tableName, techType, "atlas");
	}
	
	public static string GetDropIconName(string techType) {
		// Matches the small-icon path of BindIcon, giving drop views the same sprite without
		// binding a UISprite.
		return ResTableFullNameWrapper.GetItem(tableName, techType, "smallicon");
	}
	
	public static string GetBookName(string techType) {
		// Builds the name from a string with no table lookup: techType "x" gives "book_x".
		return "book_" + techType;
	}
}
