/*
 * Each Update turns the transform toward a fixed target and moves it one frame's step at the base
 * speed.
 */
using UnityEngine;

namespace LocalUtils.AdditionalMath
{
	public sealed class DirectFlySolver : FlySolver
	{
		public DirectFlySolver(Soldier owner, Vector3 target) : base(owner, target)
		{
		}

		public override void Update(Transform t)
		{
			Vector3 diff = target - t.position;
			if (!MathUtil.Vec3Zero(diff, 0.001f))
			{
				t.rotation = Quaternion.LookRotation(diff);
			}
			// MoveTowards stops at the target rather than passing it.
			t.position = Vector3.MoveTowards(t.position, target, speed * Time.deltaTime);
		}
	}
}
