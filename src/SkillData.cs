using System.IO;
using System.Collections.Generic;
using LocalUtils;
using ProtoBuf;
using UnityEngine;
using AdditionalMath = LocalUtils.AdditionalMath;

[ProtoContract]
public sealed class SkillData {
	/// <summary>
	/// The IDs skip 45 to 59.
	/// </summary>
	public static class BuffIds {
		public const int BUFF_NONE    = -1;
		public const int BUFF_POISON  = 0;
		public const int BUFF_BURN    = 1;
		public const int BUFF_ICE     = 2;
		public const int BUFF_BLEED   = 3;
		public const int BUFF_BURNING = 4;
		public const int BUFF_SHIELD  = 5;
		public const int BUFF_HP      = 6;
		public const int BUFF_CONTRAL = 7;
		public const int BUFF_SPEED   = 8;
		public const int BUFF_CURE    = 9;
		public const int BUFF_MP      = 10;
		public const int BUFF_REVIVE  = 11;
		public const int BUFF_SUCKBLOOD = 12;
		public const int BUFF_DAMAGE = 13;
		public const int BUFF_POISON_GAS = 14;
		public const int BUFF_SLEEP = 15;
		public const int BUFF_BLIND = 16;
		public const int BUFF_HIT_RATE = 17;
		public const int BUFF_SATAN = 18;
		public const int BUFF_DEEP_BLEED = 19;
		public const int BUFF_DEFENSE = 20;
		public const int BUFF_ATTACK = 21;
		public const int BUFF_GOLD_DOUBLE = 22;
		public const int BUFF_CRITIC_HIT = 23;
		public const int BUFF_TAIL_DAMAGE = 24;
		public const int BUFF_AP_COST = 25;
		public const int BUFF_COOL_DOWN = 26;
		public const int BUFF_SCALE_SIZE = 27;
		public const int BUFF_SCALE_SIZE_EX = 28;
		public const int BUFF_HALF_GOLD = 29;
		public const int BUFF_FORCE_FIGHT = 30;
		public const int BUFF_MULT_DEFENSE = 31;
		public const int BUFF_MULT_ATTACK = 32;
		public const int BUFF_MULT_CRIT = 33;
		public const int BUFF_MULT_DIZZY = 34;
		public const int BUFF_DAMAGE_DOWN = 35;
		public const int BUFF_HIT_RATE_DOWN = 36;
		public const int BUFF_TRANS = 37;
		public const int BUFF_ATTACK_UP = 38;
		public const int BUFF_DEFENSE_UP = 39;
		public const int BUFF_FUNNY = 40;
		public const int BUFF_FROZEN = 41;
		public const int BUFF_IMMUNE = 42;
		public const int BUFF_MULT_NO_CRIT = 43;
		public const int BUFF_MULT_HIT_RATE = 44;
		public const int BUFF_SILENCE = 60;
		public const int BUFF_DMG_TO_TRANS = 61;
		public const int BUFF_HCHANGE_TO_HIT = 62;
		public const int BUFF_DMG_SUB = 63;
		public const int BUFF_DMG_UP = 64;
		public const int BUFF_TOCURE = 65;
		public const int BUFF_WIELD = 66;
		public const int BUFF_PARRY = 67;
		public const int BUFF_PARRY_WEAPONDMG = 68;
		public const int BUFF_SKILLAP = 69;
		public const int BUFF_CRITDMG = 70;
		public const int BUFF_BLEEDTIME = 71;
		public const int BUFF_BEHIT_DMG = 72;
		public readonly static string[] buffTexts;
		public readonly static List<int> sk2Buffs;
		/// <summary>
		/// Loads tip texts for IDs 0 to 43, indexed by buff ID. IDs 44 and above get no text.
		/// </summary>
		static BuffIds() {
			buffTexts = new string[BUFF_MULT_HIT_RATE];
			for (int i = 0; i < BUFF_MULT_HIT_RATE; ++ i) {
				var buffId = i.ToString();
				var skillBuffTable = ResTableContainer.Get("skill_buff_res");
				buffTexts[i] = skillBuffTable.Get(buffId, "tip");
			}
			sk2Buffs = new List<int>();
			sk2Buffs.Add(BUFF_MULT_DIZZY);
			sk2Buffs.Add(BUFF_DAMAGE_DOWN);
			sk2Buffs.Add(BUFF_SCALE_SIZE);
			sk2Buffs.Add(BUFF_SCALE_SIZE_EX);
			sk2Buffs.Add(BUFF_HALF_GOLD);
			sk2Buffs.Add(BUFF_AP_COST);
			sk2Buffs.Add(BUFF_DEFENSE);
			sk2Buffs.Add(BUFF_ATTACK);
			sk2Buffs.Add(BUFF_GOLD_DOUBLE);
			sk2Buffs.Add(BUFF_CRITIC_HIT);
			sk2Buffs.Add(BUFF_TAIL_DAMAGE);
			sk2Buffs.Add(BUFF_MULT_DEFENSE);
			sk2Buffs.Add(BUFF_MULT_ATTACK);
			sk2Buffs.Add(BUFF_MULT_CRIT);
			sk2Buffs.Add(BUFF_COOL_DOWN);
			sk2Buffs.Add(BUFF_DEEP_BLEED);
			sk2Buffs.Add(SkillData.BuffIds.BUFF_FORCE_FIGHT);
			sk2Buffs.Add(BUFF_TRANS);
			sk2Buffs.Add(BUFF_DEFENSE_UP);
			sk2Buffs.Add(BUFF_DAMAGE);
		}
		
