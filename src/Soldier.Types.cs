/*
 * Declares the nested types of Soldier: enums whose named aliases share values with their letter
 * members, a bone collector, animation callbacks for melee hits and attack sounds, and tint
 * faders. The callback objects keep a back-reference to their owner. They act only while the owner
 * passes the attack guard they share, and on completion they move its attack state to A or C.
 */
using System.Collections.Generic;
using UnityEngine;
using LocalUtils;

/// <summary>
/// 士兵行为集合
/// </summary>
public sealed partial class Soldier : AnimationBehaviour
{
	enum DieType
	{
		A,
		B,
		C,
		D,
		E,
		/// <summary>
		/// Aliases reuse the letter values, so DieType.Push and DieType.B compare equal.
		/// </summary>
		Action = A, Push = B, PushTo = C, Down = D, DownTo = E
	}

	public enum CampType
	{
		A,
		B,
		HERO = A, Red = A, Enemy = B
	}

	public enum DamType
	{
		A,
		B,
		C
	}

	enum ShaderType
	{
		A,
		B,
		C,
		D,
		Normal = A, Tinted = B, Transparient = C, PureBlack = D
	}

	public enum MoveState
	{
		A,
		B,
		C,
		D,
		/// <summary>
		/// NORMAL_ADD and NORMAL_RET equal B and D, the values the movement coroutines switch on.
		/// </summary>
		NORMAL_ADD = B, NORMAL_RET = D
	}

	public enum HitDamType
	{
		A,
		B,
		C,
		None = A
	}

	enum DoorIdleState
	{
		A,
		B,
		C
	}

	enum HitBySkillState
	{
		A,
		B,
		C,
		D,
		E,
		RemoveOp,
		RemoveOnlyWeapon,
		None = A, Untoughable = B, KnockDown = C, KnockUp = D, Move = E
	}

	enum HitReactionType
	{
		A,
		B,
		C,
		D,
		E,
		None = A, Repel = B, RepelFrom = C, Op = D, Weapon = E
	}

	enum AttackState
	{
		A,
		B,
		C
	}

	enum FlyTargetType
	{
		A,
		B,
		C
	}

#region Init

	private sealed partial class od
	{
		internal Soldier gqq;
		internal int gqp;

		internal bool A(Transform trans)
		{
			return CollectBone(trans);
		}

		/// <summary>
		/// Called once per transform; checks run in order, and only the first matching pattern is
		/// stored. gqp counts every match, repeats included, so the result is true only at exactly
		/// twelve matches and false again after a thirteenth.
		/// </summary>
		internal bool CollectBone (Transform trans)
		{
			if (trans.name == "PropL") {

				gqq.propL = trans; 
				gqq.oriPropLParent = trans.parent;
				gqp++;

			} else if (trans.name == "PropR") {

				gqq.propR = trans;
				gqq.oriPropRParent = trans.parent;
				gqp++;

			} else if (trans.name.EndsWith ("Spine1")) {

				gqq.weaponSpineBone = trans;
				gqp++;

			} else if (trans.name.EndsWith ("_all")) {

				gqq.equip_all = trans;
				gqp++;

			} else if (trans.name.EndsWith ("_head")) {

				gqq.equip_head = trans;
				gqp++;

			} else if (trans.name.EndsWith ("_body")) {

				gqq.equip_body = trans;
				gqp++;

			} else if (trans.name.EndsWith ("Head")) {

				gqq.headBone = trans;
				gqp++;

			} else if (trans.name.EndsWith ("Spine")) {

				gqq.spineBone = trans;
				gqp++;

			} else if (trans.name.EndsWith ("L Forearm")) {

				gqq.forearmL = trans;
				gqp++;

			} else if (trans.name.EndsWith ("R Forearm")) {

				gqq.forearmR = trans;
				gqp++;

			} else if (trans.name == "ShoulderL") {

				gqq.shoulderL = trans;
				gqp++;

			} else if (trans.name == "ShoulderR") {
			
				gqq.shoulderR = trans;
				gqp++;
			}

			return gqp == 12;
		}
	}
#endregion

#region ClickAfterMelee

