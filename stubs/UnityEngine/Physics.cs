// Stand-in for Unity's UnityEngine API: colliders, rigidbodies, CharacterController, Physics (they hold values; casts hit nothing).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Bounds bounds => new Bounds(transform.position, Vector3.zero);
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default; return false; }
	}
	public class BoxCollider : Collider { public Vector3 center, size = Vector3.one; }
	public class SphereCollider : Collider { public Vector3 center; public float radius = 0.5f; }
	public class CapsuleCollider : Collider { public Vector3 center; public float radius = 0.5f, height = 2f; public int direction = 1; }
	public class CharacterController : Collider
	{
		public Vector3 center, velocity;
		public float radius = 0.5f, height = 2f, slopeLimit = 45f, stepOffset = 0.3f;
		// Nothing collides: the controller moves by the whole motion.
		public CollisionFlags Move(Vector3 motion)
		{
			transform.position += motion;
			return CollisionFlags.None;
		}
	}
	public enum CollisionFlags { None = 0 }

	public class Rigidbody : Component
	{
		public bool useGravity = true, isKinematic, detectCollisions = true;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public Vector3 velocity, angularVelocity;
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Transform transform => collider != null ? collider.transform : null;
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
	}

	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
		public static bool Raycast(Vector3 origin, Vector3 direction) => false;
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => false;
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => false;
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { hitInfo = default; return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { hitInfo = default; return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default; return false; }
		public static bool Raycast(Ray ray) => false;
		public static bool Raycast(Ray ray, float maxDistance) => false;
		public static bool Raycast(Ray ray, float maxDistance, int layerMask) => false;
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default; return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default; return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default; return false; }
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { hitInfo = default; return false; }
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default; return false; }
	}
}
