/*
 * Builds each soldier's table of buff kinds and the Buff subclasses that fill it. The Buffs
 * constructor puts one Buff in each of the 44 slots. Its AdditiveBuff slots get private handlers
 * that pass a record's value B into the owner's fields when the buff begins and ends, or on every
 * tick. Then each slot's Id is set to its index, and the ids listed in SkillData.BuffIds.ayb are
 * flagged IsDebuff. The subclasses override B, and some of them A, to add their own rules: shields
 * absorb amounts out of a stored value, bite buffs move bei.awc between soldiers, and several read
 * packed integers out of the record's float value. Several classes look up other slots by id; for
 * example, Taunted and PullBuff check slot 10, which holds the CtrlShield.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public sealed partial class Soldier : AnimationBehaviour {
	#region inner classes and structs

	private sealed partial class Buffs {
		#region field

		private Soldier					bir;
		/// <summary>
		/// Indexed by buff id; each slot's Id is set to its index in the constructor.
		/// </summary>
		private Buff[]					bis;
		private BuffFxPlayer			bit;

		#endregion

		#region ctor

		public Buffs(Soldier A) {
			bir = A;
			bit = new BuffFxPlayer(A);

			// Every index from 0 to 43 is assigned below, so the Id loop that follows never meets
			// a null slot. Paired handlers share a slot, such as E with F or AB with BB.
			bis = new Buff[44];
			bis[0] = new AdditiveBuff(A, E, F, null);
			bis[19] = new AdditiveBuff(A, G, H, null);
			bis[1] = new AdditiveBuff(A, I, J, null);
			bis[20] = new AdditiveBuff(A, K, L, null);
			bis[2] = new AdditiveBuff(A, M, N, null);
			bis[21] = new AdditiveBuff(A, O, P, null);
			bis[3] = new AdditiveBuff(A, Q, R, null);
			bis[22] = new AdditiveBuff(A, S, T, null);
			bis[7] = new AdditiveBuff(A, W, X, null);
			bis[25] = new AdditiveBuff(A, Y, Z, null);
			bis[4] = new AdditiveBuff(A, U, V, null);
			// Slot 6 pairs EB, which multiplies bgz by 1 + B, with FB.
			bis[6] = new AdditiveBuff(A, EB, this.FB, null);
			bis[24] = new AdditiveBuff(A, GB, HB, null);
			bis[5] = new AdditiveBuff(A, AB, BB, null);
			bis[23] = new AdditiveBuff(A, CB, DB, null);
			bis[8] = new HpShield(A);
			bis[9] = new MagShield(A);
			bis[10] = new CtrlShield(A);
			bis[11] = new AdditiveBuff(A, null, null, Heal);
			bis[12] = new AtkBite(A);
			bis[13] = new MagBite(A);
			bis[14] = new Invincible(A);
			bis[15] = new ScaleBuff(A);
			bis[16] = new HideBuff(A);
			// Slots 27 to 29 share the tick handler B. DamAmple tests these same slots through its
			// flags 4, 2 and 8.
			bis[17] = new ReflectBuff(A);
			bis[18] = new PurifyBuff(A);
			bis[26] = new FrostBuff(A);
			bis[27] = new AdditiveBuff(A, null, null, this.B);
			bis[28] = new AdditiveBuff(A, null, null, this.B);
			bis[29] = new AdditiveBuff(A, null, null, this.B);
			bis[30] = new Taunted(A);
			bis[31] = new PullBuff(A);
			bis[32] = new FleeBuff(A);
			bis[33] = new Freeze(A);
			bis[34] = new ControlBuff(A, null, null);
			bis[35] = new ControlBuff(A, null, null);
			bis[36] = new Teleport(A);
			bis[38] = new AdditiveBuff(A, null, null, C);
			bis[37] = new AdditiveBuff(A, null, null, D);
			bis[39] = new Enchant(A);
			bis[40] = new ImmuneBuff(A);
			bis[41] = new PhyShield(A);
			bis[42] = new DamLamda(A);
			bis[43] = new Tough(A);

			for (var i = bis.Length - 1; i >= 0; i--)
				bis[i].Id = i;

			for (var i = SkillData.BuffIds.ayb.Count - 1; i >= 0; i--)
				bis[SkillData.BuffIds.ayb[i]].IsDebuff = true;
		}

		#endregion

		#region getter

		public BuffFxPlayer FxPlayer {
			get { return bit; }
		}

		#endregion

		#region methods

		/// <summary>
		/// If bei.awc is already at or below zero, nothing is added. Example: awc 950, Health 1000,
		/// B 80 gives awc 1000, so realAdd is 50. Only the 50 actually gained is shown and
		/// broadcast.
		/// </summary>
		private void Heal(BuffRec A) {
			if (bir.bei.awc <= 0)
				return;

			var add    = Mathf.RoundToInt(A.B);
			var oldHp  = bir.bei.awc;
			bir.bei.awc = Math.Min(bir.bej.Health, bir.bei.awc + add);

			var realAdd = (int)(bir.bei.awc - oldHp);
			if (realAdd > 0) {

				GlobalDelegate.showFightHUDText(bir, SingletonBehaviour<LevelBehaviour>.instance.jex(bir.bek), FightHUDInfoType.HealHp,
					realAdd);
				// The gain goes out on message 115 (COMBACTANT_UPDATE_DAMAGE) as a negative
				// amount, with HitDamType.B.
				MsgCenterT<int>.instance.Broadcast(115, new object[] { bir, HitDamType.B, -realAdd });

			}
		}

		/// <summary>
		/// Tick damage uses DamType.A if the owner's bej has UsePhysicalAttack set, otherwise
		/// DamType.B. The record's bht is passed as its source.
		/// </summary>
		private void B(BuffRec A) {
			var damage = bir.B(bir.bej.UsePhysicalAttack ? DamType.A : DamType.B, A.B);
			bir.A(damage, HitDamType.B, A.bht);
		}

		/// <summary>
		/// C and D are the handlers of slots 38 and 37. They pass +B and -B to bfm.A.
		/// </summary>
		private void C(BuffRec A) {
			bir.bfm.A(A.B);
		}

		private void D(BuffRec A) {
			bir.bfm.A(-A.B);
		}

		/// <summary>
		/// E through Z each pass the record's B to one bei method. A slot holds one pair of them,
		/// for example E with F in slot 0.
		/// </summary>
		private void E(BuffRec A) {
			bir.bei.U(A.B);
		}

		private void F(BuffRec A) {
			bir.bei.V(A.B);
		}

		private void G(BuffRec A) {
			bir.bei.W(A.B);
		}

		private void H(BuffRec A) {
			bir.bei.X(A.B);
		}

		private void I(BuffRec A) {
			bir.bei.E(A.B);
		}

		private void J(BuffRec A) {
			bir.bei.F(A.B);
		}

		private void K(BuffRec A) {
			bir.bei.G(A.B);
		}

		private void L(BuffRec A) {
			bir.bei.H(A.B);
		}

		private void M(BuffRec A) {
			bir.bei.A(A.B);
		}

		private void N(BuffRec A) {
			bir.bei.B(A.B);
		}

		private void O(BuffRec A) {
			bir.bei.C(A.B);
		}

		private void P(BuffRec A) {
			bir.bei.D(A.B);
		}

		private void Q(BuffRec A) {
			bir.bei.Q(A.B);
		}

		private void R(BuffRec A) {
			bir.bei.R(A.B);
		}

		private void S(BuffRec A) {
			bir.bei.S(A.B);
		}

		private void T(BuffRec A) {
			bir.bei.T(A.B);
		}

		private void U(BuffRec A) {
			bir.bei.I(A.B);
		}

		private void V(BuffRec A) {
			bir.bei.J(A.B);
		}

		private void W(BuffRec A) {
			bir.bei.M(A.B);
		}

		private void X(BuffRec A) {
			bir.bei.N(A.B);
		}

		private void Y(BuffRec A) {
			bir.bei.O(A.B);
		}

		private void Z(BuffRec A) {
			bir.bei.P(A.B);
		}

		/// <summary>
		/// Slot 5 pairs AB with BB, and slot 23 pairs CB with DB. Within each pair, one handler
		/// undoes the other. With beb 10 and B 0.25, it goes 10 → 12.5 → 10.
		/// </summary>
		private void AB(BuffRec A) {
			bir.beb *= 1 + A.B;
		}

		private void BB(BuffRec A) {
			bir.beb /= 1 + A.B;
		}

		private void CB(BuffRec A) {
			bir.beb /= 1 + A.B;
		}

		private void DB(BuffRec A) {
			bir.beb *= 1 + A.B;
		}

		private void EB(BuffRec A) {
			bir.bgz *= 1 + A.B;
		}

		#endregion
	}

	private class ReplaceBuff : Buff {
		public ReplaceBuff(Soldier A, System.Action<BuffRec> B, System.Action<BuffRec> C) : base(A, B, C) {
		}

		/// <summary>
		/// On every new record, E() runs before base B.
		/// </summary>
		internal override void B(BuffRec A) {
			this.E();
			base.B(A);
		}
	}

	private class ValueBuff : ReplaceBuff {
		public ValueBuff(Soldier A, System.Action<BuffRec> B, System.Action<BuffRec> C) : base(A, B, C) {
		}

		/// <summary>
		/// Reads the first running record's B, or 0 if there is none. Setting a value at or below
		/// zero calls E() instead of storing it; setting with no record only logs.
		/// </summary>
		public float C {
			get {
				if (bic.Count == 0)
					return 0;

				return bic[0].B;
			}
			set {
				if (bic.Count == 0) {
					((Buff)this).C.E("running is null, can't set it's val.");
					return;
				}

				if (value <= 0)
					this.E();
				else
					bic[0].B = value;
			}
		}
	}

	private sealed class AdditiveBuff : Buff {
		public AdditiveBuff(Soldier A, System.Action<BuffRec> B, System.Action<BuffRec> C, System.Action<BuffRec> D)
			: base(A, B, C) {
			this.tickAction = D;
		}

		#region field

		/// <summary>
		/// Null in slots that have no tick handler; then B schedules nothing.
		/// </summary>
		private System.Action<BuffRec>		tickAction;

		#endregion

		/// <summary>
		/// Runs tickAction once for each running record, so stacked records each apply their value.
		/// </summary>
		void Tick() {
			for (var i = 0; i < bic.Count; i++) {
				this.tickAction(bic[i]);
			}
		}

		#region methods

		internal override void B(BuffRec A) {
			base.B(A);

			// jfo is given 1f, the same as MagBite uses for its transfer.
			if (this.tickAction != null)
				jfo(Tick, 1f);
		}

		#endregion
	}

	/// <summary>
	/// The original camp is captured when the buff is built. The other camp is A unless the
	/// original is A, in which case it is B.
	/// </summary>
	private sealed class ChangeCamp : ControlBuff {
		private CampType	originalCamp;
		private CampType	otherCamp;

		public ChangeCamp(Soldier A) : base(A, null, null) {
			bhz = OnBegin;
			bhy = OnEnd;
			this.originalCamp = A.bek;
			otherCamp = A.bek != CampType.A ? CampType.A : CampType.B;
		}

		/// <summary>
		/// Does nothing when both camps are equal. Otherwise it sets the owner's bek, its body
		/// layer and the layers of bet and beu. It then removes the owner from level.C(A) and adds
		/// it to level.jer(A) if it is not already there.
		/// </summary>
		private void SwitchCamp(CampType A, CampType B) {
			if (A != B) {
				var owner = ((Buff)this).C;
				owner.bek = B;
				owner.gameObject.layer = LayerManager.GetBodyLayer(B);
				if (owner.bet != null)
					owner.bet.gameObject.layer = LayerManager.GetWeaponLayer(B);
				if (owner.beu != null)
					owner.beu.gameObject.layer = LayerManager.GetWeaponLayer(B);

				var level = SingletonBehaviour<LevelBehaviour>.instance;
				var removeWhendead = level.C(A);
				var addToList = level.jer(A);

				removeWhendead.Remove(owner);
				if (!addToList.Contains(owner))
					addToList.Add(owner);
			}
		}

		private void OnBegin(int A) {
			if (!Soldier.F(((Buff)this).C))
				return;

			var rand = SingletonBehaviour<LevelBehaviour>.instance.random.Randf();
			// The chance is the first record's B, or 0 if there is none. For example, B 0.3
			// switches the camp only when the draw is below 0.3.
			if (rand < (bic.Count <= 0 ? 0 : bic[0].B))
				SwitchCamp(this.originalCamp, otherCamp);
		}

		/// <summary>
		/// Switches from the current camp back to the original. This does nothing if the camp never
		/// changed.
		/// </summary>
		private void OnEnd(int A) {
			SwitchCamp(((Buff)this).C.bek, this.originalCamp);
		}
	}

	private sealed class CtrlShield : ValueBuff
	{
		#region ctor

		public CtrlShield(Soldier A) : base(A, null, null) {
			this.bhz = null;
			this.bhy = null;
		}

		#endregion

		#region methods

		/// <summary>
		/// A new record is refused if the running one has a larger B. It is also refused if the B
		/// values are equal within 0.001 and the running record's A is larger.
		/// </summary>
		internal override void B(BuffRec A)
		{
			if (this.bic.Count > 0)
			{
				var running = this.bic[0];
				if (running.B > A.B)
					return;

				if (LocalUtils.Utils.Equals(running.B, A.B, 0.001f) && running.A > A.A)
					return;
			}

			base.B(A);
		}

		/// <summary>
		/// Returns true when a charge is used up. Each use lowers the stored value by 1, so a value
		/// of 1 is spent on the first call and the setter then calls E(). Taunted and PullBuff
		/// abort their B when this returns true.
		/// </summary>
		public bool C()
		{
			if (!((Buff)this).Buff_C)
				return false;
			base.C -= 1;
			SingletonBehaviour<FXManager>.instance.B(SpecialFX.sf_name[8], ((Buff)this).C.transform, null, null);
			return true;
		}

		#endregion
	}

	private sealed class Enchant : ControlBuff {
		public Enchant(Soldier A) : base(A, null, null) {
			bhz = OnBegin;
			bhy = OnEnd;
		}

		/// <summary>
		/// Both handlers act only while the owner's bdo is false.
		/// </summary>
		private void OnBegin(int A) {
			if (!((Buff)this).C.bdo) {
				((Buff)this).C.jdh();
				base.InjectBuff(A);
			}
		}

		private void OnEnd(int A) {
			if (!((Buff)this).C.bdo) {
				((AnimationBehaviour)((Buff)this).C).B();
				base.ExtractBuff(A);
			}
		}

		public bool C {
			get { return !((Buff)this).C.bdo && ((Buff)this).Buff_C; }
		}
	}

	private sealed class Freeze : ControlBuff {
		public Freeze(Soldier A) : base(A, null, null) {
			bhz = OnBegin;
			bhy = OnEnd;
		}

		/// <summary>
		/// Begin calls R and then jdh; end calls S and then AnimationBehaviour.B.
		/// </summary>
		private void OnBegin(int A) {
			((Buff)this).C.R();
			((Buff)this).C.jdh();
		}

		private void OnEnd(int A) {
			((Buff)this).C.S();
			((AnimationBehaviour)((Buff)this).C).B();
		}
	}

	#endregion

	#region hp sheild buff

	private sealed class Invincible : ReplaceBuff {
		public Invincible(Soldier A) : base(A, null, null) {
		}
	}

	#endregion

	#region mp sheild buff

	private sealed class HpShield : ValueBuff {
		public HpShield(Soldier A) : base(A, null, null) {
			bhz = null;
			bhy = null;
		}

		#region methods

		/// <summary>
		/// Returns the part of A that the shield does not absorb. Shield 100 with A 40 leaves 60
		/// stored and returns 0. Shield 50 with A 80 stores -30, which makes the setter call E(),
		/// and returns 30.
		/// </summary>
		public float C(float A) {
			if (((Buff)this).Buff_C) {
				A = base.C - A;
				base.C = A;
				if (A >= 0f)
					A = 0f;
				else
					A = -A;

				SingletonBehaviour<FXManager>.instance.B(SpecialFX.sf_name[6], ((Buff)this).C.transform, null, null);
			}

			return A;
		}

		#endregion
	}

	private sealed class MagShield : ValueBuff {
		public MagShield(Soldier A) : base(A, null, null) {
			bhz = null;
			bhy = null;
		}

		#region methods

		/// <summary>
		/// Same absorption as HpShield, but only for DamType.B; any other type returns A unchanged.
		/// </summary>
		public float C(float A, DamType B) {
			if (((Buff)this).Buff_C && B == DamType.B) {
				A = base.C - A;
				base.C = A;
				if (A >= 0f)
					A = 0f;
				else
					A = -A;

				SingletonBehaviour<FXManager>.instance.B(SpecialFX.sf_name[7], ((Buff)this).C.transform, null, null);
			}

			return A;
		}

		#endregion
	}

	#endregion

	private sealed class DamAmple : Buff {

		public DamAmple(Soldier A) : base(A, null, null) {
		}

	    /// <summary>
	    /// Returns 1 when there are no records; otherwise it returns the sum of the matching
	    /// amounts. Each record's B is read as an int whose low 16 bits are a flag and whose high
	    /// 16 bits are the amount. Example: 0x00050002 has flag 2 and amount 5, so 5 is added if
	    /// slot 28 passes Buff_C.
	    /// </summary>
	    public float C(Soldier A) {
	        int count = bic.Count;
	        if (count == 0)
	            return 1;

	        float buf = 0;
	        for (var i = bic.Count - 1; i >= 0; --i) {
				var handle = (int) bic[i].B;
				var skillType = (ushort) (handle & 0x0000FFFF);
				var buffAmplestVal = (ushort) (handle >> 16);
				// The switch matches exact values, so a handle with several flags set (such as 3)
				// matches no case and adds nothing.
				switch (skillType) {
					case 0x00000001:
						if (WarriorData.J(A.bep))
							buf += (float) buffAmplestVal;

						break;
					case 0x00000002:
						if (A.bfq.jfp(28).Buff_C)
							buf += (float) buffAmplestVal;

						break;
					case 0x00000004:
						if (A.bfq.jfp(27).Buff_C)
							buf += (float) buffAmplestVal;

						break;
					case 0x00000008:
						if (A.bfq.jfp(29).Buff_C)
							buf += (float) buffAmplestVal;

						break;
				}
			}

			return buf;
	    }
	}

	private sealed class DamLamda : ReplaceBuff {
		#region field

		private bool	affectsAtk;
		private bool	affectsMag;
		private bool	increase;
		private float	ratio;

		#endregion

		#region ctor

		public DamLamda(Soldier A) : base(A, null, null) {
		}

		#endregion

		#region methods

		/// <summary>
		/// The value is decoded as decimal digits: the ten-thousands digit is the attribute mask,
		/// the thousands digit is the direction, and the last three digits are the ratio in
		/// hundredths. Example: 11050 gives mask 1 (ATK only), direction 1 (decrease) and ratio
		/// 0.5.
		/// </summary>
		internal override void B(BuffRec A) {
			base.B(A);

			var num = (int)A.B;
			var arrt = num / 10000;
			num -= arrt * 10000;
			var way = num / 1000;
			ratio = (num % 1000) * 0.01f;

			this.affectsAtk = (arrt & 0x1) > 0; // ATK
			this.affectsMag = (arrt & 0x2) > 0; // MAG
			this.increase = way == 0; // INC
		}

		/// <summary>
		/// Returns 1 unless the damage type matches the decoded mask. Otherwise it returns 1 +
		/// ratio for an increase, or 1 / (1 + ratio) for a decrease. With ratio 0.5 that is 1.5 or
		/// about 0.667.
		/// </summary>
		public float C(DamType A) {
			if (!((Buff)this).Buff_C)
				return 1f;

			switch(A) {
				case DamType.A:
					if (this.affectsAtk)
						return !increase ? 1f / (1f + ratio) : 1f + ratio;

					break;
				case DamType.B:
					if (affectsMag)
						return !increase ? 1f / (1f + ratio) : 1f + ratio;

					break;
			}

			return 1f;
		}

		#endregion
	}

	private sealed class ImmuneBuff : ReplaceBuff {
		#region ctor

		public ImmuneBuff(Soldier A) : base(A, null, null) {
		}

		#endregion

		#region methods

		/// <summary>
		/// Hit reactions B and C share id 60, which is bit 14. D uses id 62 (bit 15) and E uses id
		/// 63 (bit 16).
		/// </summary>
		public bool C(HitReactionType A) {
			switch (A) {
				case HitReactionType.B:
				case HitReactionType.C:
					return C(60);
				case HitReactionType.D:
					return C(62);
				case HitReactionType.E:
					return C(63);
			}

			return false;
		}

		/// <summary>
		/// Each listed id has one bit in the first record's integer value; an id not listed is
		/// never immune. Example: a value of 16384 sets only bit 14, so id 60 returns true.
		/// </summary>
		public bool C(int A) {
			if (bic.Count == 0)
				return false;

			var num = (int) bic[0].B;

			int index;
			switch (A) {
				case 23:
					index = 0;
					break;
				case 24:
					index = 1;
					break;
				case 26:
					index = 2;
					break;
				case 27:
					index = 3;
					break;
				case 28:
					index = 4;
					break;
				case 29:
					index = 5;
					break;
				case 30:
					index = 6;
					break;
				case 31:
					index = 7;
					break;
				case 32:
					index = 8;
					break;
				case 33:
					index = 9;
					break;
				case 34:
					index = 10;
					break;
				case 35:
					index = 11;
					break;
				case 37:
					index = 12;
					break;
				case 39:
					index = 13;
					break;
				case 60:
					index = 14;
					break;
				case 62:
					index = 15;
					break;
				case 63:
					index = 16;
					break;
				case 11:
					index = 17;
					break;
				default:
					index = -1;
					break;
			}

			return index >= 0 && (num & (1 << index)) > 0;
		}

		public bool C(FightData A) {
			if (bic.Count == 0)
				return false;

			var num = (int) bic[0].B;

			// Bit 18 applies to attackers with physical attack and bit 19 to all others.
			return (num & (1 << (A.UsePhysicalAttack ? 18 : 19))) > 0;
		}

		#endregion
	}

	private sealed class Tough : Buff {
		#region field

		private System.Collections.IEnumerator	routine;
		private float						appliedValue;
		private Skill.ToughIncType				incType;

		#endregion

		#region ctor

		public Tough(Soldier A) : base(A, null, null) {
			bib = OnDisable;
		}

		#endregion

		#region methods

		/// <summary>
		/// Each frame it computes rate × (bej.Health / bei.awc − 1), capped at maxValue. It passes
		/// the previous frame's value to V (or J) and the new one to U (or I). Example: rate 0.2,
		/// Health 1000, awc 500 gives 0.2, if maxValue allows. A negative duration runs until
		/// Soldier.F fails or Buff_C turns false.
		/// </summary>
		IEnumerator C(float rate, float maxValue, float duration) {
			appliedValue = 0f;
			var s = 0f;
			var numA = 0f;
			if (duration < 0)
				duration = float.MaxValue;
			while (Soldier.F(((Buff)this).C) && s < duration && ((Buff)this).Buff_C) {
				numA = Mathf.Min(rate * ((float) ((Buff)this).C.bej.Health / ((Buff)this).C.bei.awc - 1f), maxValue);
				if (incType == Skill.ToughIncType.A) {
					((Buff)this).C.bei.V(appliedValue);
					((Buff)this).C.bei.U(numA);
				} else if (incType == Skill.ToughIncType.B) {
					((Buff)this).C.bei.J(appliedValue);
					((Buff)this).C.bei.I(numA);
				}

				appliedValue = numA;
				yield return null;
				s += Time.deltaTime;
			}

			C();
		}

		/// <summary>
		/// Stops a running routine and reverses its last applied value. It does nothing when no
		/// routine is running.
		/// </summary>
		private void OnDisable(BuffRec rec) {
			if (routine != null) {
				((Buff)this).C.StopCoroutine(routine);
				C();
				routine = null;
			}
		}

		private void C() {
			if (Soldier.F(((Buff)this).C)) {
				if (incType == Skill.ToughIncType.A)
					((Buff)this).C.bei.V(appliedValue);
				else if (incType == Skill.ToughIncType.B)
					((Buff)this).C.bei.J(appliedValue);

				appliedValue = 0;
			}
		}

		/// <summary>
		/// Any earlier routine is stopped and its value reversed before the new one starts. Without
		/// this, two routines would each stack their value.
		/// </summary>
		internal override void B(BuffRec A) {
			base.B(A);
			OnDisable(default(BuffRec));

			var value = A.B;
			var maxUpPercent = A.bhu.HeightToughIncValue;
			incType = A.bhu.HeightToughIncType;
			routine = C(value, maxUpPercent, A.D);
			((Buff)this).C.StartCoroutine(routine);
		}

		/// <summary>
		/// The routine is stopped before base A, so its last value is reversed while the owner
		/// still passes Soldier.F.
		/// </summary>
		protected override void A(BuffRec A) {
			OnDisable(default(BuffRec));
			base.A(A);
		}

		#endregion
	}

	private sealed class ScaleBuff : Buff {
		private const float DefaultScale     = 1.3f;

		#region field

		private float savedParam1;

		private float savedParam2;

		private float savedParam3;

		#endregion

		#region ctor

		public ScaleBuff(Soldier A) : base(A, null, null) {
			bhz = InjectBuff;
			bhy = ExtractBuff;
		}

		#endregion

		#region methods

		/// <summary>
		/// A new record is ignored while the buff passes Buff_C, so the saved sizes are never
		/// overwritten with already scaled ones. A B at or below zero falls back to 1.3.
		/// </summary>
		internal override void B(BuffRec A) {
			if (((Buff)this).Buff_C)
				return;

			base.B(A);
			var num = A.B <= 0f ? 1.3f : A.B;
			savedParam1 = ((Buff)this).C.BodyRadiusFull;
			savedParam2 = ((Buff)this).C.bef;
			savedParam3 = ((Buff)this).C.bem;
			((Buff)this).C.transform.localScale = ((Buff)this).C.bea * num;
			((Buff)this).C.D(savedParam1 * num, savedParam2 * num, savedParam3 * num);
			((Buff)this).C.A(ShaderType.D);
		}

		/// <summary>
		/// Restores the localScale bea and the three saved sizes, and sets ShaderType.A back.
		/// </summary>
		protected override void A(BuffRec A) {
			((Buff)this).C.transform.localScale = ((Buff)this).C.bea;
			((Buff)this).C.D(savedParam1, savedParam2, savedParam3);
			((Buff)this).C.A(ShaderType.A);
			base.A(A);
		}
		#endregion
	}

	private sealed class Taunted : ReplaceBuff {
		public Taunted(Soldier A) : base(A, null, null) {
			bhz = base.InjectBuff;
			bhy = OnEnd;
		}

		#region methods

		private void OnEnd(int A) {
			if (((Buff)this).C.beo == 0)
				((Buff)this).C.I();
			else
				((Buff)this).C.F();
		}

		internal override void B(BuffRec A) {
			var decuff = ((Buff)this).C.bfq.jfp(10) as CtrlShield;
			if (decuff.C())
				return;

			base.B(A);
			((Buff)this).C.jey(A.bht);
		}

		#endregion
	}

	private sealed class MagBite : Buff {
		#region ctor

		public MagBite(Soldier A) : base(A, null, null) {
		}

		#endregion

		#region methods

		/// <summary>
		/// For each record whose bht passes Soldier.F, it moves B × the owner's bei.awc to bht.
		/// Example: B 0.1 with awc 800 gives bht 80, capped at bht.bej.awc. The full, uncapped num
		/// is then passed to the owner's A with bht as source.
		/// </summary>
		private void C() {
			if (!Soldier.F(((Buff)this).C) || !SingletonBehaviour<LevelBehaviour>.instance.N)
				return;

			for (var i = bic.Count - 1; i >= 0; i--) {
				if (!Soldier.F(bic[i].bht))
					continue;

				var num = bic[i].B * ((Buff)this).C.bei.awc;

				if (num > 0f) {
					var s = Mathf.RoundToInt(num);
					bic[i].bht.bei.awc = Math.Min(bic[i].bht.bei.awc + s, bic[i].bht.bej.awc);
					MsgCenterT<int>.instance.Broadcast(115, new object[] { bic[i].bht, HitDamType.B, -s });
					GlobalDelegate.showFightHUDText(bic[i].bht, SingletonBehaviour<LevelBehaviour>.instance.jex(bic[i].bht.bek),
						FightHUDInfoType.BiteHp, s);

					((Buff)this).C.A(num, HitDamType.B, bic[i].bht);
				}
			}
		}

		internal override void B(BuffRec A) {
			if (!Soldier.F(A.bht))
				return;

			base.B(A);

			// The link effect closes once the record's C is 0 or less. The A override sets it to 0
			// when the record is removed.
			A.C = 1f;
			if (!string.IsNullOrEmpty(SpecialFX.sf_name[2])) {
				FXConnector.Connect(SpecialFX.sf_name[2], ((Buff)this).C, A.bht, ((Buff)this).C.bee, delegate {
					return A.C <= 0f || !Soldier.F(((Buff)this).C) || !Soldier.F(A.bht);
				});
			}

			jfo(C, 1f);
		}

		protected override void A(BuffRec A) {
			A.C = 0f;
			base.A(A);
		}

		#endregion
	}

	private sealed class AtkBite : ValueBuff {
		public AtkBite(Soldier A) : base(A, null, null) {
		}

		#region methods

		/// <summary>
		/// Gains round(stored value × A), capped at bej.awc. Example: 0.3 × 200 = 60, but with awc
		/// 980 of 1000 only 20 is gained, shown and broadcast.
		/// </summary>
		public void C(float A) {
			if (((Buff)this).Buff_C) {
				var num = Mathf.RoundToInt(base.C * A);
				var oldHp = ((Buff)this).C.bei.awc;
				((Buff)this).C.bei.awc = Math.Min(((Buff)this).C.bei.awc + num, ((Buff)this).C.bej.awc);
				num = (int) (((Buff)this).C.bei.awc - oldHp);

				if (num > 0) {
					GlobalDelegate.showFightHUDText(((Buff)this).C, SingletonBehaviour<LevelBehaviour>.instance.jex(((Buff)this).C.bek),
						FightHUDInfoType.BiteHp, num);
					MsgCenterT<int>.instance.Broadcast(115, new object[] { ((Buff)this).C, HitDamType.B, -num });
				}
			}
		}
		#endregion
	}

	private sealed class ReflectBuff : ValueBuff {
		public ReflectBuff(Soldier A) : base(A, null, null) {
			bhz = InjectBuff;
			bhy = ExtractBuff;
		}

		#region methods

		/// <summary>
		/// Sends back to attacker A the amount C scaled by the stored value, using the same damage
		/// type and the owner as source. DamType.C is never reflected. Example: 0.2 × 500 passes
		/// 100 to A.B.
		/// </summary>
		public void C(Soldier A, DamType B, float C) {
			if (((Buff)this).Buff_C && B != DamType.C) {
				SingletonBehaviour<FXManager>.instance.B(SpecialFX.sf_name[9], ((Buff)this).C.transform, null, null);
				var damage = A.B(B, C * base.C);
				A.A(damage, HitDamType.B, ((Buff)this).C);
			}
		}
		#endregion
	}

	private sealed class PhyShield : ValueBuff {
		public PhyShield(Soldier A) : base(A, null, null) {
			bhz = null;
			bhy = null;
		}

		#region methods

		/// <summary>
		/// Same absorption as HpShield, but only for DamType.A.
		/// </summary>
		public float C(float A, DamType B) {
			if (((Buff)this).Buff_C && B == DamType.A) {
				A = base.C - A;
				base.C = A;
				if (A >= 0f)
					A = 0f;
				else
					A = -A;

				SingletonBehaviour<FXManager>.instance.B(SpecialFX.sf_name[12], ((Buff)this).C.transform, null, null);
			}

			return A;
		}

		#endregion
	}

	private sealed partial class PullBuff : ReplaceBuff {
		#region methods

		/// <summary>
		/// Moves the owner toward targetPos + dir × t, where t is the elapsed fraction of traits,
		/// clamped to 0–1. It moves by the difference on x and z (the Vector2's y is world z), then
		/// reads bdw back from the transform in case Move fell short.
		/// </summary>
		private void C() {
			if (traits > 0) {
				var pos = Mathf.Clamp01((Time.time - timer) / traits);
				var exceptedPos = targetPos + dir*pos;
				var subPos = exceptedPos - ((Buff)this).C.bdw;

				((Buff)this).C.beh.Move(new Vector3(subPos.x, 0, subPos.y));
				var p = ((Buff)this).C.transform.position;
				((Buff)this).C.bdw = new Vector2(p.x, p.z);
			}
		}

		internal override void B(BuffRec A) {
			if (!((Buff)this).C.Z)
				return;
			var shield = ((Buff)this).C.bfq.jfp(10) as CtrlShield;
			if (shield.C())
				return;

			base.B(A);
			this.traits = A.D;
			timer = Time.time;
			targetPos = ((Buff)this).C.bdw;
			// InitRestrictedPos is used unless its x is float.MaxValue; in that case the pull
			// heads toward the source's bdw.
			var t = (A.bhu.InitRestrictedPos.x != float.MaxValue) ? A.bhu.InitRestrictedPos : A.bht.bdw;
			dir = t - targetPos;
			var m = dir.magnitude;
			if (!LocalUtils.Utils.IsZero(m, 0.001f))
			{
				// The pull is shortened to at most B. Example: distance 10 with B 4 scales dir to
				// length 4. A zero distance schedules no movement.
				dir = dir * Mathf.Min(m, A.B) / m;
				jfo(C, 0f);
			}
		}

		#endregion
	}

	private sealed class PurifyBuff : Buff {
		public PurifyBuff(Soldier A) : base(A, null, null) {
		}

		#region methods

		/// <summary>
		/// base.B is not called here: it plays sf_name[3] if that name is not empty, then calls the
		/// owner's bfq.B().
		/// </summary>
		internal override void B(BuffRec A) {
			if (!string.IsNullOrEmpty(SpecialFX.sf_name[3]))
				SingletonBehaviour<FXManager>.instance.A(SpecialFX.sf_name[3], ((Buff)this).C.transform, null, null);

			((Buff)this).C.bfq.B();
		}

		#endregion
	}

}
