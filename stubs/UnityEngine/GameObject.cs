// Stand-in for Unity's UnityEngine API: GameObject (components, activation and the life cycle it drives, Find).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		bool selfActive = true;
		/// <summary>
		/// Any int is accepted here, unlike Unity, which rejects layers outside 0 to 31 with an
		/// error.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string can be set here, unlike Unity, which throws when the tag is not defined.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			components.Add(new Transform { gameObject = this });
			if (!asset) EngineLoop.roots.Add(this);
		}

		public GameObject gameObject => this;
		public Transform transform => (Transform)components[0];
		public bool activeSelf => selfActive;
		public bool active { get => activeInHierarchy; set => SetActive(value); }
		public bool activeInHierarchy => selfActive && !destroyed && (transform.parent is Transform p ? p.gameObject.activeInHierarchy : !isAsset);

		public void SetActive(bool value)
		{
			if (selfActive == value || destroyed) return;
			selfActive = value;
			transform.Refresh();
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(string className) => AddComponent(PrefabAssets.FindType(className));
		/// <summary>
		/// Nothing stops a second Transform, or a second component of a type marked
		/// DisallowMultipleComponent, from being added here, where Unity refuses both.
		/// </summary>
		public Component AddComponent(Type type)
		{
			if (type == null) return null;
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var need in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (need != null && GetComponent(need) == null) AddComponent(need);
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour m) EngineLoop.behaviours.Add(m);
			c.Sync();
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && PrefabAssets.IsNamed(c.GetType(), type));
		public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
		public Component[] GetComponents(Type type) => components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) =>
			transform.Walk(includeInactive).SelectMany(t => t.gameObject.GetComponents(type)).ToArray();
		public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
		public Component GetComponentInParent(Type type) => GetComponentsInParent(type, false).FirstOrDefault();
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray();
		public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
		{
			var list = new List<Component>();
			for (var t = transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents(type));
			return list.ToArray();
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => MessageCalls.Send(new[] { this }, methodName, value, options);
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			var list = new List<GameObject>();
			for (var t = transform; t != null; t = t.parent) list.Add(t.gameObject);
			MessageCalls.Send(list, methodName, value, options);
		}
		public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
		public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) =>
			MessageCalls.Send(transform.Walk().Select(t => t.gameObject).ToList(), methodName, parameter, options);

		public static GameObject Find(string name) => EngineLoop.Find(name);
		public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		/// <summary>
		/// A tag that is not defined gives an empty array here, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) =>
			EngineLoop.Roots.SelectMany(r => r.transform.Walk()).Select(t => t.gameObject).Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

		internal override void DestroyNow()
		{
			if (destroyed) return;
			var all = transform.Walk().ToList();
			foreach (var t in all)
				foreach (var c in t.gameObject.components.ToArray()) c.Sync(true);
			transform.DetachFromParent();
			foreach (var t in all)
			{
				t.gameObject.destroyed = true;
				foreach (var c in t.gameObject.components) c.destroyed = true;
			}
		}

		public Camera camera => GetComponent<Camera>();
		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Animation animation => GetComponent<Animation>();
	}
}
