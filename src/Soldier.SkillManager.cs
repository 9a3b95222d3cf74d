using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using LocalUtils.Animations;
using UnityEngine;

public sealed partial class Soldier : AnimationBehaviour
{
	public sealed partial class Skill : ISkill
	{
		public enum ToughIncType
		{
			A,
			B,
			None
		}

		/// <summary>
		/// Chooses the extra step at the end of cf.Run when Soldier.F holds for the owner. A adds
		/// nothing, B passes biz to the owner's jfl and then zeroes it, and C calls the owner's M.
		/// </summary>
		private enum GradeType
		{
			A,
			B,
			C
		}

		public enum SkillType { A, B, C, D, E, F, G, H, I, J, K }

		public SkillType Type { get { return (SkillType)this.biu.OB; } }
		/// <summary>
		/// This is bjd less 10, so bjd 12 gives group 2, which SkillManager.A(int) compares with
		/// the requested group.
		/// </summary>
		public int Group { get { return this.bjd - 10; } }
		/// <summary>
		/// The cast truncates toward zero, so a skillBrandVal of 2.9 gives an interval of 2 ticks.
		/// </summary>
		public int Interval { get { return (int)this.biu.skillBrandVal; } }
		/// <summary>
		/// Becomes false once cf.Run sets bkn at the start of a cast. SkillManager.AllSkillsReady
		/// needs this to be true for every skill in the group.
		/// </summary>
		public bool Idle { get { return !this.bkn; } }
		public bool IsNormalSkill { get { return this.biu.IsNormalSkillType; } }
		public bool CanCumulateEnergy { get { return this.biu.CanCumulateEnergy; } }

		/// <summary>
		/// D adds the caller's value to bix. E, P and Q each add the configured energyGain once per
		/// call.
		/// </summary>
		public void D(float value) { this.bix += value; }
		public void E(float damage) { this.bix += this.biu.energyGain; }
		public void C(float damage) { this.biy += damage; }
		public void P() { this.bix += this.biu.energyGain; }
		public void Q() { this.bix += this.biu.energyGain; }
		public void O() { this.bkr = true; }
		public void A(out float first, out float second, out float third) { this.GetNanShenLossRange(out first, out second, out third); }
		/// <summary>
		/// cf.Run waits while this is true, and bja starts each cast at 2.
		/// </summary>
		private bool jgb() { return this.bja > 1; }
		/// <summary>
		/// The ci enumerator adds one to bja for the given number of seconds, which keeps the hold
		/// at the end of a cast going for at least that long.
		/// </summary>
		private IEnumerator jge(float time) { return new ci { dqs = this, A = time, B = time }; }
		/// <summary>
		/// After time seconds, the cg enumerator sets the summoned soldier's bei.awc to 0 if
		/// Soldier.F still holds for it.
		/// </summary>
		internal IEnumerator A(Soldier summoned, float time) { return new cg { dqm = summoned, dqp = summoned, A = time, B = time }; }
		/// <summary>
		/// Starts VFXSound on the owner's MonoBehaviour, so it runs apart from the cast enumerator.
		/// </summary>
		private void L() { this.biv.StartCoroutine(this.VFXSound()); }
		private void N() { this.RestoreAfterCast(); }
		private bool B(Soldier target) { return this.CastOnTarget(target); }
		private void A(float instantBuffTime, bool isSync) { this.PlayFxToOwner(instantBuffTime, isSync); }
		private IEnumerator A(Soldier target, Vector2 pos, float delay, float speed, int round) { return this.VFXMissile(delay, pos, round, target, speed); }
		private void jgf(Soldier target) { this.PlayBuffFxOnTarget(target); }
		private void jfz(Soldier target) { this.PlayFxOnTargetAfterHit(target); }
		private void A(Soldier target, Skill skill) { target.A(skill); }
		private IEnumerator A(float delay, Action action, bool untracked, bool ignoreActive) { return this.DelayAction(untracked, delay, ignoreActive, action); }
		/// <summary>
		/// Waits one frame before calling K.
		/// </summary>
		private IEnumerator jfr()
		{
			yield return null;
			this.K();
		}
		private void A(string fx, Transform at, float time, bool sync)
		{
			// The FX ends when jfv returns true or when the time has passed. For example, time 2
			// at Time.time 10 stops it at 12.
			float end = Time.time + time;
			SingletonBehaviour<FXManager>.instance.A(fx, at, () => this.jfv() || Time.time >= end, null);
		}
		private IEnumerator jfx(float instantBuffTime)
		{
			yield return null;
			this.Buff(instantBuffTime);
		}

		/// <summary>
		/// The skill's state coroutine (registered under bjd): one cast.
		/// </summary>
		private IEnumerator A(int channel, params object[] args)
		{
			// The cast keeps its state in fields on cf, so the animation callbacks
			// (ApplySlowSpeed, KeepSlowSpeed, IsCasting, OnAttack*) can read it along with Run.
			// The channel is used later to poll and restart the owner's coroutine slot.
			cf cast = new cf();
			cast.dql = this;
			cast.dqf = channel;
			cast.dps = args;
			return cast;
		}

