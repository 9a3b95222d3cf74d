// Stand-in for Unity's UnityEngine API: Object (destroyed objects compare equal to null), Destroy, Instantiate, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal bool destroyed, dontDestroy;
		readonly int id = ++nextId;
		public virtual string name { get; set; }
		public HideFlags hideFlags { get; set; }

		public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
		public override int GetHashCode() => id;
		public override string ToString() => $"{name} ({GetType().FullName})";

		static bool Alive(Object o) => (object)o != null && !o.destroyed;
		public static implicit operator bool(Object o) => Alive(o);
		public static bool operator ==(Object a, Object b)
		{
			if ((object)a == null || (object)b == null) return !Alive(a) && !Alive(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (Alive(obj)) EngineLoop.pendingDestroy.Add((obj, Time.time + t));
		}
		public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (Alive(obj)) obj.DestroyNow();
		}
		public static void DontDestroyOnLoad(Object target)
		{
			if ((object)target != null) target.dontDestroy = true;
		}

		internal virtual void DestroyNow() => destroyed = true;

		public static Object Instantiate(Object original) => PrefabAssets.Clone(original);

		internal static IEnumerable<Component> SceneComponents(Type type)
		{
			foreach (var root in EngineLoop.Roots)
				foreach (var c in root.GetComponentsInChildren(type, false))
					yield return c;
		}
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static Object[] FindObjectsOfType(Type type)
		{
			if (type == typeof(GameObject) || type == typeof(Object))
				return EngineLoop.Roots.SelectMany(r => r.transform.Walk()).Where(t => t.gameObject.activeInHierarchy).Select(t => (Object)t.gameObject).ToArray();
			var found = SceneComponents(type).ToArray();
			var array = Array.CreateInstance(type, found.Length);
			Array.Copy(found, array, found.Length);
			return (Object[])array;
		}
	}

	public enum HideFlags { None = 0, DontSave = 52 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
		public UnityException(string message, Exception inner) : base(message, inner) { }
	}
}
