/*
 * Defines the protobuf-net message classes the client reads and writes. They range from small leaf
 * records (equipment stats, buffs, skills, materials, bounty tiers, horse stats) up to the WuJiang
 * aggregate, which nests most of them, and the PlayerInfo account record. Each class pairs a
 * parameterless constructor with a CopyFrom method that overwrites its fields from another
 * instance of the same type, so an existing object is refreshed in place and anything already
 * holding a reference to it sees the new values. WuJiang and Skill create their nested objects in
 * their constructors because their CopyFrom methods recurse into those objects without null
 * checks. WuJiang also exposes read-only properties derived from its fields, and one of them reads
 * global state.
 */
using System;
using System.Collections.Generic;

using ProtoBuf;

/*服务器数据定义*/

/// <summary>
/// 装备属性
/// </summary>
[ProtoContract]
public sealed class EquipAttrDetail
{
    /// <summary>
    /// The numbers in ProtoMember are the wire tags, so renumbering or reusing one breaks reading
    /// data written under the old numbers. IsRequired makes protobuf-net write the field even when
    /// it holds its default value. Both rules apply to every tagged field in these classes.
    /// </summary>
    [ProtoMember(1, IsRequired = true)]	public int star;
	[ProtoMember(2, IsRequired = true)]	public int leaveBreakLevel;
	[ProtoMember(3, IsRequired = true)]	public int level;
	[ProtoMember(4, IsRequired = true)]	public string modelName;
	[ProtoMember(5, IsRequired = true)]	public string assistModelName;
	[ProtoMember(6, IsRequired = true)]	public int life;
	[ProtoMember(7, IsRequired = true)]	public int hurt;
	[ProtoMember(8, IsRequired = true)]	public int normalDefense;
	[ProtoMember(9, IsRequired = true)]	public int magicDefense;
	[ProtoMember(10, IsRequired = true)]	public int hitRate;
	[ProtoMember(11, IsRequired = true)]	public int dodge;
	[ProtoMember(12, IsRequired = true)]	public int crit;
	[ProtoMember(13, IsRequired = true)] public int breakLevel;
	
    /// <summary>
    /// Leaves every number at 0 and both strings null until deserialization or CopyFrom fills them.
    /// </summary>
    public EquipAttrDetail() { }

    /// <summary>
    /// Copies all thirteen fields one by one; strings are immutable, so assigning the references is
    /// a full copy. detail must be non-null or the first read throws NullReferenceException. A new
    /// tagged field must be added here too, or a refresh will keep its old value.
    /// </summary>
    public void CopyFrom(EquipAttrDetail detail)
    {
        this.star = detail.star;
		this.leaveBreakLevel = detail.leaveBreakLevel;
		this.level = detail.level;
		
		this.modelName = detail.modelName;
		this.assistModelName = detail.assistModelName;
		
		this.life = detail.life;
		this.hurt = detail.hurt;
		this.normalDefense = detail.normalDefense;
		this.magicDefense = detail.magicDefense;
		this.hitRate = detail.hitRate;
		this.dodge = detail.dodge;
		this.crit = detail.crit;
        this.breakLevel = detail.breakLevel;
    }
}

/// <summary>
/// buff
/// </summary>
[ProtoContract]
public sealed class SkillEnBuff
{
    [ProtoBuf.ProtoMemberAttribute(1, IsRequired = true)]public int buffID;        //增益效果id
    [ProtoBuf.ProtoMemberAttribute(2, IsRequired = true)]public int targetType; //作用目标
    
    [ProtoBuf.ProtoMemberAttribute(3, IsRequired = true)]public int val;         //BUFF效果
    [ProtoBuf.ProtoMemberAttribute(4, IsRequired = true)]public int lastTime;    //BUFF持续时间

    public SkillEnBuff()
    { }

    /// <summary>
    /// Overwrites all four fields, so the target ends identical to sou; sou must not be null.
    /// </summary>
    public void CopyFrom(SkillEnBuff sou)
    {
        buffID = sou.buffID;
        targetType = sou.targetType;
        val = sou.val;
        lastTime = sou.lastTime;
    }
}

/// <summary>
/// debuff
/// </summary>
[ProtoContract]
public sealed class SkillDebuff
{
    [ProtoBuf.ProtoMemberAttribute(1, IsRequired = true)] public int buffID;        //效果id