		internal sealed partial class cf : IDisposable, IEnumerator, IEnumerator<object>
		{
			private IEnumerator steps;
			internal Skill dql;
			internal int dqf;
			/// <summary>
			/// Cast arguments. Element 0 is the target Soldier. Element 1 is an animation index for
			/// bjb, and element 2 indexes biv.bdu for bki; both are read only while bjb is
			/// negative.
			/// </summary>
			internal object[] dps;
			internal int dqh;
			internal object dqi;
			/// <summary>
			/// Channel to restart after an interrupt, taken from the polled request. -1 means no
			/// restart.
			/// </summary>
			internal int dpp;
			internal object[] dpq;
			/// <summary>
			/// The owner's active skill when this cast began. Only that skill gets the close-up,
			/// and other casts watch for its channel so they can give way.
			/// </summary>
			internal Skill dpr;
			internal Soldier dpt;
			internal Soldier dpu;
			internal Vector2 dpv;
			/// <summary>
			/// Length of the close-up, taken from axq.
			/// </summary>
			internal float dpw;
			internal bool dpx;
			/// <summary>
			/// True when Time.timeScale was already below 1 before this cast's SlowOne call.
			/// </summary>
			internal bool dpy;
			internal float dpz;
			internal bool dqa;
			/// <summary>
			/// Close-up time used so far, added up each frame from the real-time deltas in G.
			/// </summary>
			internal float dqb;
			internal Soldier dqc;
			internal int dqd;
			internal int dqe;
			internal int dqg;
			/// <summary>
			/// D is this frame's realtimeSinceStartup and E is the previous frame's. F is 80% of
			/// dpw, where the growth peaks, and G is the step added to dqb.
			/// </summary>
			internal float D;
			internal float E;
			internal float F;
			internal float G;

			object IEnumerator<object>.Current => dqi;

			object IEnumerator.Current => dqi;

			public bool MoveNext()
			{
				if (dqh < 0)
				{
					return false;
				}
				if (steps == null)
				{
					steps = Run();
				}
				if (steps.MoveNext())
				{
					dqi = steps.Current;
					return true;
				}
				dqh = -1;
				return false;
			}