		/// <summary>
		/// Lists the buff IDs treated as trim buffs.
		/// </summary>
		public static string[] aya { get { return buffTexts; } }
		public static List<int> ayb { get { return sk2Buffs; } }
		public static bool A(int id) { return IsTrimBuff(id); }
		public static bool B(int id) { return IsSkill2Trim(id); }
		public static bool C(int id) { return IsBuffEffect(id); }

		public static bool IsTrimBuff(int id) {
			return id == BUFF_MULT_DIZZY || id == BUFF_DAMAGE_DOWN || id == BUFF_MULT_DEFENSE || id == BUFF_MULT_ATTACK 
				|| id == BUFF_SILENCE || id == BUFF_HCHANGE_TO_HIT || id == BUFF_DMG_SUB || id == BUFF_MULT_CRIT;
		}
		
		/// <summary>
		/// Covers IDs 19 to 25 inclusive: deep bleed, defense, attack, gold double, critical hit,
		/// tail damage and AP cost.
		/// </summary>
		public static bool IsSkill2Trim(int id) {
			return id >= BUFF_DEEP_BLEED && id <= BUFF_AP_COST;
		}
		
		/// <summary>
		/// Only BUFF_DAMAGE counts as a buff effect.
		/// </summary>
		public static bool IsBuffEffect(int id) {
			return id == BUFF_DAMAGE;
		}
	}
	
	/// <summary>
	/// skillType takes one of these values.
	/// </summary>
	public const int SKILLTYPE_QTE = 1;
	public const int SKILLTYPE_KEY = 2;
	public const int SKILLTYPE_NORMAL = 3;
	public const int SKILLTYPE_ATTRIBUTE = 4;
	public const int SKILLTYPE_PASSIVE = 5;
	public const int SKILLTYPE_TRIGGER = 6;
	public const int SKILLTYPE_COMBO = 7;
	public const int SKILLTYPE_ULTIMATE = 8;

	public const int THREATEN_DISABLE = 1;
	public const int THREATEN_ENABLE_UPDATE_WHEN_FIRE = 2;
	public const int THREATEN_ENABLE_DELAY_FAST_UPDATE = 3;
	public const int THREATEN_ENABLE_DELAY_FIRE = 4;
	public const int THREATEN_ENABLE_UPDATE_KEEP_UNTIL_FIRE = 5;
	public const int THREATEN_ENABLE_UP_POWER = 6;
	public const int THREATEN_ENABLE_UPDATE_KEEP_UNTIL_FIRE_FAR = 7;
	public const int THREATEN_ENABLE_DELAY_UPDATE = 8;

	public const int EFFECTMODE_SCALE = 1;
	public const int EFFECTMODE_HVE = 2;
	public const int EFFECTMODE_BINDING = 3;
	public const int EFFECTMODE_BYSPLINE = 4;
	public const int EFFECTMODE_LOCKSD = 5;
	public const int EFFECTMODE_WORLD = 6;
	public const int EFFECTMODE_SKILL = 7;
	public const int EFFECTMODE_RIGHTANGLE = 8;
	public const int EFFECTMODE_WORLD2 = 9;
	public const int EFFECTMODE_LINKLINE = 10;
	public const int EFFECTMODE_LINERAD = 11;

