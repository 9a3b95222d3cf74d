using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests that run frames must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EngineTests
{
	class Probe : SingletonBehaviour<Probe>
	{
		public readonly List<string> calls = new List<string>();
		void Start() { calls.Add("Start@" + EngineLoop.frameCount); StartCoroutine(Wait()); }
		void Update() { calls.Add("Update@" + EngineLoop.frameCount); }
		IEnumerator Wait()
		{
			calls.Add("wait@" + EngineLoop.frameCount);
			yield return new WaitForSeconds(0.09f);
			calls.Add("resumed@" + EngineLoop.frameCount);
		}
	}

	[Fact]
	public void SingletonIsSetAtAddComponentAndStartAndCoroutinesFollowTheFrames()
	{
		EngineLoop.Reset();
		EngineLoop.deltaStep = 1f / 30f;
		Time.timeScale = 0.5f;
		var probe = new GameObject("probe").AddComponent<Probe>();
		Assert.Same(probe, Probe.instance);
		Assert.Empty(probe.calls);

		for (int i = 0; i < 7; i++) EngineLoop.RunFrame();

		// 0.09 s of game time, at 1/30 s per frame scaled by 0.5, has passed six frames after the first.
		Assert.Equal(new[] { "Start@1", "wait@1", "Update@1", "Update@2", "Update@3", "Update@4", "Update@5", "Update@6", "Update@7", "resumed@7" }, probe.calls);
	}
}