			private IEnumerator Run()
			{
				// A cast already running on this skill makes the new one return here, before the
				// cleanup steps at the end run for it.
				if (dql.bkn)
				{
					yield break;
				}
				dql.bkn = true;
				dpp = -1;
				dpq = null;
				dql.biv.bha = 0f;
				dql.bku = dql.biv.animation.cullingType;
				dpr = dql.biv.bfm.ActiveSkill;
				// bja starts at 2. The wait after CastOnTarget lasts while it is above 1, and the
				// final hold ends once it is 1 or less. OnAttackEnd, the no-animation branch and
				// ci all change it.
				dql.bja = 2;
				if (dql == dpr && SingletonBehaviour<LevelBehaviour>.instance.I && dql.blf < 3)
				{
					dql.biu.axl *= 0.5f;
					dql.blf++;
				}
				// A controlled owner skips straight to cleanup with bkr set.
				if (dql.biv.IsControlled)
				{
					dql.bkr = true;
				}
				else
				{
					dql.bkr = false;
					bool stopped = false;
					// Waits frame by frame while the owner's bfn is set. The cast stops if
					// Soldier.F fails (after calling B(6)) or if bja has been brought to 0 or
					// below.
					while (dql.biv.bfn)
					{
						if (!Soldier.F(dql.biv))
						{
							dql.biv.B(6);
							stopped = true;
							break;
						}
						if (dql.bja <= 0)
						{
							stopped = true;
							break;
						}
						dqh = 1;
						yield return null;
					}
					if (!stopped)
					{
						if (SingletonBehaviour<LevelBehaviour>.instance.A == LevelBehaviour.Mode.PVE_SHOWSKILL && SingletonBehaviour<LevelBehaviour>.instance.SpecPhase == 0)
						{
							dql.biu.axl = 200f;
						}
						// AlwaysAnimate keeps the cast animating when off screen. The previous
						// culling type was saved in bku at the start of Run.
						dql.biv.animation.cullingType = AnimationCullingType.AlwaysAnimate;
						dql.biv.bfn = true;
						dql.biv.bgj = Time.time;
						dql.biw = Time.time;
						if (dps.Length > 0)
						{
							dpt = (Soldier)dps[0];
							// The animation index and frame test are taken from the arguments only
							// while bjb is negative. Later casts keep the values set by the first
							// one.
							if (dql.bjb < 0)
							{
								if (dps.Length > 1)
								{
									dql.bjb = (int)dps[1];
								}
								if (dps.Length > 2)
								{
									dql.bki = dql.biv.bdu[(int)dps[2]];
								}
							}
						}
						else
						{
							dpt = null;
						}
						// Picks the aim point bkw. If H is set, it comes from MB. Otherwise it is
						// the position of the soldier chosen by jfy, lowered by bef when that
						// soldier's Q flag is set. float.MaxValue in x means there is no point.
						if (dql.biu.A)
						{
							if (dql.biu.H)
							{
								dql.bkw = dql.A(dql.biu.MB);
								dpu = null;
							}
							else
							{
								dpu = dql.jfy(dpt);
								if (dpu != null)
								{
									if (dpu.Q)
									{
										dql.bkw = dpu.bdw - new Vector2(0f, dpu.bef);
									}
									else
									{
										dql.bkw = dpu.bdw;
									}
								}
								else
								{
									dql.bkw = new Vector2(3.40282347E+38f, 3.40282347E+38f);
								}
							}
							if (dql.bkw.x != 3.40282347E+38f)
							{
								// Turns the owner toward the point on the ground plane. For
								// example, an owner at (0,0) and a point at (3,4) give forward
								// (3,0,4).
								dpv = dql.bkw - dql.biv.bdw;
								Vector3 forward = new Vector3
								{
									x = dpv.x,
									y = 0f,
									z = dpv.y
								};
								dql.biv.transform.rotation = Quaternion.LookRotation(forward);
							}
						}
						else
						{
							dql.bkw = new Vector2(3.40282347E+38f, 3.40282347E+38f);
							dpu = null;
						}
						dpw = dql.biu.axq;
						// Only the active skill gets the highlight, the bkv hooks and the timed
						// close-up.
						if (dpr == dql)
						{
							SingletonBehaviour<LevelBehaviour>.instance.B(dql.biv);
							dpx = dql.PropH;
							dql.bko = true;
							if (dql.bkv != null)
							{
								dql.bkv.A(dpu, dql.bkw);
							}
							SingletonBehaviour<LevelBehaviour>.instance.highlight.A(dql.biv, LevelBehaviour.Highlight.Type.A);
							// With PropH, the owner becomes LastSlow, the camera closes up for
							// dpw, and the animation runs at 1/scale speed until bko is cleared.
							// Without PropH, it runs at normal speed and IsCasting keeps it only
							// while bko stays set.
							if (dpx)
							{
								SingletonBehaviour<LevelBehaviour>.instance.LastSlow = dql.biv;
								dpy = Time.timeScale < 1f;
								SingletonBehaviour<LevelBehaviour>.instance.highlight.SlowOne();
								SingletonBehaviour<BattleCamera>.instance.StartCloseup(dql.biv, dpw);
								dpz = SingletonBehaviour<LevelBehaviour>.instance.highlight.Scale;
								dql.A(dpz, dpy);
								dql.biv.A(dql.bjc, ApplySlowSpeed, KeepSlowSpeed, null, false, 1f);
							}
							else
							{
								dql.A(1f, false);
								dql.biv.A(dql.bjc, null, IsCasting, null, false, 1f);
							}
							dqa = false;
							dqb = 0f;
							// Time is read from realtimeSinceStartup, so the close-up length
							// ignores timeScale unless another soldier is LastSlow.
							D = Time.realtimeSinceStartup;
							E = D;
							F = 0.8f * dpw;
							dql.biv.T();
							while (true)
							{
								if (!Soldier.F(dql.biv))
								{
									dql.biv.B(6);
									dqa = true;
									break;
								}
								if (dql.bja <= 0)
								{
									dqa = true;
									break;
								}
								if (dql.biv.IsControlled)
								{
									dql.bkr = true;
									dqa = true;
									break;
								}
								// On the first pass D equals E, so G is 0.
								G = D - E;
								dqc = SingletonBehaviour<LevelBehaviour>.instance.LastSlow;
								if (dqc != null && dql.biv != dqc)
								{
									// When another soldier holds the slow-motion, this close-up
									// advances at scaled time. For example, a real frame of 0.05
									// at timeScale 0.2 adds 0.01.
									G *= Time.timeScale;
								}
								dqb += G;
								if (dqb >= dpw)
								{
									break;
								}
								E = D;
								// For soldiers of camp B, scale eases out from 1 to 1.2 over the
								// first 80% of dpw, then falls back to 1 linearly. With dpw 1 at
								// dqb 0.9, the ratio is (0.9-0.8)/0.2 = 0.5, so the scale is 1.1.
								if (dql.biv.bek == Soldier.CampType.B)
								{
									if (dqb < F)
									{
										dql.biv.transform.localScale = dql.biv.bea * MyTween.Tween(MyTween.TweenType.EaseOutCubic, 1f, 1.2f, dqb / F);
									}
									else
									{
										dql.biv.transform.localScale = dql.biv.bea * MyTween.Tween(MyTween.TweenType.Linear, 1.2f, 1f, (dqb - F) / (dpw - F));
									}
								}
								dqh = 2;
								yield return null;
								D = Time.realtimeSinceStartup;
							}
							// Undoes the close-up. Clearing bko ends the KeepSlowSpeed or
							// IsCasting callback, and the slow-motion is cleared only if this
							// soldier is still LastSlow.
							dql.biv.U();
							dql.biv.transform.localScale = dql.biv.bea;
							dql.bko = false;
							if (dql.bkv != null)
							{
								dql.bkv.B();
							}
							if (dpx && SingletonBehaviour<LevelBehaviour>.instance.LastSlow == dql.biv)
							{
								SingletonBehaviour<LevelBehaviour>.instance.LastSlow = null;
								SingletonBehaviour<LevelBehaviour>.instance.highlight.Clear();
								SingletonBehaviour<LevelBehaviour>.instance.highlight.B();
								SingletonBehaviour<BattleCamera>.instance.A(dql.biv, 0.8f);
							}
							SingletonBehaviour<LevelBehaviour>.instance.highlight.A();
							// An abort during the close-up skips the cast but still runs the
							// cleanup.
							stopped = dqa;
						}
						if (!stopped)
						{
							dql.bkq = dql.biu.axr;
							// When CastOnTarget reports true, the cast waits at point 3 until bja
							// is 1 or less.
							if (dql.B(dpu))
							{
								while (dql.jgb())
								{
									dqh = 3;
									yield return null;
								}
							}
							// A positive bkx starts ci, which keeps bja raised for bkx seconds so
							// the final hold lasts at least that long.
							if (dql.bkx > 0f)
							{
								dql.biv.StartCoroutine(dql.jge(dql.bkx));
							}
							// NB 4 plays bjb with the frame callbacks and ties this skill to bet
							// and beu until OnAttackEnd. A non-negative bjb plays with the skill's
							// own A and H callbacks. With no animation, bja is lowered here
							// instead.
							if (dql.biu.NB == 4)
							{
								if (dql.bki != null)
								{
									dql.bki.Clear();
								}
								if (dql.biv.bet != null)
								{
									dql.biv.bet.skill = dql;
								}
								if (dql.biv.beu != null)
								{
									dql.biv.beu.skill = dql;
								}
								dql.biv.A(dql.bjb, OnAttackStart, OnAttackFrame, OnAttackEnd, false, dql.biv.AnimSpeed);
							}
							else if (dql.bjb >= 0)
							{
								dql.biv.A(dql.bjb, null, dql.A, dql.H, true, 1f);
							}
							else
							{
								dql.bja--;
							}
							dql.L();
							// G fires missiles. With an empty axt there is one missile using axi
							// and axj. Otherwise axt holds pairs of values, one pair per missile.
							// For example, [0.1, 5, 0.3, 6] starts two missiles, with
							// IncMultiSkillRound before each one.
							if (dql.biu.G)
							{
								if (dql.biu.axt.Count == 0)
								{
									dql.biv.C(false);
									dql.biv.StartCoroutine(dql.A(dpu, dql.bkw, dql.biu.axi, dql.biu.axj, dql.biv.bgk));
								}
								else
								{
									dqd = dql.biu.axt.Count;
									dql.bky = 0;
									for (dqe = 0; dqe < dqd; dqe += 2)
									{
										dql.biv.C(false);
										dql.IncMultiSkillRound();
										dql.biv.StartCoroutine(dql.A(dpu, dql.bkw, dql.biu.axt[dqe], dql.biu.axt[dqe + 1], dql.biv.bgk));
									}
								}
							}
							else if (dql.biu.NB == 3)
							{
								// With bkh set, bkf is moved onto the aim point before its test
								// starts.
								if (dql.bkh)
								{
									dql.bkf.transform.position = new Vector3(dql.bkw.x, 0f, dql.bkw.y);
									dql.A((Vector3)dql.bkw);
								}
								dql.bky = 0;
								dql.bkf.StartTest();
							}
							else if (dql.biu.F)
							{
								dql.biv.C(false);
								dql.A(dql.biu.NB, dpu, dql.biu.axm, false);
								// Only a real aim point is passed on, not the float.MaxValue
								// value.
								if (dql.bkw.x < 3.40282347E+38f)
								{
									dql.A((Vector3)dql.bkw);
								}
							}
							if (!dql.biu.J)
							{
								if (dql.biu.B)
								{
									dql.jgd(dql.biu.axm, dql.K, false, false);
								}
								if (dql.ble.summonParam != null)
								{
									dql.A(dql.bkw);
								}
							}
							// Holds at point 4 until Soldier.F fails, the owner becomes
							// controlled, or bja is 1 or less.
							while (true)
							{
								if (!Soldier.F(dql.biv))
								{
									dql.biv.B(6);
									break;
								}
								if (dql.biv.IsControlled)
								{
									dql.bkr = true;
									break;
								}
								if (dql.bja <= 1)
								{
									break;
								}
								bool interrupted = false;
								// A cast other than the active skill reads the owner's requests on
								// channel dqf. A request for the active skill's bjd ends this cast
								// and is stored in dpp and dpq so it can be restarted after
								// cleanup.
								if (dpr != dql && dpr != null)
								{
									while (((CoroutineBehaviour)dql.biv).A(dqf, out dqg, out dpq))
									{
										if (dqg == dpr.bjd)
										{
											dql.bkr = true;
											dpp = dqg;
											interrupted = true;
											break;
										}
									}
								}
								if (interrupted)
								{
									break;
								}
								dqh = 4;
								yield return null;
							}
						}
					}
				}
				// Every path reaches this point except the early exit when bkn was already set.
				dql.N();
				if (Soldier.F(dql.biv) && dql.bli != GradeType.A)
				{
					if (dql.bli == GradeType.C)
					{
						dql.biv.M();
					}
					else if (dql.bli == GradeType.B)
					{
						dql.biv.jfl(dql.biz);
						dql.biz = 0;
					}
				}
				// blh makes this V call happen only once for this skill, not once per cast.
				if (!dql.blh)
				{
					dql.blh = true;
					dql.biv.V(dql.biu.axv, dql.biu.axw);
				}
				// The interrupting skill's routine from jdw is yielded as this coroutine's last
				// step.
				if (dpp > 0)
				{
					dqh = 5;
					yield return dql.biv.jdw(dqf, dpp, dpq);
				}
			}