	private sealed class MeleeAttackOp
	{
		internal float animationSpeed;
		internal List<ParticleSystem> particles;
		internal int frameTestIndex;
		internal Soldier lockonTarget;
		internal Soldier owner;

		/// <summary>
		/// Playback speed changes only when Utils.Equals(animationSpeed, 1f, 0.1f) is false.
		/// particles is stored only then, so OnComplete restores only lists it changed.
		/// </summary>
		internal void OnStart (GameObject hurtee, List<ParticleSystem> allParticle)
		{
			if (!Utils.Equals (animationSpeed, 1f, 0.1f)) {
				particles = allParticle;
				var len = particles.Count;
				for (var i = len - 1; i >= 0; i--) {
		
					particles [i].playbackSpeed = animationSpeed;
				}
			}
		}

		/// <summary>
		/// Returns true while the owner passes the attack guard. Each frame, the frame test at
		/// frameTestIndex opens the hit effect and hurt box at its first enable point and closes
		/// the hurt box at its first disable point.
		/// </summary>
		internal bool OnUpdate (AnimationState state)
		{
			if (owner.bProcess && owner.attack_idx < 0 && !owner.bMeleeAttack && owner.state_AttackState == AttackState.B) {
				var res = owner.attack_aFrameTestOH [frameTestIndex].Test (state.time, true);
				switch (res) {
				case FrameTest.Type.FirstEnable :
					{
						owner.SetHitEffect (true);
						owner.SetCombatSystemHurtBox (true);
					}
					break;
				case FrameTest.Type.FirstDisable :
					{
						owner.SetCombatSystemHurtBox (false);
					}
					break;
				}

				return true;

			} else {

				return false;
			}
		}

		internal void OnComplete ()
		{
			// The hurt box is closed unconditionally; the attack state changes only when
			// attack_idx is negative.
			owner.SetCombatSystemHurtBox (false);
			if (owner.attack_idx < 0) {
				if (!IsL1WeaponHand (lockonTarget)) {

					owner.state_AttackState = AttackState.A;
				} else {

					owner.state_AttackState = AttackState.C;
				}
			}
			if (particles != null) {
				var t_listCnt = particles.Count;
				for (var j = t_listCnt - 1; j >= 0; j--) {
					if (particles [j] != null) {
		
						particles [j].playbackSpeed = 1f;
					}
				}
			}
		}
	}

	private sealed class AttackSeOp
	{
		internal float seTime;
		internal bool sePlayed;
		internal int seType;
		internal Vector3 sePos;
		internal Soldier lockonTarget;
		internal Soldier owner;

		internal bool OnUpdate (AnimationState state)
		{
			if (owner.bProcess && owner.attack_idx < 0 && !owner.bMeleeAttack && owner.state_AttackState == AttackState.B) {
				// sePlayed makes the sound start once, on the first update at or past seTime.
				if (state.time >= seTime && !sePlayed) {
					owner.StartCoroutine (owner.PlayAttackSe (seType, sePos));
					sePlayed = true;
				}
				return true;
			}
			return false;
		}

		internal void OnComplete ()
		{
			if (owner.attack_idx < 0) {
				if (!IsL1WeaponHand (lockonTarget)) {
					owner.state_AttackState = AttackState.A;
				} else {
					owner.state_AttackState = AttackState.C;
				}
			}
		}

		internal bool IsAttackOver ()
		{
			return owner.state_AttackState != AttackState.B;
		}
	}

#endregion

#region Tint

	private sealed class TintFader1
	{
		internal Renderer renderer;

		internal void Apply (float t)
		{
			// _TintFactor runs opposite to t: t = 0.25 sets 0.75.
			renderer.material.SetFloat ("_TintFactor", 1f - t);
		}
	}

	private sealed class TintFader2
	{
		internal Renderer renderer;

		internal void Apply (float t)
		{
			renderer.material.SetFloat ("_TintFactor", 1f - t);
		}
	}

	private sealed class DualTintFader
	{
		internal Renderer renderer;
		internal Renderer secondRenderer;

		internal void Apply (float t)
		{
			renderer.material.SetFloat ("_TintFactor", 1f - t);
			secondRenderer.material.SetFloat ("_TintFactor", 1f - t);
		}
	}

#endregion

}
