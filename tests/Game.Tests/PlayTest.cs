using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

// Drives the game in-process as the player does (clicks and typing through the UI kit) against the
// game-server stand-in on the given port, from a fresh prefs folder.
public abstract class PlayTest : IDisposable
{
	protected readonly GameServer server = new GameServer();

	protected PlayTest() : this(FreePort())
	{
	}

	protected PlayTest(int port)
	{
		server.Start(port);
		Boot();
	}

	public void Dispose()
	{
		server.Stop();
	}

	// Starts the game, on a fresh prefs folder unless it keeps the last start's (a second start of the same player).
	protected void Boot(bool keepPrefs = false)
	{
		if (!keepPrefs)
			Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N"));
		typeof(PlayerPrefs).GetField("values", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		EngineLoop.Reset();
		new GameObject("Main").AddComponent<InitManager>();
		EngineLoop.RunFrame();
		HttpBehaviour.instance.F = server.BaseUrl + "game/";
	}

	static int FreePort()
	{
		var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	protected static GameObject WaitFor(string path, int ms = 10000)
	{
		return Await(path, null, ms);
	}

	// The active object at path once ready (if given) holds for it.
	protected static GameObject Await(string path, Func<GameObject, bool> ready, int ms = 10000)
	{
		var clock = Stopwatch.StartNew();
		GameObject found;
		while (((found = EngineLoop.Find(path)) == null || (ready != null && !ready(found))) && clock.ElapsedMilliseconds < ms)
		{
			EngineLoop.RunFrame();
			Thread.Sleep(5);
		}
		Assert.True(found != null && (ready == null || ready(found)), path + " did not appear");
		return found;
	}

	protected static void Until(Func<bool> done)
	{
		var clock = Stopwatch.StartNew();
		while (!done() && clock.ElapsedMilliseconds < 10000)
		{
			EngineLoop.RunFrame();
			Thread.Sleep(5);
		}
	}

	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			EngineLoop.RunFrame();
			Thread.Sleep(20);
		}
	}

	protected static void Click(string path)
	{
		EngineLoop.input.Enqueue(new InputEvent { kind = "click", target = WaitFor(path) });
		EngineLoop.RunFrame();
	}

	protected static void Type(string path, string text)
	{
		EngineLoop.input.Enqueue(new InputEvent { kind = "type", target = WaitFor(path), text = text });
		EngineLoop.RunFrame();
	}

	protected static string Text(string path)
	{
		return WaitFor(path).GetComponent<UILabel>().text;
	}

	// Waits until the game has disabled the button at path: its collider is off, so NGUI gives it no click.
	protected static void AwaitDisabled(string path)
	{
		Await(path, go => !go.GetComponent<Collider>().enabled);
	}

	// Closes the notice window that a login opens, back to the start screen's zone panel.
	protected static void CloseNotice()
	{
		AwaitWindow<noticeUIManager>();
		Click("ui_win_notice/window/CloseBtn");
		AwaitWindow<startUIManager>();
	}

	// Waits until the window of that manager is open and takes the clicks.
	protected static void AwaitWindow<T>() where T : UIManager
	{
		Until(() => UIController.instance.uiManager is T && !UIController.instance.IsShowingWindow);
	}

	// Registers a new account, chooses the zone and sets the nickname, up to the main screen.
	protected static void LoginToMain(string account = null, string nickName = "Zhao")
	{
		Click("LoginGame");
		Click("NewLogin");
		Type("ui_win_start/hgLogin/register/account", account ?? "p" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@mail.com");
		Type("ui_win_start/hgLogin/register/password", "secret1");
		Type("ui_win_start/hgLogin/register/rePassword", "secret1");
		Click("ui_win_start/hgLogin/register/NewRegBtn");
		Click("alertview/window/sure");
		CloseNotice();
		Click("ui_win_start/zone/gotoGame");
		Type("ui_win_nickname/window/name", nickName);
		Click("ui_win_nickname/window/ConfirmNickName");
		WaitFor("root/ui_win_main/window/Mail");
		Frames(60);
	}

	// Logs out to the start screen, which then talks to this test's server again (logging out resets it to the config's).
	protected void Logout()
	{
		AwaitWindow<mainUIManager>();
		Click("ui_win_main/window/nickname");
		AwaitWindow<mainplayerinfoUIManager>();
		Click("ui_win_mainplayerinfo/window/QuitBtn");
		WaitFor("ui_win_start/u9login/LoginGame");
		AwaitWindow<startUIManager>();
		HttpBehaviour.instance.F = server.BaseUrl + "game/";
	}

	// Logs in to an existing account (password secret1) and enters its zone, up to the main screen.
	protected static void LoginAgain(string account)
	{
		Click("LoginGame");
		Click("NewLogin");
		Type("ui_win_start/hgLogin/login/account", account);
		Type("ui_win_start/hgLogin/login/password", "secret1");
		Click("ui_win_start/hgLogin/login/NewLoginGame");
		CloseNotice();
		Click("ui_win_start/zone/gotoGame");
		WaitFor("root/ui_win_main/window/Mail");
		Frames(60);
	}
}