			[DebuggerHidden]
			public void Dispose()
			{
				dqh = -1;
			}

			[DebuggerHidden]
			public void Reset()
			{
				throw new NotSupportedException();
			}

			/// <summary>
			/// For example, a highlight scale of 0.25 plays the animation at speed 4.
			/// </summary>
			internal void ApplySlowSpeed(AnimationState state)
			{
				state.speed = 1f / dpz;
			}

			/// <summary>
			/// Keeps the animation running while bko is set. Once bko is cleared, it puts the speed
			/// back to 1 and ends.
			/// </summary>
			internal bool KeepSlowSpeed(AnimationState state)
			{
				if (dql.bko)
				{
					return true;
				}
				state.speed = 1f;
				return false;
			}

			internal bool IsCasting(AnimationState state)
			{
				return dql.bko;
			}

			/// <summary>
			/// Without a frame test, B(true) covers the whole animation.
			/// </summary>
			internal void OnAttackStart(AnimationState state)
			{
				if (dql.bki == null)
				{
					dql.biv.B(true);
				}
			}

			/// <summary>
			/// Returning false ends the frame callbacks when jfu fails. With a frame test, B is
			/// switched on at the first enabled frame and off at the first disabled one.
			/// </summary>
			internal bool OnAttackFrame(AnimationState state)
			{
				if (!dql.jfu())
				{
					return false;
				}
				if (dql.bki != null)
				{
					switch (dql.bki.Test(state.time, true))
					{
					case LocalUtils.FrameTest.Type.FirstEnable:
						dql.biv.B(true);
						dql.biv.C(false);
						break;
					case LocalUtils.FrameTest.Type.FirstDisable:
						dql.biv.B(false);
						break;
					}
				}
				return true;
			}

			/// <summary>
			/// Lowering bja here releases the final hold in Run.
			/// </summary>
			internal void OnAttackEnd()
			{
				dql.biv.B(false);
				if (dql.biv.bet != null)
				{
					dql.biv.bet.skill = null;
				}
				if (dql.biv.beu != null)
				{
					dql.biv.beu.skill = null;
				}
				dql.bja--;
			}
		}

