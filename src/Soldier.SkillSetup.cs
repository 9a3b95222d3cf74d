/*
 * Applies buffs to a soldier and sets up, charges, aims and spreads the soldier's skills. Buffs.A
 * with five arguments checks the receiver, the id range and debuff immunity, rescales the amount,
 * and passes a BuffRec to that id's slot. A Skill reads its resource columns from the "skill_res"
 * table, warms the object cache, and decodes the flat int lists axn and axo of its SkillData into
 * spec params and flags. D and C start and stop the skill's coroutine and message subscription,
 * guarded by blg so they pair up. jfq reports charge progress from 0 to 1, and the remaining
 * overloads pick target points, enemies or allies to receive buffs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LocalUtils;

public sealed partial class Soldier : AnimationBehaviour
{
	#region buffs
	
	private sealed partial class Buffs
	{
		private void FB(BuffRec A)
		{
			// Divides bgz by 1 + B, so B = 0.25 turns 10 into 8; HB multiplies by the same factor
			// and undoes it.
			bir.bgz /= 1f + A.B;
		}
		
		private void GB(BuffRec A)
		{
			bir.bgz /= 1f + A.B;
		}
		
		private void HB(BuffRec A)
		{
			bir.bgz *= 1f + A.B;
		}
		
		/// <summary>
		/// Non-positive inputs are negated and positive ones are read as thousandths: -5 gives 5,
		/// and 1500 gives 1.5.
		/// </summary>
		public static float A(float A)
		{
			return (A <= 0f) ? -A : (A * 0.001f);
		}
		
		public void A(int A, Soldier B, Skill C, float D, float E)
		{
			// Skips the call when Soldier.F fails for the owner or the id is 44 or more; bis is
			// indexed directly by the id.
			if (!Soldier.F(this.bir) || A >= 44)
				return;
			
			Buff buff = bis[A];
			if (buff.IsDebuff)
			{
				// Slot 0x28 is cast to ImmuneBuff, so a debuff is dropped whenever that buff's C
				// accepts this id.
				ImmuneBuff immuneBuff = (ImmuneBuff)bis[0x28];
				if (immuneBuff.C(A))
				{
					return;
				}
			}
			switch (A)
			{
				case 0x8:
				case 0x9:
				case 0xB:
				case 0x1B:
				case 0x1C:
				case 0x1D:
				case 0x29:
					// For these ids the amount scales with the source's Health in thousandths: D =
					// 200 and Health 5000 give 1000.
					D *= (float)((float)B.bei.Health * 0.001f);
					break;
				default:
					D = Buffs.A(D);
					break;
			}
			// E goes through unchanged, so callers pass durations already multiplied by 0.001.
			buff.B(new BuffRec(B, C, D, E));
		}
		
		public void A(int A)
		{
			this.bis[A].E();
		}
		
		public void A()
		{
			// Ends every slot from last to first, then stops all effects on bit.
			for (int j = bis.Length - 1; j >= 0; j--)
				bis[j].E();
			
			this.bit.StopAll();
		}
		
		public Buff jfp(int A)
		{
			return this.bis[A];
		}
		
		public void B(int A)
		{
			// Effects play only for a soldier with P set or in the PVE_SHOWSKILL mode; C below
			// stops them under the same rule.
			if (!this.bir.P && SingletonBehaviour<LevelBehaviour>.instance.A != LevelBehaviour.Mode.PVE_SHOWSKILL)
				return;
			
			this.bit.Play(A);
		}
		
		public void C(int A)
		{
			if (!this.bir.P && SingletonBehaviour<LevelBehaviour>.instance.A != LevelBehaviour.Mode.PVE_SHOWSKILL)
				return;
			
			this.bit.Stop(A);
		}
		
		public void B()
		{
			// Ends only the slots flagged IsDebuff and leaves other buffs running.
			for (int j = bis.Length - 1; j >= 0; j--)
			{
				if (this.bis[j].IsDebuff)
					this.bis[j].E();
			}
		}
	}
	
	#endregion
	
	#region skill
	
	public sealed partial class Skill : ISkill
	{
		private SkillData biu;
		
		private Soldier biv;
		
		/// <summary>
		/// Time.time recorded by F; PropI and jfq's OB 4 case measure from it, and 0 means F has
		/// not run yet.
		/// </summary>
		private float biw;
		
		/// <summary>
		/// Charge value set through A(float) and divided by axl in jfq's OB 1 case.
		/// </summary>
		private float bix;
		
		/// <summary>
		/// Amount built up for jfq's OB 8 case; it is reset once a step is reached, and biz keeps
		/// the step count.
		/// </summary>
		private float biy;
		
		private int biz;
		
		/// <summary>
		/// While this counter is above zero jfq returns 0 and jfu reports true; H lowers it by one.
		/// </summary>
		private int bja;
		
		/// <summary>
		/// Animation id 20 + D, or -1 when bje is empty so that D skips it; bjc does the same for Y
		/// with 30 + D.
		/// </summary>
		private int bjb;
		
		private int bjc;
		
		private int bjd;
		
		private string bje;
		
		private string bjf;
		
		private string bjg;
		
		private string bjh;
		
		private string bji;
		
		private string bjj;
		
		private float bjk;
		
		private string[] bjl;
		
		private string bjm;
		
		private string bjn;
		
		private string bjo;
		
		private string bjp;
		
		private string bjq;
		
		private string bjr;
		
		private float bjs;
		
		private string bjt;
		
		private float bju;
		
		private float bjv;
		
		private string bjw;
		
		private string bjx;
		
		private float bjy;
		
		private string bjz;
		
		private string bka;
		
		private string R;
		
		private string S;
		
		private float bkb;
		
		private string T;
		
		private string U;
		
		private string V;
		
		private string W;
		
		private Soldier.DieType bkc;
		
		private float bkd;
		
		/// <summary>
		/// Read from column 29 only when bkd is positive, otherwise it stays 0.
		/// </summary>
		private float bke;
		
		private string X;
		
		private string Y;
		
		private ISkillCollider bkf;
		
		private FlyBinder bkg;
		
		/// <summary>
		/// True when the collider's resource name contains "_world_", which leaves the collider
		/// unparented.
		/// </summary>
		private bool bkh;
		
		private LocalUtils.FrameTest bki;
		
		private LocalUtils.AdditionalMath.RangeBox2D bkj;
		
		private List<Soldier> bkk;
		
		private bool bkl;
		
		private bool bkm;
		
		private bool bkn;
		
		private bool bko;
		
		private bool bkp;
		
		private bool bkq;
		
		private bool bkr;
		
		private bool bks;
		
		private bool bkt;
		
		private AnimationCullingType bku;
		
		/// <summary>
		/// Created only when the constructor's flag E is set; PropK reports whether it exists and E
		/// releases it.
		/// </summary>
		private Soldier.Skill.ScopeHint bkv;
		
		private Vector2 bkw;
		
		private float bkx;
		
		private int bky;
		
		/// <summary>
		/// Random spread used for the OB 4 period; bla holds the current period, axl ± bkz.
		/// </summary>
		private float bkz;
		
		private float bla;
		
		private float blb;
		
		private float blc;
		
		/// <summary>
		/// Range box sized from axk * 2 and twice the map width; A(Soldier), B() and A(int)
		/// re-pivot it at the owner first.
		/// </summary>
		private LocalUtils.AdditionalMath.RangeBox2D bld;
		
		private Soldier.Skill.SpecParamManager ble;
		
		private int blf;
		
		/// <summary>
		/// True between D and a later C, so repeated starts or stops do nothing.
		/// </summary>
		private bool blg;
		
		private bool blh;
		
		private Soldier.Skill.GradeType bli;
		
		public bool PropH
		{
			get
			{
				return Soldier.F(this.biv);
			}
		}
		
		public bool PropI
		{
			get
			{
				// True only when the owner passes F, F has run at least once, the level's DA flag
				// and the global guide setting are on, the mode is not PVE_SHOWSKILL and OB is 9.
				return Soldier.F(this.biv) && this.biw > 0f && SingletonBehaviour<LevelBehaviour>.instance.DA && GlobalConsts.AutoHitGuideEnabled && SingletonBehaviour<LevelBehaviour>.instance.A != LevelBehaviour.Mode.PVE_SHOWSKILL && this.biu.OB == 9;
			}
		}
		
		public int PropB
		{
			get
			{
				return this.blf;
			}
		}
		
		public float PropC
		{
			get
			{
				return this.blb;
			}
		}
		
		public float PropD
		{
			get
			{
				return this.biw;
			}
		}
		
		public bool PropJ
		{
			get
			{
				return this.bkn;
			}
		}
		
		public float PropE
		{
			get
			{
				return this.bkb;
			}
		}
		
		public bool PropK
		{
			get
			{
				return this.bkv != null;
			}
		}
		
		public float PropF
		{
			get
			{
				return this.bix;
			}
		}
		
		public Skill(Soldier A, string B, SkillData C, int D, bool E)
		{
			this.biu = C;
			// biu and bld are set before B runs, because B reads biu's NB and OB values.
			this.bld = new LocalUtils.AdditionalMath.AABB2D(C.axk * 2f, SingletonBehaviour<LevelBehaviour>.instance.mapWidth * 2f);
			this.biv = A;
			this.bkq = true;
			this.ble = new Soldier.Skill.SpecParamManager(this);
			// B fills bje and Y from the table, so the id checks below depend on it running first.
			this.B(C.axh, B);
			// The coroutine and animation ids are offset by D: D = 2 gives 12, 22 and 32, which
			// keeps each slot's ids apart.
			this.bjd = 10 + D;
			if (!string.IsNullOrEmpty(this.bje))
			{
				this.bjb = 20 + D;
			}
			else
			{
				this.bjb = -1;
			}
			if (!string.IsNullOrEmpty(this.Y))
			{
				this.bjc = 30 + D;
			}
			else
			{
				this.bjc = -1;
			}
			// Only NB 5 and 6 get the range box and soldier list that J later uses.
			if (C.NB == 0x5 || C.NB == 0x6)
			{
				this.bkj = C.axp.CreateRangeBox();
				this.bkk = new List<Soldier>();
			}
			if (E)
			{
				this.bkv = Soldier.Skill.ScopeHint.D(this);
			}
			// blh is true only when both axv and axw are empty.
			this.blh = (string.IsNullOrEmpty(C.axv) && string.IsNullOrEmpty(C.axw));
		}
		
		private void A()
		{
			int num;
			int num2;
			// With HitFx on, the enemy-side effects (R, W, bjz, bka) get jeg's count for the camp
			// derived through jef, and the own-side effects (T, V, U) get the owner's count; with
			// it off both counts are 6.
			CampType campType = LevelBehaviour.jef(this.biv.bek);
			if (QualityManager.HitFx)
			{
				num = SingletonBehaviour<LevelBehaviour>.instance.jeg(campType);
				num2 = SingletonBehaviour<LevelBehaviour>.instance.jeg(this.biv.bek);
			}
			else
			{
				num = ((num2 = 0x6));
			}
			SingletonBehaviour<ObjectCache>.instance.WarmupGameObject(this.bjf, 0x1);
			SingletonBehaviour<ObjectCache>.instance.WarmupGameObject(this.bjg, 0x1);
			SingletonBehaviour<ObjectCache>.instance.WarmupGameObject(this.bjh, 0x1);
			SingletonBehaviour<ObjectCache>.instance.WarmupGameObject(this.bji, 0x1);
			// The four extra names from columns 37 to 40 are warmed one instance each, like the
			// other single effects.
			if (this.bjl != null)
			{
				for (int j = this.bjl.Length - 1; j >= 0; j--)
				{
					SingletonBehaviour<ObjectCache>.instance.WarmupGameObject(this.bjl[j], 0x1);
				}
			}
			SingletonBehaviour<ObjectCache>.instance.WarmupGameObject(this.bjm, 0x1);
			SingletonBehaviour<ObjectCache>.instance.WarmupGameObject(this.bjn, 0x1);
			SingletonBehaviour<ObjectCache>.instance.WarmupGameObject(this.bjo, 0x1);
			SingletonBehaviour<ObjectCache>.instance.WarmupGameObject(this.bjp, 0x1);
			SingletonBehaviour<ObjectCache>.instance.WarmupGameObject(this.bjq, 0x1);
			SingletonBehaviour<ObjectCache>.instance.WarmupGameObject(this.bjt, 0x1);
			SingletonBehaviour<ObjectCache>.instance.WarmupGameObject(this.bjw, 0x1);
			SingletonBehaviour<ObjectCache>.instance.WarmupGameObject(this.R, num);
			SingletonBehaviour<ObjectCache>.instance.WarmupGameObject(this.W, num);
			SingletonBehaviour<ObjectCache>.instance.WarmupGameObject(this.bjz, num);
			SingletonBehaviour<ObjectCache>.instance.WarmupGameObject(this.bka, num);
			SingletonBehaviour<ObjectCache>.instance.WarmupGameObject(this.T, num2);
			SingletonBehaviour<ObjectCache>.instance.WarmupGameObject(this.V, num2);
			SingletonBehaviour<ObjectCache>.instance.WarmupGameObject(this.U, num2);
		}
		
		public override void PlaySkillBoxEnableSound()
		{
			// Plays the column 19 sound with the column 20 value through the owner's A.
			this.biv.A(this.biv.bfu, this.bjx, this.bjy, 1f, false);
		}
		
		private ISkillCollider A(string A)
		{
			// The cached object must carry an ISkillCollider; the collider is linked back to this
			// skill before it is used.
			GameObject gameObject = SingletonBehaviour<ObjectCache>.instance.CreateObject(A, false) as GameObject;
			ISkillCollider component = gameObject.GetComponent<ISkillCollider>();
			component.skill = this;
			this.bkh = A.Contains("_world_");
			if (!this.bkh)
			{
				// Names without "_world_" are parented to the owner so that they move with it.
				LocalUtils.Utils.MakeParent(component.gameObject, this.biv.gameObject, true);
			}
			return component;
		}
		
		private void A(object A)
		{
			Soldier soldier = (Soldier)A;
			// Handler for message 0x72, subscribed only while bkt is set; it only affects soldiers
			// whose bek differs from the owner's.
			if (soldier.bek != this.biv.bek && this.bkt)
			{
				int count = this.biu.axo.Count;
				int num = (!this.biu.J) ? 3 : 4;
				// axo is read in strides of 3, or 4 when J is set; only entries that pass
				// BuffIds.B and have a negative third value are applied, with that value scaled by
				// 0.001.
				for (int i = 0; i < count; i += num)
				{
					if (SkillData.BuffIds.B(this.biu.axo[i]) && this.biu.axo[i + 2] < 0)
					{
						soldier.bfq.A(this.biu.axo[i], this.biv, this, (float)this.biu.axo[i + 1], (float)this.biu.axo[i + 2] * 0.001f);
					}
				}
			}
		}
		
		private void B(string A, string B)
		{
			string skillFullName = ResTableFullNameWrapper.GetSkillFullName(B, A);
			IResTable resTable = ResTableContainer.jgv("skill_res");
			string[] rowAll = resTable.GetRowAll(skillFullName);
			// When the row is missing, every resource field keeps its default, but the param loops
			// below still run.
			if (rowAll != null)
			{
				this.Y = ResTableFullNameWrapper.AjustActionFullName(rowAll[0]);
				this.bjf = rowAll[2];
				this.bjg = rowAll[3];
				this.bjh = rowAll[4];
				this.bji = rowAll[5];
				this.bjj = rowAll[6];
				this.bjk = LocalUtils.Utils.TryParse(rowAll[7], 0f);
				this.bje = ResTableFullNameWrapper.AjustActionFullName(rowAll[8]);
				this.bjm = rowAll[9];
				this.bjo = rowAll[10];
				this.bjp = rowAll[11];
				this.bjq = rowAll[12];
				this.bjr = rowAll[13];
				this.bjs = LocalUtils.Utils.TryParse(rowAll[14], 0f);
				this.bjt = rowAll[15];
				this.bjw = rowAll[18];
				this.bjx = rowAll[19];
				this.bjy = LocalUtils.Utils.TryParse(rowAll[20], 0f);
				this.R = rowAll[21];
				this.bjz = rowAll[22];
				this.bka = rowAll[23];
				this.S = rowAll[24];
				this.bkb = LocalUtils.Utils.TryParse(rowAll[25], 0f);
				int num;
				// A non-integer column 26 falls back to DieType 0.
				if (!int.TryParse(rowAll[26], out num))
				{
					num = 0;
				}
				this.bkc = (Soldier.DieType)num;
				this.bkd = LocalUtils.Utils.TryParse(rowAll[28], 0f);
				if (this.bkd > 0f)
				{
					this.bke = LocalUtils.Utils.TryParse(rowAll[29], 0f);
				}
				if (this.biu.NB == 0x3)
				{
					this.X = rowAll[30];
					this.bkf = this.A(this.X);
				}
				this.T = rowAll[31];
				this.U = rowAll[32];
				this.V = rowAll[33];
				// Blank or invalid cells take the defaults 3, 0.3 and 2.5 for blb, blc and bjv.
				this.blb = LocalUtils.Utils.TryParse(rowAll[34], 3f);
				this.blc = LocalUtils.Utils.TryParse(rowAll[35], 0.3f);
				this.bjn = rowAll[36];
				this.bjl = new string[4];
				for (int i = 0; i < 4; i++)
				{
					this.bjl[i] = rowAll[37 + i];
				}
				this.W = rowAll[41];
				this.bju = LocalUtils.Utils.TryParse(rowAll[42], 0f);
				this.bjv = LocalUtils.Utils.TryParse(rowAll[43], 2.5f);
				if (this.biu.OB == 0x4)
				{
					this.bkz = LocalUtils.Utils.TryParse(rowAll[44], 0f);
					// Rolls the first OB 4 period: axl = 10 and bkz = 2 give a period between 8
					// and 12.
					this.bla = this.biu.axl + UnityEngine.Random.Range(-this.bkz, this.bkz);
				}
				this.A();
			}
			this.bkx = this.biu.axs;
			int count = this.biu.axn.Count;
			// axn entries are [target type, param id, value, value] plus an index when J is set,
			// so the stride is 4 or 5.
			int num2 = (!this.biu.J) ? 4 : 5;
			for (int j = 0; j < count; j += num2)
			{
				switch (this.biu.axn[j + 1])
				{
					case 0x42:
						// Param 0x42 takes both values in thousandths; 1500 becomes 1.5.
						this.ble.A((float)this.biu.axn[j + 2] * 0.001f, (float)this.biu.axn[j + 3] * 0.001f, (!this.biu.J) ? -1 : this.biu.axn[j + 4]);
						break;
					case 0x43:
						this.biv.bfs = Soldier.Buffs.A((float)this.biu.axn[j + 2]);
						break;
					case 0x44:
						this.ble.G(Soldier.Buffs.A((float)this.biu.axn[j + 2]), (!this.biu.J) ? -1 : this.biu.axn[j + 4]);
						break;
					case 0x45:
						this.bli = Soldier.Skill.GradeType.B;
						break;
					case 0x46:
						this.bli = Soldier.Skill.GradeType.C;
						break;
					case 0x47:
						this.ble.B((int)Soldier.Buffs.A((float)this.biu.axn[j + 2]), (!this.biu.J) ? -1 : this.biu.axn[j + 4]);
						break;
					case 0x48:
					{
						float num3 = Soldier.Buffs.A((float)this.biu.axn[j + 2]);
						this.biv.bft = num3;
						break;
					}
				}
			}
			int count2 = this.biu.axo.Count;
			// axo entries are [buff id, value, value] plus an index when J is set.
			num2 = ((!this.biu.J) ? 3 : 4);
			for (int k = 0; k < count2; k += num2)
			{
				switch (this.biu.axo[k])
				{
					case 0x3C:
						this.ble.A(Soldier.Buffs.A((float)this.biu.axo[k + 1]), (!this.biu.J) ? -1 : this.biu.axo[k + 3]);
						this.ble.C(Soldier.Buffs.A((float)this.biu.axo[k + 2]), (!this.biu.J) ? -1 : this.biu.axo[k + 3]);
						break;
					case 0x3D:
					{
						this.ble.B(Soldier.Buffs.A((float)this.biu.axo[k + 1]), (!this.biu.J) ? -1 : this.biu.axo[k + 3]);
						// A zero second value selects HitReactionType.B and any other value
						// selects C.
						HitReactionType hitReactionType = (this.biu.axo[k + 2] == 0) ? HitReactionType.B : HitReactionType.C;
						this.ble.A(hitReactionType, (!this.biu.J) ? -1 : this.biu.axo[k + 3]);
						break;
					}
					case 0x3E:
						this.ble.A(HitReactionType.D, (!this.biu.J) ? -1 : this.biu.axo[k + 3]);
						this.ble.A(Soldier.Buffs.A((float)this.biu.axo[k + 1]), (!this.biu.J) ? -1 : this.biu.axo[k + 3]);
						break;
					case 0x3F:
						this.ble.A(HitReactionType.E, (!this.biu.J) ? -1 : this.biu.axo[k + 3]);
						this.ble.A(Soldier.Buffs.A((float)this.biu.axo[k + 1]), (!this.biu.J) ? -1 : this.biu.axo[k + 3]);
						break;
					case 0x40:
						this.ble.D(Soldier.Buffs.A((float)this.biu.axo[k + 1]), (!this.biu.J) ? -1 : this.biu.axo[k + 3]);
						this.ble.A(this.biu.axo[k + 2], (!this.biu.J) ? -1 : this.biu.axo[k + 3]);
						break;
					case 0x41:
						this.ble.E(Soldier.Buffs.A((float)this.biu.axo[k + 1]), (!this.biu.J) ? -1 : this.biu.axo[k + 3]);
						this.ble.F(Soldier.Buffs.A((float)this.biu.axo[k + 2]), (!this.biu.J) ? -1 : this.biu.axo[k + 3]);
						break;
					case 0x42:
						this.ble.A((float)this.biu.axo[k + 1] * 0.001f, (float)this.biu.axo[k + 2] * 0.001f, (!this.biu.J) ? -1 : this.biu.axo[k + 3]);
						break;
				}
				// Ids that pass BuffIds.A set bkp. Ids that pass BuffIds.B on an OB 5 skill set
				// bkt, which makes D subscribe to message 0x72.
				if (SkillData.BuffIds.A(this.biu.axo[k]))
				{
					this.bkp = true;
				}
				else if (SkillData.BuffIds.B(this.biu.axo[k]) && this.biu.OB == 0x5)
				{
					this.bkt = true;
				}
			}
		}
		
		public void C()
		{
			if (!this.blg)
			{
				return;
			}
			this.blg = false;
			// N runs before the unsubscribe and before the coroutine with id bjd is stopped.
			this.N();
			if (this.bkt)
			{
				MsgCenterT<int>.instance.Unsubscribe(0x72, new Action<object>(this.A));
			}
			((CoroutineBehaviour)this.biv).A(this.bjd);
		}
		
		public void D()
		{
			if (this.blg)
			{
				return;
			}
			this.blg = true;
			if (this.bkt)
			{
				MsgCenterT<int>.instance.Subscribe(0x72, new Action<object>(this.A));
			}
			((CoroutineBehaviour)this.biv).A(this.bjd, new CoroutineBehaviour.StateCoroutine(this.A), true);
			// The ids are -1 when their action name was empty, so the > 0 checks skip those
			// animations.
			if (this.bjb > 0)
			{
				((AnimationBehaviour)this.biv).A(this.bjb, this.bje, 0.15f);
			}
			if (this.bjc > 0)
			{
				((AnimationBehaviour)this.biv).A(this.bjc, this.Y, 0.15f);
			}
		}
		
		public bool PropA
		{
			get
			{
				return this.blg;
			}
		}
		
		public void E()
		{
			// Stops the skill, releases the scope hint, then returns the collider to the cache and
			// clears bkf so that a second call does not free it again.
			this.C();
			if (this.bkv != null)
			{
				this.bkv.C();
			}
			if (this.bkf != null)
			{
				LocalUtils.Utils.Free(this.bkf.gameObject);
				this.bkf = null;
			}
		}
		
		public void jfs(string A)
		{
			Debug.LogError(string.Concat(new string[]
			                             {
			                             	A,
			                             	" skillName: ",
			                             	this.biu.axh,
			                             	" solider: ",
			                             	this.biv.name
			                             }));
		}
		
		public void F()
		{
			// Records the cast time that PropI and jfq read, and hides the collider.
			this.biw = Time.time;
			if (this.bkf != null)
			{
				LocalUtils.Utils.SetActive(this.bkf.gameObject, false);
			}
		}
		
		public void A(float A)
		{
			this.bix = A;
		}
		
		private bool A(Soldier A)
		{
			// A non-positive axk means no range limit, so every target counts as inside.
			if (this.biu.axk <= 0f)
			{
				return true;
			}
			// The box is pivoted at the owner's bdw facing up, then tested against a circle at the
			// target's bdw with radius bef.
			this.bld.SetPivot(this.biv.bdw, Vector2.up);
			return this.bld.IsCircleInterBox(A.bdw, A.bef);
		}
		
		public bool B()
		{
			// Returns true without a scan when biu.A is false or the range is unlimited; otherwise
			// it needs at least one enemy inside the box.
			if (!this.biu.A || this.biu.axk <= 0f)
			{
				return true;
			}
			this.bld.SetPivot(this.biv.bdw, Vector2.up);
			List<Soldier> enemies = SingletonBehaviour<LevelBehaviour>.instance.jer(this.biv.bek);
			for (int i = 0; i < enemies.Count; i++)
			{
				if (this.bld.IsCircleInterBox(enemies[i].bdw, enemies[i].bef))
				{
					return true;
				}
			}
			return false;
		}
		
		public bool jft()
		{
			// jfq clamps its result, so any raw progress of 1 or more compares equal to 1 here.
			return !this.biv.IsControlled && !this.bkn && this.B() && this.jfq() == 1f;
		}
		
		public float jfq()
		{
			float num = 0f;
			// While bja is positive the charge reads 0; OB values not listed below also give 0.
			if (this.bja > 0)
			{
				return num;
			}
			switch (this.biu.OB)
			{
				case 0x1:
					// OB 1: bix = 3 with axl = 6 gives 0.5.
					num = this.bix / this.biu.axl;
					break;
				case 0x4:
					num = (Time.time - this.biw) / this.bla;
					// Once a period has passed, a new random period is rolled for the next charge.
					if (num > 1f)
					{
						this.bla = this.biu.axl + UnityEngine.Random.Range(-this.bkz, this.bkz);
					}
					break;
				case 0x5:
					// OB 5 reports full charge on the first call only; after that bkm keeps it at
					// 0.
					if (!this.bkm)
					{
						num = 1f;
						this.bkm = true;
					}
					break;
				case 0x6:
					if (!this.bkl)
					{
						// bej.awc = 1000, axl = 50 and bei.awc = 400 give 1.25, which is clamped
						// to 1; reaching 1 latches bkl, so later calls return 0.
						num = (float)((float)((float)this.biv.bej.awc * this.biu.axl) * 0.01f / (float)this.biv.bei.awc);
						if (num >= 1f)
						{
							this.bkl = true;
						}
					}
					break;
				case 0x7:
					// OB 7 is full only while the owner's bha is above blb.
					if (this.biv.bha > this.blb)
					{
						num = 1f;
					}
					break;
				case 0x8:
				{
					float num2 = this.biy / (float)this.biv.bej.Health;
					// biy = 500, Health = 1000 and axl = 0.25 give floor(0.5 / 0.25) = 2, so biz
					// becomes 2, biy resets, and the result clamps to 1.
					num = Mathf.Floor(num2 / this.biu.axl);
					if (num >= 1f)
					{
						this.biy = 0f;
						this.biz = (int)num;
					}
					break;
				}
			}
			if (num < 0f)
			{
				num = 0f;
			}
			else if (num > 1f)
			{
				num = 1f;
			}
			return num;
		}
		
		public void G()
		{
			if (!this.bkn)
			{
				// Calls jdz with the skill's coroutine id unless bkn is set.
				this.biv.jdz(this.bjd, new object[0]);
			}
		}
		
		private Vector2 A(List<Soldier> A)
		{
			int num = 0;
			int num2 = 0;
			Vector2 vector = Vector2.zero;
			Vector2 zero = Vector2.zero;
			for (int i = A.Count - 1; i >= 0; i--)
			{
				if (this.A(A[i]))
				{
					if (A[i].bdw.y >= this.biv.bdw.y)
					{
						num++;
						vector += A[i].bdw;
					}
					else
					{
						num2++;
						zero += A[i].bdw;
					}
				}
			}
			// Soldiers in range are split at the owner's y, and the mean of the larger group is
			// returned, with ties going to the upper group; when none are in range the result is
			// the zero vector.
			if (num >= num2)
			{
				return (num <= 0) ? vector : (vector / (float)num);
			}
			return zero / (float)num2;
		}
		
		private Vector2 A(List<Soldier> A, int B)
		{
			int count = A.Count;
			switch (count)
			{
				case 0:
					// No candidates gives a point 2 units ahead along Facing, and one candidate
					// gives its position.
					return this.biv.bdw + 2f * this.biv.Facing;
				case 0x1:
					return A[0].bdw;
			}
			List<Soldier> list = new List<Soldier>(count);
			List<Soldier> list2 = new List<Soldier>(count);
			for (int i = count - 1; i >= 0; i--)
			{
				if (Soldier.F(A[i]) && this.A(A[i]))
				{
					if (A[i].bdw.y >= this.biv.bdw.y)
					{
						list.Add(A[i]);
					}
					else
					{
						list2.Add(A[i]);
					}
				}
			}
			// Keeps the larger half and, on a tie, the half at or above the owner's y.
			List<Soldier> list3 = (list.Count < list2.Count) ? list2 : list;
			count = list3.Count;
			if (count == 0)
			{
				return this.biv.bdw + 2f * this.biv.Facing;
			}
			if (count == 0x1)
			{
				return list3[0].bdw;
			}
			List<Soldier> list4 = new List<Soldier>(count);
			List<Soldier> list5 = new List<Soldier>(count);
			List<int> list6 = new List<int>(count);
			for (int j = count - 1; j >= 0; j--)
			{
				list6.Add(1);
			}
			// The two centers start at the first two entries of the incoming list, not the
			// filtered one, and at most B passes are run.
			Vector2 vector = A[0].bdw;
			Vector2 vector2 = A[1].bdw;
			bool flag = false;
			int k = 0;
			int num = 0;
			int num2 = 0;
			// Two-means passes: each soldier goes to the nearer center and flag stays true only if
			// no assignment changed, which ends the loop early.
			while (!flag && k < B)
			{
				list4.Clear();
				list5.Clear();
				flag = true;
				for (int l = count - 1; l >= 0; l--)
				{
					float sqrMagnitude = (list3[l].bdw - vector).sqrMagnitude;
					float sqrMagnitude2 = (list3[l].bdw - vector2).sqrMagnitude;
					if (sqrMagnitude < sqrMagnitude2)
					{
						if (list6[l] != 0x1)
						{
							list6[l] = 0x1;
							flag = false;
						}
						list4.Add(list3[l]);
					}
					else
					{
						if (list6[l] != 0x2)
						{
							list6[l] = 0x2;
							flag = false;
						}
						list5.Add(list3[l]);
					}
				}
				vector = (vector2 = Vector2.zero);
				num = list4.Count;
				for (int m = num - 1; m >= 0; m--)
				{
					vector += list4[m].bdw;
				}
				vector /= (float)num;
				num2 = list5.Count;
				for (int n = num2 - 1; n >= 0; n--)
				{
					vector2 += list5[n].bdw;
				}
				vector2 /= (float)num2;
				k++;
			}
			bool flag2 = false;
			for (int num3 = num - 1; num3 >= 0; num3--)
			{
				for (int num4 = num2 - 1; num4 >= 0; num4--)
				{
					float sqrMagnitude3 = (list4[num3].bdw - list5[num4].bdw).sqrMagnitude;
					// If any pair across the two clusters is closer than 3 units (squared distance
					// 9), the clusters are treated as one and the mean of the whole half is
					// returned.
					if (sqrMagnitude3 < 9f)
					{
						flag2 = true;
						break;
					}
				}
			}
			if (flag2)
			{
				Vector2 vector3 = Vector2.zero;
				for (int num5 = list3.Count - 1; num5 >= 0; num5--)
				{
					vector3 += list3[num5].bdw;
				}
				return vector3 / (float)list3.Count;
			}
			// Otherwise the center of the larger cluster wins, with ties going to the first.
			return (num >= num2) ? vector : vector2;
		}
		
		private Vector2 A(int A)
		{
			List<Soldier> enemies = SingletonBehaviour<LevelBehaviour>.instance.jer(this.biv.bek);
			Vector2 v = Vector2.zero;
			switch (A)
			{
				// Mode 5 averages the enemies that pass F inside the box, or aims 2 units ahead
				// when there are none.
				case 0x5:
				{
					int num = 0;
					this.bld.SetPivot(this.biv.bdw, Vector2.up);
					for (int i = 0; i < enemies.Count; i++)
					{
						if (Soldier.F(enemies[i]) && this.bld.IsCircleInterBox(enemies[i].bdw, enemies[i].bef))
						{
							num++;
							v += enemies[i].bdw;
						}
					}
					if (num > 0)
					{
						return v / (float)num;
					}
					return this.biv.bdw + 2f * this.biv.Facing;
				}
				case 0x8:
					// Mode 8 runs the cluster search over all enemies with at most 4 passes.
					return this.A(enemies, 0x4);
			}
			// Other modes return a vector of float.MaxValue in both components as a marker.
			return new Vector2(3.40282347E+38f, 3.40282347E+38f);
		}
		
		private Soldier jgc(List<Soldier> A)
		{
			// Nearest soldier by squared distance to the owner; an empty list yields null.
			Soldier result = null;
			float num = 3.40282347E+38f;
			for (int i = A.Count - 1; i >= 0; i--)
			{
				float sqrMagnitude = (A[i].bdw - this.biv.bdw).sqrMagnitude;
				if (sqrMagnitude < num)
				{
					num = sqrMagnitude;
					result = A[i];
				}
			}
			return result;
		}
		
		private Soldier jfy(Soldier A)
		{
			List<Soldier> enemies = SingletonBehaviour<LevelBehaviour>.instance.jer(this.biv.bek);
			Soldier result = null;
			// MB 2 picks the lowest bei.awc / bej.Health ratio, 3 the nearest enemy with bdq
			// (falling back to the nearest of all), 4 the nearest, 6 the given soldier or the
			// nearest, and 7 a random enemy; other values give null.
			switch (this.biu.MB)
			{
				case 0x2:
				{
					float num = 3.40282347E+38f;
					for (int i = enemies.Count - 1; i >= 0; i--)
					{
						float num2 = (float)enemies[i].bei.awc / (float)enemies[i].bej.Health;
						if (num2 < num)
						{
							num = num2;
							result = enemies[i];
						}
					}
					break;
				}
				case 0x3:
				{
					float num3 = 3.40282347E+38f;
					for (int j = enemies.Count - 1; j >= 0; j--)
					{
						if (enemies[j].bdq)
						{
							float sqrMagnitude = (enemies[j].bdw - this.biv.bdw).sqrMagnitude;
							if (sqrMagnitude < num3)
							{
								num3 = sqrMagnitude;
								result = enemies[j];
							}
						}
					}
					if (result == null)
					{
						result = this.jgc(enemies);
					}
					break;
				}
				case 0x4:
					result = this.jgc(enemies);
					break;
				case 0x6:
					result = ((!(A != null)) ? this.jgc(enemies) : A);
					break;
				case 0x7:
					result = enemies[UnityEngine.Random.Range(0, enemies.Count)];
					break;
			}
			return result;
		}
		
		public bool jfu()
		{
			return Soldier.F(this.biv) && this.bja > 0;
		}
		
		private bool A(AnimationState A)
		{
			// Wraps jfu in the AnimationState-taking signature.
			return this.jfu();
		}
		
		private bool jfv()
		{
			return this.bkr || !Soldier.F(this.biv);
		}
		
		private bool jfw()
		{
			return !this.bko || !this.jfu();
		}
		
		internal void H()
		{
			this.bja--;
		}
		
		private void I()
		{
			List<Soldier> enemies = SingletonBehaviour<LevelBehaviour>.instance.jer(this.biv.bek);
			for (int i = 0; i < enemies.Count; i++)
			{
				enemies[i].A(this);
			}
		}
		
		private void J()
		{
			if (this.biu.NB == 0x5)
			{
				// NB 5 calls M with the owner's position and flattened forward direction, NB 6
				// with bkw and the camp direction from jej; bkk is then walked and each soldier
				// that passes F gets A(this).
				this.M(this.biv.bdw, LocalUtils.Utils.ToVec2(this.biv.transform.rotation * Vector3.forward));
			}
			else if (this.biu.NB == 0x6)
			{
				this.M(this.bkw, SingletonBehaviour<LevelBehaviour>.instance.jej(this.biv.bek));
			}
			for (int i = this.bkk.Count - 1; i >= 0; i--)
			{
				Soldier soldier = this.bkk[i];
				if (Soldier.F(soldier))
				{
					soldier.A(this);
				}
			}
		}
		
		private void jgd(float A, Action B, bool C, bool D = false)
		{
			// Runs the A(float, Action, bool, bool) coroutine on the owner, passing the delay and
			// the action.
			this.biv.StartCoroutine(this.A(A, B, C, D));
		}
		
		private void A(int A, Soldier B, float C, bool D)
		{
			int num = A;
			// Type 2 calls I, types 1 and 8 call A(B, this) on the captured soldier, and types 5
			// and 6 call J, each through jgd with delay C; other types do nothing.
			switch (num)
			{
				case 0x2:
					this.jgd(C, new Action(this.I), D, false);
					break;
				case 0x1:
				case 0x8:
					this.jgd(C, delegate
					         {
					         	this.A(B, this);
					         }, D, false);
					break;
				default:
					if (num == 0x5 || num == 0x6)
					{
						this.jgd(C, new Action(this.J), D, false);
					}
					break;
			}
		}
		
		private void K()
		{
			// Applies the axn buffs to allies through the B callback, with B defaulting to false,
			// so the stride is 4.
			this.A(new Action<Soldier, Skill, int, Soldier>(this.B), false);
		}
		
		private void A(Soldier A, Skill B, int C, Soldier D)
		{
			// The buff id, value and duration come from axn at C + 1 to C + 3, with the duration
			// scaled by 0.001; jgf is then called for the target.
			D.bfq.A(B.biu.axn[C + 1], A, B, (float)B.biu.axn[C + 2], (float)B.biu.axn[C + 3] * 0.001f);
			B.jgf(D);
		}
		
		private void B(Soldier A, Skill B, int C, Soldier D)
		{
			D.bfq.A(B.biu.axn[C + 1], A, B, (float)B.biu.axn[C + 2], (float)B.biu.axn[C + 3] * 0.001f);
			// Same as the callback above, but jfz also runs before jgf.
			B.jfz(D);
			B.jgf(D);
		}
		
		private Soldier B(List<Soldier> A, bool B, bool C)
		{
			bool pickTheGuy = B;
			bool includeSelf = C;
			Soldier result = null;
			float num = 3.40282347E+38f;
			A.ForEach(delegate(Soldier X)
			          {
			          	// The owner is skipped unless includeSelf is set and the owner's P is
			          	// false.
			          	if (X == this.biv && (!includeSelf || this.biv.P))
			          	{
			          		return;
			          	}
			          	// With pickTheGuy the ratio is bei.awc / bej.Health, otherwise bej.awc /
			          	// bej.Health; the lowest ratio wins, and the first of equal ratios is
			          	// kept.
			          	float num2 = (pickTheGuy ? ((float)X.bei.awc / (float)X.bej.Health) : ((float)X.bej.awc / (float)X.bej.Health));
			          	if (num2 < num || (result == null && num2 == num))
			          	{
			          		result = X;
			          		num = num2;
			          	}
			          });
			return result;
		}
		
		private void A(Action<Soldier, Skill, int, Soldier> A, bool B = false)
		{
			List<Soldier> c = SingletonBehaviour<LevelBehaviour>.instance.C(this.biv.bek);
			int count = this.biu.axn.Count;
			bool flag = B && this.biu.J;
			// The stride is 5, with index filtering, only when B and J are both set.
			int num = (!flag) ? 4 : 5;
			for (int i = 0; i < count; i += num)
			{
				int targetType = this.biu.axn[i];
				int num2 = this.biu.axn[i + 1];
				// Entries with param 0x24 are skipped, as are self-targeted 0x10 entries whose
				// value is -1.
				if (num2 == 0x24 || (num2 == 0x10 && targetType == 1 && this.biu.axn[i + 2] == -1))
				{
					continue;
				}
				// With filtering on, only entries whose index equals bky - 1 are applied.
				if (!flag || this.biu.axn[i + 4] == this.bky - 1)
				{
					switch (this.biu.axn[i])
					{
						case 0x1:
							A(this.biv, this, i, this.biv);
							break;
						case 0x2:
						{
							// Type 2 applies to every ally without bdq, then tops up from allies
							// with bdq until two are reached: three allies with one lacking bdq
							// yield that one plus the first with bdq.
							int num3 = 0;
							for (int j = 0; j < c.Count; j++)
							{
								if (!c[j].bdq)
								{
									num3++;
									A(this.biv, this, i, c[j]);
								}
							}
							if (num3 < 2)
							{
								for (int k = 0; k < c.Count; k++)
								{
									if (c[k].bdq)
									{
										num3++;
										A(this.biv, this, i, c[k]);
										if (num3 == 2)
										{
											break;
										}
									}
								}
							}
							break;
						}
						case 0x3:
						{
							// Type 3 is the mirror case: allies with bdq first, topped up to two
							// from those without.
							int num4 = 0;
							for (int l = 0; l < c.Count; l++)
							{
								if (c[l].bdq)
								{
									num4++;
									A(this.biv, this, i, c[l]);
								}
							}
							if (num4 < 2)
							{
								for (int m = 0; m < c.Count; m++)
								{
									if (!c[m].bdq)
									{
										num4++;
										A(this.biv, this, i, c[m]);
										if (num4 == 2)
										{
											break;
										}
									}
								}
							}
							break;
						}
						case 0x4:
							for (int n = 0; n < c.Count; n++)
							{
								A(this.biv, this, i, c[n]);
							}
							break;
						case 0x5:
						{
							// Type 5 picks the lowest-ratio ally and may include the owner.
							Soldier soldier = this.B(c, false, true);
							if (soldier != null)
							{
								A(this.biv, this, i, soldier);
							}
							break;
						}
						case 0x6:
							if (c.Count > 0)
							{
								Soldier soldier2 = c[UnityEngine.Random.Range(0, c.Count)];
								A(this.biv, this, i, soldier2);
							}
							break;
						case 0x7:
						{
							Skill.om om = new Skill.om();
							om.grk = 0;
							c.ForEach(new Action<Soldier>(om.A));
							Soldier soldier3 = null;
							// When om's grk count ends at 1, a single ally is taken directly;
							// otherwise the bei-based ratio picks, excluding the owner.
							if (om.grk == 1)
							{
								if (c.Count == 1)
								{
									soldier3 = c[0];
								}
								else
								{
									soldier3 = this.B(c, true, false);
								}
							}
							else
							{
								soldier3 = this.B(c, false, false);
							}
							if (soldier3 != null)
							{
								A(this.biv, this, i, soldier3);
							}
							break;
						}
						case 0x8:
						{
							Soldier soldier4 = this.B(c, false, false);
							if (soldier4 != null)
							{
								A(this.biv, this, i, soldier4);
							}
							break;
						}
						case 0x9:
						{
							Soldier soldier5 = null;
							float num5 = -1f;
							for (int num6 = 0; num6 < c.Count; num6++)
							{
								// Type 9 picks the ally whose active skill has the latest recorded
								// cast time.
								Soldier.Skill skill = c[num6].bfm.ActiveSkill;
								if (skill != null && skill.PropD > num5)
								{
									num5 = skill.PropD;
									soldier5 = c[num6];
								}
							}
							if (soldier5 != null)
							{
								A(this.biv, this, i, soldier5);
							}
							break;
						}
						case 0xA:
							for (int num7 = 0; num7 < c.Count; num7++)
							{
								Soldier soldier6 = c[num7];
								// Types 10 and 11 split the allies with bdq by whether
								// bei.UsePhysicalAttack is set.
								if (soldier6.bdq && soldier6.bei.UsePhysicalAttack)
								{
									A(this.biv, this, i, soldier6);
								}
							}
							break;
						case 0xB:
							for (int num8 = 0; num8 < c.Count; num8++)
							{
								Soldier soldier7 = c[num8];
								if (soldier7.bdq && !soldier7.bei.UsePhysicalAttack)
								{
									A(this.biv, this, i, soldier7);
								}
							}
							break;
						default:
							// Unknown target types are logged with the skill and soldier names,
							// and no buff is applied for that entry.
							this.jfs("unsupport buff target type " + this.biu.axn[i]);
							break;
					}
				}
			}
		}
	}
	
	#endregion
}