    [ProtoBuf.ProtoMemberAttribute(2, IsRequired = true)] public int val;         //BUFF效果
    [ProtoBuf.ProtoMemberAttribute(3, IsRequired = true)] public int lastTime;    //BUFF持续时间

    public SkillDebuff()
    { }

    /// <summary>
    /// Same copy as SkillEnBuff's, minus targetType, which this type does not carry.
    /// </summary>
    public void CopyFrom(SkillDebuff sou)
    {
        buffID = sou.buffID;
        val = sou.val;
        lastTime = sou.lastTime;
    }
}

/// <summary>
/// 技能属性
/// </summary>
[ProtoContract]
public sealed class SkillAttr
{
    [ProtoMember(1, IsRequired = true)]
    public string resName;   //技能名称
    [ProtoMember(2, IsRequired = true)]
    public int breakLevel;   //突破等级
    [ProtoMember(3, IsRequired = true)]
    public int level;   //技能等级

    public SkillAttr()
    { }

    /// <summary>
    /// SkillAttr holds no nested objects, so assigning its three fields is a complete copy.
    /// </summary>
    public void CopyFrom(SkillAttr sou)
    {
        resName = sou.resName;
        breakLevel = sou.breakLevel;
        level = sou.level;
    }
}

/// <summary>
/// 技能
/// </summary>
[ProtoContract]
public sealed class Skill
{
    [ProtoMember(1, IsRequired = true)]
    public string name; //技能名称
    [ProtoMember(2, IsRequired = true)]
    public int type;    //技能类型
    [ProtoMember(3, IsRequired = true)]
    public string owner; //拥有者
    [ProtoMember(4, IsRequired = true)]
    public SkillAttr detail;  //详细信息

    /// <summary>
    /// detail is created here because CopyFrom calls detail.CopyFrom without checking for null;
    /// setting detail to null later would make the next CopyFrom throw.
    /// </summary>
    public Skill()
    {
        detail = new SkillAttr();
    }

    public void CopyFrom(Skill sou)
    {
        name = sou.name;
        type = sou.type;
        owner = sou.owner;
        // Copies into the existing detail object instead of taking sou's reference, so this Skill
        // and sou never share a SkillAttr; sou.detail must be non-null.
        detail.CopyFrom(sou.detail);
    }
}

/// <summary>
/// 侠客属性
/// </summary>
[ProtoContract]
public sealed class WuJiangAttrDetail
{
    [ProtoMember(1, IsRequired = true)] public int star;   //星
    [ProtoMember(2, IsRequired = true)] public int level;  //等级
    [ProtoMember(3, IsRequired = true)] public int life;   //生命
    [ProtoMember(4, IsRequired = true)] public int hurt;   //伤害
    [ProtoMember(5, IsRequired = true)] public int normalDefense;  //物理防御
    [ProtoMember(6, IsRequired = true)] public int magicDefense;   //法术防御
    [ProtoMember(7, IsRequired = true)] public int hitRate;        //命中
    [ProtoMember(8, IsRequired = true)] public int dodge;      //闪避
    [ProtoMember(9, IsRequired = true)] public int crit;       //必杀
    [ProtoMember(10, IsRequired = true)] public int fight;      //战斗力

    public WuJiangAttrDetail()
    { }

    /// <summary>
    /// Copies all ten fields, including fight, the base value that WuJiang.Fight passes on.
    /// </summary>
    public void CopyFrom(WuJiangAttrDetail detail)
    {
        star = detail.star;
        level = detail.level;
        life = detail.life;
        hurt = detail.hurt;
        normalDefense = detail.normalDefense;
        magicDefense = detail.magicDefense;
        hitRate = detail.hitRate;
        dodge = detail.dodge;
        crit = detail.crit;
        fight = detail.fight;
    }
}

/// <summary>
/// 所需材料
/// </summary>
[ProtoContract]
public sealed class UseMaterial
{
    [ProtoMember(1, IsRequired = true)] public string name;      //材料名称
    [ProtoMember(2, IsRequired = true)] public int needCount;   //所需数量

    public UseMaterial()
    { }