		/// <summary>
		/// Two-step timer. The first MoveNext yields WaitForSeconds(A), and the next one zeroes
		/// dqm.bei.awc if Soldier.F holds. dqn starts at 0.
		/// </summary>
		internal sealed class cg : IDisposable, IEnumerator, IEnumerator<object>
		{
			internal float A;

			internal Soldier dqm;

			internal int dqn;

			internal object dqo;

			internal float B;

			internal Soldier dqp;

			object IEnumerator<object>.Current => dqo;

			object IEnumerator.Current => dqo;

			public bool MoveNext()
			{
				int state = dqn;
				dqn = -1;
				switch (state)
				{
				case 0:
					dqo = new WaitForSeconds(A);
					dqn = 1;
					return true;
				case 1:
					if (Soldier.F(dqm))
					{
						dqm.bei.awc = 0L;
					}
					dqn = -1;
					break;
				}
				return false;
			}

			[DebuggerHidden]
			public void Dispose()
			{
				dqn = -1;
			}

			[DebuggerHidden]
			public void Reset()
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Adds one to dqs.bja on the first step and takes it back after A seconds. Pairs of these
		/// can overlap.
		/// </summary>
		internal sealed class ci : IDisposable, IEnumerator, IEnumerator<object>
		{
			internal float A;

			internal int dqq;

			internal object dqr;

			internal float B;

			internal Skill dqs;

			object IEnumerator<object>.Current => dqr;

			object IEnumerator.Current => dqr;

			public bool MoveNext()
			{
				int state = dqq;
				dqq = -1;
				switch (state)
				{
				case 0:
					dqs.bja++;
					dqr = new WaitForSeconds(A);
					dqq = 1;
					return true;
				case 1:
					dqs.bja--;
					dqq = -1;
					break;
				}
				return false;
			}

			[DebuggerHidden]
			public void Dispose()
			{
				dqq = -1;
			}

			[DebuggerHidden]
			public void Reset()
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Callback that calls grf.A(grg) only while Soldier.F holds for grf.
		/// </summary>
		internal sealed class ok
		{
			internal Soldier grf;

			internal Skill grg;

			internal void A()
			{
				if (Soldier.F(grf))
				{
					grf.A(grg);
				}
			}
		}

		/// <summary>
		/// Finds the soldier with the lowest value across repeated A calls, so gri must start above
		/// any expected value. With B set, the value is a ratio, for example 30 / 120 = 0.25. With
		/// grh set, only soldiers with bdq set count.
		/// </summary>
		internal sealed class ol
		{
			internal bool grh;

			internal bool B;

			internal float gri;

			internal Soldier grj;

			internal void A(Soldier soldier)
			{
				if (!grh || soldier.bdq)
				{
					float value = !B ? soldier.bei.awc : (float)soldier.bei.awc / (float)soldier.bej.awc;
					if (value < gri)
					{
						grj = soldier;
						gri = value;
					}
				}
			}
		}

		/// <summary>
		/// Counts the soldiers passed in whose bdq flag is false.
		/// </summary>
		internal sealed class om
		{
			internal int grk;

			internal void A(Soldier soldier)
			{
				if (!soldier.bdq)
				{
					grk++;
				}
			}
		}

		internal sealed class oo
		{
			internal List<ParticleSystem> grl;

			internal float grm;

			internal float B;

			/// <summary>
			/// Sets playback speed and the _LocalIntensity material value on each system. It keeps
			/// the list, so the A() overload can later put the speed back to 1, and that overload
			/// needs this one to run first.
			/// </summary>
			internal void A(GameObject target, List<ParticleSystem> systems)
			{
				grl = systems;
				for (int i = grl.Count - 1; i >= 0; i--)
				{
					grl[i].playbackSpeed = grm;
					Unity45Updater.GetRenderer(grl[i]).material.SetFloat("_LocalIntensity", B);
				}
			}

			internal void A()
			{
				for (int i = grl.Count - 1; i >= 0; i--)
				{
					grl[i].playbackSpeed = 1f;
				}
			}
		}

		internal sealed partial class op
		{
			internal WarriorData grn;

			internal Vector2 gro;

			internal Vector2 B;

			internal Skill grq;

			private SummonParam grp;

			/// <summary>
			/// Runs only when the level's N flag is set. It zeroes bei.awc on the first same-camp
			/// soldier named ayc, places the summon at gro, or in front of the owner when x is
			/// float.MaxValue, and registers it with the camp's list and message 114. If grp.B is
			/// positive, it starts the cg timer.
			/// </summary>
			internal void A()
			{
				if (SingletonBehaviour<LevelBehaviour>.instance.N)
				{
					List<Soldier> soldiers = SingletonBehaviour<LevelBehaviour>.instance.C(grq.Owner.bek);
					for (int i = 0; i < soldiers.Count; i++)
					{
						if (soldiers[i].name == grn.ayc)
						{
							soldiers[i].bei.awc = 0L;
							break;
						}
					}
					if (gro.x == float.MaxValue)
					{
						gro = grq.biv.bdw + SingletonBehaviour<LevelBehaviour>.instance.jej(grq.biv.bek) + SingletonBehaviour<LevelBehaviour>.instance.jes(grq.biv.bek) * 1f;
					}
					Soldier summoned = SingletonBehaviour<LevelBehaviour>.instance.Summon(grq.Owner.bek, grn);
					summoned.beo = FightMode.Positive;
					summoned.bgg = grq.biv;
					summoned.bfo = true;
					LocalUtils.Utils.SetActive(summoned.gameObject, true);
					summoned.A(gro.x, gro.y, B);
					SingletonBehaviour<LevelBehaviour>.instance.C(grq.Owner.bek).Add(summoned);
					summoned.J();
					MsgCenterT<int>.instance.Broadcast(114, summoned);
					if (grp.B > 0f)
					{
						summoned.StartCoroutine(grq.A(summoned, grp.B));
					}
				}
			}
		}
	}

