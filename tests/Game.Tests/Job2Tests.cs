using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

public class Job2Tests : IDisposable
{
	readonly GameServer server = new GameServer();

	public Job2Tests()
	{
		server.Start(18192);
		Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "job2-" + Guid.NewGuid().ToString("N"));
		typeof(PlayerPrefs).GetField("values", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		EngineLoop.Reset();
		new GameObject("Main").AddComponent<InitManager>();
		EngineLoop.RunFrame();
		HttpBehaviour.instance.F = server.BaseUrl + "game/";
	}

	public void Dispose()
	{
		server.Stop();
	}

	static GameObject WaitFor(string path, int ms = 10000)
	{
		var clock = Stopwatch.StartNew();
		while (EngineLoop.Find(path) == null && clock.ElapsedMilliseconds < ms)
		{
			EngineLoop.RunFrame();
			Thread.Sleep(2);
		}
		Assert.NotNull(EngineLoop.Find(path));
		return EngineLoop.Find(path);
	}

	static void Click(string path)
	{
		EngineLoop.input.Enqueue(new InputEvent { kind = "click", target = WaitFor(path) });
		EngineLoop.RunFrame();
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			EngineLoop.RunFrame();
			Thread.Sleep(20);
		}
	}

	static void Type(string path, string text)
	{
		EngineLoop.input.Enqueue(new InputEvent { kind = "type", target = WaitFor(path), text = text });
		EngineLoop.RunFrame();
	}

	[Fact]
	public void TheFirstCampaignStageIsFoughtAndWonToTheBattleEndScreen()
	{
		Click("LoginGame");
		Click("NewLogin");
		Type("ui_win_start/hgLogin/register/account", "job2" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@mail.com");
		Type("ui_win_start/hgLogin/register/password", "secret1");
		Type("ui_win_start/hgLogin/register/rePassword", "secret1");
		Click("ui_win_start/hgLogin/register/NewRegBtn");
		Click("alertview/window/sure");
		Click("ui_win_start/zone/gotoGame");
		Type("ui_win_nickname/window/name", "Zhao");
		Click("ui_win_nickname/window/ConfirmNickName");

		WaitFor("root/ui_win_main/window/Mail");
		Frames(60);
		Click("root/ui_win_main/window/bottomList/Chuzheng");
		Frames(60);
		Click("root/ui_win_pve/window/par5/onClick");
		Frames(60);
		Click("root/ui_win_pvexiaoguandetail/window/TiaoZhan");
		WaitFor("root/ui_win_battle");
		Assert.Equal(2, LevelBehaviour.instance.C(Soldier.CampType.A).Count);
		WaitFor("root/ui_win_battleend/window/Sure", 60000);

		Assert.Equal("+100", EngineLoop.Find("root/ui_win_battleend/window/goldAdd").GetComponent<UILabel>().text);
		Assert.Equal("+20", EngineLoop.Find("root/ui_win_battleend/window/expAdd").GetComponent<UILabel>().text);
		Assert.DoesNotContain(LevelBehaviour.instance.C(Soldier.CampType.B), Soldier.F);
	}
}