    /// <summary>
    /// Both fields are copied as they are, so a zero or negative needCount passes through
    /// unchanged.
    /// </summary>
    public void CopyFrom(UseMaterial sou)
    {
        name = sou.name;
        needCount = sou.needCount;
    }
}

/// <summary>
/// killDetail
/// </summary>
[ProtoContract]
public sealed class KillDetail
{
    [ProtoMember(1, IsRequired = true)] public int level;   //赏金关卡
    [ProtoMember(2, IsRequired = true)] public int killNum;   //击杀人数
    [ProtoMember(3, IsRequired = true)] public int life;   //生命
    [ProtoMember(4, IsRequired = true)] public int hurt;   //伤害
    [ProtoMember(5, IsRequired = true)] public int normalDefense;  //物理防御
    [ProtoMember(6, IsRequired = true)] public int magicDefense;   //法术防御
    [ProtoMember(7, IsRequired = true)] public int hitRate;        //命中
    [ProtoMember(8, IsRequired = true)] public int dodge;      //闪避
    [ProtoMember(9, IsRequired = true)] public int crit;       //必杀

    public KillDetail()
    { }

    /// <summary>
    /// Copies all nine fields; level is the key that WuJiang's bounty properties match against
    /// killLevel, so it must travel with the stats.
    /// </summary>
    public void CopyFrom(KillDetail sou)
    {
        level = sou.level;
        killNum = sou.killNum;
        life = sou.life;
        hurt = sou.hurt;
        normalDefense = sou.normalDefense;
        magicDefense = sou.magicDefense;
        hitRate = sou.hitRate;
        dodge = sou.dodge;
        crit = sou.crit;
    }
}

/// <summary>
/// horse_detail
/// </summary>
[ProtoContract]
public sealed class HorseDetailPB
{
    [ProtoMember(1, IsRequired = true)] public int id;   //服务器自增序号id
    [ProtoMember(2, IsRequired = true)] public string horseName;   //马匹名称
    [ProtoMember(3, IsRequired = true)] public int star;   //马匹星级
    [ProtoMember(4, IsRequired = true)] public int level;  //马匹等级
    [ProtoMember(5, IsRequired = true)] public int life;    //生命
    [ProtoMember(6, IsRequired = true)] public int phyHurt;  //物理攻击
    [ProtoMember(7, IsRequired = true)] public int magHurt;  //法术攻击
    [ProtoMember(8, IsRequired = true)] public int crit; //暴击
    [ProtoMember(9, IsRequired = true)] public int lifeAptitude;    //生命天赋
    [ProtoMember(10, IsRequired = true)] public int phyHurtAptitude;  //物理攻击天赋
    [ProtoMember(11, IsRequired = true)] public int magHurtAptitude;  //法术攻击天赋
    [ProtoMember(12, IsRequired = true)] public int critAptitude; //暴击天赋

    /// <summary>
    /// Each MaxAptitude field pairs with the aptitude field of the same stat above it; the two are
    /// stored separately, and nothing in this class compares them.
    /// </summary>
    [ProtoMember(13, IsRequired = true)]
    public int lifeMaxAptitude;    //生命天赋上限

    [ProtoMember(14, IsRequired = true)]
    public int phyHurtMaxAptitude;  //物理攻击天赋上限

    [ProtoMember(15, IsRequired = true)]
    public int magHurtMaxAptitude;  //法术攻击天赋上限

    [ProtoMember(16, IsRequired = true)]
    public int critMaxAptitude; //暴击天赋上限

    [ProtoMember(17, IsRequired = true)] public bool isAwake;    //是否已经天赋觉醒
    [ProtoMember(18, IsRequired = true)] public int curExp;  //当前经验
    [ProtoMember(19, IsRequired = true)] public int nextExp;  //下一等级需要经验
    [ProtoMember(20, IsRequired = true)] public string breakMaterialItem;  //所需要突破材料
    [ProtoMember(21, IsRequired = true)] public int breakMaterialCount; // 所需要突破数量
    [ProtoMember(22, IsRequired = true)] public bool canBreakup; //否可以突破
    [ProtoMember(23, IsRequired = true)] public int breakLevel; //马匹突破等级

    public HorseDetailPB()
    { }