	/// <summary>
	/// Holds the owner's skills. allSkills keeps every skill built from data, and groupSkills keeps
	/// those of currentGroup, which is what every index and accessor here refers to.
	/// </summary>
	private sealed class SkillManager
	{
		private Skill primarySkill;

		private Skill secondarySkill;

		private List<Skill> allSkills;

		private List<Skill> groupSkills;

		private int currentGroup;

		private Soldier owner;

		private int typeDCount;

		private int typeCCount;

		private int typeCIndex;

		private int typeCTicks;

		private int typeDTicks;

		private int typeDIndex;

		private int selectedIndex = -1;

		/// <summary>
		/// selectedIndex indexes groupSkills. The value is null when the group is empty or nothing
		/// is selected.
		/// </summary>
		public Skill ActiveSkill => (groupSkills.Count != 0 && selectedIndex >= 0) ? groupSkills[selectedIndex] : null;

		public bool AllSkillsReady
		{
			get
			{
				for (int i = groupSkills.Count - 1; i >= 0; i--)
				{
					if (!groupSkills[i].Idle)
					{
						return false;
					}
				}
				return true;
			}
		}

		public int SkillCount => groupSkills.Count;

		public SkillManager(Soldier soldier)
		{
			owner = soldier;
			groupSkills = new List<Skill>(3);
			allSkills = new List<Skill>(9);
		}

		/// <summary>
		/// Does nothing for an unchanged group. C sets currentGroup to -1, so the first call after
		/// C always rebuilds. The primary skill's DelayTime passes to the new group's first type B
		/// skill, and the first C and D positions seed the rotations.
		/// </summary>
		public void A(int group)
		{
			if (currentGroup == group)
			{
				return;
			}
			currentGroup = group;
			float savedValue = (primarySkill != null) ? primarySkill.DelayTime : 0f;
			if (groupSkills.Count > 0)
			{
				for (int i = groupSkills.Count - 1; i >= 0; i--)
				{
					groupSkills[i].C();
				}
			}
			groupSkills.Clear();
			typeDCount = 0;
			typeCCount = 0;
			typeCIndex = -1;
			typeDIndex = -1;
			primarySkill = null;
			secondarySkill = null;
			for (int i = 0; i < allSkills.Count; i++)
			{
				if (allSkills[i].Group == group)
				{
					groupSkills.Add(allSkills[i]);
				}
			}
			for (int j = 0; j < groupSkills.Count; j++)
			{
				switch (groupSkills[j].Type)
				{
				case Skill.SkillType.C:
					typeCCount++;
					if (typeCIndex < 0)
					{
						typeCIndex = j;
					}
					break;
				case Skill.SkillType.D:
					typeDCount++;
					if (typeDIndex < 0)
					{
						typeDIndex = j;
					}
					break;
				case Skill.SkillType.B:
					if (primarySkill == null)
					{
						primarySkill = groupSkills[j];
						primarySkill.A(savedValue);
					}
					break;
				case Skill.SkillType.I:
					if (secondarySkill == null)
					{
						secondarySkill = groupSkills[j];
					}
					break;
				}
				groupSkills[j].D();
			}
		}

		/// <summary>
		/// Rebuilds from data after C. The selection is kept only when the selected entry's state
		/// is neither D nor C. With bhl above 0, skill indices wrap every three, so entry 5 gets 2.
		/// The group is 0 unless the level is in PVE_SHOWSKILL mode, where it is bhk.
		/// </summary>
		public void A(List<SkillData> skills, int selected, float value)
		{
			this.C();
			bool restoreSelected = false;
			if (skills == null || selected < 0 || selected > skills.Count - 1)
			{
				selected = -1;
			}
			else if (skills[selected].OB != SkillState.D && skills[selected].OB != SkillState.C)
			{
				selectedIndex = selected;
				restoreSelected = true;
			}
			if (skills == null || skills.Count == 0)
			{
				return;
			}
			for (int i = 0; i < skills.Count; i++)
			{
				Skill skill = new Skill(owner, owner.bel, SkillData.jeb(skills[i]), (owner.bhl > 0) ? (i % 3) : i, skills[i].OB == SkillState.B);
				allSkills.Add(skill);
			}
			A((SingletonBehaviour<LevelBehaviour>.instance.A != LevelBehaviour.Mode.PVE_SHOWSKILL) ? 0 : owner.bhk);
			if (restoreSelected)
			{
				// selectedIndex was checked against the full skill list, so it is mapped to the
				// selected skill's position in groupSkills, or -1 if that group lacks it.
				selectedIndex = groupSkills.IndexOf(allSkills[selectedIndex]);
				if (selectedIndex >= 0)
				{
					groupSkills[selectedIndex].A(value);
				}
			}
		}

		/// <summary>
		/// Uses the first type J skill in the group and starts jdw on channel 6 with its interval.
		/// The result is null when there is none.
		/// </summary>
		public Coroutine A()
		{
			Skill skill = null;
			for (int i = 0; i < groupSkills.Count; i++)
			{
				if (groupSkills[i].Type == Skill.SkillType.J)
				{
					skill = groupSkills[i];
					break;
				}
			}
			return (skill != null) ? owner.StartCoroutine(owner.jdw(6, skill.Interval)) : null;
		}

		public Coroutine jgg(int slot)
		{
			Skill skill = null;
			for (int i = 0; i < groupSkills.Count; i++)
			{
				if (groupSkills[i].Type == Skill.SkillType.K)
				{
					skill = groupSkills[i];
					break;
				}
			}
			return (skill != null) ? owner.StartCoroutine(owner.jdw(slot, skill.Interval)) : null;
		}

