using UnityEngine;

namespace LocalUtils.AdditionalMath
{
	/// <summary>
	/// Throws along an arc that leaves from the first position it is given and lands on the
	/// target after the ground distance at the owner's speed.
	/// </summary>
	public sealed class GravityFlySolver : FlySolver
	{
		private bool started;
		private Vector3 dir;
		private float vSpeed;

		public GravityFlySolver(Soldier owner, Vector3 target) : base(owner, target)
		{
		}

		public override void Update(Transform t)
		{
			if (!started)
			{
				started = true;
				Vector3 ground = new Vector3(target.x - t.position.x, 0f, target.z - t.position.z);
				float time = ground.magnitude / speed;
				dir = ground.normalized;
				vSpeed = (target.y - t.position.y) / time + Gravity * time * 0.5f;
			}
			GrvFlyUpdate(speed, Gravity, dir, ref vSpeed, t);
		}
	}
}
