/*
 * Holds one combatant's stats: fourteen protobuf-serialized raw values plus derived ratios.
 * Compute clones the serialized fields and turns them into private ratios. The Buff methods then
 * scale those ratios in place, and the clamping properties read them back. Multiply and Add build
 * new stat blocks from existing ones without deriving ratios, so Compute has to run afterwards
 * before the ratio properties mean anything.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public sealed class FightData {
	// 默认轮次
	public const int DEFAULT_ROUND = 5;

	// 默认防御系数
	public const float DEFAULT_DEFEND_COEFFICIEMT = 800f;

	// 默认暴击系数
	public const float DEFAULT_CRIT_COEFFICIENT = 400f;

	// 默认闪避/命中比

	public const float DEFAULT_BLOCK_PER_HIT = 0.5f;

	// 防御最大伤害比
	public const float DEFEND_RESULT_MAX_RATIO = 2f;

	public const float RESULT_SCALE = 8f;

	// 防御最小伤害比
	public const float DEFEND_RESULT_MIN_RATIO = 0.15f;

	// 暴击最大增益比
	public const float CRIT_MAX_RATIO = 2f;

	// 无视暴击最大值
	public const float NO_CRIT_MAX = 0.85f;

	// 暴击伤害最大减免值
	public const float CRIT_DEFFENSE_PERCENT_MIN = 0.8f;

	// 麻痹最大免疫率
	public const float DIZZY_IMMUNE_MAX = 0.25f;

	// 所有固定值属性
	[ProtoMember(1, IsRequired = true)]
	public long hp;

	[ProtoMember(2, IsRequired = true)]
	public int reqHit;

	[ProtoMember(3, IsRequired = true)]
	public int reqCrit;

	[ProtoMember(4, IsRequired = true)]
	public int reqAttack;

	[ProtoMember(5, IsRequired = true)]
	public int reqDefend;

	[ProtoMember(6, IsRequired = true)]
	public int critPercent; // 10表示10%

	[ProtoMember(7, IsRequired = true)]
	public int dizzyImmune;

	[ProtoMember(8, IsRequired = true)]
	public int reqNoCrit;

	[ProtoMember(9, IsRequired = true)]
	public float defenseScale;

	// Buff 修正属性
	[ProtoMember(10, IsRequired = true)]
	public long buffHp;

	[ProtoMember(11, IsRequired = true)]
	public int buffRound;
	
	[ProtoMember(12, IsRequired = true)]
	public int buffDamageMax;

	[ProtoMember(13, IsRequired = true)]
	public float buffSpeed;

	[ProtoMember(14, IsRequired = true)]
	public float buffScale;

	// readonly property
	public long Health {
		// buffHp replaces hp while it is positive; zero or a negative value falls back to hp.
		get { return buffHp <= 0 ? hp : buffHp; }
	}

	// 物理攻减免比率
	float m_defendResult;

	// 物理暴击百分比加成
	float m_critResult;

	// 闪避/命中 比
	float m_blockPerHit;
	
	// 麻痹免疫概率
	float m_dizzyResult;
	
	/// <summary>
	/// The crit-damage factor from critPercent and the no-crit fraction from reqNoCrit, both set in
	/// Compute.
	/// </summary>
	float m_critDefense;
	float m_noCrit;

	// 实际最终值*倍率
	public float AttackResult {
		// Holds reqHit if it was positive at Compute, else reqAttack, after any BuffAttack
		// scaling; it is not clamped.
		get { return m_blockPerHit; }
	}

	public float DefendResult {
		get { 
			// Clamped to 0.15..2. A negative reqDefend makes Compute store 0, which reads back as
			// 0.15.
			if (m_defendResult < DEFEND_RESULT_MIN_RATIO)
				return DEFEND_RESULT_MIN_RATIO;
			else if (m_defendResult > DEFEND_RESULT_MAX_RATIO)
				return DEFEND_RESULT_MAX_RATIO;			
			return m_defendResult;
		}
	}
	public float CritResult {
		get {
			// The lower bound reuses DEFEND_RESULT_MIN_RATIO (0.15) and the upper bound is
			// CRIT_MAX_RATIO (2).
			if (m_critResult < DEFEND_RESULT_MIN_RATIO)
				return DEFEND_RESULT_MIN_RATIO;
			else if (m_critResult > CRIT_MAX_RATIO)
				return CRIT_MAX_RATIO;
			return m_critResult;
		}
	}
	
	public float CritDefense {
		// Never reads below 0.8: critPercent 0 computes 0.75, which reads back as 0.8.
		get { return m_critDefense < CRIT_DEFFENSE_PERCENT_MIN ? CRIT_DEFFENSE_PERCENT_MIN : m_critDefense; }
	}
	
	public float NoCrit {
		// Capped at 0.85: reqNoCrit 1000 computes 1.0, which reads back as 0.85.
		get { return m_noCrit > NO_CRIT_MAX ? NO_CRIT_MAX : m_noCrit; }
	}
	
	public float DizzyResult {
		// Returns the larger of the stored value and 0.25, so it never reads below 0.25.
		get { return m_dizzyResult > DIZZY_IMMUNE_MAX ? m_dizzyResult : DIZZY_IMMUNE_MAX; }
	}

	/// <summary>
	/// For defend, crit and dizzy, own and enemy alike, the Add forms divide by (1 + val) and the
	/// McMultiply forms multiply by it. Example: m_defendResult 0.5 with val 0.25 becomes 0.4 here,
	/// or 0.625 through BuffDefendMcMultiply. Applying both with the same val restores 0.5, and val
	/// -1 makes the divisor zero.
	/// </summary>
	public void BuffDefendAdd(float val) {
		m_defendResult /= (1f + val);
	}
	
	public void BuffDefendMcMultiply(float val) {
		m_defendResult *= (1f + val);
	}
	
	public void EnemyBuffDefendMcMultiply(float val) {
		m_defendResult *= (1f + val);
	}
	
	public void EnemyBuffDefendAdd(float val) {
		m_defendResult /= (1f + val);
	}

	public void BuffCritAdd(float val) {
		m_critResult /= (1f + val);
	}
	
	public void BuffCritMcMultiply(float val) {
		m_critResult *= (1f + val);
	}
	
	public void EnemyBuffCritMcMultiply(float val) {
		m_critResult *= (1f + val);
	}
	
	public void EnemyBuffCritAdd(float val) {
		m_critResult /= (1f + val);
	}

	public void BuffDizzyImmuneAdd(float val) {
		m_dizzyResult /= (1f + val);
	}
	
	public void BuffDizzyImmuneMcMultiply(float val) {
		m_dizzyResult *= (1f + val);
	}
	
	public void EnemyBuffDizzyImmuneMcMultiply(float val) {
		m_dizzyResult *= (1f + val);
	}
	
	public void EnemyBuffDizzyImmuneAdd(float val) {
		m_dizzyResult /= (1f + val);
	}
	
	/// <summary>
	/// For no-crit, crit defense and attack the directions are reversed: Add multiplies by (1 +
	/// val) and McMultiply divides by it.
	/// </summary>
	public void BuffNoCritAdd(float val) {
		m_noCrit *= (1f + val);
	}

	public void BuffNoCritMcMultiply(float val) {
		m_noCrit /= (1f + val);
	}
	
	/// <summary>
	/// Plus multiplies by (1 - val) and Subtract divides by it, so the two undo each other; val 1
	/// leaves Subtract dividing by zero.
	/// </summary>
	public void BuffNoCritPlus(float val) {
		m_noCrit *= (1f - val);
	}
	public void BuffNoCritSubtract(float val) {
		m_noCrit /= (1f - val);
	}
	
	public void BuffCritDefenseAdd(float val) {
		m_critDefense *= (1f + val);
	}

	public void BuffCritDefenseMcMultiply(float val) {
		m_critDefense /= (1f + val);
	}
	
	public void BuffCritDefensePlus(float val) {
		m_critDefense *= (1f - val);
	}
	public void BuffCritDefenseSubtract(float val) {
		m_critDefense /= (1f - val);
	}
	
	public void BuffAttackAdd(float val) {
		m_blockPerHit *= (1f + val);
	}
	
	public void BuffAttackMcMultiply(float val) {
		m_blockPerHit /= (1f + val);
	}
	
	public void BuffAttackPlus(float val) {
		m_blockPerHit *= (1f - val);
	}
	
	public void BuffAttackSubtract(float val) {
		m_blockPerHit /= (1f - val);
	}
	
	/// <summary>
	/// Set by Compute; true when reqHit was positive.
	/// </summary>
	public bool UsePhysicalAttack {get{ return m_usePhysicalAttack;}}
	
	bool m_usePhysicalAttack;

	/// <summary>
	/// Copies the fourteen serialized fields only. Derived ratios, the physical-attack flag and the
	/// trailing timing fields keep this instance's values.
	/// </summary>
	public void DeepClone (FightData fd) {
		hp = fd.hp;
		reqHit = fd.reqHit;
		reqDefend = fd.reqDefend;
		reqAttack = fd.reqAttack;
		reqCrit = fd.reqCrit;
		critPercent = fd.critPercent;
		reqNoCrit = fd.reqNoCrit;
		dizzyImmune = fd.dizzyImmune;
		defenseScale = fd.defenseScale;
		buffScale = fd.buffScale;
		buffSpeed = fd.buffSpeed;
		buffDamageMax = fd.buffDamageMax;
		buffHp = fd.buffHp;
		buffRound = fd.buffRound;
	}

	#region Static
	public static FightData Multiply(FightData baseData, float multiple) {
		FightData data = new FightData();

		// Each product is rounded with Mathf.RoundToInt, so even hp must fit an int after scaling.
		// Example: reqAttack 120 with multiple 1.5 gives 180.
		data.hp = Mathf.RoundToInt(baseData.hp * multiple);
		data.reqHit = Mathf.RoundToInt(baseData.reqHit * multiple);
		data.reqDefend = Mathf.RoundToInt(baseData.reqDefend * multiple);
		data.reqAttack = Mathf.RoundToInt(baseData.reqAttack * multiple);
		data.reqCrit = Mathf.RoundToInt(baseData.reqCrit * multiple);
		data.critPercent = Mathf.RoundToInt(baseData.critPercent * multiple);
		data.reqNoCrit = Mathf.RoundToInt(baseData.reqNoCrit * multiple);
		data.dizzyImmune = Mathf.RoundToInt(baseData.dizzyImmune * multiple);
		// defenseScale, buffRound and buffDamageMax are copied unscaled; buffScale and buffSpeed
		// are scaled without rounding.
		data.defenseScale = baseData.defenseScale;
		
		data.buffHp = Mathf.RoundToInt(baseData.buffHp * multiple);
		data.buffRound = baseData.buffRound;
		data.buffDamageMax = baseData.buffDamageMax;
		data.buffScale = baseData.buffScale * multiple;
		data.buffSpeed = baseData.buffSpeed * multiple;

		return data;
	}

	public static FightData Add(FightData baseData, FightData addData) {
		FightData data = new FightData();

		// Every field is summed except defenseScale, buffRound and buffDamageMax, which come from
		// baseData alone.
		data.hp = baseData.hp + addData.hp;
		data.reqHit = baseData.reqHit + addData.reqHit;
		data.reqDefend = baseData.reqDefend + addData.reqDefend;
		data.reqAttack = baseData.reqAttack + addData.reqAttack;
		data.reqCrit = baseData.reqCrit + addData.reqCrit;
		data.critPercent = baseData.critPercent + addData.critPercent;
		data.reqNoCrit = baseData.reqNoCrit + addData.reqNoCrit;
		data.dizzyImmune = baseData.dizzyImmune + addData.dizzyImmune;
		data.defenseScale = baseData.defenseScale;
		
		data.buffHp = baseData.buffHp + addData.buffHp;
		data.buffRound = baseData.buffRound;
		data.buffDamageMax = baseData.buffDamageMax;
		data.buffScale = baseData.buffScale + addData.buffScale;
		data.buffSpeed = baseData.buffSpeed + addData.buffSpeed;
		
		return data;
	}

	/// <summary>
	/// Allocates a new FightData on every call.
	/// </summary>
	public static FightData Pool_Clone(FightData fightData) {
		FightData data = new FightData();
		data.DeepClone(fightData);
		return data;
	}
	
	/// <summary>
	/// Works on a clone, so fightData is unchanged, and buff scaling applied to an earlier computed
	/// instance does not carry over.
	/// </summary>
	public static FightData Compute(FightData fightData) {
		FightData data = Pool_Clone(fightData);
		// A diminishing ratio c / (c + value) with c = 800. A reqCrit or reqDefend of 800 gives
		// 0.5 and 0 gives 1; a negative value stores 0.
		data.m_critResult = data.reqCrit >= 0 ? DEFAULT_DEFEND_COEFFICIEMT / (DEFAULT_DEFEND_COEFFICIEMT + data.reqCrit) : 0f;
		data.m_defendResult = data.reqDefend >= 0 ? DEFAULT_DEFEND_COEFFICIEMT / (DEFAULT_DEFEND_COEFFICIEMT + data.reqDefend) : 0f;
		// The same curve with c = 400 and no sign check: dizzyImmune 400 gives 0.5.
		data.m_dizzyResult = DEFAULT_CRIT_COEFFICIENT / (DEFAULT_CRIT_COEFFICIENT + data.dizzyImmune);
		// critPercent 100 gives 1.0, and 180 gives 1 + 80 / 400 = 1.2.
		data.m_critDefense = 1f + (data.critPercent - 100f) / DEFAULT_CRIT_COEFFICIENT;
		// reqNoCrit counts thousandths: 500 gives 0.5.
		data.m_noCrit = data.reqNoCrit * 0.001f;
		if (data.reqHit > 0) {
			data.m_blockPerHit = data.reqHit;
			data.m_usePhysicalAttack = true;
		} else {
			data.m_blockPerHit = data.reqAttack;
			data.m_usePhysicalAttack = false;
		}
		
		return data;
	}

	#endregion

	#region the names the soldier code uses (in the order of the members above)
	/// <summary>
	/// Pure pass-through accessors with no logic of their own. The static B(FightData) overloads
	/// the instance B(float) and forwards to Compute.
	/// </summary>
	public long awc { get { return hp; } set { hp = value; } }
	public int awd { get { return reqHit; } set { reqHit = value; } }
	public int awe { get { return reqCrit; } set { reqCrit = value; } }
	public int awf { get { return reqAttack; } set { reqAttack = value; } }
	public int awg { get { return reqDefend; } set { reqDefend = value; } }
	public int awh { get { return critPercent; } set { critPercent = value; } }
	public int awi { get { return dizzyImmune; } set { dizzyImmune = value; } }
	public int awj { get { return reqNoCrit; } set { reqNoCrit = value; } }
	public float awk { get { return defenseScale; } set { defenseScale = value; } }
	public long awl { get { return buffHp; } set { buffHp = value; } }
	public int awm { get { return buffRound; } set { buffRound = value; } }
	public int awn { get { return buffDamageMax; } set { buffDamageMax = value; } }
	public float awo { get { return buffSpeed; } set { buffSpeed = value; } }
	public float awp { get { return buffScale; } set { buffScale = value; } }
	public void A(float val) { BuffDefendAdd(val); }
	public void B(float val) { BuffDefendMcMultiply(val); }
	public void C(float val) { EnemyBuffDefendMcMultiply(val); }
	public void D(float val) { EnemyBuffDefendAdd(val); }
	public void E(float val) { BuffCritAdd(val); }
	public void F(float val) { BuffCritMcMultiply(val); }
	public void G(float val) { EnemyBuffCritMcMultiply(val); }
	public void H(float val) { EnemyBuffCritAdd(val); }
	public void I(float val) { BuffDizzyImmuneAdd(val); }
	public void J(float val) { BuffDizzyImmuneMcMultiply(val); }
	public void K(float val) { EnemyBuffDizzyImmuneMcMultiply(val); }
	public void L(float val) { EnemyBuffDizzyImmuneAdd(val); }
	public void M(float val) { BuffNoCritAdd(val); }
	public void N(float val) { BuffNoCritMcMultiply(val); }
	public void O(float val) { BuffNoCritPlus(val); }
	public void P(float val) { BuffNoCritSubtract(val); }
	public void Q(float val) { BuffCritDefenseAdd(val); }
	public void R(float val) { BuffCritDefenseMcMultiply(val); }
	public void S(float val) { BuffCritDefensePlus(val); }
	public void T(float val) { BuffCritDefenseSubtract(val); }
	public void U(float val) { BuffAttackAdd(val); }
	public void V(float val) { BuffAttackMcMultiply(val); }
	public void W(float val) { BuffAttackPlus(val); }
	public void X(float val) { BuffAttackSubtract(val); }
	public static FightData B(FightData fightData) { return Compute(fightData); }
	#endregion

	/// <summary>
	/// These are not ProtoMember fields, so they are not serialized, and none of DeepClone,
	/// Multiply or Add copies them.
	/// </summary>
	public float hitDropPauseTime;
	public int unvisibleTime;
	public int unvisibleSwitchTime;
	public int failHittedBackDelay;
	public int recoveryTime;
}