		public void A(float value)
		{
			if (primarySkill != null)
			{
				primarySkill.D(value);
			}
		}

		public void jgj()
		{
			if (primarySkill != null)
			{
				primarySkill.P();
			}
		}

		public void B(float value)
		{
			if (primarySkill != null)
			{
				primarySkill.E(value);
			}
		}

		public void B()
		{
			if (primarySkill != null)
			{
				primarySkill.Q();
			}
		}

		public void C(float value)
		{
			if (secondarySkill != null)
			{
				secondarySkill.C(value);
			}
		}

		/// <summary>
		/// Calls E on every skill and resets all lists, counters and the selection, so the next
		/// A(int) rebuilds.
		/// </summary>
		public void C()
		{
			for (int i = 0; i < allSkills.Count; i++)
			{
				allSkills[i].E();
			}
			allSkills.Clear();
			groupSkills.Clear();
			typeDCount = 0;
			typeCCount = 0;
			typeCTicks = 0;
			typeDTicks = 0;
			typeCIndex = -1;
			typeDIndex = -1;
			selectedIndex = -1;
			primarySkill = null;
			currentGroup = -1;
		}

		/// <summary>
		/// Calls G on each skill that is neither C nor D and whose jft is true. The selected skill
		/// is skipped unless the owner's bfo is set.
		/// </summary>
		public void Update()
		{
			for (int i = 0; i < groupSkills.Count; i++)
			{
				if (i != selectedIndex || owner.bfo)
				{
					if (groupSkills[i].Type != Skill.SkillType.D && groupSkills[i].Type != Skill.SkillType.C && groupSkills[i].jft())
					{
						groupSkills[i].G();
					}
				}
			}
		}

