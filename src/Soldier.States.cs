/*
 * Runs a soldier's per-frame behaviour as coroutines, each draining signals on its own channel:
 * jdz looks for something to engage, jeb feeds the steering object beg a target position or
 * direction, jea alternates side-stepping with standing, jdw compares bei.awc against fractions of
 * bej.awc, and jec moves a spawned effect toward a point. Each loop drains queued signals with
 * A(channel, ...) at the start of a frame. It hands control on by posting a signal number through
 * B and exiting, and yields once per frame. They share bgu, bhg, bha, bec and beg, so exiting
 * states restore bec and usually bgu before the next state reads them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LocalUtils.AdditionalMath;
using LocalUtils;

public sealed partial class Soldier : AnimationBehaviour {

	/// <summary>
	/// Runs until Z turns false, then posts signal 6 and ends. bgi is reset to A on every entry, so
	/// both health stages are checked again from the first.
	/// </summary>
	private IEnumerator jdw(int channel, params object[] args) {
		bgi = DoorIdleState.A;
		while (true) {
			if (!Z) {
				this.B(6, new object[] {});
				yield break;
			}
			int signal;
			// Drains every queued signal for this channel, with out args replacing the parameter.
			// A signal accepted by A(signal) runs a nested jdw, and the rest of the queue waits
			// for the next frame.
			while (this.A(channel, out signal, out args)) {
				if (this.A(signal)) {
					yield return jdw(channel, signal, new object[] {});
					break;
				}
			}
			// Keeps bhg pointing at bhf whenever F accepts bhf, so later states start with it as
			// the current target.
			if (F(bhf)) {
				bhg = bhf;
			}
			// Each stage fires once, in order. With bej.awc = 1000, bei.awc at 650 calls A(0, ...)
			// and moves to B, and a later 350 calls A(1, ...) and moves to C, which has no case
			// and stays. A direct drop to 350 still takes two frames, one per stage.
			switch (bgi) {
				case DoorIdleState.A: {
					if (bei.awc < bej.awc * 0.7f) {
						A(0, false, true);
						bgi = DoorIdleState.B;
					}
					break;
				}
				case DoorIdleState.B: {
					if (bei.awc < bej.awc * 0.4f) {
						A(1, false, true);
						bgi = DoorIdleState.C;
					}
					break;
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// In Passive and PVZ modes, a soldier for which L is false is sent back with signal 8 and
	/// MoveState.D at once.
	/// </summary>
	private IEnumerator jdz(int channel, params object[] args) {
		if (beo == FightMode.Passive || beo == FightMode.PVZ) {
			if (!L) {
				this.B(8, new object[] { MoveState.D });
				yield break;
			}
		}
		bhg = null;
		while (true) {
			if (!Z) {
				this.B(6, new object[] {});
				yield break;
			}
			int signal;
			while (this.A(channel, out signal, out args)) {
				// Signal 8 is forwarded to B with its arguments and ends this state.
				if (signal == 8) {
					this.B(signal, args);
					yield break;
				}
				if (this.A(signal)) {
					yield return jdw(channel, signal, new object[] {});
					break;
				}
			}
			// Candidates are tried in order, and the first hit posts a signal and exits. Passive
			// checks only jfd and skips the nearest search. PVZ first takes the bhg of the last
			// entry in LevelBehaviour.C(bek) that passes F. Then come jfa's result and bhf when E
			// accepts it. With nothing found it calls A(6, true, true) and keeps waiting.
			if (!IsBusy) {
				var check_nearest = true;
				switch (beo) {
					case FightMode.Passive: {
						var hard = jfd();
						if (D(hard)) {
							this.B(5, new object[] { hard });
							yield break;
						}
						check_nearest = false;
						break;
					}
					case FightMode.PVZ: {
						var enemy_list = SingletonBehaviour<LevelBehaviour>.instance.C(bek);
						for (int i = enemy_list.Count - 1; i >= 0; i--) {
							if (F(enemy_list[i].bhg)) {
								this.B(8, new object[] { MoveState.C, enemy_list[i].bhg });
								yield break;
							}
						}
						break;
					}
				}
				if (check_nearest) {
					var nearest = jfa();
					if (D(nearest)) {
						this.B(8, new object[] { MoveState.C, nearest });
						yield break;
					}
				}
				if (E(bhf)) {
					this.B(8, new object[] { MoveState.C, bhf });
					yield break;
				}
				A(6, true, true);
			}
			yield return null;
			// bha accumulates seconds spent waiting here; jea resets it on entry.
			bha += Time.deltaTime;
		}
	}

	/// <summary>
	/// If args[0] is not a Soldier, enemy is null and the MoveState.C branch treats the target as
	/// gone. bec is raised to 1.2 × MoveSpeed here and set back to MoveSpeed on every exit.
	/// </summary>
	private IEnumerator jea(int channel, params object[] args) {
		bha = 0f;
		var enemy = args[0] as Soldier;
		var up_axis = SingletonBehaviour<LevelBehaviour>.instance.jej(bek);
		Vector2 axis_a, axis_b;
		// axis_b is up_axis flipped into the half-plane axis_a points into, and Mathf.Sign gives 1
		// for zero. For example, axis_a = (0.6, -0.8) and up_axis = (0, 1) give a dot of -0.8, so
		// axis_b = (0, -1).
		switch (bgu) {
			case MoveState.C: {
				axis_a = F(enemy) ? (enemy.bdw - bdw).normalized : up_axis;
				axis_b = Mathf.Sign(Vector2.Dot(axis_a, up_axis)) * up_axis;
				break;
			}
			case MoveState.D: {
				axis_a = (bdy - bdw).normalized;
				axis_b = Mathf.Sign(Vector2.Dot(axis_a, up_axis)) * up_axis;
				break;
			}
			default: {
				axis_a = up_axis;
				axis_b = up_axis;
				break;
			}
		}
		// A true session_axis means the soldier stands with A(6, ...) instead of steering. A
		// locked soldier starts moving and alternates: it moves until dec_count exceeds 4, then
		// stands for more than 8 × (1 + dec_mark) frames. dec_mark grows after each stand, so
		// stands last 9, 17, 25 frames and so on.
		var priority_axis = IsLocked;
		var session_axis = !priority_axis;
		bool is_left;
		var step = A(axis_a, out is_left);
		bdz = step * this.MoveSpeed;
		// pattern_count counts consecutive moving frames with bgs set, dec_count counts side-step
		// reversals, and priority_count counts standing frames.
		var pattern_count = 0;
		var dec_count = 0;
		var priority_count = 0;
		var dec_mark = 0;
		bec = this.MoveSpeed * 1.2f;
		var frame_mask_edge = SingletonBehaviour<LevelBehaviour>.instance.mapWidth;
		var no_turn_remark = false;
		while (true) {
			if (!Z) {
				this.B(6, new object[] {});
				break;
			}
			int signal;
			while (this.A(channel, out signal, out args)) {
				// Signal 8 restores bec and bgu itself because yield break skips the cleanup after
				// the loop.
				if (signal == 8) {
					bec = this.MoveSpeed;
					bgu = MoveState.A;
					this.B(signal, args);
					yield break;
				}
				if (this.A(signal)) {
					yield return jdw(channel, signal, new object[] {});
					break;
				}
			}
			if (!IsBusy) {
				var stop = false;
				switch (bgu) {
					// With a live enemy, C(enemy) posts 5 and a failed B(enemy) restarts movement
					// toward it with signal 8. When enemy.P is set, the heading is re-aimed and
					// step recomputed with M. Without one, the fight mode chooses MoveState.B,
					// MoveState.D or signal 4.
					case MoveState.C: {
						if (F(enemy)) {
							if (C(enemy)) {
								this.B(5, new object[] { enemy });
								stop = true;
							} else if (!B(enemy)) {
								this.B(8, new object[] { MoveState.C, enemy });
								stop = true;
							} else if (enemy.P) {
								axis_a = (enemy.bdw - bdw).normalized;
								step = M(axis_a, is_left);
							}
						} else {
							switch (beo) {
								case FightMode.Positive: {
									this.B(8, new object[] { MoveState.B });
									break;
								}
								case FightMode.Passive:
								case FightMode.PVZ: {
									this.B(8, new object[] { MoveState.D });
									break;
								}
								default: {
									this.B(4, new object[] {});
									break;
								}
							}
							stop = true;
						}
						break;
					}
					case MoveState.D: {
						if (L) {
							this.B(4, new object[] {});
							stop = true;
							break;
						}
						// dot is taken before normalising, so the -5 threshold is a world distance
						// along axis_b. Once bdy lies more than 5 units behind it, axis_b is
						// reversed.
						axis_a = bdy - bdw;
						var dot = Vector2.Dot(axis_a, axis_b);
						var mag = axis_a.magnitude;
						axis_a /= mag;
						step = A(axis_a, out is_left);
						// A receives the full distance to bdy as its length; when it fails, signal
						// 8 restarts movement with the same bgu and enemy.
						if (!A(axis_a, mag)) {
							this.B(8, new object[] { bgu, enemy });
							stop = true;
						} else {
							if (dot < -5f) {
								axis_b = -axis_b;
							}
						}
						break;
					}
					default: {
						if (!A(axis_a, 2f)) {
							this.B(8, new object[] { bgu, enemy });
							stop = true;
						}
						break;
					}
				}
				if (stop) {
					break;
				}
				// Scans the jer(bek) list from the end, skipping the current enemy and any that D
				// rejects. The first that C accepts gets signal 5. Elite ones (bdq) are skipped
				// while the level's G is set, and so are ones whose offset along up_axis is at
				// least ben. The first failing B gets a new MoveState.C run. Any other has a 30%
				// chance of becoming the enemy, which ends the scan.
				var all_enemies = SingletonBehaviour<LevelBehaviour>.instance.jer(bek);
				for (int i = all_enemies.Count - 1; i >= 0; i--) {
					if (all_enemies[i] == enemy || !D(all_enemies[i])) {
						continue;
					}
					if (C(all_enemies[i])) {
						this.B(5, new object[] { all_enemies[i] });
						stop = true;
						break;
					}
					if (SingletonBehaviour<LevelBehaviour>.instance.G && all_enemies[i].bdq) {
						continue;
					}
					var dot = Vector2.Dot(all_enemies[i].bdw - bdw, up_axis);
					if (dot >= ben) {
						continue;
					}
					if (!B(all_enemies[i])) {
						this.B(8, new object[] { MoveState.C, all_enemies[i] });
						stop = true;
						break;
					}
					if (UnityEngine.Random.Range(0f, 1f) < 0.3f) {
						enemy = all_enemies[i];
						axis_a = (enemy.bdw - bdw).normalized;
						step = A(axis_a, out is_left);
						break;
					}
				}
				if (stop) {
					break;
				}
				// Direction priority is axis_b first, when A rejects it at length 2 and either bgu
				// is D or B or the enemy lies no more than 3 units behind along axis_b. Next is
				// axis_a, when A rejects it and bgu is C. Otherwise the side step is used,
				// reversed after more than 5 consecutive bgs frames or when |bdw.x| exceeds
				// mapWidth.
				if (!session_axis) {
					var axis_same_direction = false;
					if (!A(axis_b, 2f)) {
						if (bgu == MoveState.D || bgu == MoveState.B) {
							axis_same_direction = true;
						} else if (F(enemy) && Vector2.Dot(enemy.bdw - bdw, axis_b) > -3f) {
							axis_same_direction = true;
						}
					}
					if (axis_same_direction) {
						beg.jgs(axis_b);
					} else if (!A(axis_a, 2f) && bgu == MoveState.C) {
						beg.jgs(axis_a);
					} else {
						if (pattern_count > 5 || Mathf.Abs(bdw.x) > frame_mask_edge) {
							step = -step;
							is_left = !is_left;
							dec_count++;
							pattern_count = 0;
						}
						beg.jgs(step);
					}
					beg.Update(null);
					jfb();
					A(13, false, true);
					if (bgs) {
						pattern_count++;
					} else {
						pattern_count = 0;
					}
					// A locked soldier switches to standing after more than 4 reversals; others
					// switch after more than 12 consecutive bgs frames.
					session_axis = !priority_axis ? pattern_count > 12 : dec_count > 4;
					no_turn_remark = false;
				} else {
					A(6, false, true);
					// Limits the facing change to the first standing frame after each moving
					// stretch.
					if (!no_turn_remark) {
						no_turn_remark = true;
						if (F(enemy)) {
							transform.rotation = Quaternion.LookRotation(Utils.ToVec3(enemy.bdw - bdw));
						} else {
							transform.rotation = Quaternion.LookRotation(Utils.ToVec3(up_axis));
						}
					}
					if (priority_axis) {
						priority_count++;
						if (priority_count > 8 * (1 + dec_mark)) {
							dec_mark++;
							session_axis = false;
							pattern_count = 0;
							dec_count = 0;
							priority_count = 0;
						}
					}
				}
			}
			yield return null;
		}
		// Reached after a break, either from stop or a failed Z check.
		bec = this.MoveSpeed;
		bgu = MoveState.A;
	}

	/// <summary>
	/// args[0] is the MoveState, and for MoveState.C args[1] must be a Soldier. bdz is seeded
	/// toward that soldier or along up_axis at MoveSpeed.
	/// </summary>
	private IEnumerator jeb(int channel, params object[] args) {
		bgu = (MoveState)args[0];
		if (bgu == MoveState.C) {
			bhg = (Soldier)args[1];
			bdz = (bhg.bdw - bdw).normalized * this.MoveSpeed;
		} else {
			bhg = null;
			bdz = SingletonBehaviour<LevelBehaviour>.instance.jej(bek) * this.MoveSpeed;
		}
		bgs = false;
		var frame_count = 0;
		var no_move_counter = 0;
		bgt = true;
		var frame_mask_edge = SingletonBehaviour<LevelBehaviour>.instance.mapWidth;
		var up_axis = SingletonBehaviour<LevelBehaviour>.instance.jej(bek);
		// reset_frame is the threshold for both counters. More than 8 consecutive bgs frames post
		// signal 7, and a hold lasts until no_move_counter passes 8.
		var reset_frame = 8;
		var reseted = false;
		// The formation spacing block below is off in PVE_LIMIT_WORLDBOSS mode.
		var first_reset = !(SingletonBehaviour<LevelBehaviour>.instance.A == LevelBehaviour.Mode.PVE_LIMIT_WORLDBOSS);
		while (true) {
			if (!Z) {
				this.B(6, new object[] {});
				yield break;
			}
			var stop = false;
			int signal;
			while (this.A(channel, out signal, out args)) {
				if (signal == 4) {
					this.B(signal, args);
					stop = true;
					break;
				}
				// Signal 8 retargets in place without leaving the state; bhg is kept only for
				// MoveState.C.
				if (signal == 8) {
					bgu = (MoveState)args[0];
					bhg = bgu != MoveState.C ? null : (Soldier)args[1];
					break;
				}
				if (this.A(signal)) {
					yield return jdw(channel, signal, new object[] {});
					break;
				}
			}
			if (stop) {
				break;
			}
			if (!IsBusy) {
				// C(bhg) posts 5. When P is false and bhg.bgn exceeds 2, jfa's result replaces
				// bhg, or signal 4 is posted if that soldier fails Z.
				if (F(bhg)) {
					if (C(bhg)) {
						this.B(5, new object[] { bhg });
						stop = true;
					} else if (!P && bhg.bgn > 2) {
						var nearby = jfa();
						if (F(nearby)) {
							if (!nearby.Z) {
								this.B(4, new object[] {});
								stop = true;
							} else {
								bhg = nearby;
							}
						}
					}
				} else {
					// Passive takes bhf when E accepts it and otherwise uses MoveState.D. PVZ
					// borrows the bhg of the last listed entry that passes F. Failing those, jfa's
					// result is chased, and with none the fight mode picks B, D or signal 4.
					bhg = null;
					var neighbour = false;
					switch (beo) {
						case FightMode.Passive: {
							if (E(bhf)) {
								bhg = bhf;
								bgu = MoveState.C;
							} else {
								bgu = MoveState.D;
							}
							neighbour = true;
							break;
						}
						case FightMode.PVZ: {
							var enemy_list = SingletonBehaviour<LevelBehaviour>.instance.C(bek);
							for (int i = enemy_list.Count - 1; i >= 0; i--) {
								if (F(enemy_list[i].bhg)) {
									bhg = enemy_list[i].bhg;
									bgu = MoveState.C;
									neighbour = true;
									break;
								}
							}
							break;
						}
					}
					if (!neighbour) {
						var enemy = jfa();
						if (F(enemy)) {
							if (!enemy.Z) {
								this.B(4, new object[] {});
								stop = true;
							} else {
								bhg = enemy;
								bgu = MoveState.C;
							}
						} else {
							switch (beo) {
								case FightMode.Positive: {
									bgu = MoveState.B;
									break;
								}
								case FightMode.Passive:
								case FightMode.PVZ: {
									bgu = MoveState.D;
									break;
								}
								default: {
									this.B(4, new object[] {});
									stop = true;
									break;
								}
							}
						}
					}
				}
				if (stop) {
					break;
				}
				// bgt is still last frame's value here, so a held soldier checks jfd every frame.
				if (frame_count > reset_frame || !bgt) {
					var hard = jfd();
					if (F(hard)) {
						this.B(5, new object[] { hard });
						break;
					}
				}
				// reseted keeps bgu from being reset to A on exit, so the handler of signal 7 sees
				// the current MoveState.
				if (frame_count > reset_frame) {
					this.B(7, new object[] { bhg });
					reseted = true;
					break;
				}
				// For example, a formation check sets bgt false while no_move_counter is 0, making
				// it 1. The formula then keeps bgt false for counts 1 to 8 and true at 9, so the
				// hold lasts nine frames. Any moving frame resets the counter.
				bgt = no_move_counter == 0 || no_move_counter > reset_frame;
				// Offsets are projections on up_axis corrected by the bdx difference. Back-row
				// soldiers hold within 1 unit of a moving up. bdq soldiers hold within 3 and pass
				// up's or special's y to beg.C when those lead by more than 4.5 or 1.5. Others
				// hold when over 5 ahead of up and pass down's y when it leads by more than 1.5.
				if (first_reset && bek == WorldEntry.Category.PVE_MAIN && IsSpread && bgu == MoveState.B && no_move_counter < 90) {
					Soldier up, down, special;
					A(out up, out down, out special);
					if (IsBackRow) {
						if (up != null && up.bgu != MoveState.A) {
							var up_local_posy = Vector2.Dot(up.bdw - bdw, up_axis) - up.bdx + bdx;
							if (up_local_posy < 1f) {
								bgt = false;
							}
						}
					} else {
						if (bdq) {
							if (up != null && up.bgu != MoveState.A) {
								var up_local_posy = Vector2.Dot(up.bdw - bdw, up_axis) - up.bdx + bdx;
								if (up_local_posy < 3f) {
									bgt = false;
								} else if (up_local_posy > 4.5f && special == this) {
									beg.C(up.bdw.y);
								}
							}
							if (special != this && bgt) {
								var down_local_posy = Vector2.Dot(special.bdw - bdw, up_axis) - special.bdx + bdx;
								if (down_local_posy > 1.5f) {
									beg.C(special.bdw.y);
								}
							}
						} else {
							if (up != this) {
								var local_posy = Vector2.Dot(bdw - up.bdw, up_axis) - bdx + up.bdx;
								if (local_posy > 5f) {
									bgt = false;
								}
							}
							if (down != this && bgt) {
								var local_posy = Vector2.Dot(down.bdw - bdw, up_axis) - down.bdx + bdx;
								if (local_posy > 1.5f) {
									beg.C(down.bdw.y);
								}
							}
						}
					}
				}
				// bgv forces a hold until no_move_counter reaches 8, then clears itself.
				if (bgv) {
					if (no_move_counter < reset_frame) {
						bgt = false;
					} else {
						bgv = false;
					}
				}
				if (!bgt) {
					A(6, false, true);
					no_move_counter++;
				} else {
					// MoveState.B steers along up_axis, calling beg.B(bfj) first when the level's
					// E(bek) holds. MoveState.C steers at bhg and falls back by fight mode when D
					// rejects it. MoveState.D steers at bdy until L holds, then faces up_axis and
					// posts 4.
					switch (bgu) {
						case MoveState.B: {
							if (SingletonBehaviour<LevelBehaviour>.instance.E(bek)) {
								beg.B(bfj);
							}
							beg.jgq(up_axis);
							break;
						}
						case MoveState.C: {
							if (D(bhg)) {
								beg.jgn(bhg.bdw);
							} else {
								bhg = null;
								switch (beo) {
									case FightMode.Positive: {
										bgu = MoveState.B;
										break;
									}
									case FightMode.Passive:
									case FightMode.PVZ: {
										bgu = MoveState.D;
										break;
									}
									default: {
										this.B(4, new object[] {});
										stop = true;
										break;
									}
								}
							}
							break;
						}
						case MoveState.D: {
							if (L) {
								transform.rotation = Quaternion.LookRotation(Utils.ToVec3(up_axis));
								this.B(4, new object[] {});
								stop = true;
								break;
							}
							beg.jgn(bdy);
							break;
						}
					}
					if (stop) {
						break;
					}
					beg.jgr(-frame_mask_edge, frame_mask_edge);
					beg.Update(null);
					jfb();
					A(13, false, true);
					// For example, nine bgs frames in a row make frame_count 9, which exceeds
					// reset_frame on the next frame.
					if (bgs) {
						frame_count++;
					} else {
						frame_count = 0;
					}
					no_move_counter = 0;
				}
			}
			yield return null;
			if (bgu == MoveState.B) {
				bha += Time.deltaTime;
			} else {
				bha = 0f;
			}
		}
		// Runs only after a break, not after the yield break on a failed Z.
		bec = this.MoveSpeed;
		if (!reseted) {
			bgu = MoveState.A;
		}
		bgv = false;
	}

	/// <summary>
	/// The spawn callback wraps the effect in a FlyBinder owned by this soldier and stamped with
	/// bgk. A positive projectileRange selects the gravity solver, otherwise the direct one. The
	/// solver moves the effect each frame for at most 2.5 seconds or until the binder is disabled,
	/// and the binder is then disabled.
	/// </summary>
	private IEnumerator jec(int effect_id, Vector3 target) {
		FlyBinder owner = null;
		var e = A(effect_id, bew.position, (GameObject v, List<ParticleSystem> particles) => { owner = FlyBinder.Decorate(v); owner.SetOwner(this); owner.IsEnabled = true; owner.round = bgk; }, () => owner == null || !owner.IsEnabled, null);
		FlySolver solver;
		if (projectileRange > 0f) {
			solver = new GravityFlySolver(this, target);
		} else {
			solver = new DirectFlySolver(this, target);
		}
		var clock = Time.time;
		do {
			solver.Update(e.transform);
			yield return null;
		} while (Time.time - clock < 2.5f && owner.IsEnabled);
		if (owner != null) {
			owner.IsEnabled = false;
		}
	}
}
