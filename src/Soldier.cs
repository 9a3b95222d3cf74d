/*
 * Builds and drives one battle unit on a Unity object. The static A factories make or wrap a
 * model, and Initialize reads stats, attack frames, hit shapes, scale, weapons, skills and sounds
 * from resource tables; C and B later re-arm a pooled unit and rebuild its buffs and skills. In
 * combat, incoming damage passes through AbsorbDamage and then TakeDamage, which lowers fightData
 * health, credits damage and kills, and broadcasts message 115. The coroutine states E (attack)
 * and G (death) hand over to other states through base.B. Each unit subscribes to message 135 so
 * another unit's exclusive sound mutes it, and ResetState undoes this before the parameterless A
 * returns the object to the ObjectCache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed partial class Soldier : AnimationBehaviour
{
	private const int MaxAttackSlots = 4;

	private const int MaxExtraClips = 4;

	/// <summary>
	/// Same value as the one Awake passes when it builds steerTimer.
	/// </summary>
	private const float SteerInterval = 0.05f;

	/// <summary>
	/// Same factor Initialize applies to units whose name contains boss in PVP mode.
	/// </summary>
	private const float PvpBossScale = 2.5f;

	private const float WideScale = 1.3f;

	/// <summary>
	/// Same factor Initialize applies to heroes not marked by WarriorData.I.
	/// </summary>
	private const float EliteScale = 1.2f;

	/// <summary>
	/// Same padding Initialize adds to the hit listener radius and to the range circle of type-0
	/// units, and that IsPathToBlocked takes off together with the target radius.
	/// </summary>
	private const float RadiusPadding = 0.2f;

	private const float GroundHeight = 0f;

	private bool isGirl;

	private PlaneShadow planeShadow;

	private bool isRanged;

	/// <summary>
	/// Filled only for ranged units: the start time in seconds of each attack, taken from the start
	/// frame at 30 frames per second.
	/// </summary>
	private float[] rangedAttackTimes;

	private float projectileSpeed;

	private float projectileRange;

	/// <summary>
	/// This property and those like it below are aliases over the internal fields declared further
	/// down, so code that uses bdu and code that uses attackFrames read and write the same value.
	/// attackFrames is filled only for melee units.
	/// </summary>
	private LocalUtils.FrameTest[] attackFrames { get { return this.bdu; } set { this.bdu = value; } }

	private int attackCount { get { return this.bdv; } set { this.bdv = value; } }

	private Vector2 position2D { get { return this.bdw; } set { this.bdw = value; } }

	private float engageRange;

	private Vector2 targetPosition;

	private Vector2 velocity { get { return this.bdz; } set { this.bdz = value; } }

	private float moveSpeed;

	private float baseMoveSpeed;

	private float hitSize;

	private float halfHeight { get { return this.bee; } set { this.bee = value; } }

	private float radius { get { return this.bef; } set { this.bef = value; } }

	private SoldierSteer steer { get { return this.beg; } set { this.beg = value; } }

	private CharacterController characterController { get { return this.beh; } set { this.beh = value; } }

	private FightData fightData { get { return this.bei; } set { this.bei = value; } }

	private FightData baseFightData { get { return this.bej; } set { this.bej = value; } }

	internal Soldier.CampType camp { get { return this.bek; } set { this.bek = value; } }

	private string job { get { return this.bel; } set { this.bel = value; } }

	private float attackRange;

	private float alertRange { get { return this.ben; } set { this.ben = value; } }

	private FightMode fightMode { get { return this.beo; } set { this.beo = value; } }

	private int warriorType { get { return this.bep; } set { this.bep = value; } }

	private LocalUtils.EveryDeltaTime steerTimer { get { return this.beq; } set { this.beq = value; } }

	private string mainWeaponName { get { return this.ber; } set { this.ber = value; } }

	private string offWeaponName { get { return this.bes; } set { this.bes = value; } }

	private WeaponBinder mainWeapon { get { return this.bet; } set { this.bet = value; } }

	private WeaponBinder offWeapon { get { return this.beu; } set { this.beu = value; } }

	private Transform rootBone;

	private Transform spineBone;

	private Transform chestBone;

	private Transform headBone;

	private Transform neckBone;

	private Transform pelvisBone;

	private Transform forearmLBone;

	private Transform forearmRBone;

	private Transform shoulderLBone;

	private Transform shoulderRBone;

	private Transform waistBone;

	private Transform handLBone;

	private Transform handRBone;

	private Transform weaponBone;

	private float spawnX;

	private float attackAnimLength;

	private Soldier focusTarget;

	private Soldier.SkillManager skills { get { return this.bfm; } set { this.bfm = value; } }

	private bool isEngaged;

	private bool isPaused;

	private bool isHidden;

	private Soldier.Buffs buffs { get { return this.bfq; } set { this.bfq = value; } }

	private int deathCount;

	private float reviveTimer;

	private float idleTimer;

	private AudioSource stateAudio { get { return this.bfu; } set { this.bfu = value; } }

	private AudioSource effectAudio { get { return this.bfv; } set { this.bfv = value; } }

	private AudioSource dubAudio;

	private float savedStateVolume;

	private float savedEffectVolume;

	private float savedDubVolume;

	/// <summary>
	/// Counts how many other units currently hold an exclusive sound. Above zero, PlayClip and
	/// PlayOneShot start clips at volume 0 unless ignoreMute is passed.
	/// </summary>
	private int muteCount { get { return this.bga; } set { this.bga = value; } }

	/// <summary>
	/// Indexed by state slot. Only slots 0, 1, 2 and 16 are filled from the sound_state table; the
	/// rest stay null and play nothing.
	/// </summary>
	private AudioClip[] stateClips { get { return this.bgb; } set { this.bgb = value; } }

	private float[] stateClipDelays { get { return this.bgc; } set { this.bgc = value; } }

	/// <summary>
	/// Four extra clip slots with matching delays, filled from the later columns of the same
	/// sound_state row.
	/// </summary>
	private AudioClip[] extraClips { get { return this.bgd; } set { this.bgd = value; } }

	private float[] extraClipDelays { get { return this.bge; } set { this.bge = value; } }

	private Soldier.DubManager dubManager { get { return this.bgf; } set { this.bgf = value; } }

	private Soldier summoner { get { return this.bgg; } set { this.bgg = value; } }

	private Soldier.AttackState attackState;

	private Soldier.DoorIdleState doorIdleState { get { return this.bgi; } set { this.bgi = value; } }

	private float doorTimer;

	private int attackIndex { get { return this.bgx; } set { this.bgx = value; } }

	private int instanceId { get { return this.bgl; } set { this.bgl = value; } }

	public int killCount;

	public float totalDam;

	private int pendingHits;

	/// <summary>
	/// Shared counter. Initialize and C each take the next value, so ids start at 1 and a re-armed
	/// pooled unit gets a fresh id.
	/// </summary>
	private static int nextInstanceId;

	private HitListener hitListener;

	private LocalUtils.AdditionalMath.RangeBox2D rangeBox { get { return this.bgq; } set { this.bgq = value; } }

	private bool isLocked;

	private bool isKnockedBack;

	private bool isSlowed;

	private Soldier.MoveState moveState { get { return this.bgu; } set { this.bgu = value; } }

	private bool isRetreating;

	private bool hasEntered;

	private int stateFrame;

	private int steerPriority;

	private float animSpeed;

	private float stateTime;

	private Soldier.ShaderType shaderType;

	private int effectCount;

	private bool isCasting;

	private Soldier.HitBySkillState hitBySkillState { get { return this.bhe; } set { this.bhe = value; } }

	private Soldier currentTarget { get { return this.bhg; } set { this.bhg = value; } }

	private Soldier lastAttacker { get { return this.bhf; } set { this.bhf = value; } }

	private int targetId;

	private bool autoCastEnabled;

	private float lifeTime;

	private int mainSkillLevel;

	private int level;

	private int stackCount;

	private int markCount;

	private int chargeCount;

	/// <summary>
	/// ResetState restores this scale, undoing any scaling done by SetScale during Initialize.
	/// </summary>
	private readonly Vector3 defaultScale = Vector3.one;

	private static readonly Vector4 greyTint = new Vector4(0.6f, 0.6f, 0.6f, 1f);

	private static readonly Vector4 frozenTint = new Vector4(0.5176f, 1.0196f, 2f, 1f);

	/// <summary>
	/// Dividing by 255 puts the components in the 0 to 1 range, giving about (1, 0.878, 0.251,
	/// 0.392).
	/// </summary>
	private static readonly Vector4 goldTint = new Vector4(255f, 224f, 64f, 100f) / 255f;

	private static readonly Vector4 ghostTint = new Vector4(1f, 1f, 1f, 0.4f);

	private static readonly Vector4 darkTint = new Vector4(0.3f, 0.3f, 0.3f, 0f);

	private static readonly Vector4 normalTint = Vector4.one;

	internal LocalUtils.FrameTest[] bdu;
	internal int bdv;
	internal Vector2 bdw;
	internal float bee;
	internal float bef;
	internal SoldierSteer beg;
	internal CharacterController beh;
	internal FightData bei;
	internal FightData bej;
	internal Soldier.CampType bek;
	internal string bel;
	internal FightMode beo;
	internal int bep;
	internal string ber;
	internal string bes;
	internal WeaponBinder bet;
	internal WeaponBinder beu;
	private Soldier.SkillManager bfm;
	private Soldier.Buffs bfq;
	internal AudioSource bfu;
	internal AudioSource bfv;
	internal int bga;
	internal AudioClip[] bgb;
	internal float[] bgc;
	internal AudioClip[] bgd;
	internal float[] bge;
	private Soldier.DubManager bgf;
	internal Soldier bgg;
	private Soldier.DoorIdleState bgi;
	internal int bgx;
	internal int bgl;
	internal LocalUtils.AdditionalMath.RangeBox2D bgq;
	internal Soldier.MoveState bgu;
	private Soldier.HitBySkillState bhe;
	internal Soldier bhg;
	internal Soldier bhf;
	internal LocalUtils.EveryDeltaTime beq;
	/// <summary>
	/// Second names for the tint vectors above, initialised from them and holding the same values.
	/// </summary>
	private static readonly Vector4 bdi = greyTint, bdj = frozenTint, bdk = goldTint, bdl = ghostTint, bdm = darkTint, bdn = normalTint;
	internal bool bdq;
	internal float bds;
	internal float bdt;
	internal float bdx;
	internal Vector2 bdy;
	internal Vector2 bdz;
	internal Vector3 bea = Vector3.one;
	internal float beb = 1f;
	internal float bec;
	internal float bed;
	internal float bem;
	internal float ben;
	internal Transform bev;
	internal Transform bew;
	internal Transform bex;
	internal Transform bey;
	internal Transform bez;
	internal Transform bfa;
	internal Transform bfg;
	internal Transform bfh;
	internal Transform bfi;
	internal float bfj;
	internal float bfk = 1f;
	internal Soldier bfl;
	internal bool bfn;
	internal bool bfo;
	internal bool bfp;
	internal float bfs;
	internal float bft;
	internal int bgk;
	internal int bgm;
	internal int bgn;
	internal bool bgr;
	internal bool bgs;
	internal bool bgt;
	internal bool bgv;
	internal bool bgw;
	internal int bgy;
	internal float bgz = 1f;
	internal float bha;
	private Soldier.ShaderType bhb;
	internal int bhc;
	internal bool bhd;
	internal int bhh;
	internal float bhj;
	internal int bhk;
	internal int bhl;
	internal int bhm;
	internal int bhn;
	internal int bho;

	private Transform oriPropLParent;
	private Transform oriPropRParent;
	private Transform equip_all { get { return this.bfg; } set { this.bfg = value; } }
	private Transform equip_body { get { return this.bfh; } set { this.bfh = value; } }
	private Transform equip_head { get { return this.bfi; } set { this.bfi = value; } }
	/// <summary>
	/// These aliases share storage with the bone fields above, so assigning propL also changes
	/// handLBone.
	/// </summary>
	private Transform propL { get { return this.handLBone; } set { this.handLBone = value; } }
	private Transform propR { get { return this.handRBone; } set { this.handRBone = value; } }
	private Transform weaponSpineBone { get { return this.weaponBone; } set { this.weaponBone = value; } }
	private Transform forearmL { get { return this.forearmLBone; } set { this.forearmLBone = value; } }
	private Transform forearmR { get { return this.forearmRBone; } set { this.forearmRBone = value; } }
	private Transform shoulderL { get { return this.shoulderLBone; } set { this.shoulderLBone = value; } }
	private Transform shoulderR { get { return this.shoulderRBone; } set { this.shoulderRBone = value; } }

	/// <summary>
	/// Same value as instanceId; ID and idx further down return it too.
	/// </summary>
	public int uid
	{
		get { return this.bgl; }
	}

	/// <summary>
	/// Reads and writes moveSpeed directly, bypassing the 0 to 8 clamp that MoveSpeed applies.
	/// </summary>
	public float K
	{
		get
		{
			return this.moveSpeed;
		}
		set
		{
			this.moveSpeed = value;
		}
	}

	public float ProjectileSpeed
	{
		get
		{
			return this.projectileSpeed;
		}
	}

	private float MoveSpeed
	{
		// The getter clamps into 0 to 8 and writes the clamped value back. A speed of 10 set
		// through K reads here as 8, and the stored field stays 8 from then on.
		get
		{
			if (this.moveSpeed > 8f)
			{
				this.moveSpeed = 8f;
			}
			if (this.moveSpeed < 0f)
			{
				this.moveSpeed = 0f;
			}
			return this.moveSpeed;
		}
		set
		{
			this.moveSpeed = value;
		}
	}

	private float AnimSpeed
	{
		// Unlike MoveSpeed, this clamps only on read and keeps the stored value: a setting of 3
		// reads as 2, and 0.2 reads as 0.5.
		get
		{
			if (this.animSpeed > 2f)
			{
				return 2f;
			}
			if (this.animSpeed < 0.5f)
			{
				return 0.5f;
			}
			return this.animSpeed;
		}
		set
		{
			this.animSpeed = value;
		}
	}

	private bool CanAutoCast
	{
		get
		{
			// True only when auto-cast is on for this unit, the attack state is not B, no cast is
			// running, no control effect holds, and CanUseSkill passes.
			return this.autoCastEnabled && this.attackState != Soldier.AttackState.B && !this.isCasting && !this.IsControlled && this.CanUseSkill;
		}
	}

	private bool IsRooted
	{
		get
		{
			return this.buffs.jfp(35).Buff_C;
		}
	}

	private bool IsControlled
	{
		get
		{
			// Control comes from skill hit state C or D, from any of the entries jfp returns for
			// 31 to 34, or from entry 39 read as a Soldier.Enchant.
			return this.hitBySkillState == Soldier.HitBySkillState.C || this.hitBySkillState == Soldier.HitBySkillState.D || this.buffs.jfp(34).Buff_C || this.buffs.jfp(31).Buff_C || this.buffs.jfp(32).Buff_C || this.buffs.jfp(33).Buff_C || ((Soldier.Enchant)this.buffs.jfp(39)).C;
		}
	}

	private bool IsImmobile
	{
		get
		{
			return this.IsControlled || this.IsRooted;
		}
	}

	private bool IsBusy
	{
		get
		{
			return this.IsControlled || this.isCasting;
		}
	}

	private bool CannotAct
	{
		get
		{
			return this.IsControlled;
		}
	}

	private bool CanUseSkill
	{
		get
		{
			return this.skills.AllSkillsReady && !this.buffs.jfp(14).Buff_C;
		}
	}

	private bool CanMove
	{
		get
		{
			return !this.buffs.jfp(16).Buff_C;
		}
	}

	private bool IsAutoControlled
	{
		get
		{
			// Always true while the level's H flag is set. Otherwise the type bits must overlap
			// mask 323 and Q (IsAir) must be false.
			return SingletonBehaviour<LevelBehaviour>.instance.H || ((this.warriorType & 323) > 0 && !this.Q);
		}
	}

	private bool IsInMidRange
	{
		get
		{
			// True for ranged units whose attack range lies strictly between 3 and 5, so a range
			// of exactly 5 does not count.
			return this.isRanged && 3f < this.attackRange && this.attackRange < 5f;
		}
	}

	private bool CanBeHitBy(Soldier attacker)
	{
		// Refused while entry 14 is on (the same entry that blocks CanUseSkill), or when the
		// entry-40 ImmuneBuff rejects the attacker's fight data.
		return !this.buffs.jfp(14).Buff_C && !((Soldier.ImmuneBuff)this.buffs.jfp(40)).C(attacker.fightData);
	}

	/// <summary>
	/// Sets shading back to type A and calls base.E. When asked, it also stops every coroutine on
	/// this behaviour, including actions queued with A(delay, action). It then clears battle state
	/// through ResetState.
	/// </summary>
	public void A(bool stopCoroutines = true)
	{
		this.A(Soldier.ShaderType.A);
		base.E();
		if (stopCoroutines)
		{
			base.StopAllCoroutines();
		}
		this.ResetState();
	}

	/// <summary>
	/// Full teardown. The object goes back to the ObjectCache pool unless WarriorData.K holds for
	/// its type.
	/// </summary>
	public void A()
	{
		this.A(true);
		if (!WarriorData.K(this.warriorType))
		{
			SingletonBehaviour<ObjectCache>.instance.Recycle(base.gameObject);
		}
	}

	private void ResetState()
	{
		this.summoner = null;
		this.skills.C();
		this.buffs.A();
		this.SetWeaponsVisible(false);
		this.U();
		// The body collider and character controller are switched off here; C turns the collider
		// back on when the unit is reused.
		base.collider.enabled = false;
		this.characterController.enabled = false;
		this.attackIndex = 0;
		this.pendingHits = 0;
		if (this.hitListener.collider != null)
		{
			this.hitListener.collider.enabled = false;
		}
		this.isEngaged = false;
		this.stateFrame = 0;
		this.isLocked = false;
		this.AnimSpeed = 1f;
		this.isCasting = false;
		this.attackState = Soldier.AttackState.A;
		this.hitBySkillState = Soldier.HitBySkillState.A;
		base.transform.localScale = this.defaultScale;
		this.effectCount = 0;
		this.stateTime = 0f;
		this.isKnockedBack = false;
		this.E(1f);
		this.hasEntered = false;
		this.muteCount = 0;
		this.lastAttacker = null;
		this.currentTarget = null;
		this.moveState = Soldier.MoveState.A;
		// Pairs with the Subscribe calls in Initialize and C, so a pooled unit stops receiving
		// exclusive-sound messages.
		MsgCenterT<int>.instance.Unsubscribe(135, this.OnExclusiveSound);
		// If the level's LastSlow points at this unit, that reference and the highlight are
		// cleared and the battle camera is called with this unit and 0.1.
		if (SingletonBehaviour<LevelBehaviour>.instance.LastSlow == this)
		{
			SingletonBehaviour<LevelBehaviour>.instance.LastSlow = null;
			SingletonBehaviour<LevelBehaviour>.instance.highlight.Clear();
			SingletonBehaviour<LevelBehaviour>.instance.highlight.B();
			SingletonBehaviour<BattleCamera>.instance.A(this, 0.1f);
		}
	}

	private bool IsSkillSlot(int index)
	{
		int skillCount = this.skills.SkillCount;
		// Skill signals start at 10. With 3 skills, indices 10, 11 and 12 count and 13 does not;
		// with no skills, no index counts.
		return skillCount > 0 && 10 <= index && index < 10 + skillCount;
	}

	protected override void Awake()
	{
		// Creates the helpers that live as long as the object, before any Initialize or C call
		// uses skills or steering.
		base.Awake();
		this.steerTimer = new LocalUtils.EveryDeltaTime(0.05f);
		this.steer = new SoldierSteer(this);
		this.skills = new Soldier.SkillManager(this);
		this.steerPriority = 2000;
	}

	public void A(float x, float z, Vector2 direction)
	{
		// Units of types for which WarriorData.K holds are never placed this way.
		if (WarriorData.K(this.warriorType))
		{
			return;
		}
		// The 2D position (x, z) maps to world (x, 0, z). Velocity is direction scaled by the
		// clamped speed, so a unit direction and a speed of 3 give a velocity of length 3.
		this.position2D = new Vector2(x, z);
		this.spawnX = x;
		base.transform.position = new Vector3(x, 0f, z);
		base.transform.rotation = Quaternion.LookRotation(new Vector3(direction.x, 0f, direction.y));
		this.velocity = direction * this.MoveSpeed;
	}

	private void RefreshWeapons(WarriorData data)
	{
		// For the two named actors, main skill level 1 passes an empty off-weapon name and any
		// other level passes the ayg weapon name. Every other actor passes each weapon name only
		// when its ayd or aye flag is set, and null otherwise.
		if (data.ayc == "wujiang_xiaoqiao")
		{
			if (this.mainSkillLevel == 1)
			{
				this.V(null, "");
			}
			else
			{
				this.V(null, data.ayg.weaponName);
			}
		}
		else if (data.ayc == "wujiang_zhugeliang")
		{
			if (this.mainSkillLevel == 1)
			{
				this.V(null, "");
			}
			else
			{
				this.V(null, data.ayg.weaponName);
			}
		}
		else
		{
			this.V(data.ayd ? data.ayf.weaponName : null, data.aye ? data.ayg.weaponName : null);
		}
		this.AttachStarEffects();
	}

	public void B(WarriorData data)
	{
		// Clears this unit's buffs, then runs jfk (ResetBuffs) on each soldier in the list jer
		// returns for this camp.
		this.buffs.A();
		List<Soldier> allies = SingletonBehaviour<LevelBehaviour>.instance.jer(this.camp);
		allies.ForEach(jfk);
		// Only when data lists skills: the first skill's level becomes mainSkillLevel before
		// skills are rebuilt and weapons refreshed, because RefreshWeapons reads that level.
		if (data.ayi.Count > 0)
		{
			this.mainSkillLevel = data.ayi[0].PB;
			this.skills.A(data.ayi, data.ayj, data.ayu);
			this.RefreshWeapons(data);
		}
	}

	public void C(WarriorData data)
	{
		// The shadow made at creation is freed if actor shadows have since been turned off.
		if (!QualityManager.ActorShadow && this.planeShadow != null)
		{
			LocalUtils.Utils.FreeAndNull<PlaneShadow>(ref this.planeShadow);
		}
		base.collider.enabled = true;
		// Two separate FightData.B results are kept. fightData is the one that loses health, while
		// baseFightData keeps the starting values that maxHealth and the other max properties
		// read.
		this.fightData = FightData.B(data.ayh);
		this.baseFightData = FightData.B(data.ayh);
		this.instanceId = ++Soldier.nextInstanceId;
		// Skills are set up here only for a unit that has none, so a reused unit keeps its
		// existing set.
		if (this.skills.SkillCount == 0)
		{
			this.skills.A(data.ayi, data.ayj, data.ayu);
		}
		// The hit listener is found again by the child named hitListener and switched back on
		// after ResetState disabled it.
		Transform hitListenerTransform = LocalUtils.Utils.Find(base.transform, "hitListener");
		this.hitListener = hitListenerTransform.GetComponent<HitListener>();
		if (this.hitListener.collider != null)
		{
			this.hitListener.collider.enabled = true;
		}
		this.hasEntered = false;
		MsgCenterT<int>.instance.Subscribe(135, this.OnExclusiveSound);
		this.killCount = 0;
		this.totalDam = 0f;
		this.lifeTime = 0f;
	}

	public static Soldier A(WarriorData data, Soldier.CampType camp, GameObject model)
	{
		// Wraps an existing model in a Soldier through DecorateBehaviour and runs Initialize; no
		// shadow is attached on this path.
		Soldier soldier = DecorateBehaviour.Decorate<Soldier>(model);
		soldier.Initialize(data, camp);
		return soldier;
	}

	public static Soldier A(WarriorData data, Soldier.CampType camp)
	{
		// Builds the model for the actor name and camp and adds a 0.03 plane shadow only when
		// actor shadows are on. The shadow is stored on the soldier so C can free it if the
		// setting later changes.
		GameObject gameObject = ModelWrapper.CreateModel3D(data.ayc, camp);
		PlaneShadow shadow = QualityManager.ActorShadow ? PlaneShadow.Decorate(gameObject, 0.03f) : null;
		Soldier soldier = Soldier.A(data, camp, gameObject);
		soldier.planeShadow = shadow;
		return soldier;
	}

	private void PlayStateSound(int index)
	{
		// Plays the clip and delay stored in slot index on the state source at volume 0.3; an
		// empty slot plays nothing.
		this.PlayClip(this.stateAudio, this.stateClips[index], this.stateClipDelays[index], 0.3f, false);
	}

	private float PlayClip(AudioSource source, AudioClip clip, float delay, float volume, bool ignoreMute = false)
	{
		// Returns the clip length in seconds when a clip starts, and 0 when there is no clip or
		// sound is disabled, so callers can wait on the result. While muted the clip still plays,
		// at volume 0.
		if (clip != null && SingletonBehaviour<AudioManager>.instance.SoundEnabled)
		{
			source.volume = ((ignoreMute || this.muteCount <= 0) ? volume : 0f);
			source.clip = clip;
			source.PlayDelayed(delay);
			return clip.length;
		}
		return 0f;
	}

	private float PlayOneShot(AudioSource source, string clipName, float volume, bool ignoreMute = false)
	{
		if (!string.IsNullOrEmpty(clipName) && SingletonBehaviour<AudioManager>.instance.SoundEnabled)
		{
			// The name is resolved through the shared ObjectCache. A missing name, a lookup
			// yielding null, or disabled sound returns 0 and plays nothing.
			AudioClip audioClip = (AudioClip)SingletonBehaviour<ObjectCache>.instance.SharedObject(clipName);
			if (audioClip != null)
			{
				source.volume = ((ignoreMute || this.muteCount <= 0) ? volume : 0f);
				source.PlayOneShot(audioClip);
				return audioClip.length;
			}
		}
		return 0f;
	}

	private float PlayClip(AudioSource source, string clipName, float delay, float volume, bool ignoreMute = false)
	{
		if (!string.IsNullOrEmpty(clipName) && SingletonBehaviour<AudioManager>.instance.SoundEnabled)
		{
			// Resolves the name, then defers to the clip overload, which also handles a lookup
			// that yields null.
			AudioClip audioClip = (AudioClip)SingletonBehaviour<ObjectCache>.instance.SharedObject(clipName);
			return this.PlayClip(source, audioClip, delay, volume, ignoreMute);
		}
		return 0f;
	}

	private static float GetJobBonus(string jobName)
	{
		// Returns 1 for the two listed job names and 0 for any other value, null included.
		if (jobName == "job19" || jobName == "job26")
		{
			return 1f;
		}
		return 0f;
	}

	private void Initialize(WarriorData data, Soldier.CampType camp)
	{
		Soldier.od boneFinder = new Soldier.od();
		boneFinder.gqq = this;
		this.level = data.ayv;
		this.camp = camp;
		base.name = data.ayc;
		this.buffs = new Soldier.Buffs(this);
		// Auto-cast is off in the three listed modes and, elsewhere, on for every camp except A.
		// It can still be turned off further down for WarriorData.B types.
		switch (SingletonBehaviour<LevelBehaviour>.instance.A)
		{
		case LevelBehaviour.Mode.PVP:
		case LevelBehaviour.Mode.PVE_LIEZHUAN:
		case LevelBehaviour.Mode.PVP_TONGTIAN:
			this.autoCastEnabled = false;
			break;
		default:
			this.autoCastEnabled = camp != Soldier.CampType.A;
			break;
		}
		this.AnimSpeed = 1f;
		this.alertRange = data.ayo;
		this.attackRange = data.ayp;
		this.radius = data.ayl;
		this.hitSize = data.aym;
		// The live speed and base speed both start from ayn; MoveSpeed clamps only when the value
		// is read.
		this.MoveSpeed = (this.baseMoveSpeed = data.ayn);
		this.fightData = FightData.B(data.ayh);
		this.baseFightData = FightData.B(data.ayh);
		this.warriorType = data.ays;
		this.engageRange = data.ayt;
		// isGirl changes only when the actor table has a value, and a value that parses above 0
		// means true.
		string item = ResTableFullNameWrapper.GetItem("actor", data.ayc, "isgirl");
		if (!string.IsNullOrEmpty(item))
		{
			this.isGirl = (LocalUtils.Utils.TryParse(item, 0) > 0);
		}
		IResTable iResTable = ResTableContainer.jgv("actor");
		this.job = iResTable.Get(base.name, "job");
		// A unit is ranged when ayq, later stored as projectileSpeed, is above zero.
		this.isRanged = data.ayq > 0f;
		// Must run after isRanged is set, because LoadStateResources uses it to choose which
		// attack animations to average.
		this.LoadJobActions(this.job);
		// Counts down from 4: the highest n with a non-empty atk{n}StartF entry in the job table
		// becomes the count. Entries for 1 and 2 give 2, and no entries give 0. Lower numbers are
		// not checked for gaps.
		this.attackCount = 4;
		while (this.attackCount > 0)
		{
			string startFrameText = ResTableFullNameWrapper.GetItem("job", this.job, string.Format("atk{0}StartF", this.attackCount));
			bool flag = string.IsNullOrEmpty(startFrameText);
			if (flag)
			{
				this.attackCount--;
			}
			else
			{
				break;
			}
		}
		if (this.isRanged)
		{
			this.rangedAttackTimes = new float[this.attackCount];
			for (int i = 0; i < this.attackCount; i++)
			{
				// Frames are counted at 30 per second, so start frame 15 becomes 0.5 seconds.
				this.rangedAttackTimes[i] = (float)ResTableFullNameWrapper.GetIntItem("job", this.job, string.Format("atk{0}StartF", i + 1)) / 30f;
			}
			this.projectileSpeed = data.ayq;
			this.projectileRange = data.ayr;
		}
		else
		{
			this.attackFrames = new LocalUtils.FrameTest[this.attackCount];
			for (int j = 0; j < this.attackCount; j++)
			{
				int startFrame = ResTableFullNameWrapper.GetIntItem("job", this.job, string.Format("atk{0}StartF", j + 1));
				int endFrame = ResTableFullNameWrapper.GetIntItem("job", this.job, string.Format("atk{0}EndF", j + 1));
				// Melee attacks keep a start and end frame pair for each attack, also at 30 frames
				// per second.
				this.attackFrames[j] = new LocalUtils.FrameTest(startFrame, endFrame, 30);
			}
		}
		// The layer is set from the camp before the weapons copy it below. IsPathBlocked casts
		// only against this layer.
		base.gameObject.layer = LayerManager.GetBodyLayer(camp);
		// C overwrites this id again whenever a pooled unit is re-armed.
		this.instanceId = ++Soldier.nextInstanceId;
		// The controller capsule has the full height ayk and is centred at half of it, so its base
		// sits at the object origin: a height of 2 gives centre y 1. Slope and step limits of 0
		// let it climb nothing.
		this.halfHeight = data.ayk * 0.5f;
		this.characterController = LocalUtils.Utils.GetOrAddComponent<CharacterController>(base.gameObject);
		this.characterController.center = new Vector3(0f, this.halfHeight, 0f);
		this.characterController.height = data.ayk;
		this.characterController.radius = this.radius;
		this.characterController.slopeLimit = 0f;
		this.characterController.stepOffset = 0f;
		this.characterController.isTrigger = false;
		float listenerRadius = this.radius + 0.2f;
		// Types for which WarriorData.J holds get a fixed box listener. The range box takes that
		// box's z and x sizes, and position2D becomes the box centre in world x and z.
		if (WarriorData.J(data.ays))
		{
			this.hitListener = HitListener.A(this, this.hitSize, new Vector3(0f, 2.76f, 0f), new Vector3(10.78f, 6f, 3.55f));
			BoxCollider component = this.hitListener.gameObject.GetComponent<BoxCollider>();
			this.rangeBox = new LocalUtils.AdditionalMath.AABB2D(component.size.z, component.size.x);
			this.position2D = new Vector2(component.center.x, component.center.z) + new Vector2(component.transform.position.x, component.transform.position.z);
		}
		else if (WarriorData.B(data.ays))
		{
			this.hitListener = HitListener.B(this, this.hitSize, data.ayk, listenerRadius);
			Vector3 vector = Vector3.one;
			bool isWorldBoss = SingletonBehaviour<LevelBehaviour>.instance.A == LevelBehaviour.Mode.PVE_WORLDBOSS || SingletonBehaviour<LevelBehaviour>.instance.A == LevelBehaviour.Mode.PVE_LIMIT_WORLDBOSS;
			if (isWorldBoss)
			{
				IResTable iResTable2 = ResTableContainer.jgv("deploy_world_boss");
				string[] rowAll = iResTable2.GetRowAll(base.name);
				if (rowAll != null)
				{
					vector = new Vector3(float.Parse(rowAll[0]), float.Parse(rowAll[1]), float.Parse(rowAll[2]));
					SingletonBehaviour<BattleCamera>.instance.WorldBossFocusLength = float.Parse(rowAll[3]);
				}
				this.A(vector, false);
			}
			else if (SingletonBehaviour<LevelBehaviour>.instance.A == LevelBehaviour.Mode.PVP && base.name.Contains("boss"))
			{
				vector = Vector3.one * 2.5f;
				this.A(vector, false);
			}
			else
			{
				if (this.X && !WarriorData.I(this.warriorType))
				{
					vector *= 1.2f;
				}
				this.A(vector, true);
			}
			// These units never auto-cast, whatever the mode set above.
			this.autoCastEnabled = false;
			this.rangeBox = new LocalUtils.AdditionalMath.Circle2D(this.radius);
		}
		else
		{
			this.hitListener = HitListener.B(this, this.hitSize, data.ayk, listenerRadius);
			// Type-0 units get a range circle 0.2 wider than their radius; all other types use the
			// radius itself.
			if (data.ays == 0)
			{
				this.rangeBox = new LocalUtils.AdditionalMath.Circle2D(this.radius + 0.2f);
			}
			else
			{
				this.rangeBox = new LocalUtils.AdditionalMath.Circle2D(this.radius);
			}
		}
		boneFinder.gqp = 0;
		LocalUtils.Utils.Traverse(base.transform, new Func<Transform, bool>(boneFinder.A));
		// Each weapon is equipped only when its flag is set, and its layer follows the body layer.
		// The final argument is true for melee units.
		if (data.ayd)
		{
			this.mainWeapon = ModelWrapper.EquipWeapon(base.gameObject, data.ayf, false, camp, !this.isRanged);
			this.mainWeaponName = data.ayf.weaponName;
			this.mainWeapon.gameObject.layer = LayerManager.GetWeaponLayerBy(base.gameObject.layer);
		}
		if (data.aye)
		{
			this.offWeapon = ModelWrapper.EquipWeapon(base.gameObject, data.ayg, true, camp, !this.isRanged);
			this.offWeaponName = data.ayg.weaponName;
			this.offWeapon.gameObject.layer = LayerManager.GetWeaponLayerBy(base.gameObject.layer);
		}
		// Runs after baseFightData is set, because the effect key reads baseFightData.awn.
		this.AttachStarEffects();
		this.skills.A(data.ayi, data.ayj, data.ayu);
		// There are three separate sources. Unity treats a lower priority number as more
		// important, so the dub source (0) is kept longest and the effect source (200) is the
		// first to lose its voice.
		this.stateAudio = base.gameObject.AddComponent<AudioSource>();
		this.effectAudio = base.gameObject.AddComponent<AudioSource>();
		this.dubAudio = base.gameObject.AddComponent<AudioSource>();
		this.dubAudio.priority = 0;
		this.stateAudio.priority = 60;
		this.effectAudio.priority = 200;
		this.dubManager = new Soldier.DubManager(base.name, this.dubAudio);
		// ResetState removes this subscription, and C adds it again when the unit is reused.
		MsgCenterT<int>.instance.Subscribe(135, this.OnExclusiveSound);
	}

	private bool IsStarFxDisabled()
	{
		// Passed to FXManager with each star effect and reads the quality setting each time it is
		// called.
		return !QualityManager.StarFx;
	}

	private void AttachStarEffects()
	{
		// Nothing is attached when star effects are off or the row is missing.
		if (!QualityManager.StarFx)
		{
			return;
		}
		// The key is the actor name, an underscore, and baseFightData.awn as text. Each non-empty
		// column among the seven goes on the bone with the matching name.
		string key = base.name + "_" + this.baseFightData.awn.ToString();
		IResTable iResTable = ResTableContainer.jgv("wujiangfx_zd");
		string[] row = iResTable.GetRow(key, new string[]
		{
			"head",
			"chest",
			"shoulderL",
			"shoulderR",
			"waist",
			"forearmL",
			"forearmR"
		});
		if (row != null)
		{
			if (!string.IsNullOrEmpty(row[0]))
			{
				SingletonBehaviour<FXManager>.instance.B(row[0], this.headBone, new Func<bool>(this.IsStarFxDisabled), null);
			}
			if (!string.IsNullOrEmpty(row[1]))
			{
				SingletonBehaviour<FXManager>.instance.B(row[1], this.chestBone, new Func<bool>(this.IsStarFxDisabled), null);
			}
			if (!string.IsNullOrEmpty(row[2]))
			{
				SingletonBehaviour<FXManager>.instance.B(row[2], this.shoulderLBone, new Func<bool>(this.IsStarFxDisabled), null);
			}
			if (!string.IsNullOrEmpty(row[3]))
			{
				SingletonBehaviour<FXManager>.instance.B(row[3], this.shoulderRBone, new Func<bool>(this.IsStarFxDisabled), null);
			}
			if (!string.IsNullOrEmpty(row[4]))
			{
				SingletonBehaviour<FXManager>.instance.B(row[4], this.waistBone, new Func<bool>(this.IsStarFxDisabled), null);
			}
			if (!string.IsNullOrEmpty(row[5]))
			{
				SingletonBehaviour<FXManager>.instance.B(row[5], this.forearmLBone, new Func<bool>(this.IsStarFxDisabled), null);
			}
			if (!string.IsNullOrEmpty(row[6]))
			{
				SingletonBehaviour<FXManager>.instance.B(row[6], this.forearmRBone, new Func<bool>(this.IsStarFxDisabled), null);
			}
		}
	}

	private static void AccumulateLength(AnimationState state, ref float totalLength, ref int count)
	{
		// A missing state adds nothing and is not counted, so absent animations do not pull the
		// average down.
		if (state != null)
		{
			totalLength = totalLength + state.length;
			count = count + 1;
		}
	}

	private void LoadJobActions(string jobName)
	{
		// job60 gets six fixed actions in slots 0 to 5 and skips LoadStateResources, so it loads
		// no state sounds and leaves attackAnimLength unchanged.
		if (jobName == "job60")
		{
			base.A(0, "@job60_hit1", 0.1f);
			base.A(1, "@job60_hit3", 0.1f);
			base.A(2, "@job60_die1", 0.1f);
			base.A(3, "@job60_hit1_a", 0.1f);
			base.A(4, "@job60_hit2_a", 0.1f);
			base.A(5, "@job60_hit3_a", 0.1f);
			return;
		}
		this.LoadStateResources(jobName);
	}

	private void OnExclusiveSound(object message)
	{
		// The message is an array holding the sending unit and a start (true) or stop (false)
		// flag. The sender ignores its own message.
		object[] array = (object[])message;
		Soldier soldier = (Soldier)array[0];
		bool flag = this != soldier;
		if (flag)
		{
			bool flag2 = (bool)array[1];
			if (flag2)
			{
				// Only the first start saves and zeroes the three volumes. Later starts just count
				// up, so the saved values are never overwritten with zeros.
				bool flag3 = this.muteCount <= 0;
				if (flag3)
				{
					this.savedDubVolume = this.dubAudio.volume;
					this.savedEffectVolume = this.effectAudio.volume;
					this.savedStateVolume = this.stateAudio.volume;
					this.dubAudio.volume = 0f;
					this.effectAudio.volume = 0f;
					this.stateAudio.volume = 0f;
				}
				this.muteCount++;
			}
			else
			{
				// Volumes come back only when the count falls to 0 or below. Two overlapping
				// starts followed by two stops restore volumes on the second stop.
				this.muteCount--;
				bool flag4 = this.muteCount <= 0;
				if (flag4)
				{
					this.dubAudio.volume = this.savedDubVolume;
					this.effectAudio.volume = this.savedEffectVolume;
					this.stateAudio.volume = this.savedStateVolume;
				}
			}
		}
	}

	private void LoadStateResources(string jobName)
	{
		// The state arrays are sized by the job's sound name count. The unit's own sound_state row
		// then fills slots 0, 1, 2 and 16 from name and delay column pairs, and a delay that does
		// not parse becomes 0.
		string[] soundNames = ResTableFullNameWrapper.GetResFullNamesFromStateTbl(jobName, ResType.Sound);
		this.stateClips = new AudioClip[soundNames.Length];
		this.stateClipDelays = new float[soundNames.Length];
		this.extraClips = new AudioClip[4];
		this.extraClipDelays = new float[4];
		IResTable iResTable = ResTableContainer.jgv("sound_state");
		string[] rowAll = iResTable.GetRowAll(base.name);
		if (rowAll != null)
		{
			if (!string.IsNullOrEmpty(rowAll[0]))
			{
				this.stateClips[0] = (AudioClip)SingletonBehaviour<ObjectCache>.instance.SharedObject(rowAll[0]);
				this.stateClipDelays[0] = LocalUtils.Utils.TryParse(rowAll[1], 0f);
			}
			if (!string.IsNullOrEmpty(rowAll[2]))
			{
				this.stateClips[1] = (AudioClip)SingletonBehaviour<ObjectCache>.instance.SharedObject(rowAll[2]);
				this.stateClipDelays[1] = LocalUtils.Utils.TryParse(rowAll[3], 0f);
			}
			if (!string.IsNullOrEmpty(rowAll[4]))
			{
				this.stateClips[2] = (AudioClip)SingletonBehaviour<ObjectCache>.instance.SharedObject(rowAll[4]);
				this.stateClipDelays[2] = LocalUtils.Utils.TryParse(rowAll[5], 0f);
			}
			if (!string.IsNullOrEmpty(rowAll[6]))
			{
				this.stateClips[16] = (AudioClip)SingletonBehaviour<ObjectCache>.instance.SharedObject(rowAll[6]);
				this.stateClipDelays[16] = LocalUtils.Utils.TryParse(rowAll[7], 0f);
			}
			// The four extra clips come from columns 8 to 15 in the same name and delay pairs.
			if (!string.IsNullOrEmpty(rowAll[8]))
			{
				this.extraClips[0] = (AudioClip)SingletonBehaviour<ObjectCache>.instance.SharedObject(rowAll[8]);
				this.extraClipDelays[0] = LocalUtils.Utils.TryParse(rowAll[9], 0f);
			}
			if (!string.IsNullOrEmpty(rowAll[10]))
			{
				this.extraClips[1] = (AudioClip)SingletonBehaviour<ObjectCache>.instance.SharedObject(rowAll[10]);
				this.extraClipDelays[1] = LocalUtils.Utils.TryParse(rowAll[11], 0f);
			}
			if (!string.IsNullOrEmpty(rowAll[12]))
			{
				this.extraClips[2] = (AudioClip)SingletonBehaviour<ObjectCache>.instance.SharedObject(rowAll[12]);
				this.extraClipDelays[2] = LocalUtils.Utils.TryParse(rowAll[13], 0f);
			}
			if (!string.IsNullOrEmpty(rowAll[14]))
			{
				this.extraClips[3] = (AudioClip)SingletonBehaviour<ObjectCache>.instance.SharedObject(rowAll[14]);
				this.extraClipDelays[3] = LocalUtils.Utils.TryParse(rowAll[15], 0f);
			}
		}
		string[] actionNames = ResTableFullNameWrapper.GetResFullNamesFromStateTbl(jobName, ResType.Action);
		string[] fxNames = ResTableFullNameWrapper.GetResFullNamesFromStateTbl(jobName, ResType.Fx);
		// Exactly 17 actions are expected. Any other count logs and returns before any action is
		// registered or attackAnimLength is set.
		bool flag = actionNames.Length != 17;
		if (flag)
		{
			this.E("Default Animation unmatched. " + actionNames.Length);
			return;
		}
		// The actor_res row can override the effects for slots 0, 1, 2 and 16 with its first four
		// columns. Columns 4 to 7 give an extra name for those slots; an empty cell keeps the job
		// effect and passes null.
		iResTable = ResTableContainer.jgv("actor_res");
		string[] array = new string[actionNames.Length];
		if (iResTable != null)
		{
			rowAll = iResTable.GetRowAll(base.name);
			if (rowAll != null)
			{
				if (!string.IsNullOrEmpty(rowAll[0]))
				{
					fxNames[0] = rowAll[0];
				}
				if (!string.IsNullOrEmpty(rowAll[1]))
				{
					fxNames[1] = rowAll[1];
				}
				if (!string.IsNullOrEmpty(rowAll[2]))
				{
					fxNames[2] = rowAll[2];
				}
				if (!string.IsNullOrEmpty(rowAll[3]))
				{
					fxNames[16] = rowAll[3];
				}
				array[0] = ((!string.IsNullOrEmpty(rowAll[4])) ? rowAll[4] : null);
				array[1] = ((!string.IsNullOrEmpty(rowAll[5])) ? rowAll[5] : null);
				array[2] = ((!string.IsNullOrEmpty(rowAll[6])) ? rowAll[6] : null);
				array[16] = ((!string.IsNullOrEmpty(rowAll[7])) ? rowAll[7] : null);
			}
		}
		for (int i = 0; i < actionNames.Length; i++)
		{
			// Each of the 17 actions is registered through base.B with 0.1, its effect name and
			// its extra name.
			base.B(i, actionNames[i], 0.1f, fxNames[i], array[i]);
		}
		// Ranged units average slot 0 and melee units average slots 0, 1, 2 and 16, counting only
		// the slots found.
		this.attackAnimLength = 0f;
		int num = 0;
		if (this.isRanged)
		{
			Soldier.AccumulateLength(this.jdk(0), ref this.attackAnimLength, ref num);
		}
		else
		{
			Soldier.AccumulateLength(this.jdk(0), ref this.attackAnimLength, ref num);
			Soldier.AccumulateLength(this.jdk(1), ref this.attackAnimLength, ref num);
			Soldier.AccumulateLength(this.jdk(2), ref this.attackAnimLength, ref num);
			Soldier.AccumulateLength(this.jdk(16), ref this.attackAnimLength, ref num);
		}
		// Twice the mean attack length, but never below fightData.awk. For example, melee lengths
		// 1.0 and 1.4 in two slots give 2.4 * 2 / 2 = 2.4.
		this.attackAnimLength = Mathf.Max(this.attackAnimLength * 2f / (float)num, this.fightData.awk);
	}

	private void SetWeaponsVisible(bool visible)
	{
		// Ranged units never change weapon visibility here; melee units switch whichever weapons
		// exist.
		if (this.isRanged)
		{
			return;
		}
		if (this.mainWeapon != null)
		{
			this.mainWeapon.OnOff(visible);
		}
		if (this.offWeapon != null)
		{
			this.offWeapon.OnOff(visible);
		}
	}

	private float AbsorbDamage(float damage, Soldier.DamType type)
	{
		float num = damage;
		bool fullyAbsorbed = false;
		// Type B damage goes first to the MagShield in entry 9 and type A to the PhyShield in
		// entry 41. If anything is left, the HpShield in entry 8 takes its turn; other damage
		// types meet only the HpShield.
		if (type == Soldier.DamType.B)
		{
			Soldier.MagShield magShield = (Soldier.MagShield)this.buffs.jfp(9);
			num = magShield.C(num, type);
			fullyAbsorbed = num == 0f;
		}
		else if (type == Soldier.DamType.A)
		{
			Soldier.PhyShield phyShield = (Soldier.PhyShield)this.buffs.jfp(41);
			num = phyShield.C(num, type);
			fullyAbsorbed = num == 0f;
		}
		if (!fullyAbsorbed)
		{
			Soldier.HpShield hpShield = (Soldier.HpShield)this.buffs.jfp(8);
			num = hpShield.C(num);
		}
		// A buff HUD text appears when any part was absorbed. The return value is what gets
		// through: 100 damage, with 30 taken by the type shield and 20 by the HpShield, returns
		// 50.
		float num2 = damage - num;
		if (num2 > 0f)
		{
			GlobalDelegate.showFightHUDText(this, SingletonBehaviour<LevelBehaviour>.instance.jex(this.camp), FightHUDInfoType.Enbuff, 8);
		}
		return num;
	}

	private void TakeDamage(float damage, Soldier.HitDamType hitType, Soldier attacker)
	{
		// Nothing happens while the level's N flag is off or once this unit's health (awc) is 0 or
		// less, so an already beaten unit takes no further damage or HUD text.
		if (!SingletonBehaviour<LevelBehaviour>.instance.N || this.fightData.awc <= 0L)
		{
			return;
		}
		int num;
		if (damage > 0f)
		{
			// Damage is scaled by the entry-42 factor for the attacker's physical or other damage
			// type and then rounded: 100 with a factor of 0.8 removes 80.
			Soldier.DamLamda damLamda = (Soldier.DamLamda)this.buffs.jfp(42);
			float factor = damLamda.C(attacker.fightData.UsePhysicalAttack ? Soldier.DamType.A : Soldier.DamType.B);
			num = Mathf.RoundToInt(damage * factor);
			this.fightData.awc -= (long)num;
			// When attacker.bfo is set, the damage total goes to its summoner, and nothing is
			// credited if there is none.
			Soldier dealer = attacker.bfo ? attacker.summoner : attacker;
			if (dealer != null)
			{
				dealer.totalDam += num;
			}
			// On the killing blow, a living camp-A attacker adds a kill, and the kill goes to its
			// summoner when bfo is set. A hero attacker's skills also get B. A unit that survives
			// passes the damage to its own skills.C instead.
			if (this.fightData.awc <= 0L)
			{
				if (Soldier.F(attacker))
				{
					if (attacker.camp == Soldier.CampType.A)
					{
						if (attacker.bfo)
						{
							if (attacker.summoner != null)
							{
								attacker.summoner.killCount++;
							}
						}
						else
						{
							attacker.killCount++;
						}
					}
					if (attacker.IsHero)
					{
						attacker.skills.B();
					}
				}
			}
			else
			{
				this.skills.C((float)num);
			}
			// Message 115 carries this unit, the hit type and the rounded damage. It is sent only
			// when damage was positive.
			MsgCenterT<int>.instance.Broadcast(115, new object[]
			{
				this,
				hitType,
				num
			});
		}
		else
		{
			num = 0;
		}
		FightHUDInfoType type;
		switch (hitType)
		{
		case Soldier.HitDamType.A:
			type = FightHUDInfoType.Miss;
			break;
		case Soldier.HitDamType.B:
			type = FightHUDInfoType.Hit;
			break;
		case Soldier.HitDamType.C:
			type = FightHUDInfoType.CritHit;
			break;
		default:
			this.E("Unreachable state");
			type = FightHUDInfoType.Miss;
			break;
		}
		// A miss always shows its text. A hit shows only when the rounded damage is above zero, so
		// 0.4 damage rounding to 0 shows nothing.
		if (hitType == Soldier.HitDamType.A || num > 0)
		{
			GlobalDelegate.showFightHUDText(this, SingletonBehaviour<LevelBehaviour>.instance.jex(this.camp), type, num);
		}
	}

	private bool IsPathBlocked(Vector2 direction, float distance)
	{
		RaycastHit raycastHit;
		Vector3 dir = new Vector3(direction.x, 0f, direction.y);
		Vector3 position = base.transform.position;
		Vector3 top = position + Vector3.up * this.BodyRadiusFull;
		// Casts a capsule from the feet up to BodyRadiusFull, 0.1 wider than the body, along
		// direction for distance. It tests only this unit's own camp layer and counts a hit only
		// when the collider struck is enabled. Callers pass a unit direction.
		return Physics.CapsuleCast(position, top, this.radius + 0.1f, dir, out raycastHit, distance, 1 << base.gameObject.layer) && raycastHit.collider.enabled;
	}

	private bool IsPathToBlocked(Soldier target)
	{
		Vector2 direction = target.position2D - this.position2D;
		float num = direction.magnitude;
		// The direction is normalised by hand, and the distance is cut by the target radius plus
		// 0.2 so the target itself is not reported: units 5 apart, with a target radius of 0.5,
		// cast 4.3.
		direction /= num;
		num -= target.radius + 0.2f;
		return this.IsPathBlocked(direction, num);
	}

	#region the names the other pieces call these by
	/// <summary>
	/// These one-line members only forward to the named methods; overloads of A are told apart by
	/// their parameter lists.
	/// </summary>
	private void A(Soldier.ShaderType type) { this.ApplyShaderType(type); }
	private float A(float damage, Soldier.DamType type) { return this.AbsorbDamage(damage, type); }
	internal void A(float damage, Soldier.HitDamType hitType, Soldier attacker) { this.TakeDamage(damage, hitType, attacker); }
	private bool A(Vector2 direction, float distance) { return this.IsPathBlocked(direction, distance); }
	private Vector2 A(Vector2 direction, out bool toRight) { return this.GetSideDirection(direction, out toRight); }
	private void A(out Soldier left, out Soldier right, out Soldier front) { this.FindFormationEdges(out left, out right, out front); }
	private void A(Vector3 scale, bool scaleRange) { this.SetScale(scale, scaleRange); }
	internal float A(AudioSource source, AudioClip clip, float delay, float volume, bool ignoreMute) { return this.PlayClip(source, clip, delay, volume, ignoreMute); }
	internal float A(AudioSource source, string clipName, float delay, float volume, bool ignoreMute) { return this.PlayClip(source, clipName, delay, volume, ignoreMute); }
	internal float A(AudioSource source, string clipName, float volume, bool ignoreMute) { return this.PlayOneShot(source, clipName, volume, ignoreMute); }
	private bool B(Soldier target) { return this.IsPathToBlocked(target); }
	private void D(string shaderName) { this.SetWeaponShader(shaderName); }
	private void jfm(string shaderName) { this.SetBodyShader(shaderName); }
	internal void D(float pivotSize, float unitDistance, float range) { this.SetRadii(pivotSize, unitDistance, range); }
	public static bool F(Soldier soldier) { return Soldier.IsAlive(soldier); }
	private void V(string mainWeapon, string offWeapon) { this.EquipWeapon(mainWeapon, offWeapon); }
	private static void jfk(Soldier soldier) { Soldier.ResetBuffs(soldier); }
	private Vector2 M(Vector2 direction, bool right) { return this.TurnPerpendicular(direction, right); }
	private Soldier jfa() { return this.FindTarget(); }
	private Soldier jfd() { return this.FindDoorInRange(); }
	private void jfb() { this.UpdateMovable(); }
	internal void J() { this.Awaken(); }
	internal void H() { this.OnHitBySkillEnd(); }
	internal void E(string text) { this.Debug_Log(text); }
	#endregion

	internal Vector2 Facing
	{
		// The forward vector flattened onto the x, z plane and normalised.
		get { return new Vector2(base.transform.forward.x, base.transform.forward.z).normalized; }
	}

	internal Transform anchor
	{
		get { return this.bex; }
	}

	internal Vector2 pos
	{
		get { return this.bdw; }
	}

	internal Vector2 dir
	{
		get { return this.bdz; }
		set { this.bdz = value; }
	}

	internal float topSpeed
	{
		// Returns the clamped speed, so it never exceeds 8.
		get { return this.MoveSpeed; }
	}

	internal void UpdateLogic()
	{
		this.ApplyVelocity();
	}

	/// <summary>
	/// Still has health.
	/// </summary>
	internal bool Z
	{
		get { return this.bei != null && this.bei.awc > 0L; }
	}

	/// <summary>
	/// The target stands within attack range (measured between the two bodies' edges).
	/// </summary>
	private bool C(Soldier target)
	{
		// For example, a range of 2 with radii 0.5 and 0.7 allows centres up to 3.2 apart.
		// Comparing squared distances avoids a square root.
		float reach = this.attackRange + this.bef + target.bef;
		return (target.bdw - this.bdw).sqrMagnitude <= reach * reach;
	}

	/// <summary>
	/// Calls action after delay seconds, unless the soldier has stopped its coroutines by then.
	/// </summary>
	internal void A(float delay, Action action)
	{
		base.StartCoroutine(this.CallLater(delay, action));
	}

	private IEnumerator CallLater(float delay, Action action)
	{
		yield return new WaitForSeconds(delay);
		action();
	}

	private Soldier.AttackState state_AttackState { get { return this.attackState; } set { this.attackState = value; } }
	private LocalUtils.FrameTest[] attack_aFrameTestOH { get { return this.bdu; } }
	private int attack_idx = -1;
	private bool bProcess;
	private bool bMeleeAttack;

	private void SetHitEffect(bool on)
	{
		this.SetIntensity(on ? 1f : 0f);
	}

	private void SetCombatSystemHurtBox(bool on)
	{
		// The hurt box is the hit listener's collider; a listener without one is left as it is.
		if (this.hitListener.collider != null)
		{
			this.hitListener.collider.enabled = on;
		}
	}

	private IEnumerator PlayAttackSe(int type, Vector3 pos)
	{
		this.PlayStateSound(type);
		yield break;
	}

	/// <summary>
	/// The target holds its weapon in one hand (it has no off-hand weapon).
	/// </summary>
	private static bool IsL1WeaponHand(Soldier target)
	{
		return target != null && target.beu == null;
	}

	private bool A(int signal) { return this.IsSkillSlot(signal); }
	private bool A(Soldier attacker) { return this.CanBeHitBy(attacker); }
	private bool L { get { return this.ReachedTargetPoint; } }

	/// <summary>
	/// The soldier is a target worth going for: alive, with health left.
	/// </summary>
	private bool D(Soldier target)
	{
		return Soldier.F(target) && target.Z;
	}

	private bool E(Soldier target)
	{
		// Same test as D.
		return this.D(target);
	}

	internal Vector3 Pos
	{
		// World position, unlike pos and Position, which return the 2D field bdw.
		get { return base.transform.position; }
	}

	public void HitByAttack(Soldier attacker) { this.OnAttacked(attacker); }
	public void HitBySkill(Soldier.Skill skill) { this.OnSkillHit(skill); }

	/// <summary>
	/// Attack state (5): strikes the target given in args while it stays alive and in reach,
	/// one blow per attack animation, then goes back to searching (4).
	/// </summary>
	private IEnumerator E(int channel, params object[] args)
	{
		Soldier target = args.Length > 0 ? args[0] as Soldier : null;
		this.bhg = target;
		while (this.D(target) && this.C(target))
		{
			// A unit that loses its health in the middle of attacking switches to the death state
			// 6 and stops here.
			if (!this.Z)
			{
				this.B(6, new object[0]);
				yield break;
			}
			int signal;
			object[] signalArgs;
			// Signals read through base.A are all handled before the blow. Skill-slot signals (see
			// IsSkillSlot) are waited on through jdw, and others are read and dropped.
			while (base.A(channel, out signal, out signalArgs))
			{
				if (this.A(signal))
				{
					yield return this.jdw(channel, signal, new object[0]);
				}
			}
			Vector2 toTarget = target.bdw - this.bdw;
			// Turning is skipped when both units stand on the same point, where LookRotation has
			// no direction.
			if (toTarget.sqrMagnitude > 0f)
			{
				base.transform.rotation = Quaternion.LookRotation(LocalUtils.Utils.ToVec3(toTarget));
			}
			this.PlayAttack(target, this.NextAttackAnim());
			target.OnAttacked(this);
			// Waits at least 0.1 seconds between blows, so a zero attackAnimLength cannot repeat
			// the loop within one frame.
			yield return new WaitForSeconds(Mathf.Max(this.attackAnimLength, 0.1f));
		}
		this.B(4, new object[0]);
	}

	/// <summary>
	/// Death state (6): args are the way it falls (a DieType), the direction, distance and time
	/// of a push. The soldier is announced dead, pushed, and taken off the field after its fall.
	/// </summary>
	private IEnumerator G(int channel, params object[] args)
	{
		// Missing arguments default to no push.
		Vector2 dir = args.Length > 1 ? (Vector2)args[1] : Vector2.zero;
		float distance = args.Length > 2 ? (float)args[2] : 0f;
		float time = args.Length > 3 ? (float)args[3] : 0f;
		MsgCenterT<int>.instance.Broadcast((int)MessageType.SOLDIER_DEAD, this);
		this.SetCombatSystemHurtBox(false);
		base.A(6, false, true);
		Vector2 from = this.bdw;
		// A linear push over time seconds: a distance of 2 over 0.5 seconds moves 4 units per
		// second. When time is 0 the loop never runs and the unit falls in place.
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			this.bdw = from + dir * (distance * t / time);
			base.transform.position = LocalUtils.Utils.ToVec3(this.bdw);
			yield return null;
		}
		// The body stays for 2 seconds after the push, then the vanish message is sent and the
		// object is deactivated.
		yield return new WaitForSeconds(2f);
		MsgCenterT<int>.instance.Broadcast((int)MessageType.SOLDIER_VANISH, this);
		LocalUtils.Utils.SetActive(base.gameObject, false);
	}

	public int ID { get { return this.bgl; } }
	public int NormalRound { get { return this.bgk; } }
	public static bool IsValid(Soldier soldier) { return Soldier.IsAlive(soldier); }
	internal Vector2 pivot { get { return this.bdw; } }
	internal Transform head { get { return this.headBone; } }
	internal Transform body { get { return this.chestBone; } }
	internal bool god;
	/// <summary>
	/// Falls back to the unit's own transform when no weapon bone was found.
	/// </summary>
	internal Transform launchPoint { get { return this.weaponBone ?? base.transform; } }
	internal SoldierSteer mover { get { return this.beg; } }
	internal AudioSource audioSource { get { return this.bfu; } }
	internal LocalUtils.EveryDeltaTime silenceTimer = new LocalUtils.EveryDeltaTime(0f);
	internal float PlaySoundAndSimulateSilence(AudioSource source, string clip, float volume, bool ignoreMute) { return this.PlayOneShot(source, clip, volume, ignoreMute); }
	internal float PlaySoundAndSimulateSilence(AudioSource source, string clip, Soldier target, float volume, bool ignoreMute) { return this.PlayOneShot(source, clip, volume, ignoreMute); }
	internal bool bdo;
	internal float bgj;
	internal bool P { get { return this.IsHero; } }
	internal bool Q { get { return this.IsAir; } }
	internal bool X { get { return this.IsHero; } }
	internal void R() { this.isPaused = true; }
	internal void S() { this.isPaused = false; }
	internal void T() { this.isCasting = true; }
	internal void U() { this.isCasting = false; }
	internal void C(bool active) { this.AddBuffLayer(active); }
	internal void C(float duration) { this.FlashTint(duration); }
	internal void jey(Soldier taunter) { this.bhg = taunter; }
	internal void jfl(int points) { this.AddEnergy(points); }
	internal void M() { this.AddEnergy(this.bhl); }
	internal void I() { base.B(8, new object[] { MoveState.B }); }
	internal void F() { base.B(4, new object[0]); }
	private IEnumerator F(int channel, params object[] args) { return this.E(channel, args); }
	private IEnumerator A(bool appear, bool outer)
	{
		// Fades intensity over one second, up from 0 when appearing and down from 1 otherwise. It
		// then sets the exact end value, since the last frame's t stays below 1.
		for (float t = 0f; t < 1f; t += Time.deltaTime)
		{
			this.SetIntensity(appear ? t : 1f - t);
			yield return null;
		}
		this.SetIntensity(appear ? 1f : 0f);
	}
	internal HitDamType A(Soldier attacker, Skill skill, out float damage) { return this.CalcSkillHit(attacker, skill, out damage); }
	internal float B(DamType damType, float amount) { return this.ApplyDefense(damType, amount); }
	internal void A(Skill skill) { this.OnSkillHit(skill); }
	internal void B(bool on) { this.SetCombatSystemHurtBox(on); }
	internal void E(float intensity) { this.SetIntensity(intensity); }
	internal IEnumerator A(Vector2 dir, float speed, float time, bool knockedBack)
	{
		// Each frame the 2D position moves at speed along dir, keeping the current height, until
		// time seconds have passed. isKnockedBack holds the passed flag while the push runs.
		this.isKnockedBack = knockedBack;
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			this.bdw += dir * speed * Time.deltaTime;
			base.transform.position = new Vector3(this.bdw.x, base.transform.position.y, this.bdw.y);
			yield return null;
		}
		this.isKnockedBack = false;
	}
	internal Transform handL { get { return this.handLBone; } }
	internal Transform handR { get { return this.handRBone; } }
	internal Soldier.MoveState m_movementState { get { return this.bgu; } }
	internal float Radius { get { return this.bef; } }
	internal Vector2 Position { get { return this.bdw; } }
	public enum SType { NORMAL, NOBLOOD }
	internal SType sType;
	internal bool isReconnect;
	internal bool hasRecovered;
	internal Soldier.CampType campType { get { return this.bek; } }
	internal bool isBoss { get { return this.IsBoss; } }
	internal bool isMyDoor { get { return this.Explodes && this.bek == Soldier.CampType.A; } }
	internal bool inBattle { get { return Soldier.IsAlive(this); } }
	internal bool heroInBattle { get { return this.IsHero && Soldier.IsAlive(this); } }
	internal bool isblood { get { return this.sType != SType.NOBLOOD; } }
	internal bool needShowHP { get { return this.sType != SType.NOBLOOD; } }
	internal long currentBlood { get { return this.Health; } }
	internal long currentHealth { get { return this.Health; } }
	internal long hp { get { return this.Health; } }
	internal long HP { get { return this.Health; } }
	internal long CurHp { get { return this.Health; } }
	internal long maxBlood { get { return this.bej.awc; } }
	internal long maxHealth { get { return this.bej.awc; } }
	internal long maxHP { get { return this.bej.awc; } }
	internal long MaxHP { get { return this.bej.awc; } }
	internal long Hp { get { return this.bej.awc; } }
	internal long maxMp { get { return this.bej.awc; } }
	/// <summary>
	/// The ratio of bhk to bhl, and 0 when bhl is 0 or less: 30 of 100 gives 0.3.
	/// </summary>
	internal float nuqiValue { get { return this.bhl > 0 ? (float)this.bhk / this.bhl : 0f; } }
	internal string nuqiAction { get { return this.bfm.ActiveSkill != null ? this.bfm.ActiveSkill.Name : null; } }
	/// <summary>
	/// Head height above the unit origin, or 1.4 when no head bone was found.
	/// </summary>
	internal float height { get { return this.head != null ? this.head.position.y - base.transform.position.y : 1.4f; } }
	internal float heroCameraHeight { get { return this.height; } }
	internal float CachedRadius { get { return this.bef; } }
	internal int idx { get { return this.bgl; } }
	/// <summary>
	/// Calls G on the active skill only when one exists.
	/// </summary>
	internal void W() { if (this.bfm.ActiveSkill != null) this.bfm.ActiveSkill.G(); }
}
