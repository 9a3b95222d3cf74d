/*
 * Boots the game headless by resetting EngineLoop, adding an InitManager to a fresh object and
 * running five frames, then checks the first screen and the failed-login alert through objects
 * found by path and their labels.
 */
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

public class BootTests
{
	static void Boot()
	{
		EngineLoop.Reset();
		new GameObject("Main").AddComponent<InitManager>();
		for (int i = 0; i < 5; i++) EngineLoop.RunFrame();
	}

	static UILabel Label(string path)
	{
		return EngineLoop.Find(path).GetComponent<UILabel>();
	}

	[Fact]
	public void FirstSceneOpensTheStartScreenOnItsLoginPanel()
	{
		Boot();

		Assert.Equal("ui_win_start", UIController.instance.uiManager.gameObject.name);
		Assert.NotNull(EngineLoop.Find("root/ui_win_start/u9login/LoginGame"));
		Assert.Null(EngineLoop.Find("root/ui_win_start/firstLogin"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void LoginWithNoServerShowsTheConnectionWarning()
	{
		Boot();
		// Nothing answers on port 1 of the loopback address, so the login request fails. The loop
		// below runs frames for up to five real seconds, sleeping between them, until the alert's
		// title exists.
		HttpBehaviour.instance.F = "http://127.0.0.1:1/game/";

		EngineLoop.input.Enqueue(new InputEvent { kind = "click", target = EngineLoop.Find("LoginGame") });
		var clock = Stopwatch.StartNew();
		while (EngineLoop.Find("alertview/window/title") == null && clock.ElapsedMilliseconds < 5000)
		{
			EngineLoop.RunFrame();
			Thread.Sleep(10);
		}

		Assert.Equal("Cannot connect", Label("alertview/window/title").text);
		Assert.Equal("Cannot reach the server.", Label("alertview/window/normal/hint").text);
	}
}
