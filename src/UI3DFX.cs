using System;
using System.Collections;
using System.Collections.Generic;

using LocalUtils;

using UnityEngine;

#if !UNITY_WEBPLAYER

#endif

public sealed class UI3DFX : MonoBehaviour {
	private const string groupNamePre = "UI3DFX_";
	public string fxName;
	public int depth;

	private string groupName = string.Empty;

	private bool isStop;
	public bool IsPlaying { get { return this.isPlaying; } }
	private bool isPlaying;
	private static int index;
	private int instanceIndex;
	private bool isInitialized;
	private bool toPlay;
	private Action onFinished;

	private bool isPlayed;

	static UI3DFX() {
	}

	private void OnEnable() {
		if (this.isPlayed && !this.isPlaying && !this.isStop) {
			this.Play(this.onFinished);
		}
		this.isStop = false;
	}

	private void Awake() {
		index++;
		this.instanceIndex = index;
		this.init();
	}

	private void init() {
		if (string.IsNullOrEmpty(this.fxName)) {
			return;
		}
		this.groupName = UI3DFX.groupNamePre + this.instanceIndex;
		this.isInitialized = false;
		ObjectCache.instance.CacheAssets(
			                false,
			                this.groupName,
			                null,
			                delegate() {
				this.isInitialized = true;
			}, 
			                this.fxName);
	}

	private void OnDestroy() {
		this.isInitialized = false;
		ObjectCache.instance.ClearGroup(this.groupName);
	}

	private void OnDisable() {
		this.isStop = true;
	}

	private void Update() {
		if (this.toPlay) {
			this.toPlay = false;
			this.StartCoroutine(this.DoPlay(this.onFinished));
		}
	}

	private IEnumerator DoPlay(Action onFinished) {
		this.isStop = false;
		this.isPlaying = true;
		while (!this.isInitialized || !this.gameObject.activeInHierarchy) {
			yield return null;
		}
		SysDelegate.playLocalFx(
			this.fxName,
			this.transform,
			delegate(GameObject fx, List<ParticleSystem> ps) {
				Utils.SetLayer(fx, this.gameObject.layer);
				var panel = Utils.FindInParents<UIPanel>(this.gameObject);
				var particles = new List<ParticleSystem>();
				Utils.Traverse(fx.transform, delegate(Transform trans) {
					var particle = Unity45Updater.GetParticleSystem(trans);
					if (particle != null) {
						particles.Add(particle);
					} else {
						var renderer = Unity45Updater.GetRenderer(trans);
						if (renderer != null) {
							renderer.material.renderQueue = (panel != null ? panel.startingRenderQueue : 3000) + this.depth;
						}
					}
				});
				for (var i = 0; i < particles.Count; i++) {
					var particle = particles[i];
					particle.startSize *= ScaleManager.instance.Scale;
					if (panel != null) {
						Unity45Updater.GetRenderer(particle).material.renderQueue = panel.startingRenderQueue + this.depth;
					} else {
						Unity45Updater.GetRenderer(particle).material.renderQueue = 3000 + this.depth;
					}
				}
			},
			delegate { 
				return this.isStop || !this.enabled;
			},
			delegate {
				this.isPlayed = false;
				this.isPlaying = false;
				this.isStop = true;
				if (onFinished != null) {
					onFinished();
				}
			}, false);
	}

	public void Play(string fxName, Action onFinished = null) {
		if (string.IsNullOrEmpty(fxName)) {
			return;
		}
		this.fxName = fxName;
		this.init();
		this.Play(onFinished);
	}

	public void Play(Action onFinished = null) {
		if (string.IsNullOrEmpty(this.fxName) || this.isPlayed) {
			return;
		}
		this.isPlayed = true;
		this.toPlay = true;
		this.onFinished = onFinished;	
	}

	public void Stop() {
		this.isPlayed = false;
		this.isStop = true;
	}
}
