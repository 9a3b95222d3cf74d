// Stand-in for Unity's player loop: runs frames (Start, Update, Invoke, coroutines, LateUpdate, end of frame, Destroy) for the player and tests.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class InputEvent
	{
		public string kind;
		public GameObject target;
		public string text;
		public Vector2 delta;
	}

	public static class EngineLoop
	{
		public static float deltaStep = 1f / 30f;
		public static int frameCount { get; private set; }
		public static bool quitRequested;
		public static readonly Queue<InputEvent> input = new Queue<InputEvent>();
		public static Exception lastException;
		public static int exceptionCount;

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(Object obj, float due)> pendingDestroy = new List<(Object, float)>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static bool atEndOfFrame;

		internal class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float due, repeat;
		}

		public static IReadOnlyList<GameObject> Roots => roots.Where(r => !r.destroyed).ToList();

		// An active object by name, or by path from a root ("/a/b") or from any active object ("a/b"); in a
		// path, "name#N" is the N-th (from 0) active child of that name (a list's later items, for the player and tests).
		public static GameObject Find(string nameOrPath)
		{
			if (string.IsNullOrEmpty(nameOrPath)) return null;
			var path = nameOrPath.TrimStart('/');
			int i = path.IndexOf('/');
			var all = Roots.SelectMany(r => r.transform.Walk(false)).ToList();
			foreach (var t in all)
			{
				if (i < 0) { if (t.name == path) return t.gameObject; continue; }
				if (t.name != path.Substring(0, i) || (nameOrPath[0] == '/' && t.parent != null)) continue;
				var hit = Walk(t, path.Substring(i + 1));
				if (hit != null && hit.gameObject.activeInHierarchy) return hit.gameObject;
			}
			return null;
		}

		static Transform Walk(Transform t, string path)
		{
			foreach (var part in path.Split('/'))
			{
				int hash = part.LastIndexOf('#');
				if (hash < 0 || !int.TryParse(part.Substring(hash + 1), out int n))
					t = t.Find(part);
				else
					t = Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.name == part.Substring(0, hash) && c.gameObject.activeInHierarchy).Skip(n).FirstOrDefault();
				if (t == null) return null;
			}
			return t;
		}

		public static void RunFrame()
		{
			frameCount++;
			// Each frame advances time by the fixed deltaStep, unlike Unity, where time follows
			// real elapsed time.
			Time.Advance(deltaStep);
			foreach (var b in behaviours.ToList())
				if (!b.destroyed && b.awoken && !b.started && b.isActiveAndEnabled)
				{
					b.started = true;
					MessageCalls.Call(b, "Start");
				}
			// FixedUpdate runs exactly once per frame here, just before Update, unlike Unity,
			// which runs it zero or more times on its own fixed timestep.
			Each("FixedUpdate");
			Each("Update");
			foreach (var i in invokes.ToList())
			{
				if (i.due > Time.time || !invokes.Contains(i)) continue;
				if (i.repeat < 0) invokes.Remove(i); else i.due += Math.Max(i.repeat, 0.0001f);
				if (i.target.destroyed) { invokes.Remove(i); continue; }
				var m = MessageCalls.Find(i.target.GetType(), i.method, null);
				if (m != null) MessageCalls.Invoke(i.target, m, null);
			}
			StepCoroutines(false);
			Each("LateUpdate");
			atEndOfFrame = true;
			StepCoroutines(true);
			atEndOfFrame = false;
			foreach (var d in pendingDestroy.ToList())
				if (d.due <= Time.time)
				{
					pendingDestroy.Remove(d);
					if (d.obj) d.obj.DestroyNow();
				}
		}

		static void Each(string method)
		{
			foreach (var b in behaviours.ToList())
				if (!b.destroyed && b.started && b.isActiveAndEnabled) MessageCalls.Call(b, method);
		}

		static void StepCoroutines(bool endPhase)
		{
			for (bool progress = true; progress;)
			{
				progress = false;
				foreach (var c in coroutines.ToList())
					if (c.Ready(endPhase)) { c.Step(); progress = true; }
			}
		}

		internal static void Report(Exception e)
		{
			lastException = e;
			exceptionCount++;
			Debug.LogException(e);
		}

		public static void Reset()
		{
			foreach (var r in roots.ToList())
				foreach (var t in r.transform.Walk())
				{
					t.gameObject.destroyed = true;
					foreach (var c in t.gameObject.components) c.destroyed = true;
				}
			roots.Clear();
			behaviours.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			invokes.Clear();
			input.Clear();
			frameCount = 0;
			deltaStep = 1f / 30f;
			quitRequested = false;
			lastException = null;
			exceptionCount = 0;
			Time.Reset();
		}
	}
}