		/// <summary>
		/// The skill is due only when the tick count equals its interval exactly, and the count
		/// then restarts.
		/// </summary>
		private bool IsTypeDDue(int index)
		{
			int interval = (int)groupSkills[index].Interval;
			if (typeDTicks == interval)
			{
				typeDTicks = 0;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Call once per tick. It returns the due type D skill's interval, or -1. With two D skills
		/// at positions 0 and 2 with intervals 2 and 3, tick 2 returns 2 and moves to position 2,
		/// and three ticks later it returns 3 and wraps to 0.
		/// </summary>
		public int jgk()
		{
			if (typeDCount == 0)
			{
				return -1;
			}
			typeDTicks++;
			if (typeDCount == 1)
			{
				return IsTypeDDue(typeDIndex) ? groupSkills[typeDIndex].Interval : (-1);
			}
			if (!IsTypeDDue(typeDIndex))
			{
				return -1;
			}
			int result = groupSkills[typeDIndex].Interval;
			do
			{
				typeDIndex = (typeDIndex + 1) % groupSkills.Count;
			}
			while (groupSkills[typeDIndex].Type != Skill.SkillType.D);
			return result;
		}

		private bool IsTypeCDue(int index)
		{
			int interval = (int)groupSkills[index].Interval;
			if (typeCTicks == interval)
			{
				typeCTicks = 0;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same rotation as jgk, for the type C skills with their own tick count and position.
		/// </summary>
		public int jgl()
		{
			if (typeCCount == 0)
			{
				return -1;
			}
			typeCTicks++;
			if (typeCCount == 1)
			{
				return IsTypeCDue(typeCIndex) ? groupSkills[typeCIndex].Interval : (-1);
			}
			if (!IsTypeCDue(typeCIndex))
			{
				return -1;
			}
			int result = (int)groupSkills[typeCIndex].Interval;
			do
			{
				typeCIndex = (typeCIndex + 1) % groupSkills.Count;
			}
			while (groupSkills[typeCIndex].Type != Skill.SkillType.C);
			return result;
		}

		public void D()
		{
			for (int i = 0; i < groupSkills.Count; i++)
			{
				groupSkills[i].F();
			}
		}

		/// <summary>
		/// Adds up each skill's loss range. For unselected C skills (interval) and D skills
		/// (interval × owner.bdv), the incoming third and fourth are scaled by (total − count) /
		/// total. For example, one C skill of interval 4 scales by 3/4 before the sums are added.
		/// </summary>
		public void E(ref float first, ref float second, ref float third, ref float fourth)
		{
			float sumFirst = 0f;
			float sumSecond = 0f;
			int cycleTotal = 0;
			int cycledSkills = 0;
			for (int i = 0; i < groupSkills.Count; i++)
			{
				float partFirst;
				float partSecond;
				float partThird;
				groupSkills[i].A(out partFirst, out partSecond, out partThird);
				if (i != selectedIndex)
				{
					if (groupSkills[i].Type == Skill.SkillType.C)
					{
						cycledSkills++;
						cycleTotal += groupSkills[i].Interval;
					}
					else if (groupSkills[i].Type == Skill.SkillType.D)
					{
						cycledSkills++;
						cycleTotal += groupSkills[i].Interval * owner.bdv;
					}
				}
				sumFirst += partFirst;
				sumSecond += partSecond;
			}
			if (cycleTotal > 0)
			{
				third = third * (cycleTotal - cycledSkills) / cycleTotal + sumFirst;
				fourth = fourth * (cycleTotal - cycledSkills) / cycleTotal + sumSecond;
			}
			else
			{
				third += sumFirst;
				fourth += sumSecond;
			}
		}

		public Skill jgi(int index)
		{
			return groupSkills[index];
		}
	}

	/// <summary>
	/// Each key's row holds eight clip-name and delay pairs in sixteen columns. An empty name
	/// leaves that clip null, and a delay that cannot be parsed becomes 0.
	/// </summary>
	private sealed class DubManager
	{
		private AudioClip firstClip;

		private float firstDelay;

		private AudioClip secondClip;

		private float secondDelay;

		private AudioClip thirdClip;

		private float thirdDelay;

		private AudioClip fourthClip;

		private float fourthDelay;

		private AudioClip fifthClip;

		private float fifthDelay;

		private AudioClip sixthClip;

		private float sixthDelay;

		private AudioClip seventhClip;

		private float seventhDelay;

		private AudioClip eighthClip;

		private float eighthDelay;

		private AudioSource audioSource;

		public DubManager(string key, AudioSource source)
		{
			IResTable resTable = ResTableContainer.jgv("dub_res");
			string[] rowAll = resTable.GetRowAll(key);
			if (rowAll != null)
			{
				if (!string.IsNullOrEmpty(rowAll[0]))
				{
					firstClip = (AudioClip)SingletonBehaviour<ObjectCache>.instance.SharedObject(rowAll[0]);
					firstDelay = LocalUtils.Utils.TryParse(rowAll[1], 0f);
				}
				if (!string.IsNullOrEmpty(rowAll[2]))
				{
					secondClip = (AudioClip)SingletonBehaviour<ObjectCache>.instance.SharedObject(rowAll[2]);
					secondDelay = LocalUtils.Utils.TryParse(rowAll[3], 0f);
				}
				if (!string.IsNullOrEmpty(rowAll[4]))
				{
					thirdClip = (AudioClip)SingletonBehaviour<ObjectCache>.instance.SharedObject(rowAll[4]);
					thirdDelay = LocalUtils.Utils.TryParse(rowAll[5], 0f);
				}
				if (!string.IsNullOrEmpty(rowAll[6]))
				{
					fourthClip = (AudioClip)SingletonBehaviour<ObjectCache>.instance.SharedObject(rowAll[6]);
					fourthDelay = LocalUtils.Utils.TryParse(rowAll[7], 0f);
				}
				if (!string.IsNullOrEmpty(rowAll[8]))
				{
					fifthClip = (AudioClip)SingletonBehaviour<ObjectCache>.instance.SharedObject(rowAll[8]);
					fifthDelay = LocalUtils.Utils.TryParse(rowAll[9], 0f);
				}
				if (!string.IsNullOrEmpty(rowAll[10]))
				{
					sixthClip = (AudioClip)SingletonBehaviour<ObjectCache>.instance.SharedObject(rowAll[10]);
					sixthDelay = LocalUtils.Utils.TryParse(rowAll[11], 0f);
				}
				if (!string.IsNullOrEmpty(rowAll[12]))
				{
					seventhClip = (AudioClip)SingletonBehaviour<ObjectCache>.instance.SharedObject(rowAll[12]);
					seventhDelay = LocalUtils.Utils.TryParse(rowAll[13], 0f);
				}
				if (!string.IsNullOrEmpty(rowAll[14]))
				{
					eighthClip = (AudioClip)SingletonBehaviour<ObjectCache>.instance.SharedObject(rowAll[14]);
					eighthDelay = LocalUtils.Utils.TryParse(rowAll[15], 0f);
				}
			}
			audioSource = source;
		}

		public void A()
		{
			audioSource.Stop();
		}

		/// <summary>
		/// Plays the first clip at volume 0.8 and returns its length in seconds, not counting the
		/// delay. Returns 0 when there is no clip or sound is off.
		/// </summary>
		public float jgm()
		{
			if (firstClip != null && SingletonBehaviour<AudioManager>.instance.SoundEnabled)
			{
				audioSource.clip = firstClip;
				audioSource.volume = 0.8f;
				audioSource.PlayDelayed(firstDelay);
				return audioSource.clip.length;
			}
			return 0f;
		}

		public void B()
		{
			if (secondClip != null && SingletonBehaviour<AudioManager>.instance.SoundEnabled)
			{
				audioSource.clip = secondClip;
				audioSource.volume = 0.8f;
				audioSource.PlayDelayed(secondDelay);
			}
		}

		/// <summary>
		/// Dub types 0, 1, 2 and 16 pick the third to sixth clips, played at volume 0.3. Any other
		/// value plays nothing.
		/// </summary>
		public void A(int dubType)
		{
			if (!SingletonBehaviour<AudioManager>.instance.SoundEnabled)
			{
				return;
			}
			AudioClip audioClip = null;
			float delay = 0f;
			int kind = dubType;
			switch (kind)
			{
			case 0:
				if (thirdClip != null)
				{
					audioClip = thirdClip;
					delay = thirdDelay;
				}
				break;
			case 1:
				if (fourthClip != null)
				{
					audioClip = fourthClip;
					delay = fourthDelay;
				}
				break;
			case 2:
				if (fifthClip != null)
				{
					audioClip = fifthClip;
					delay = fifthDelay;
				}
				break;
			case 16:
				if (sixthClip != null)
				{
					audioClip = sixthClip;
					delay = sixthDelay;
				}
				break;
			}
			if (audioClip != null)
			{
				audioSource.volume = 0.3f;
				audioSource.clip = audioClip;
				audioSource.PlayDelayed(delay);
			}
		}

		public void C()
		{
			if (seventhClip != null && SingletonBehaviour<AudioManager>.instance.SoundEnabled)
			{
				audioSource.volume = 0.3f;
				audioSource.clip = seventhClip;
				audioSource.PlayDelayed(seventhDelay);
			}
		}

		public void D()
		{
			if (eighthClip != null && SingletonBehaviour<AudioManager>.instance.SoundEnabled)
			{
				audioSource.volume = 0.8f;
				audioSource.clip = eighthClip;
				audioSource.PlayDelayed(eighthDelay);
			}
		}
	}
}