	public const int BRAND_ENERGY = 1;
	public const int BRAND_NORMAL_ROUND = 2;
	public const int BRAND_KEY_ROUND = 3;
	public const int BRAND_COOLDOWN = 4;
	public const int BRAND_OPENING = 5;
	public const int BRAND_HP_BELOW = 6;
	public const int BRAND_ENTER_BATTLE = 7;
	public const int BRAND_DAMAGE_PERCENT = 8;
	public const int BRAND_DEATH = 9;
	public const int BRAND_TARGET_SKILL_DONE = 10;
	public const int BRAND_PROGRAM = 11;

	/// <summary>
	/// The ProtoMember numbers are the wire format. Don't renumber them.
	/// </summary>
	[ProtoMember(1, IsRequired = true)]
	public string name;
	
	[ProtoMember(2, IsRequired = true)]
	public int skillType;

	[ProtoMember(3, IsRequired = true)]
	public int animSpeedMode;

	[ProtoMember(4, IsRequired = true)]
	public float cd;

	[ProtoMember(5, IsRequired = true)]
	public float energyTrigger;

	[ProtoMember(6, IsRequired = true)]
	public float energyGain;
	
	/// <summary>
	/// skillBrand takes one of the BRAND_ constants.
	/// </summary>
	[ProtoMember(7, IsRequired = true)]
	[Header("触发条件（1怒气，2普通攻击回合，3关键击打回合，4冷却时间，5开场，6血量低于某个值，7进入战斗，8累计伤害百分比，9死亡时，10目标技能释放完成时, 11程序设定）")]
	public int skillBrand;

	[Header("触发值")]
	[ProtoMember(8, IsRequired = true)]
	public float skillBrandVal;

	[ProtoMember(9, IsRequired = true)]
	public float EnemySkillBrandVal;

	[ProtoMember(10, IsRequired = true)]
	public List<int> buffs;

	[ProtoMember(11, IsRequired = true)]
	public List<int> skillConsume;

	[ProtoMember(12, IsRequired = true)]
	public AdditionalMath.ParamBoxData additionalData;
	
	[ProtoMember(13, IsRequired = true)]
	public float effectModePriority = 1f;
	
	[ProtoMember(14, IsRequired = true)]
	public bool isRepelSkill;
	
	[ProtoMember(15, IsRequired = true)]
	public float switchSwordFrame;
	
	[ProtoMember(16, IsRequired = true)]
	public List<float> repeatedHitPos;
	
	[ProtoMember(17, IsRequired = true)]
	public float energyCutRatio;
	
	[ProtoMember(18, IsRequired = true)]
	public int effectMode;
	
	[ProtoMember(19, IsRequired = true)]
	public string songOnCast;
	[ProtoMember(20, IsRequired = true)]
	public string songOnEffect;
	[ProtoMember(21)]
	public float axi;
	[ProtoMember(22)]
	public float axj;
	[ProtoMember(23)]
	public float axk;
	[ProtoMember(24)]
	public float axm;
	[ProtoMember(25)]
	public float axq;
	[ProtoMember(26)]
	public bool axr;
	[ProtoMember(27)]
	public float axs;
	[ProtoMember(28)]
	public string axv;
	[ProtoMember(29)]
	public string axw;
	[ProtoMember(30)]
	public bool A;
	[ProtoMember(45)]
	public bool B;
	[ProtoMember(31)]
	public bool F;
	[ProtoMember(32)]
	public bool G;
	[ProtoMember(33)]
	public bool H;
	[ProtoMember(34)]
	public bool J;
	[ProtoMember(35)]
	public int MB;
	[ProtoMember(36)]
	public int NB;
	[ProtoMember(37)]
	public int PB;
	[ProtoMember(38)]
	public float flyRange;
	[ProtoMember(39)]
	public float activationChance;
	[ProtoMember(40)]
	public int hitWarriorLimit;
	[ProtoMember(41)]
	public int effectTimes;
	[ProtoMember(42)]
	public float effectPauseTime;
	[ProtoMember(43)]
	public float baseDelayTime;
	[ProtoMember(44)]
	public float attackInterval;

	public string axh { get { return name; } }
	public string skillName { get { return name; } set { name = value; } }
	public float axl { get { return cd; } set { cd = value; } }
	public AdditionalMath.ParamBoxData axp { get { return additionalData; } }
	public AdditionalMath.ParamBoxData dynamicEffectAI { get { return additionalData; } set { additionalData = value; } }
	public int OB { get { return skillBrand; } }
	public List<int> axn { get { return buffs; } }
	public List<int> axo { get { return skillConsume; } }
	public List<float> axt { get { return repeatedHitPos; } }
	public float axu { get { return energyCutRatio; } }