    /// <summary>
    /// Copies all twenty-three tagged fields; HorseDetailPB has no nested objects, so later changes
    /// to sou do not reach this instance.
    /// </summary>
    public void CopyFrom(HorseDetailPB sou)
    {
        id = sou.id;
        horseName = sou.horseName;
        star = sou.star;
        level = sou.level;
        life = sou.life;
        phyHurt = sou.phyHurt;
        magHurt = sou.magHurt;
        crit = sou.crit;
        lifeAptitude = sou.lifeAptitude;
        phyHurtAptitude = sou.phyHurtAptitude;
        magHurtAptitude = sou.magHurtAptitude;
        critAptitude = sou.critAptitude;
        lifeMaxAptitude = sou.lifeMaxAptitude;
        phyHurtMaxAptitude = sou.phyHurtMaxAptitude;
        magHurtMaxAptitude = sou.magHurtMaxAptitude;
        critMaxAptitude = sou.critMaxAptitude;
        isAwake = sou.isAwake;
        curExp = sou.curExp;
        nextExp = sou.nextExp;
        breakMaterialItem = sou.breakMaterialItem;
        breakMaterialCount = sou.breakMaterialCount;
        canBreakup = sou.canBreakup;
        breakLevel = sou.breakLevel;
    }

    //本地处理用
    public bool isEmpty()
    {
        // Returns true when horseName is null or empty, so a freshly constructed instance counts
        // as empty. The numeric fields play no part: a horse with level 5 but no name still
        // reports empty.
        return (!string.IsNullOrEmpty(this.horseName))? false:true;
    }
}

/// <summary>
/// wj_desc
/// </summary>
[ProtoContract]
public sealed class WuJiang
{
    /// <summary>
    /// name is what IsEqual compares and what Fight passes on, so it acts as this record's
    /// identity.
    /// </summary>
    [ProtoMember(1, IsRequired = true)] public string name;   //名称
    [ProtoMember(2, IsRequired = true)] public int county;   //阵营
    [ProtoMember(3, IsRequired = true)] public float height;     //高度
    [ProtoMember(4, IsRequired = true)] public int hurtType; //伤害类型
    [ProtoMember(5, IsRequired = true)] public int posType;  //戎装常服

    [ProtoMember(6, IsRequired = true)] public int currentExp;   //当前经验
    [ProtoMember(7, IsRequired = true)] public int nextLevelExp; //下一等级经验
    [ProtoMember(8, IsRequired = true)] public int nextStarupSoul; //下一星级需要的碎片数目

    [ProtoMember(9, IsRequired = true)] public WuJiangAttrDetail detail;  //详细信息
    [ProtoMember(10, IsRequired = true)] public WuJiangAttrDetail nextStarAttr;   //下一星级属性

    /// <summary>
    /// Each equipment slot (weapon, cloth, accessory) has the same group of five fields: the item,
    /// two materials and two preview attribute sets. CurBreakLevel reads the breakLevel of all
    /// three items.
    /// </summary>
    [ProtoMember(11, IsRequired = true)] public Equipment weapon;  //武器
    [ProtoMember(12, IsRequired = true)] public UseMaterial weaponMat1;    //所需材料1
    [ProtoMember(13, IsRequired = true)] public UseMaterial weaponMat2;    //所需材料2
    [ProtoMember(14, IsRequired = true)] public EquipAttrDetail nextBreakLevelWeapon;  //武器下一次突破等级属性
    [ProtoMember(15, IsRequired = true)] public EquipAttrDetail nextLevelWeapon;   //武器下一次等级属性

    [ProtoMember(16, IsRequired = true)] public Equipment cloth;  //装甲
    [ProtoMember(17, IsRequired = true)] public UseMaterial clothMat1;   //所需材料1
    [ProtoMember(18, IsRequired = true)] public UseMaterial clothMat2;   //所需材料2
    [ProtoMember(19, IsRequired = true)] public EquipAttrDetail nextBreakupCloth;  //装甲下一次突破等级属性
    [ProtoMember(20, IsRequired = true)] public EquipAttrDetail nextLevelCloth;    //装甲下一次等级属性

    [ProtoMember(21, IsRequired = true)] public Equipment accessory;  //饰品
    [ProtoMember(22, IsRequired = true)] public UseMaterial accMat1;   //所需材料1
    [ProtoMember(23, IsRequired = true)] public UseMaterial accMat2;   //所需材料2
    [ProtoMember(24, IsRequired = true)] public EquipAttrDetail nextBreakupAcc;    //饰品下一次突破等级属性
    [ProtoMember(25, IsRequired = true)] public EquipAttrDetail nextLevelAccessory;    //饰品下一次等级属性

