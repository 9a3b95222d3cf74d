// Stand-in for Unity's UnityEngine API: Component and Behaviour (members reached through the owning GameObject).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal readonly HashSet<System.Reflection.FieldInfo> prefabFields = new HashSet<System.Reflection.FieldInfo>();
		public GameObject gameObject { get => go; internal set => go = value; }
		public Transform transform => go?.transform;
		public override string name { get => go?.name; set { if (go != null) go.name = value; } }
		public string tag { get => go.tag; set => go.tag = value; }

		internal virtual void Sync(bool destroying = false)
		{
			if (destroying) destroyed = true;
		}
		internal override void DestroyNow()
		{
			// Destroying a Transform is silently skipped here; Unity also refuses it, but logs an
			// error.
			if (destroyed || this is Transform) return;
			Sync(true);
			destroyed = true;
			go?.components.Remove(this);
		}

		public bool active { get => go.active; set => go.active = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public Component GetComponent(string type) => go.GetComponent(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public Component[] GetComponents(Type type) => go.GetComponents(type);
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) => go.GetComponentsInChildren(type, includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public Component GetComponentInParent(Type type) => go.GetComponentInParent(type);
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => go.GetComponentsInParent<T>(includeInactive);
		public Component[] GetComponentsInParent(Type type, bool includeInactive = false) => go.GetComponentsInParent(type, includeInactive);

		public void SendMessage(string methodName) => go.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
		public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessageUpwards(methodName, value, options);
		public void SendMessageUpwards(string methodName, SendMessageOptions options) => go.SendMessageUpwards(methodName, options);
		public void BroadcastMessage(string methodName) => go.BroadcastMessage(methodName);
		public void BroadcastMessage(string methodName, object parameter) => go.BroadcastMessage(methodName, parameter);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => go.BroadcastMessage(methodName, options);
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => go.BroadcastMessage(methodName, parameter, options);

		public Camera camera => go.camera;
		public Renderer renderer => go.renderer;
		public Collider collider => go.collider;
		public Rigidbody rigidbody => go.rigidbody;
		public Animation animation => go.animation;
	}

	public class Behaviour : Component
	{
		bool enabledFlag = true;
		public bool enabled
		{
			get => enabledFlag;
			set { if (enabledFlag != value) { enabledFlag = value; Sync(); } }
		}
		internal bool enabledSilently { set => enabledFlag = value; }
		public bool isActiveAndEnabled => enabledFlag && go != null && go.activeInHierarchy;
	}
}
