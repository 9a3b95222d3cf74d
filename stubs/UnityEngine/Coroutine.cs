// Stand-in for Unity's UnityEngine API: coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		object waitFor;
		int stepFrame;
		bool steppedAtEnd;
		float resumeTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal void Step()
		{
			if (!EngineLoop.coroutines.Contains(this)) EngineLoop.coroutines.Add(this);
			stepFrame = EngineLoop.frameCount;
			steppedAtEnd = EngineLoop.atEndOfFrame;
			while (!done)
			{
				bool more;
				try { more = stack.Peek().MoveNext(); }
				catch (Exception e) { EngineLoop.Report(e); Stop(); return; }
				if (done) return;
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) { Stop(); return; }
					continue;
				}
				var y = stack.Peek().Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				waitFor = y;
				if (y is WaitForSeconds w) resumeTime = Time.time + w.seconds;
				return;
			}
		}

		internal bool Ready(bool endPhase)
		{
			if (done) return false;
			if (waitFor is WaitForEndOfFrame) return endPhase && !(stepFrame == EngineLoop.frameCount && steppedAtEnd);
			if (endPhase) return false;
			switch (waitFor)
			{
				case Coroutine c: return c.done;
				case WWW w: return w.isDone;
			}
			if (stepFrame == EngineLoop.frameCount) return false;
			// Any other yield, WaitForFixedUpdate included, resumes on a later frame after Update
			// and Invoke, unlike Unity, which resumes WaitForFixedUpdate after FixedUpdate.
			return !(waitFor is WaitForSeconds) || Time.time >= resumeTime;
		}

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
			EngineLoop.coroutines.Remove(this);
		}
	}
}