    /// <summary>
    /// Each of the three skill slots comes as a triple of the skill, its material and its
    /// next-level attributes.
    /// </summary>
    [ProtoMember(26, IsRequired = true)] public Skill activeSkill; //主动
    [ProtoMember(27, IsRequired = true)] public UseMaterial activeSkillMat;    //所需材料
    [ProtoMember(28, IsRequired = true)] public SkillAttr activeSkillNextAttr; //主动下一次等级属性

    [ProtoMember(29, IsRequired = true)] public Skill autoSkill1;  //自动
    [ProtoMember(30, IsRequired = true)] public UseMaterial autoSkill1Mat; //所需材料
    [ProtoMember(31, IsRequired = true)] public SkillAttr autoSkill1NextAttr;  //自动下一次等级属性

    [ProtoMember(32, IsRequired = true)] public Skill autoSkill2;  //自动
    [ProtoMember(33, IsRequired = true)] public UseMaterial autoSkill2Mat; //所需材料
    [ProtoMember(34, IsRequired = true)] public SkillAttr autoSkill2NextAttr;  //自动下一次等级属性

    /// <summary>
    /// The lists start empty from the constructor rather than null; CopyFrom relies on that because
    /// it reads Count on both sides.
    /// </summary>
    [ProtoMember(35, IsRequired = true)] public List<FightSoul> fightSouls;  //战魂
    /// <summary>
    /// The Pre, Cur and NextKillDetail properties select entries by their level field, not by list
    /// position. Order therefore matters only for the last-entry fallback in NextKillDetail.
    /// </summary>
    [ProtoMember(36, IsRequired = true)] public List<KillDetail> killDetails;  //土匪赏金, 通过killLevel赏金关卡判断当前的赏金一级
    [ProtoMember(37, IsRequired = true)] public int killLevel;  //赏金等级
    [ProtoMember(38, IsRequired = true)] public int killNum; //今天杀人数量
    [ProtoMember(39, IsRequired = true)] public int activeSkillCost;   //升级主动技能需要材料
    [ProtoMember(40, IsRequired = true)] public int autoSkill1Cost;    //升级被动技能1需要材料
    [ProtoMember(41, IsRequired = true)] public int autoSkill2Cost;    //升级被动技能2需要材料
    [ProtoMember(42, IsRequired = true)] public int nextBreakWeaponLevel; //武器下次突破阶级
    [ProtoMember(43, IsRequired = true)] public int nextBreakClothLevel;  //装甲下一次突破阶级
    [ProtoMember(44, IsRequired = true)] public int nextBreakAccLevel; //饰品下一次突破阶级
    [ProtoMember(45, IsRequired = true)] public HorseDetailPB horse;   //马匹详细信息
    [ProtoMember(46, IsRequired = true)] public List<BookTech> bookTechs; //武功学习情况
    [ProtoMember(47, IsRequired = true)] public int todayResearchCount;

    /// <summary>
    /// Every nested object and list is created up front so that CopyFrom can copy into them and the
    /// derived properties can dereference them without null checks. Any new nested field must be
    /// created here as well.
    /// </summary>
    public WuJiang()
    {
        detail = new WuJiangAttrDetail();
        nextStarAttr = new WuJiangAttrDetail();

        weapon = new Equipment();
        weaponMat1 = new UseMaterial();
        weaponMat2 = new UseMaterial();
        nextBreakLevelWeapon = new EquipAttrDetail();
        nextLevelWeapon = new EquipAttrDetail();

        cloth = new Equipment();
        clothMat1 = new UseMaterial();
        clothMat2 = new UseMaterial();
        nextBreakupCloth = new EquipAttrDetail();
        nextLevelCloth = new EquipAttrDetail();

        accessory = new Equipment();
        accMat1 = new UseMaterial();
        accMat2 = new UseMaterial();
        nextBreakupAcc = new EquipAttrDetail();
        nextLevelAccessory = new EquipAttrDetail();

        activeSkill = new Skill();
        activeSkillMat = new UseMaterial();
        activeSkillNextAttr = new SkillAttr();

        autoSkill1 = new Skill();
        autoSkill1Mat = new UseMaterial();
        autoSkill1NextAttr = new SkillAttr();

        autoSkill2 = new Skill();
        autoSkill2Mat = new UseMaterial();
        autoSkill2NextAttr = new SkillAttr();

        fightSouls = new List<FightSoul>();
        killDetails = new List<KillDetail>();
        horse = new HorseDetailPB();

        bookTechs = new List<BookTech>();
    }

