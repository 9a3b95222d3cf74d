/*
 * Holds one warrior's serialized description (name, two weapons, fight and skill data, sizes and
 * timings) together with static tests on the bits of its specialDataFlag. Each single-letter
 * static method forwards to one named test, and the read-only properties such as ayc and ayd
 * expose members or checks on them. Copying goes through DeepClone, which both the copy
 * constructor and Clone call once the target owns its own weapon, fight and skill containers.
 * TestWarriorData1 and TestWarriorData2 build fixed sample warriors with one skill each.
 */
using UnityEngine;
using System.Collections.Generic;
using LocalUtils;
using ProtoBuf;
using AdditionalMath = LocalUtils.AdditionalMath;

[ProtoContract]
public sealed class WarriorData
{
    /// <summary>
    /// The tag numbers, not the order of declaration, identify each field in serialized data:
    /// isWujiang is tag 3 though declared before canMove at tag 2. Renumbering a tag breaks reading
    /// of data saved earlier.
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
    public string warriorName;
    [ProtoMember(3, IsRequired = true)]
    public bool isWujiang; //是武将吗？ 关系到网络状态下的武将皮肤随机供选择
    [ProtoMember(2, IsRequired = true)]
    public bool canMove;
    [ProtoMember(4, IsRequired = true)]
    public WeaponData leftWeapon;
    [ProtoMember(5, IsRequired = true)]
    public WeaponData rightWeapon;
    [ProtoMember(6, IsRequired = true)]
    public FightData fightData;
    [ProtoMember(7, IsRequired = true)]
    public List<SkillData> allSkills;
    [ProtoMember(8, IsRequired = true)]
    public int belong = -1;
    /// <summary>
    /// This tag 9 attribute belongs to selfSize below in spite of the blank line, because
    /// attributes attach to the next declaration.
    /// </summary>
    [ProtoMember(9, IsRequired = true)]

    public float selfSize;
    [ProtoMember(14, IsRequired = true)]
    public float attackSize;
    [ProtoMember(11, IsRequired = true)]
    public float attackDis;
    [ProtoMember(10, IsRequired = true)]
    public float attackCycle;
    [ProtoMember(12, IsRequired = true)]
    public float hitProtectTime;
    [ProtoMember(13, IsRequired = true)]
    public float protoType;
    [ProtoMember(15, IsRequired = true)]
    public float startColdTime;
    [ProtoMember(16, IsRequired = true)]
    public float startColdTime2;
    /// <summary>
    /// A bit set read by the static tests below, and one warrior may carry several bits: 65 sets
    /// bits 1 and 64, which makes IsNoramlBoss, IsGoodBoss and PacConverToHex all true.
    /// </summary>
    [ProtoMember(17, IsRequired = true)]
    [Header("1普通Boss 2大Boss 4攻城武器 8物体 16墙 32可穿透飞行器 64世界Boss 128召唤兽 256（非Boss类）可碰撞物体")]
    public int specialDataFlag;
    [ProtoMember(18, IsRequired = true)]
    public float defendSize; //防御时的碰撞体缩放，一般没有这个值，判定时默认为selfSize。
    [ProtoMember(19, IsRequired = true)]
    public float recoveryTime; //等待时间，没有则在战报中等于攻速
    [ProtoMember(20, IsRequired = true)]
    public int wujiangId; //武将编号，从1开始，为0时表示无身份
    [ProtoMember(21)]
    public float ayl;
    [ProtoMember(22)]
    public float aym;
    [ProtoMember(23)]
    public float ayn;
    [ProtoMember(24)]
    public float ayo;
    [ProtoMember(25)]
    public float ayp;
    [ProtoMember(26)]
    public float ayq;
    [ProtoMember(27)]
    public float ayr;
    [ProtoMember(28)]
    public float ayt;
    [ProtoMember(29)]
    public int ayj;
    [ProtoMember(30)]
    public float ayu;
    [ProtoMember(31)]
    public int ayv;
    [ProtoMember(32)]
    public float thetaYaw;

    public string ayc { get { return warriorName; } }
    /// <summary>
    /// True when the right weapon's name is non-empty; rightWeapon must be non-null, which both
    /// constructors ensure.
    /// </summary>
    public bool ayd { get { return !string.IsNullOrEmpty(rightWeapon.weaponName); } }
    public bool aye { get { return !string.IsNullOrEmpty(leftWeapon.weaponName); } }
    public WeaponData ayf { get { return rightWeapon; } }
    public WeaponData ayg { get { return leftWeapon; } }
    public FightData ayh { get { return fightData; } }
    public List<SkillData> ayi { get { return allSkills; } }
    public float ayk { get { return selfSize; } }
    public int ays { get { return specialDataFlag; } }

