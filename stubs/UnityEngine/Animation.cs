// Stand-in for Unity's UnityEngine API: legacy Animation, AnimationState, AnimationClip, ParticleSystem (they hold values; blank clips have length 0).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers }

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		internal float startTime;
		internal bool playing;
		public AnimationClip clip;
		public string name;
		float timeAt;
		public float speed = 1f, weight;
		public float time
		{
			get => playing ? timeAt + (Time.time - startTime) * speed : timeAt;
			set { timeAt = value; startTime = Time.time; }
		}
		public int layer;
		public bool enabled;
		public WrapMode wrapMode;
		public float length => clip != null ? clip.length : 0f;
		public float normalizedTime { get => length > 0 ? time / length : 0; set => time = value * length; }
		internal bool running => playing && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.ClampForever || time < length);
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip;
		public WrapMode wrapMode;
		public AnimationCullingType cullingType;
		public Bounds localBounds;

		public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);
		public IEnumerator GetEnumerator() => states.ToList().GetEnumerator();
		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip != null ? clip.wrapMode : WrapMode.Default });
		}

		public bool isPlaying => states.Any(s => s.running);
		public bool IsPlaying(string name) => this[name]?.running == true;
		public bool Play() => Play(PlayMode.StopSameLayer);
		public bool Play(PlayMode mode) => clip != null && Play(this[clip.name] != null ? clip.name : (AddState(clip)).name, mode);
		public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
		public bool Play(string animation, PlayMode mode)
		{
			var s = this[animation];
			if (s == null) return false;
			// Stops every state whatever the mode or layer and rewinds the named one, unlike
			// Unity, where StopSameLayer stops only that layer and an already playing state is not
			// rewound.
			foreach (var o in states) o.playing = false;
			s.time = 0;
			s.playing = true;
			s.enabled = true;
			return true;
		}
		AnimationState AddState(AnimationClip c) { AddClip(c, c.name); return this[c.name]; }
		/// <summary>
		/// Switches at once in this stub, while Unity fades the weights over fadeLength.
		/// </summary>
		public void CrossFade(string animation) => Play(animation);
		public void CrossFade(string animation, float fadeLength) => Play(animation);
		public void CrossFade(string animation, float fadeLength, PlayMode mode) => Play(animation, mode);
		public void Stop() { foreach (var s in states) Stop(s.name); }
		public void Stop(string name) { if (this[name] is AnimationState s) { s.time = 0; s.playing = false; s.enabled = false; } }
	}

	public class ParticleSystem : Component
	{
		bool playing;
		float playStart;
		public float playbackSpeed = 1f, startSize = 1f, duration = 5f;
		public bool loop = true;
		public bool isPlaying => playing;
		public void Play() => Play(true);
		public void Play(bool withChildren) { foreach (var p in Family(withChildren)) { p.playing = true; p.playStart = Time.time; } }
		public void Stop() => Stop(true);
		public void Stop(bool withChildren) { foreach (var p in Family(withChildren)) p.playing = false; }
		public bool IsAlive() => IsAlive(true);
		/// <summary>
		/// Ignores live particles, unlike Unity, where IsAlive stays true after Stop until the
		/// emitted particles die.
		/// </summary>
		public bool IsAlive(bool withChildren) => Family(withChildren).Any(p => p.playing && (p.loop || Time.time < p.playStart + p.duration));
		IEnumerable<ParticleSystem> Family(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
	}
}
