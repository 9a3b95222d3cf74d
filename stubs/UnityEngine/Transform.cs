// Stand-in for Unity's UnityEngine API: Transform (hierarchy, local/world position, rotation and scale).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;
		/// <summary>
		/// Nothing in this stub ever sets hasChanged, unlike Unity, which sets it to true whenever
		/// the transform changes.
		/// </summary>
		public bool hasChanged { get; set; }

		public Transform parent { get => parentT; set => SetParent(value, true); }
		public Transform root => parentT == null ? this : parentT.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentT && (p != null || !go.isAsset)) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			DetachFromParent();
			parentT = p;
			if (p != null) p.children.Add(this);
			else { go.isAsset = false; EngineLoop.roots.Add(go); }
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Refresh();
		}
		static float Div(float a, float b) => b == 0 ? a : a / b;

		internal void DetachFromParent()
		{
			if (parentT != null) parentT.children.Remove(this);
			else EngineLoop.roots.Remove(go);
			parentT = null;
		}

		// Brings every component below here in line with its object's active state (Awake, OnEnable, OnDisable).
		internal void Refresh()
		{
			foreach (var t in Walk())
				foreach (var c in t.go.components.ToList())
					if (!c.destroyed) c.Sync();
		}

		internal IEnumerable<Transform> Walk(bool includeInactive = true)
		{
			if (!includeInactive && !go.activeInHierarchy) yield break;
			yield return this;
			foreach (var c in children.ToList())
				foreach (var t in c.Walk(includeInactive)) yield return t;
		}

		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				if (part == "") continue;
				t = part == ".." ? t.parentT : t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string n) => Find(n);

		public Vector3 position
		{
			get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
			set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parentT == null ? localRotation : parentT.rotation * localRotation;
			set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;

		public Vector3 TransformPoint(Vector3 p)
		{
			var w = localRotation * Vector3.Scale(localScale, p) + localPosition;
			return parentT == null ? w : parentT.TransformPoint(w);
		}
		public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentT != null) p = parentT.InverseTransformPoint(p);
			var l = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(Div(l.x, localScale.x), Div(l.y, localScale.y), Div(l.z, localScale.z));
		}

		public void Rotate(Vector3 euler) => localRotation = localRotation * Quaternion.Euler(euler);
	}
}