    public WarriorData()
    {
        leftWeapon = new WeaponData();
        rightWeapon = new WeaponData();
        fightData = new FightData();
        allSkills = new List<SkillData>();
    }

    public WarriorData(WarriorData wd)
    {
        // The containers are created first because DeepClone writes into them instead of assigning
        // new ones.
        leftWeapon = new WeaponData();
        rightWeapon = new WeaponData();
        fightData = new FightData();
        allSkills = new List<SkillData>();
        DeepClone(wd);
    }

    /// <summary>
    /// Each letter forwards its argument unchanged to one named test below, so changing that test
    /// changes the alias too.
    /// </summary>
    public static bool A(int spec) { return IsWarriorFall(spec); }
    public static bool B(int spec) { return PacConverToHex(spec); }
    public static bool C(int spec) { return IsNoramlBoss(spec); }
    public static bool D(int spec) { return IsBigBoss(spec); }
    public static bool E(int spec) { return IsGoodBoss(spec); }
    public static bool F(int spec) { return IsWall(spec); }
    public static bool G(int spec) { return CanMoveLikeFlyer(spec); }
    public static bool H(int spec) { return IsFly(spec); }
    public static bool I(int spec) { return IsObj(spec); }
    public static bool J(int spec) { return IsObstacle(spec); }
    public static bool K(int spec) { return IsWarWeapon(spec); }
    public static bool L(int spec) { return TryPass(spec); }

    public static bool IsWarriorFall(int spec)
    {
        // Each test is true when any bit of its mask is set in spec; spec 130, for example, passes
        // this test (128) and IsBigBoss (2).
        return (spec & 128) > 0;
    }

    public static bool PacConverToHex(int spec)
    {
        // 67 is 1 + 2 + 64, so this is true when any of those three bits is set.
        return (spec & 67) > 0;
    }

    public static bool IsNoramlBoss(int spec)
    {
        return (spec & 1) > 0;
    }

    public static bool IsBigBoss(int spec)
    {
        return (spec & 2) > 0;
    }

    public static bool IsGoodBoss(int spec)
    {
        return (spec & 64) > 0;
    }

    public static bool IsWall(int spec)
    {
        // IsWall, IsObstacle and IsWarWeapon all test bit 16 and always agree.
        return (spec & 16) > 0;
    }

    public static bool CanMoveLikeFlyer(int spec)
    {
        // CanMoveLikeFlyer and IsFly both test bit 4 and always agree.
        return (spec & 4) > 0;
    }

    public static bool IsFly(int spec)
    {
        return (spec & 4) > 0;
    }

    public static bool IsObj(int spec)
    {
        // 24 is 8 + 16, so every spec that passes IsWall also passes IsObj.
        return (spec & 24) > 0;
    }

    public static bool IsObstacle(int spec)
    {
        return (spec & 16) > 0;
    }

    public static bool IsWarWeapon(int spec)
    {
        return (spec & 16) > 0;
    }

    public static bool TryPass(int spec)
    {
        return (spec & 32) > 0;
    }

    /// <summary>
    /// Writes into this instance's existing weapon, fight and skill objects instead of replacing
    /// them, so wd and this must both have non-null leftWeapon, rightWeapon, fightData and
    /// allSkills. Only the members assigned here carry over; ayl through ayv and thetaYaw keep the
    /// target's current values, so a new field must be added here to be copied.
    /// </summary>
    public void DeepClone(WarriorData wd)
    {
        warriorName = wd.warriorName;
        isWujiang = wd.isWujiang;
        canMove = wd.canMove;
        leftWeapon.DeepClone(wd.leftWeapon);
        rightWeapon.DeepClone(wd.rightWeapon);
        fightData.DeepClone(wd.fightData);
        // Clearing first keeps repeated copies from piling up skills; each source skill goes
        // through SkillData.Clone before it is added.
        allSkills.Clear();
        wd.allSkills.ForEach(AddSkillClone);
        belong = wd.belong;

        selfSize = wd.selfSize;
        attackSize = wd.attackSize;
        attackDis = wd.attackDis;
        attackCycle = wd.attackCycle;
        hitProtectTime = wd.hitProtectTime;
        protoType = wd.protoType;
        startColdTime = wd.startColdTime;
        startColdTime2 = wd.startColdTime2;
        specialDataFlag = wd.specialDataFlag;
        defendSize = wd.defendSize;
        recoveryTime = wd.recoveryTime;
        wujiangId = wd.wujiangId;
    }

