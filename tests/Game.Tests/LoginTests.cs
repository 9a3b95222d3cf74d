using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

// The login job in-process, as the player drives it: register (an empty account is refused first),
// choose the zone, set a nickname, and reach the main screen with the server stand-in's values.
public class LoginTests : IDisposable
{
	readonly GameServer server = new GameServer();

	public LoginTests()
	{
		EngineLoop.Reset();
		LocalPrefs.SetBool("IsLogin", false);
		server.Start(FreePort());
		new GameObject("Main").AddComponent<InitManager>();
		Frames(5);
		HttpBehaviour.instance.F = server.BaseUrl + "game/";
	}

	public void Dispose() => server.Stop();

	static int FreePort()
	{
		var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++) EngineLoop.RunFrame();
	}

	static GameObject Await(string path, Func<GameObject, bool> ready = null)
	{
		var clock = Stopwatch.StartNew();
		GameObject found;
		while (((found = EngineLoop.Find(path)) == null || (ready != null && !ready(found))) && clock.ElapsedMilliseconds < 10000)
		{
			EngineLoop.RunFrame();
			Thread.Sleep(5);
		}
		Assert.True(found != null, path + " did not appear");
		return found;
	}

	static void Click(string path)
	{
		EngineLoop.input.Enqueue(new InputEvent { kind = "click", target = Await(path) });
		Frames(2);
	}

	static void Type(string path, string text)
	{
		EngineLoop.input.Enqueue(new InputEvent { kind = "type", target = Await(path), text = text });
		Frames(1);
	}

	static string Text(string path) => Await(path, go => go.GetComponent<UILabel>().text != "").GetComponent<UILabel>().text;

	[Fact]
	public void RegisterChooseZoneAndNameReachTheMainScreen()
	{
		const string form = "ui_win_start/hgLogin/register/";
		Click("LoginGame");
		Click("NewLogin");
		Click(form + "NewRegBtn");
		Assert.Equal("Enter an account and a password.", Text("alertview/window/normal/hint"));
		Click("alertview/window/sure");

		Type(form + "account", "hero@mail.com");
		Type(form + "password", "secret1");
		Type(form + "rePassword", "secret1");
		Click(form + "NewRegBtn");
		Assert.Equal("Account created.", Text("alertview/window/normal/hint"));
		Click("alertview/window/sure");
		Click("ui_win_start/zone/gotoGame");
		Type("ui_win_nickname/window/name", "Zhao");
		Click("ui_win_nickname/window/ConfirmNickName");

		Assert.Equal("Zhao", Text("ui_win_main/window/nickName"));
		Assert.Equal("1", Text("ui_win_main/window/level"));
		Assert.Equal("10000", Text("ui_win_main/window/silver"));
		Assert.Equal("100", Text("ui_win_main/window/gold"));
	}
}
