// Stand-in for Unity's UnityEngine API: colliders, rigidbodies, CharacterController, Physics (they hold values; casts hit nothing).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public PhysicMaterial material, sharedMaterial;
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
		public Bounds bounds => new Bounds(transform.position, Vector3.zero);
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default; return false; }
	}
	public class BoxCollider : Collider { public Vector3 center, size = Vector3.one; }
	public class SphereCollider : Collider { public Vector3 center; public float radius = 0.5f; }
	public class CapsuleCollider : Collider { public Vector3 center; public float radius = 0.5f, height = 2f; public int direction = 1; }
	public class MeshCollider : Collider { public Mesh sharedMesh; public bool convex; }
	public class CharacterController : Collider
	{
		public Vector3 center, velocity;
		public float radius = 0.5f, height = 2f, slopeLimit = 45f, stepOffset = 0.3f;
		public bool isGrounded => false;
		public CollisionFlags Move(Vector3 motion) { transform.position += motion; return CollisionFlags.None; }
		public bool SimpleMove(Vector3 speed) { transform.position += speed * Time.deltaTime; return false; }
	}
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
	public class PhysicMaterial : Object { }

	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
	public class Rigidbody : Component
	{
		public bool useGravity = true, isKinematic, detectCollisions = true;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public Vector3 velocity, angularVelocity;
		public RigidbodyConstraints constraints;
		public void AddForce(Vector3 force) { }
		public void AddForce(Vector3 force, ForceMode mode) { }
		public void MovePosition(Vector3 position) => transform.position = position;
		public void MoveRotation(Quaternion rot) => transform.rotation = rot;
		public void Sleep() { }
		public void WakeUp() { }
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Transform transform => collider != null ? collider.transform : null;
		public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
	}

	public class Collision
	{
		public Collider collider { get; set; }
		public GameObject gameObject => collider != null ? collider.gameObject : null;
		public Transform transform => collider != null ? collider.transform : null;
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;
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
		public static RaycastHit[] RaycastAll(Ray ray) => new RaycastHit[0];
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) => new RaycastHit[0];
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) => new RaycastHit[0];
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { hitInfo = default; return false; }
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default; return false; }
		public static Collider[] OverlapSphere(Vector3 position, float radius) => new Collider[0];
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) => new Collider[0];
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { }
	}
}
