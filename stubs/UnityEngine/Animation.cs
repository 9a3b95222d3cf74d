// Stand-in for Unity's UnityEngine API: legacy Animation, AnimationState, AnimationClip, Animator, ParticleSystem (they hold values; blank clips have length 0).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationBlendMode { Blend, Additive }
	public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers, BasedOnClipBounds, BasedOnUserBounds }

	public class AnimationClip : Object
	{
		public float length, frameRate = 30f;
		public WrapMode wrapMode;
		public bool legacy = true;
		public void AddEvent(AnimationEvent evt) { }
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName, stringParameter;
		public int intParameter;
		public float floatParameter;
	}

	public class AnimationState
	{
		internal float startTime;
		internal bool playing;
		public AnimationClip clip;
		public string name;
		public float time, speed = 1f, weight;
		public int layer;
		public bool enabled;
		public WrapMode wrapMode;
		public AnimationBlendMode blendMode;
		public float length => clip != null ? clip.length : 0f;
		public float normalizedTime { get => length > 0 ? time / length : 0; set => time = value * length; }
		public float normalizedSpeed { get => length > 0 ? speed / length : 0; set => speed = value * length; }
		internal bool running => playing && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever
			|| (Time.time - startTime) * Math.Abs(speed) < length);
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically = true, animatePhysics;
		public WrapMode wrapMode;
		public AnimationCullingType cullingType;
		public Bounds localBounds;

		public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);
		public int GetClipCount() => states.Count;
		public IEnumerator GetEnumerator() => states.ToList().GetEnumerator();
		public AnimationClip GetClip(string name) => this[name]?.clip;
		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			states.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip != null ? clip.wrapMode : WrapMode.Default });
		}
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) => AddClip(clip, newName);
		public void RemoveClip(string name) => states.RemoveAll(s => s.name == name);
		public void RemoveClip(AnimationClip clip) => states.RemoveAll(s => s.clip == clip);

		public bool isPlaying => states.Any(s => s.running);
		public bool IsPlaying(string name) => this[name]?.running == true;
		public bool Play() => Play(PlayMode.StopSameLayer);
		public bool Play(PlayMode mode) => clip != null && Play(this[clip.name] != null ? clip.name : (AddState(clip)).name, mode);
		public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
		public bool Play(string animation, PlayMode mode)
		{
			var s = this[animation];
			if (s == null) return false;
			foreach (var o in states) o.playing = false;
			s.playing = true;
			s.enabled = true;
			s.startTime = Time.time;
			s.time = 0;
			return true;
		}
		AnimationState AddState(AnimationClip c) { AddClip(c, c.name); return this[c.name]; }
		public void CrossFade(string animation) => Play(animation);
		public void CrossFade(string animation, float fadeLength) => Play(animation);
		public void CrossFade(string animation, float fadeLength, PlayMode mode) => Play(animation, mode);
		public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer) { Play(animation); return this[animation]; }
		public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer) { Play(animation); return this[animation]; }
		public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f) { if (this[animation] is AnimationState s) s.weight = targetWeight; }
		public void Stop() { foreach (var s in states) { s.playing = false; s.enabled = false; } }
		public void Stop(string name) { if (this[name] is AnimationState s) { s.playing = false; s.enabled = false; } }
		public void Rewind() { foreach (var s in states) s.time = 0; }
		public void Rewind(string name) { if (this[name] is AnimationState s) s.time = 0; }
		public void Sample() { }
	}

	public class RuntimeAnimatorController : Object { }

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public float speed = 1f;
		public RuntimeAnimatorController runtimeAnimatorController;
		public bool applyRootMotion;
		public void Play(string stateName) { }
		public void Play(string stateName, int layer) { }
		public void Play(string stateName, int layer, float normalizedTime) { }
		public void CrossFade(string stateName, float transitionDuration) { }
		public void SetTrigger(string name) => parameters[name] = true;
		public void ResetTrigger(string name) => parameters.Remove(name);
		public void SetBool(string name, bool value) => parameters[name] = value;
		public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
		public void SetFloat(string name, float value) => parameters[name] = value;
		public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
		public void SetInteger(string name, int value) => parameters[name] = value;
		public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
	}

	public class ParticleSystem : Component
	{
		bool playing;
		public float playbackSpeed = 1f, startSize = 1f, startLifetime = 5f, startSpeed = 5f, startDelay, duration = 5f, time, startRotation, emissionRate = 10f, gravityModifier;
		public bool loop = true, playOnAwake = true, enableEmission = true;
		public Color startColor = Color.white;
		public int maxParticles = 1000, particleCount;
		public bool isPlaying => playing;
		public bool isStopped => !playing;
		public bool isPaused => false;
		public void Play() => Play(true);
		public void Play(bool withChildren) { foreach (var p in Family(withChildren)) p.playing = true; }
		public void Stop() => Stop(true);
		public void Stop(bool withChildren) { foreach (var p in Family(withChildren)) p.playing = false; }
		public void Pause() => Pause(true);
		public void Pause(bool withChildren) { foreach (var p in Family(withChildren)) p.playing = false; }
		public void Clear() => Clear(true);
		public void Clear(bool withChildren) { foreach (var p in Family(withChildren)) p.particleCount = 0; }
		public void Simulate(float t) { }
		public void Simulate(float t, bool withChildren) { }
		public void Simulate(float t, bool withChildren, bool restart) { }
		public void Emit(int count) { }
		public bool IsAlive() => IsAlive(true);
		public bool IsAlive(bool withChildren) => Family(withChildren).Any(p => p.playing && (p.loop || Time.time < p.time + p.duration));
		IEnumerable<ParticleSystem> Family(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
	}

	public class ParticleSystemRenderer : Renderer { }
}
