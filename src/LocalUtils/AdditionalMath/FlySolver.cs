using UnityEngine;

namespace LocalUtils.AdditionalMath
{
	/// <summary>
	/// Moves a flying effect from where it is toward a target, one frame per Update.
	/// </summary>
	public abstract class FlySolver
	{
		public const float Gravity = 9.8f;

		protected Vector3 target;
		protected float speed;

		protected FlySolver(Soldier owner, Vector3 target)
		{
			this.target = target;
			speed = owner.ProjectileSpeed;
		}

		public abstract void Update(Transform t);

		/// <summary>
		/// For a throw from start that leaves upward at vSpeed and falls back under gravity onto
		/// target's height, gives the ground speed that lands it on target.
		/// </summary>
		public static void GrvFlyInit(Vector3 start, Vector3 target, float gravity, float vSpeed, out float hSpeed)
		{
			Vector2 ground = new Vector2(target.x - start.x, target.z - start.z);
			float time = (vSpeed + Mathf.Sqrt(Mathf.Max(0f, vSpeed * vSpeed + 2f * gravity * (start.y - target.y)))) / gravity;
			hSpeed = ground.magnitude / time;
		}

		/// <summary>
		/// One frame of the throw: ground speed hSpeed along dir, vSpeed upward, which gravity
		/// lowers; faces t along its motion.
		/// </summary>
		public static void GrvFlyUpdate(float hSpeed, float gravity, Vector3 dir, ref float vSpeed, Transform t)
		{
			float dt = Time.deltaTime;
			t.position += dir * (hSpeed * dt) + Vector3.up * ((vSpeed - gravity * dt * 0.5f) * dt);
			vSpeed -= gravity * dt;
			Vector3 vel = dir * hSpeed + Vector3.up * vSpeed;
			if (!MathUtil.Vec3Zero(vel, 0.001f))
			{
				t.rotation = Quaternion.LookRotation(vel);
			}
		}
	}
}
