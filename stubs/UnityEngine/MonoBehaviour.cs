// Stand-in for Unity's UnityEngine API: MonoBehaviour (life cycle by reflection, coroutines, Invoke, messages), ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnabled;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		internal override void Sync(bool destroying = false)
		{
			bool live = !destroying && go != null && go.activeInHierarchy;
			if (live && !awoken)
			{
				awoken = true;
				MessageCalls.Call(this, "Awake");
				if (destroyed || !go.activeInHierarchy) return;
			}
			bool on = live && enabled && awoken;
			if (on != onEnabled)
			{
				onEnabled = on;
				MessageCalls.Call(this, on ? "OnEnable" : "OnDisable");
			}
			if (!live) StopAllCoroutines();
			if (destroying)
			{
				if (awoken) MessageCalls.Call(this, "OnDestroy");
				CancelInvoke();
				destroyed = true;
				EngineLoop.behaviours.Remove(this);
			}
		}

		public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = MessageCalls.Find(GetType(), methodName, value);
			if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
			var r = MessageCalls.Invoke(this, m, value) as IEnumerator;
			return r == null ? null : StartCoroutine(r, methodName);
		}
		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			var c = new Coroutine(this, routine, methodName);
			if (go == null || !go.activeInHierarchy)
			{
				Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
				c.done = true;
				return c;
			}
			coroutines.Add(c);
			c.Step();
			return c;
		}
		public void StopCoroutine(string methodName)
		{
			foreach (var c in coroutines.Where(c => c.methodName == methodName).ToList()) c.Stop();
		}
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (var c in coroutines.Where(c => c.routine == routine).ToList()) c.Stop();
		}
		public void StopCoroutine(Coroutine routine) => routine?.Stop();
		public void StopAllCoroutines()
		{
			foreach (var c in coroutines.ToList()) c.Stop();
		}

		public void Invoke(string methodName, float time) => EngineLoop.invokes.Add(new EngineLoop.Invocation { target = this, method = methodName, due = Time.time + time, repeat = -1 });
		/// <summary>
		/// Any repeatRate is stored as given, zero or negative included, unlike Unity, which throws
		/// when repeatRate is not above 0.00001.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			EngineLoop.invokes.Add(new EngineLoop.Invocation { target = this, method = methodName, due = Time.time + time, repeat = repeatRate });
		public void CancelInvoke() => EngineLoop.invokes.RemoveAll(i => i.target == (object)this);
		public void CancelInvoke(string methodName) => EngineLoop.invokes.RemoveAll(i => i.target == (object)this && i.method == methodName);
		public bool IsInvoking() => EngineLoop.invokes.Any(i => i.target == (object)this);
		public bool IsInvoking(string methodName) => EngineLoop.invokes.Any(i => i.target == (object)this && i.method == methodName);

		public static void print(object message) => Debug.Log(message);
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(string className) => CreateInstance(PrefabAssets.FindType(className));
		public static ScriptableObject CreateInstance(Type type)
		{
			if (type == null) return null;
			var o = (ScriptableObject)Activator.CreateInstance(type, true);
			o.name = "";
			MessageCalls.Call(o, "Awake");
			MessageCalls.Call(o, "OnEnable");
			return o;
		}
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
	}

	// Calls to methods by name, whatever their access, as Unity's messages do (messages reach active objects only).
	internal static class MessageCalls
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		internal static MethodInfo[] All(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out var ms)) return ms;
			var list = new List<MethodInfo>();
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
			return cache[(type, name)] = list.ToArray();
		}
		internal static MethodInfo Find(Type type, string name, object arg) =>
			All(type, name).FirstOrDefault(m => m.GetParameters().Length == 1 && arg != null && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))
			?? All(type, name).FirstOrDefault(m => m.GetParameters().Length == (arg == null ? 0 : 1))
			?? All(type, name).FirstOrDefault();

		internal static object Invoke(object target, MethodInfo m, object arg)
		{
			var args = m.GetParameters().Length == 0 ? null : new[] { arg ?? Default(m.GetParameters()[0].ParameterType) };
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { EngineLoop.Report(e.InnerException ?? e); }
			catch (ArgumentException e) { EngineLoop.Report(e); }
			return null;
		}
		static object Default(Type t) => t.IsValueType ? Activator.CreateInstance(t) : null;

		// Calls a life-cycle method; a Start that is a coroutine runs as one.
		internal static void Call(Object target, string name)
		{
			var m = All(target.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
			if (m == null) return;
			var r = Invoke(target, m, null);
			if (r is IEnumerator e && target is MonoBehaviour b && !b.destroyed) b.StartCoroutine(e);
		}

		internal static void Send(IList<GameObject> objects, string name, object arg, SendMessageOptions options)
		{
			bool found = false;
			foreach (var go in objects.Where(g => g.activeInHierarchy))
				foreach (var c in go.components.OfType<MonoBehaviour>().ToList())
				{
					var m = Find(c.GetType(), name, arg);
					if (m == null || c.destroyed) continue;
					found = true;
					Invoke(c, m, arg);
				}
			if (!found && options == SendMessageOptions.RequireReceiver && objects.Count > 0)
				Debug.LogError($"SendMessage {name} has no receiver!");
		}
	}
}