	/// <summary>
	/// The lists start empty rather than null, so the properties can read Count at once.
	/// </summary>
	public SkillData() {
		buffs = new List<int>();
		skillConsume = new List<int>();
		repeatedHitPos = new List<float>();
	}

	#region cached-objectelement
	/// <summary>
	/// The lists are appended to, so the result matches the source only on an instance with empty
	/// lists, like the one CreateC makes.
	/// </summary>
	public void DeepClone(SkillData sd) {
		name = sd.name;
		skillType = sd.skillType;
		animSpeedMode = sd.animSpeedMode;
		cd = sd.cd;
		energyTrigger = sd.energyTrigger;
		energyGain = sd.energyGain;
		skillBrand = sd.skillBrand;
		skillBrandVal = sd.skillBrandVal;
		EnemySkillBrandVal = sd.EnemySkillBrandVal;
		// additionalData is rebuilt through Create, not shared by reference.
		additionalData = AdditionalMath.ParamBoxData.Create(sd.additionalData);
		effectModePriority = sd.effectModePriority;
        isRepelSkill = sd.isRepelSkill;
        switchSwordFrame = sd.switchSwordFrame;
        energyCutRatio = sd.energyCutRatio;

        buffs.AddRange(sd.buffs);
        skillConsume.AddRange(sd.skillConsume);
		repeatedHitPos.AddRange(sd.repeatedHitPos);
		effectMode = sd.effectMode;
		songOnCast = sd.songOnCast;
		songOnEffect = sd.songOnEffect;
	}
	#endregion

	#region
	public static SkillData Clone(SkillData sd) { return CreateC(sd); }
	public static SkillData jeb(SkillData sd) { return CreateC(sd); }

	public static SkillData CreateC(SkillData sd) {
		SkillData skillData = new SkillData();
		skillData.DeepClone(sd);
		return skillData;
	}
	public override string ToString() {
		return name;
	}
	#endregion

	#region property
	/// <summary>
	/// True when the skill cuts energy or has a consume list.
	/// </summary>
	public bool IsShowTitle {
		get {return energyCutRatio > 0 || skillConsume.Count > 0;}
	}

	public bool IsQteSkillTriggerType {
		get {return buffs.Count > 0;}
	}

	public bool IsQTESkill {
		get { return animSpeedMode == 7 || animSpeedMode == 4 ||
				animSpeedMode == 3; }
	}

	public bool IsActiveTriggerType {
		get { return animSpeedMode == 2 || animSpeedMode == 1 || animSpeedMode == 5 ||
				animSpeedMode == 6 || animSpeedMode == 8; }
	}

	public bool IsSelfBuffNoAttackTriggerType {
		get { return animSpeedMode == 5 || animSpeedMode == 6; }
	}

	public bool IsTriggerCure {
		get { return IsShowTitle && IsActiveTriggerType; }
	}

	public bool HasHitTime {
		get { return energyTrigger > 0 || repeatedHitPos.Count > 0; }
	}

	/// <summary>
	/// repeatedHitPos is read as pairs, and only the second value of each pair is summed. For
	/// example, [0.2, 0.5, 0.8, 0.7] gives 1.2 × 2 / 4 = 0.6. An empty list falls back to
	/// energyTrigger.
	/// </summary>
	public float AverageHitTime {
		get {
			if (repeatedHitPos.Count == 0)
				return energyTrigger;
			int count = repeatedHitPos.Count;
			float total = 0f;
			for (int i = 0; i < count; i += 2)
				total += repeatedHitPos[i + 1];
			return total * 2f / count;
		}
	}

	/// <summary>
	/// These are SKILLTYPE_PASSIVE and SKILLTYPE_ULTIMATE.
	/// </summary>
	public bool IsSpecialSkillType {
		get { return skillType == 5 || skillType == 8; }
	}

	/// <summary>
	/// These are SKILLTYPE_KEY, SKILLTYPE_NORMAL and SKILLTYPE_ATTRIBUTE.
	/// </summary>
	public bool IsNormalSkillType {
		get { return skillType == 2 || skillType == 4 || skillType == 3; }
	}

	/// <summary>
	/// HitListener uses this to decide whether a skill projectile also counts as a plain attack.
	/// </summary>
	public bool CanCumulateEnergy {
		get { return animSpeedMode == 3 || repeatedHitPos.Count > 0; }
	}
	#endregion

}
