using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs one state coroutine at a time. A(state, routine, queued) registers a state; B(state, args)
/// starts it at once when nothing runs or the state is not queued, else posts it as a signal
/// that the running coroutine reads with A(channel, out state, out args). When a state coroutine
/// ends, the next posted signal starts.
/// </summary>
public class CoroutineBehaviour : DecorateBehaviour
{
	public delegate IEnumerator StateCoroutine(int channel, params object[] args);

	private sealed class StateEntry
	{
		public StateCoroutine routine;
		public bool queued;
	}

	private Dictionary<int, StateEntry> states = new Dictionary<int, StateEntry>();
	private Queue<KeyValuePair<int, object[]>> signals = new Queue<KeyValuePair<int, object[]>>();
	private int channel;
	private bool running;

	protected virtual void OnDisable()
	{
		E();
	}

	/// <summary>
	/// Stops the running state coroutine and drops the posted signals.
	/// </summary>
	public void E()
	{
		channel++;
		running = false;
		signals.Clear();
	}

	public void A(int state, StateCoroutine routine, bool queued)
	{
		StateEntry entry = new StateEntry();
		entry.routine = routine;
		entry.queued = queued;
		states[state] = entry;
	}

	public void A(int state)
	{
		states.Remove(state);
	}

	public void B(int state, params object[] args)
	{
		StateEntry entry;
		if (!states.TryGetValue(state, out entry))
		{
			return;
		}
		if (running && entry.queued)
		{
			signals.Enqueue(new KeyValuePair<int, object[]>(state, args));
			return;
		}
		Run(entry, args);
	}

	/// <summary>
	/// Takes the oldest posted signal for the coroutine started on channel; false when there is
	/// none or that coroutine has been replaced.
	/// </summary>
	public bool A(int channel, out int state, out object[] args)
	{
		if (channel == this.channel && signals.Count > 0)
		{
			KeyValuePair<int, object[]> signal = signals.Dequeue();
			state = signal.Key;
			args = signal.Value;
			return true;
		}
		state = -1;
		args = null;
		return false;
	}

	private void Run(StateEntry entry, object[] args)
	{
		running = true;
		StartCoroutine(Drive(entry.routine(++channel, args), channel));
	}

	private IEnumerator Drive(IEnumerator routine, int ch)
	{
		while (ch == channel && routine.MoveNext())
		{
			yield return routine.Current;
		}
		if (ch != channel)
		{
			yield break;
		}
		running = false;
		while (signals.Count > 0)
		{
			KeyValuePair<int, object[]> signal = signals.Dequeue();
			StateEntry entry;
			if (states.TryGetValue(signal.Key, out entry))
			{
				Run(entry, signal.Value);
				yield break;
			}
		}
	}
}