    //本地属性
    public int Fight
    {
        // Computed on every read from name and the base detail.fight via DestinyHelper.getFight;
        // nothing is cached, so the value follows later changes to detail.
        get { return DestinyHelper.getFight(this.name, this.detail.fight); }
    }

    public bool IsEqual(WuJiang wuJiang)
    {
        // Two WuJiang count as equal when their names compare equal via
        // LocalUtils.Utils.IsStrEqual, and all other fields are ignored. A null argument throws
        // when its name is read.
        return LocalUtils.Utils.IsStrEqual(this.name, wuJiang.name);
    }

    public int CurBreakLevel
    {
        // Takes the lowest breakLevel among the three equipped items. For example, weapon 5, cloth
        // 3 and accessory 4 give 3, so raising only one item does not raise the result.
        get { return Math.Min(this.weapon.detail.breakLevel, Math.Min(this.cloth.detail.breakLevel, this.accessory.detail.breakLevel)); }
    }

    public KillDetail PreKillDetail
    {
        // For example, killLevel 3 looks for the entry with level 2; List.Find returns null when
        // no entry matches, as when no lower tier is in the list.
        get { return this.killDetails.Find(k => { return k.level == this.killLevel - 1; } ); }
    }

    public KillDetail CurKillDetail
    {
        // Same lookup for the entry whose level equals killLevel; null when it is missing.
        get { return this.killDetails.Find(k => { return k.level == this.killLevel; } ); }
    }

    public KillDetail NextKillDetail
    {
        get
        {
            // Reads the cap from the global HttpWrapper instance, so that instance and its SysInfo
            // must exist before this property is read. For example, killLevel 3 under a cap of 10
            // searches for level 4 and yields null if that tier is absent.
            if ((this.killLevel < SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxKillLevel))
            {  
                return this.killDetails.Find(k => { return k.level == this.killLevel + 1; } );
            }
            else
            {
                // At or past the cap, the last list entry is returned without searching; for
                // example, cap 10 and killLevel 10 give killDetails[Count - 1]. This indexing
                // throws ArgumentOutOfRangeException on an empty list.
                return this.killDetails[this.killDetails.Count - 1];
            }
        }
    }

