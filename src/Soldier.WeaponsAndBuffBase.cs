/*
 * Exposes Soldier's fields through properties, swaps body and weapon shaders, equips weapons from
 * the equip_mod table, and defines the buff machinery. A Buff keeps one BuffRec per application,
 * each counted down by its own coroutine on the target. The first record fires the once-only start
 * hook, and removing the last fires the stop hook, which also ends any periodic coroutine from
 * Buff_Stop. Subclasses add gating in AddBuff or per-record callbacks that apply and undo their
 * effect.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LocalUtils.AdditionalMath;

public sealed partial class Soldier : AnimationBehaviour
{
	#region "public fields"

	public void InterruptBuildingAttack(float cd)
	{
		bfm.ActiveSkill.D(cd);
	}

	public void PostBuildingAttackSkill()
	{
		if (bfm.ActiveSkill != null)
		{
			bfm.ActiveSkill.G();
		}
	}

	public void Debug_Log(string text)
	{
		// Logged at error level with the soldier's name appended.
		Debug.LogError(text + " soldier: " + base.name);
	}

	public float CurSkillDistance
	{
		get
		{
			if (bfm.ActiveSkill == null)
			{
				return 0f;
			}
			return bfm.ActiveSkill.jfq();
		}
	}

	public Vector2 Velocity
	{
		get
		{
			return beg.F;
		}
	}

	public Vector2 TPos_0
	{
		get
		{
			return bdw;
		}
	}

	public Vector2 TPos_0_Dir
	{
		get
		{
			return bdz;
		}
		set
		{
			bdz = value;
		}
	}

	public float bumpScore
	{
		get { return bec; }
	}

	public float bodyRadius
	{
		get { return bed; }
		set { bed = value; }
	}

	public float resistanceRadius
	{
		get { return bef; }
	}

	public float BodyRadiusFull
	{
		get
		{
			// Doubles bee, which is separate from the bed field behind bodyRadius.
			return bee * 2;
		}
	}

	public CampType Camp
	{
		get { return bek; }
	}

	public FightMode FightMode
	{
		get
		{
			return beo;
		}
		set
		{
			beo = value;
		}
	}

	#endregion // public fields

	#region "private fields"

	public int hpMax
	{
		get { return bgk; }
	}

	#endregion // private fields

	public bool Dead
	{
		get { return WarriorData.G(bep); }
	}

	public bool Revivable
	{
		get { return WarriorData.D(bep); }
	}

	public bool Pushable
	{
		get { return WarriorData.L(bep); }
	}

	public bool InvisSkillEnabled
	{
		get { return bei != null && bei.awc > 0; }
	}

	public Vector3 BaseScale
	{
		get
		{
			return bea;
		}
		set
		{
			bea = value;
			// The setter also applies the scale to the transform at once.
			transform.localScale = bea;
		}
	}

	public int HealthPoint
	{
		get
		{
			if (bei == null) return 0;
			return bei.awm;
		}
		set
		{
			if (bei != null) bei.awm = value;
		}
	}

	public int MaxHealthPoint
	{
		get
		{
			if (bei == null) return 0;
			return bei.awn;
		}
	}

	public long Health
	{
		get
		{
			if (bei == null) return 0;
			return bei.awc;
		}
	}

	public long Mp
	{
		get
		{
			return bej.awc;
		}
	}

	public long HealthReal
	{
		get
		{
			// A zero awl falls back to awc.
			if (bei.awl == 0)
			{
				return bei.awc;
			}
			return bei.awl;
		}
	}

	public int Grade
	{
		get { return bgl; }
	}

	public bool IsFlagged
	{
		get { return bfo; }
		set { bfo = value; }
	}

	public bool IsEliteMonster
	{
		get { return bdq; }
	}

	public Transform Ride
	{
		get { return bey; }
	}

	public Transform Body
	{
		get { return bex; }
	}

	public Transform Tr
	{
		get { return transform; }
	}

	public Transform SkillBinder
	{
		get { return bez; }
	}

	public Transform CastBinder
	{
		get { return bfa; }
	}

	public int FlockId
	{
		get { return bhm; }
		set { bhm = value; }
	}

	public int RowId
	{
		get { return bhn; }
		set { bhn = value; }
	}

	public int ColId
	{
		get { return bho; }
		set { bho = value; }
	}

	public float HpPercent {
		// For example, a Health of 250 against bej.awc of 1000 gives 0.25; Health is 0 when bei is
		// null.
		get { return (float) Health / bej.awc; }
	}

	public MoveState GetMoveState
	{
		get { return bgu; }
	}

	public float UpOffset { get { return bds; } }

	public float MaxSpeed { get { return bdt; } }

	public Transform RootTr
	{
		get { return bew; }
	}

	public int DoomLevel
	{
		get { return bgm; }
	}

	// properties
	public Vector2 RallyPoint
	{
		get { return SingletonBehaviour<LevelBehaviour>.instance.jej(bek); }
	}

	public float AttackCD
	{
		// ben is also the limit jea compares an enemy's offset along up_axis against.
		get { return ben; }
		set {
			ben = value;
		}
	}

	public bool IsBoss {
		get { return bel == "job19" || bel == "job26"; }
	}

	public bool IsBeingTouchPushed
	{
		// bgt is false while the movement coroutine holds the soldier in place.
		get { return bgt; }
	}

	public float SpeedPercent
	{
		get { return bdx; }
	}

	public float ActTime
	{
		get { return bfm.ActiveSkill == null ? 0 : bfm.ActiveSkill.PropD; }
	}

	public float MaxAttackRange
	{
		get { return bhj; }
	}

	/// <summary>
	/// Returns early when WarriorData.K(bep) holds or when bhb already caches this type. A non-null
	/// bfg is retargeted alone, otherwise both bfh and bfi are. PureBlack leaves the weapons
	/// unchanged.
	/// </summary>
	void ApplyShaderType(ShaderType type)
	{
		if(WarriorData.K(bep))
		{
			return;
		}
		if(bhb == type)
		{
			return;
		}
		bhb = type;
		switch(type)
		{
		case ShaderType.Normal:
			jfm("My/Mobile/Person");
			D("My/Mobile/Weapon");
			break;
		case ShaderType.Tinted:
			if(bfg != null)
			{
				Unity45Updater.GetRenderer(bfg).material.shader = Shader.Find("My/Mobile/PersonTinted");
				Unity45Updater.GetRenderer(bfg).material.SetVector("_TintColor", bdj);
			}
			else
			{
				Unity45Updater.GetRenderer(bfh).material.shader = Shader.Find("My/Mobile/PersonTinted");
				Unity45Updater.GetRenderer(bfi).material.shader = Shader.Find("My/Mobile/PersonTinted");
				Unity45Updater.GetRenderer(bfh).material.SetVector("_TintColor", bdj);
				Unity45Updater.GetRenderer(bfi).material.SetVector("_TintColor", bdj);
			}
			if(bet != null)
			{
				Unity45Updater.GetRenderer(bet.transform).material.shader = Shader.Find("My/Mobile/WeaponTinted");
				Unity45Updater.GetRenderer(bet.transform).material.SetVector("_TintColor", bdj);
			}
			if(beu != null)
			{
				Unity45Updater.GetRenderer(beu.transform).material.shader = Shader.Find("My/Mobile/WeaponTinted");
				Unity45Updater.GetRenderer(beu.transform).material.SetVector("_TintColor", bdj);
			}
			break;
		case ShaderType.Transparient:
			if(bfg != null)
			{
				Unity45Updater.GetRenderer(bfg).material.shader = Shader.Find("My/Mobile/PersonAlpha");
				Unity45Updater.GetRenderer(bfg).material.SetVector("_Color", bdl);
				Unity45Updater.GetRenderer(bfg).material.SetVector("_Emission", bdm);
			}
			else
			{
				Unity45Updater.GetRenderer(bfh).material.shader = Shader.Find("My/Mobile/PersonAlpha");
				Unity45Updater.GetRenderer(bfi).material.shader = Shader.Find("My/Mobile/PersonAlpha");
				Unity45Updater.GetRenderer(bfh).material.SetVector("_Color", bdl);
				Unity45Updater.GetRenderer(bfh).material.SetVector("_Emission", bdm);
				Unity45Updater.GetRenderer(bfi).material.SetVector("_Color", bdl);
				Unity45Updater.GetRenderer(bfi).material.SetVector("_Emission", bdm);
			}
			if(bet != null)
			{
				Unity45Updater.GetRenderer(bet.transform).material.shader = Shader.Find("My/Mobile/WeaponAlpha");
				Unity45Updater.GetRenderer(bet.transform).material.SetVector("_COLOR", bdl);
				Unity45Updater.GetRenderer(bet.transform).material.SetVector("_Emission", bdn);
			}
			if(beu != null)
			{
				Unity45Updater.GetRenderer(beu.transform).material.shader = Shader.Find("My/Mobile/WeaponAlpha");
				Unity45Updater.GetRenderer(beu.transform).material.SetVector("_COLOR", bdl);
				Unity45Updater.GetRenderer(beu.transform).material.SetVector("_Emission", bdn);
			}
			break;
		case ShaderType.PureBlack:
			if(bfg != null)
			{
				Unity45Updater.GetRenderer(bfg).material.shader = Shader.Find("My/Mobile/PersonSilhouette");
				Unity45Updater.GetRenderer(bfg).material.SetVector("_TintColor", bdk);
			}
			else
			{
				Unity45Updater.GetRenderer(bfh).material.shader = Shader.Find("My/Mobile/PersonSilhouette");
				Unity45Updater.GetRenderer(bfi).material.shader = Shader.Find("My/Mobile/PersonSilhouette");
				Unity45Updater.GetRenderer(bfh).material.SetVector("_TintColor", bdk);
				Unity45Updater.GetRenderer(bfi).material.SetVector("_TintColor", bdk);
			}
			break;
		default:
			break;
		}
	}

	private void RefreshWeapon(WeaponBinder weaponBinder, string wpnid)
	{
		var table = ResTableContainer.jgv("equip_mod");
		// Each axis passes 1f as the TryParse fallback.
		var tScaleX = LocalUtils.Utils.TryParse(table.Get(wpnid, "scaleX"), 1f);
		var tScaleY = LocalUtils.Utils.TryParse(table.Get(wpnid, "scaleY"), 1f);
		var tScaleZ = LocalUtils.Utils.TryParse(table.Get(wpnid, "scaleZ"), 1f);
		weaponBinder.transform.localScale = new Vector3(tScaleX, tScaleY, tScaleZ);
		if (QualityManager.WeaponFx)
		{
			var tFxName = table.Get(wpnid, "fxName");
			if (!string.IsNullOrEmpty(tFxName))
			{
				// AlwaysUseWeaponFx is handed over as a callback that returns true once weapon
				// effects are turned off.
				SingletonBehaviour<FXManager>.instance.A(tFxName, weaponBinder.transform, AlwaysUseWeaponFx, null);
			}
		}
	}

	/// <summary>
	/// A slot is rebuilt only for a non-empty id that differs from the cached ber or bes. The old
	/// model is freed first. The new one takes the weapon layer derived from the soldier's layer,
	/// plus the table scale and fx. The off-hand call passes true as the third argument.
	/// </summary>
	private void EquipWeapon(string wpnIdMain, string wpnIdOff)
	{
		if(!string.IsNullOrEmpty(wpnIdMain) && wpnIdMain != ber)
		{
			LocalUtils.Utils.Free(bet.gameObject);
			bet = ModelWrapper.EquipWeapon(gameObject, new WeaponData(wpnIdMain), false, bek, !bdq);
			ber = wpnIdMain;
			bet.gameObject.layer = LayerManager.GetWeaponLayerBy(gameObject.layer);
			RefreshWeapon(bet, wpnIdMain);
		}
		if(!string.IsNullOrEmpty(wpnIdOff) && wpnIdOff != bes)
		{
			LocalUtils.Utils.Free(beu.gameObject);
			beu = ModelWrapper.EquipWeapon(gameObject, new WeaponData(wpnIdOff), true, bek, !bdq);
			bes = wpnIdOff;
			beu.gameObject.layer = LayerManager.GetWeaponLayerBy(gameObject.layer);
			RefreshWeapon(beu, wpnIdOff);
		}
	}

	private static void ResetBuffs(Soldier soldier)
	{
		soldier.bfq.A();
	}

	private static bool AlwaysUseWeaponFx()
	{
		return !QualityManager.WeaponFx;
	}

	public void VisibleBuff(bool vis)
	{
		// bfp makes the effect start only on the first visible call; clearing bfp makes
		// FullQiFxAvailable return true.
		if(vis && QualityManager.FullQiFx)
		{
			if(!bfp)
			{
				bfp = vis;
				SingletonBehaviour<FXManager>.instance.A(SpecialFX.sf_name[10], transform, FullQiFxAvailable, null);
			}
		}
		else if(bfp)
		{
			bfp = vis;
		}
	}

	private bool FullQiFxAvailable()
	{
		return !bfp;
	}

	public string Skill_id
	{
		get
		{
			if (bfm.ActiveSkill == null)
			{
				return null;
			}
			return bfm.ActiveSkill.Name;
		}
	}

	public bool Skill_adv
	{
		get
		{
			if (bfm.ActiveSkill == null)
			{
				return false;
			}
			return bfm.ActiveSkill.jft();
		}
	}

	public bool Skill_on
	{
		get
		{
			Skill ss = bfm.ActiveSkill;
			// Needs an active skill for which both jft() and PropH hold.
			return ss != null && ss.jft() && ss.PropH;
		}
	}

	public bool Skill_ignoreHitsound
	{
		get
		{
			if (bfm.ActiveSkill == null)
			{
				return false;
			}
			return bfm.ActiveSkill.jfu();
		}
	}

	private struct CombatAbility
	{
		public float Rate;

		public float HpCosume;
		public float ValueCosume;

		public float Consume;
		public float Income;
		public float Return;

		/// <summary>
		/// For example, awe = 400, awg = 0, awi = 0 and awc = 100 give hpR = 1.5 and atkR = balR =
		/// 1, so HpCosume = 150 and ValueCosume = 100. awd = 10, awf = 15 and expMul = 2 give
		/// Consume = 20 and Income = 30. Then Rate = 0.001 × 250² / 50 = 1.25 and Return = 0.8. A
		/// zero Consume + Income makes Rate infinite or NaN under float division.
		/// </summary>
		public static CombatAbility GenCombatAbility(FightData fd, float expMul)
		{
			CombatAbility ret = new CombatAbility();
			float hpR = 1 + (float)fd.awe / 800;
			float atkR = 1 + (float)fd.awg / 800;
			float balR = 1 + (float)fd.awi / 400;
			ret.HpCosume = fd.awc * hpR * balR;
			ret.ValueCosume = fd.awc * atkR * balR;
			ret.Consume = fd.awd * expMul;
			ret.Income = fd.awf * expMul;
			ret.Rate = 0.001f * (ret.HpCosume + ret.ValueCosume) * (ret.HpCosume + ret.ValueCosume) / (ret.Consume + ret.Income);
			ret.Return = 1 / ret.Rate;
			return ret;
		}

	}

	/// <summary>
	/// One application of a buff. total is the remaining time and starts equal to duration. bs is
	/// the per-application value subclasses read: a divisor factor in FrostBuff, a chance in
	/// ControlBuff.
	/// </summary>
	private sealed class BuffRec
	{
		public float total;
		public Soldier carrier;
		public Skill skill;
		public float bs;
		public float elapsed;
		public float duration;
		public IEnumerator buffer;

		public float A { get { return total; } set { total = value; } }
		public float B { get { return bs; } set { bs = value; } }
		public float C { get { return elapsed; } set { elapsed = value; } }
		public float D { get { return duration; } set { duration = value; } }
		public Soldier bht { get { return carrier; } }
		public Skill bhu { get { return skill; } }

		public BuffRec(Soldier carrier, Skill skill, float bs, float duration)
		{
			this.carrier = carrier;
			this.skill = skill;
			this.bs = bs;
			this.elapsed = 0f;
			this.duration = duration;
			this.total = duration;
		}
	}

	private abstract class Buff
	{
		private IEnumerator buff;
		private Soldier target;

		protected Action<int> onStartOnce;
		protected Action<int> onStopOnce;

		protected Action<BuffRec> onStartI;
		protected Action<BuffRec> onStopI;

		protected List<BuffRec> coroutines;
		private int id;
		private bool debuff;

		/// <summary>
		/// startI and stopI run for each record; the once-only hooks default to InjectBuff and
		/// ExtractBuff, and subclasses may replace them.
		/// </summary>
		public Buff(Soldier soldier, Action<BuffRec> startI, Action<BuffRec> stopI)
		{
			target = soldier;
			onStartI = startI;
			onStopI = stopI;
			onStopOnce = ExtractBuff;
			onStartOnce = InjectBuff;
			coroutines = new List<BuffRec>(4);
		}

		public int Id
		{
			get { return id; }
			set { id = value; }
		}

		internal Soldier C { get { return target; } }
		protected List<BuffRec> bic { get { return coroutines; } }
		protected Action<int> bhz { get { return onStartOnce; } set { onStartOnce = value; } }
		protected Action<int> bhy { get { return onStopOnce; } set { onStopOnce = value; } }
		protected Action<BuffRec> bib { get { return onStopI; } set { onStopI = value; } }
		internal virtual void B(BuffRec once) { AddBuff(once); }
		protected virtual void A(BuffRec once) { StopOnce(once); }
		internal void E() { Buff_StopOnce(); }
		protected void jfo(System.Action body, float update) { Buff_Stop(body, update); }

		private void Buff_OnStartInvoker()
		{
			if (onStartOnce != null)
			{
				onStartOnce(id);
			}
		}

		private void Buff_OnStopInvoker()
		{
			// Stops the periodic coroutine before the stop hook so its body does not run
			// afterwards.
			if (buff != null)
			{
				target.StopCoroutine(buff);
				buff = null;
			}
			if (onStopOnce != null)
			{
				onStopOnce(id);
			}
		}

		protected void InjectBuff(int type)
		{
			// type is the buff Id. HUD text appears only when BuffIds.aya holds a non-empty entry
			// for it, but the id is registered with bfq.B either way.
			if (!string.IsNullOrEmpty(SkillData.BuffIds.aya[type]))
			{
				GlobalDelegate.showFightHUDText(t, SingletonBehaviour<LevelBehaviour>.instance.jex(t.bek), IsDebuff ? FightHUDInfoType.Debuff : FightHUDInfoType.Enbuff, type);
			}
			target.bfq.B(type);
		}

		protected void ExtractBuff(int type)
		{
			target.bfq.C(type);
		}

		void RemoveBuff(int index)
		{
			BuffRec bc = coroutines[index];
			// The record is removed before A runs, so StopOnce sees the remaining count and fires
			// the stop hook when this was the last.
			coroutines.RemoveAt(index);
			A(bc);
		}

		protected virtual void StopOnce(BuffRec once)
		{
			target.StopCoroutine(once.buffer);
			if (onStopI != null)
			{
				onStopI(once);
			}
			if (coroutines.Count == 0)
			{
				Buff_OnStopInvoker();
			}
		}

		/// <summary>
		/// Refreshes an application: the newest record with the same carrier and skill is removed,
		/// then buffee is added through B. When that was the only record, both the stop and start
		/// hooks fire.
		/// </summary>
		public void RemoveBuffee(BuffRec buffee)
		{
			for(int i = coroutines.Count - 1; i >= 0; --i)
			{
				if (coroutines[i].carrier == buffee.carrier && coroutines[i].skill == buffee.skill)
				{
					RemoveBuff(i);
					break;
				}
			}
			B(buffee);
		}

		/// <summary>
		/// Buff_C is sampled before starting so the once-only start hook fires only on the
		/// transition from no records to some.
		/// </summary>
		internal virtual void AddBuff(BuffRec once)
		{
			bool pos = Buff_C;
			if (onStartI != null)
			{
				onStartI(once);
			}
			// StartCoroutine runs BufCor up to its first yield, so the record is already in
			// coroutines when Buff_C is read next.
			Buff_Start_(once);
			if (!pos && Buff_C)
			{
				Buff_OnStartInvoker();
			}
		}

		IEnumerator BufCor(BuffRec once)
		{
			coroutines.Add(once);
			// A negative total means no time limit.
			if (once.total < 0)
			{
				once.total = float.MaxValue;
			}
			while (true)
			{
				yield return null;
				once.total -= Time.deltaTime;
				// The record also ends as soon as F rejects the target or the carrier.
				if (once.total <= 0 || !Soldier.F(target) || !Soldier.F(once.carrier))
				{
					break;
				}
			}
			// When the target itself failed F, the record is left in the list.
			if (Soldier.F(target))
			{
				for (int i = coroutines.Count - 1; i >= 0; --i)
				{
					if(coroutines[i] == once)
					{
						RemoveBuff(i);
						break;
					}
				}
			}
		}

		void Buff_Start_(BuffRec buff)
		{
			buff.buffer = BufCor(buff);
			target.StartCoroutine(buff.buffer);
		}

		IEnumerator Coroutine_Stop(System.Action body, float update)
		{
			// An update of zero or less yields null, so body runs every frame; otherwise once per
			// update seconds.
			WaitForSeconds wait_some = update <= 0 ? null : new WaitForSeconds(update);
			while(Soldier.F(target))
			{
				body();
				yield return wait_some;
			}
		}

		protected void Buff_Stop(System.Action body, float update = 1)
		{
			// Only one periodic coroutine runs per buff; later calls are ignored until the last
			// record's removal stops it.
			if(buff != null)
			{
				return;
			}
			buff = Coroutine_Stop(body, update);
			target.StartCoroutine(buff);
		}

		public void Buff_StopOnce()
		{
			// Removing from the end keeps the remaining indices valid.
			for(int i = coroutines.Count - 1; i >= 0; --i)
			{
				RemoveBuff(i);
			}
		}

		public bool Buff_C
		{
			get { return coroutines.Count > 0; }
		}

		protected Soldier t
		{
			get { return target; }
		}

		public bool IsDebuff
		{
			get { return debuff; }
			set { debuff = value; }
		}
	}

	private class ControlBuff : ReplaceBuff
	{
		public ControlBuff(Soldier soldier, Action<BuffRec> startI, Action<BuffRec> stopI)
			: base(soldier, startI, stopI)
		{
		}

		internal override void AddBuff(BuffRec once)
		{
			// The application is rejected when Z is false or when the level's random draw exceeds
			// bs (with bs = 0.3, a draw of 0.5 is rejected). It is also rejected when the
			// CtrlShield from bfq.jfp(10) reports C() or the ImmuneBuff from jfp(40) reports
			// C(Id).
			if(!t.Z)
			{
				return;
			}
			if(SingletonBehaviour<LevelBehaviour>.instance.random.Randf() > once.bs)
			{
				return;
			}
			CtrlShield s = (CtrlShield)t.bfq.jfp(10);
			if (s.C())
			{
				return;
			}
			ImmuneBuff s2 = (ImmuneBuff)t.bfq.jfp(40);
			if (s2.C(Id))
			{
				return;
			}
			base.AddBuff(once);
		}
	}

	private sealed class HideBuff : Buff
	{
		public HideBuff(Soldier soldier) : base(soldier, null, null)
		{
			onStartOnce = _start;
			onStopOnce = _stop;
		}

		private void _start(int type)
		{
			// _stop restores the normal shader and re-enables beh but does not replay an
			// animation.
			t.ApplyShaderType(ShaderType.Transparient);
			((AnimationBehaviour)t).A(6, false, true);
			t.beh.enabled = false;
		}

		private void _stop(int type)
		{
			t.ApplyShaderType(ShaderType.Normal);
			t.beh.enabled = true;
		}
	}

	private sealed class Teleport : Buff
	{
		private Soldier soldier;

		private Vector2 targetPos;

		public Teleport(Soldier soldier) : base(soldier, null, null) { }

		IEnumerator SlowDash(Vector2 sPos, Vector2 ePos, float duration)
		{
			Vector2 delta = ePos - sPos;
			float deltaSqr = delta.sqrMagnitude;
			// Moves shorter than 0.1 units (squared length under 0.01) are skipped.
			if (deltaSqr < 0.01f)
			{
				yield break;
			}
			float clock = 0;

			t.transform.rotation = Quaternion.LookRotation(LocalUtils.Utils.ToVec3(delta));

			while (clock < duration)
			{
				Vector2 p_a2 = Vector2.Lerp(sPos, ePos, clock / duration);
				t.transform.position = LocalUtils.Utils.ToVec3(p_a2);
				t.bdw = p_a2;
				yield return null;
				clock += Time.deltaTime;
			}
			// Snaps to the end point, since the last interpolated frame stops short of it.
			t.transform.position = LocalUtils.Utils.ToVec3(ePos);
			t.bdw = ePos;
		}

		private void DeFlyWith(Vector2 i, Vector2 op)
		{
			t.transform.position = LocalUtils.Utils.ToVec3(op);
			t.bdw = op;
			t.transform.rotation = Quaternion.LookRotation(LocalUtils.Utils.ToVec3(op - i));
		}

		internal override void AddBuff(BuffRec once)
		{
			// Does not call the base, so no record or hooks are kept. A targetPos.x of
			// float.MaxValue marks a missing target.
			if(targetPos.x == float.MaxValue)
			{
				Debug.LogError("No target to teleport");
				return;
			}
			if(!string.IsNullOrEmpty(SpecialFX.sf_name[0]))
			{
				SingletonBehaviour<FXManager>.instance.A(SpecialFX.sf_name[0], t.transform.position, null, null);
			}
			Vector2 ep;
			if(soldier == null)
			{
				ep = targetPos;
			}
			else
			{
				// The end point is offset from that soldier along its camp's jej direction by both
				// bef radii plus 0.1; for example, 0.5 and 0.4 give 1.0 units.
				Vector2 tarDir = SingletonBehaviour<LevelBehaviour>.instance.jej(soldier.Camp);
				ep = soldier.bdw + tarDir * (soldier.bef + t.bef + 0.1f);
			}
			// A non-positive duration moves at once; otherwise SlowDash interpolates over it.
			if (once.duration <= 0)
			{
				DeFlyWith(t.bdw, ep);
			}
			else
			{
				t.StartCoroutine(SlowDash(t.bdw, ep, once.duration));
			}
		}

		public void Ready(Soldier ownerCampTaget, Vector2 targetPos)
		{
			this.soldier = ownerCampTaget;
			this.targetPos = targetPos;
		}
	}

	private sealed class FrostBuff : Buff
	{
		public FrostBuff(Soldier soldier) : base(soldier, null, null)
		{
			onStartOnce = _start;
			onStopOnce = _stop;
			onStartI = Buff_Start;
			onStopI = Buff_Stop;
		}

		private void Buff_Start(BuffRec ff0)
		{
			// Each record divides by 1 + bs and its stop multiplies back, so stacked records undo
			// in any order. For example, bs = 0.5 turns a speed of 6 into 4 and back to 6.
			t.MoveSpeed /= 1 + ff0.bs;
			t.AnimSpeed /= 1 + ff0.bs;
		}

		private void Buff_Stop(BuffRec ff0)
		{
			t.MoveSpeed *= 1 + ff0.bs;
			t.AnimSpeed *= 1 + ff0.bs;
		}

		private void _start(int f)
		{
			t.R();
		}

		private void _stop(int ff0_4)
		{
			t.S();
		}
	}

	private sealed class FleeBuff : ReplaceBuff
	{
		public FleeBuff(Soldier soldier) : base(soldier, null, null)
		{
		}

		private void FleeBuffStart()
		{
			if (t.bhe == HitBySkillState.KnockDown || t.bhe == HitBySkillState.KnockUp)
			{
				return;
			}
			// Does nothing while bhe is anything but None.
			if (t.bhe != HitBySkillState.None)
			{
				return;
			}
			((AnimationBehaviour)t).A(13, false, true);
			// Steers opposite the camp's jej direction, then copies the moved transform's x and z
			// into bdw.
			Vector2 dir = -SingletonBehaviour<LevelBehaviour>.instance.jej(t.Camp);
			t.beg.jgs(dir);
			t.beg.Update(null);

			Vector3 newPos = t.transform.position;
			t.bdw = new Vector2(newPos.x, newPos.z);
			// When LevelBehaviour.B adjusts bdw, the transform is moved to match.
			if (SingletonBehaviour<LevelBehaviour>.instance.B(ref t.bdw))
			{
				t.transform.position = LocalUtils.Utils.ToVec3(t.bdw);
			}

			Vector3 rd;
			Vector2 vel = t.beg.F;
			rd = new Vector3(vel.x, 0, t.beg.F.y);
			// Turns only when the velocity is not near zero, which would give LookRotation no
			// direction.
			if (!MathUtil.Vec3Zero(rd, 0.001f))
			{
				t.transform.rotation = Quaternion.LookRotation(rd);
			}
		}

		internal override void AddBuff(BuffRec once)
		{
			if(!t.Z)
			{
				return;
			}
			CtrlShield s = (CtrlShield)t.bfq.jfp(10);
			if (s.C())
			{
				return;
			}
			base.AddBuff(once);
			// Passing 0 runs FleeBuffStart every frame until the last record is removed.
			Buff_Stop(FleeBuffStart, 0);
		}
	}

	private sealed partial class PullBuff : ReplaceBuff
	{
		float traits;
		float timer;
		public PullBuff(Soldier soldier)
			: base(soldier, null, null)
		{
		}

		private Vector2 targetPos;
		private Vector2 dir;
	}

}
