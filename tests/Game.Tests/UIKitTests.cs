#if UIEVENT_COMPILES // UIEvent.cs and SysDelegate.cs are still in Game.csproj's Compile Remove list (SysDelegate waits on ResTableContainer -> AOTSafe)
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UIKitTests
{
	[Fact]
	public void QueuedClickReachesTheGamesClickHandler()
	{
		EngineLoop.Reset();
		new GameObject("UICamera").AddComponent<UICamera>();
		GameObject button = new GameObject("Start");
		button.AddComponent<UIEvent>();
		var calls = new List<string>();
		SysDelegate.OnClick = (go, eventName) => calls.Add(eventName);

		EngineLoop.input.Enqueue(new InputEvent { kind = "click", target = button });
		EngineLoop.RunFrame();

		Assert.Equal(new[] { "OnStartClick" }, calls);
	}
}
#endif