    /// <summary>
    /// Refreshes this WuJiang in place: scalars are assigned, nested objects are copied member-wise
    /// into the objects this instance already owns, and the three lists are updated element by
    /// element or rebuilt. Because references are kept, code holding this.detail or this.weapon
    /// keeps seeing current data. wuJiang and all its nested objects and lists must be non-null.
    /// </summary>
    public void CopyFrom(WuJiang wuJiang)
    {
        this.name = wuJiang.name;
        this.county = wuJiang.county;
        this.height = wuJiang.height;
        this.hurtType = wuJiang.hurtType;
        this.posType = wuJiang.posType;
        this.currentExp = wuJiang.currentExp;
        this.nextLevelExp = wuJiang.nextLevelExp;
        this.nextStarupSoul = wuJiang.nextStarupSoul;

        // Copied into the existing objects rather than reassigned, so this instance never ends up
        // holding wuJiang's nested attribute, equipment, material or skill objects.
        this.detail.CopyFrom(wuJiang.detail);
        this.nextStarAttr.CopyFrom(wuJiang.nextStarAttr);
        this.weapon.CopyFrom(wuJiang.weapon);
        this.weaponMat1.CopyFrom(wuJiang.weaponMat1);
        this.weaponMat2.CopyFrom(wuJiang.weaponMat2);
        this.nextBreakLevelWeapon.CopyFrom(wuJiang.nextBreakLevelWeapon);
        this.nextLevelWeapon.CopyFrom(wuJiang.nextLevelWeapon);

        this.cloth.CopyFrom(wuJiang.cloth);
        this.clothMat1.CopyFrom(wuJiang.clothMat1);
        this.clothMat2.CopyFrom(wuJiang.clothMat2);
        this.nextBreakupCloth.CopyFrom(wuJiang.nextBreakupCloth);
        this.nextLevelCloth.CopyFrom(wuJiang.nextLevelCloth);

        this.accessory.CopyFrom(wuJiang.accessory);
        this.accMat1.CopyFrom(wuJiang.accMat1);
        this.accMat2.CopyFrom(wuJiang.accMat2);
        this.nextBreakupAcc.CopyFrom(wuJiang.nextBreakupAcc);
        this.nextLevelAccessory.CopyFrom(wuJiang.nextLevelAccessory);

        this.activeSkill.CopyFrom(wuJiang.activeSkill);
        this.activeSkillMat.CopyFrom(wuJiang.activeSkillMat);
        this.activeSkillNextAttr.CopyFrom(wuJiang.activeSkillNextAttr);

        this.autoSkill1.CopyFrom(wuJiang.autoSkill1);
        this.autoSkill1Mat.CopyFrom(wuJiang.autoSkill1Mat);
        this.autoSkill1NextAttr.CopyFrom(wuJiang.autoSkill1NextAttr);

        this.autoSkill2.CopyFrom(wuJiang.autoSkill2);
        this.autoSkill2Mat.CopyFrom(wuJiang.autoSkill2Mat);
        this.autoSkill2NextAttr.CopyFrom(wuJiang.autoSkill2NextAttr);

        
        // With equal counts, each element is overwritten in place, keeping the existing FightSoul
        // objects. Pairing is by index, so both lists must list the same souls in the same order.
        if (this.fightSouls.Count == wuJiang.fightSouls.Count)
        {
            for (int i = 0; i < this.fightSouls.Count; ++i)
            {
                this.fightSouls[i].CopyFrom(wuJiang.fightSouls[i]);
            }
        }
        else
        {
            // With a different count, the list is rebuilt from fresh FightSoul objects copied from
            // the source. For example, 3 local and 4 incoming entries give 4 new objects, and the
            // old 3 are dropped.
            this.fightSouls.Clear();
            for (int i = 0; i < wuJiang.fightSouls.Count; ++i)
            {
                FightSoul temp = new FightSoul();
                temp.CopyFrom(wuJiang.fightSouls[i]);
                this.fightSouls.Add(temp);
            }
        }

        // Same count rule as fightSouls: equal lengths update the KillDetail objects in place,
        // matched by index.
        if (this.killDetails.Count == wuJiang.killDetails.Count)
        {
            for (int i = 0; i < this.killDetails.Count; ++i)
            {
                this.killDetails[i].CopyFrom(wuJiang.killDetails[i]);
            }
        }
        else
        {
            // On a count mismatch, the list is emptied and refilled with the source list's
            // elements via AddRange.
            this.killDetails.Clear();
            this.killDetails.AddRange(wuJiang.killDetails);
        }

        this.killLevel = wuJiang.killLevel;
        this.killNum = wuJiang.killNum;
        this.activeSkillCost = wuJiang.activeSkillCost;
        this.autoSkill1Cost = wuJiang.autoSkill1Cost;
        this.autoSkill2Cost = wuJiang.autoSkill2Cost;
        this.nextBreakWeaponLevel = wuJiang.nextBreakWeaponLevel;
        this.nextBreakClothLevel = wuJiang.nextBreakClothLevel;
        this.nextBreakAccLevel = wuJiang.nextBreakAccLevel;

        // horse is copied into the existing HorseDetailPB, so it stays non-null after a copy even
        // when the source horse reports isEmpty.
        this.horse.CopyFrom(wuJiang.horse);

        // Same count rule as killDetails: equal counts update the BookTech elements in place by
        // index; otherwise the list is cleared and refilled from the source.
        if (this.bookTechs.Count == wuJiang.bookTechs.Count)
        {
            for (int i = 0; i < this.bookTechs.Count; ++i)
            {
                this.bookTechs[i].CopyFrom(wuJiang.bookTechs[i]);
            }
        }
        else
        {
            this.bookTechs.Clear();

            this.bookTechs.AddRange(wuJiang.bookTechs);
        }

        this.todayResearchCount = wuJiang.todayResearchCount;
    }
}