    /// <summary>
    /// Gives the same result as the copy constructor, for callers that prefer a static call.
    /// </summary>
    public static WarriorData Clone(WarriorData wd)
    {
        WarriorData ret = new WarriorData();
        ret.DeepClone(wd);
        return ret;
    }

    /// <summary>
    /// Builds a fixed sample general that holds only a right weapon and one skill with
    /// activationChance 1 and dynamicEffectAI type 2, whose params are 90, 0 and 4 in that order.
    /// </summary>
    public static WarriorData TestWarriorData1(string name = "wujiang_guanyu", string skillName = "changdao2", string weaponName = "equip1_10_1")
    {
        WarriorData ret = new WarriorData();
        ret.fightData.hitDropPauseTime = 0f;
        ret.fightData.unvisibleTime = 100;
        ret.fightData.unvisibleSwitchTime = 20;
        ret.fightData.failHittedBackDelay = 25; //张飞刀的无敌
        ret.fightData.recoveryTime = 100;
        ret.warriorName = name;
        ret.canMove = false;
        ret.isWujiang = true;
        ret.rightWeapon.weaponName = weaponName;
        ret.selfSize = 1.8f;
        ret.attackSize = 1.8f;
        ret.attackCycle = 0.8f;
        ret.attackDis = 70f;
        ret.hitProtectTime = 4f;
        ret.protoType = 10f;

        SkillData sd = new SkillData();
        sd.skillName = skillName;
        sd.activationChance = 1;
        sd.hitWarriorLimit = 5;
        sd.effectTimes = 4;
        sd.effectPauseTime = 0f;
        sd.baseDelayTime = 0f;
        sd.attackInterval = 5f;
        sd.dynamicEffectAI = new AdditionalMath.ParamBoxData();
        sd.dynamicEffectAI.type = 2;
        sd.dynamicEffectAI.param.Add(90f);
        sd.dynamicEffectAI.param.Add(0f);
        sd.dynamicEffectAI.param.Add(4f);
        ret.allSkills.Add(sd);
        return ret;
    }

    /// <summary>
    /// Differs from TestWarriorData1 in a hitDropPauseTime of 1.5, attackSize 6, startColdTime 8,
    /// protoType 16 and a skill interval of 7, with dynamicEffectAI type 1 holding one param of 3;
    /// activationChance is not set here.
    /// </summary>
    public static WarriorData TestWarriorData2(string name = "wujiang_luxun", string skillName = "shanzi5", string weaponName = "equip1_5_1")
    {
        WarriorData ret = new WarriorData();
        ret.fightData.hitDropPauseTime = 1.5f;
        ret.fightData.unvisibleTime = 100;
        ret.fightData.unvisibleSwitchTime = 20;
        ret.fightData.failHittedBackDelay = 25; //张飞刀的无敌
        ret.fightData.recoveryTime = 100;
        ret.warriorName = name;
        ret.canMove = false;
        ret.isWujiang = true;
        ret.rightWeapon.weaponName = weaponName;
        ret.selfSize = 1.8f;
        ret.attackSize = 6f;
        ret.attackCycle = 0.8f;
        ret.attackDis = 70f;
        ret.hitProtectTime = 4f;
        ret.startColdTime = 8f;
        ret.protoType = 16f;

        SkillData sd = new SkillData();
        sd.skillName = skillName;
        sd.hitWarriorLimit = 5;
        sd.effectTimes = 4;
        sd.effectPauseTime = 0f;
        sd.baseDelayTime = 0f;
        sd.attackInterval = 7f;
        sd.dynamicEffectAI = new AdditionalMath.ParamBoxData();
        sd.dynamicEffectAI.type = 1;
        sd.dynamicEffectAI.param.Add(3f);
        ret.allSkills.Add(sd);
        return ret;
    }

    public override string ToString()
    {
        // Returns warriorName as it is, so an instance that has not been named yields null.
        return warriorName;
    }

    private void AddSkillClone(SkillData sd)
    {
        // Serves as the ForEach callback in DeepClone, adding the SkillData.Clone result of each
        // source skill.
        allSkills.Add(SkillData.Clone(sd));
    }

}