/// <summary>
/// player_info
/// </summary>
[ProtoContract]
public sealed class PlayerInfo
{
    /// <summary>
    /// playerId is overwritten by CopyFrom like every other tagged field, so a copy can turn this
    /// object into another player's record.
    /// </summary>
    [ProtoMember(1, IsRequired = true)] public string playerId;  //玩家id
    [ProtoMember(2, IsRequired = true)] public string nickName; //nickName
    [ProtoMember(3, IsRequired = true)] public int VipLevel;     //vip
    [ProtoMember(4, IsRequired = true)] public int currentMoney;    //currentMoney
    [ProtoMember(5, IsRequired = true)] public int nextVipNeedMoney;  //nextVipNeedMoney
    [ProtoMember(6, IsRequired = true)] public int Exp;      //exp
    [ProtoMember(7, IsRequired = true)] public int NextExp;  //NextExp
    [ProtoMember(8, IsRequired = true)] public int Level;    //Level
    [ProtoMember(9, IsRequired = true)] public int gold;         //gold
    /// <summary>
    /// silver is held as long, unlike the int currency fields, so its values may exceed int range.
    /// </summary>
    [ProtoMember(10, IsRequired = true)] public long silver;      //silver
    [ProtoMember(11, IsRequired = true)] public int power;   //精力
    [ProtoMember(12, IsRequired = true)] public int Status;  //状态
    [ProtoMember(13, IsRequired = true)] public int maxPower;     //精力上限
    [ProtoMember(14, IsRequired = true)] public int popularity;   //popularity
    [ProtoMember(15, IsRequired = true)] public int honor;        //honor
    [ProtoMember(16, IsRequired = true)] public int moneyWZ;
    [ProtoMember(17, IsRequired = true)] public string headTexture;   //头像
    [ProtoMember(18, IsRequired = true)] public int skillNum; //次数
    [ProtoMember(19, IsRequired = true)] public int maxSkillNum;  //上限
    [ProtoMember(20, IsRequired = true)] public int skillNumRecoverTime;  //次数回复时间剩余
    [ProtoMember(21, IsRequired = true)] public int resetSkillNumMoney;   //重置次数信息
    [ProtoMember(22, IsRequired = true)] public int jt;
    [ProtoMember(23, IsRequired = true)] public int todaySpendGold;
    [ProtoMember(24, IsRequired = true)] public bool guoGuanRewarded;
    [ProtoMember(25, IsRequired = true)] public int hb;
    [ProtoMember(26, IsRequired = true)] public int jg;
    /// <summary>
    /// TopRank, topFight and guideCompleted carry no ProtoMember, so protobuf-net neither writes
    /// nor reads them, and CopyFrom leaves them unchanged.
    /// </summary>
    public int TopRank;
    public int topFight;
    public bool guideCompleted;

    public PlayerInfo()
    { }

    /// <summary>
    /// Overwrites the twenty-six serialized fields one by one; info must be non-null, and the three
    /// local-only fields keep their current values.
    /// </summary>
    public void CopyFrom(PlayerInfo info)
    {
        this.playerId = info.playerId ;
        this.nickName = info.nickName ;
        this.VipLevel = info.VipLevel;
        this.currentMoney = info.currentMoney ;
        this.nextVipNeedMoney = info.nextVipNeedMoney ;
        this.Exp = info.Exp ;
        this.NextExp = info.NextExp ;
        this.Level = info.Level ;
        this.gold = info.gold;
        this.silver = info.silver;
        this.power = info.power;
        this.Status = info.Status;
        this.maxPower = info.maxPower;
        this.popularity = info.popularity;
        this.honor = info.honor;
        this.moneyWZ = info.moneyWZ;
        this.headTexture = info.headTexture;
        this.skillNum = info.skillNum;
        this.maxSkillNum = info.maxSkillNum;
        this.skillNumRecoverTime = info.skillNumRecoverTime;
        this.resetSkillNumMoney = info.resetSkillNumMoney;
        this.jt = info.jt;
        this.todaySpendGold = info.todaySpendGold;
        this.guoGuanRewarded = info.guoGuanRewarded;
        this.hb = info.hb;
        this.jg = info.jg;
    }
}
