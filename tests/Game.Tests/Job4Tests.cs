using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

public class Job4Tests : IDisposable
{
	readonly GameServer server = new GameServer();

	public Job4Tests()
	{
		server.Start(18194);
		Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "job4-" + Guid.NewGuid().ToString("N"));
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

	static GameObject WaitFor(string path)
	{
		var clock = Stopwatch.StartNew();
		while (EngineLoop.Find(path) == null && clock.ElapsedMilliseconds < 10000)
		{
			EngineLoop.RunFrame();
			Thread.Sleep(5);
		}
		Assert.NotNull(EngineLoop.Find(path));
		return EngineLoop.Find(path);
	}

	static void Until(Func<bool> done)
	{
		var clock = Stopwatch.StartNew();
		while (!done() && clock.ElapsedMilliseconds < 10000)
		{
			EngineLoop.RunFrame();
			Thread.Sleep(5);
		}
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			EngineLoop.RunFrame();
			Thread.Sleep(20);
		}
	}

	static void Click(string path)
	{
		EngineLoop.input.Enqueue(new InputEvent { kind = "click", target = WaitFor(path) });
		EngineLoop.RunFrame();
	}

	static void Type(string path, string text)
	{
		EngineLoop.input.Enqueue(new InputEvent { kind = "type", target = WaitFor(path), text = text });
		EngineLoop.RunFrame();
	}

	static string Text(string path)
	{
		return WaitFor(path).GetComponent<UILabel>().text;
	}

	static void LoginToMain()
	{
		Click("LoginGame");
		Click("NewLogin");
		string account = "job4" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@mail.com";
		Type("ui_win_start/hgLogin/register/account", account);
		Type("ui_win_start/hgLogin/register/password", "secret1");
		Type("ui_win_start/hgLogin/register/rePassword", "secret1");
		Click("ui_win_start/hgLogin/register/NewRegBtn");
		Click("alertview/window/sure");
		Click("ui_win_start/zone/gotoGame");
		Type("ui_win_nickname/window/name", "Zhao");
		Click("ui_win_nickname/window/ConfirmNickName");
		WaitFor("root/ui_win_main/window/Mail");
		Frames(60);
	}

	[Fact]
	public void BuyingInTheStoreSpendsGoldAndPutsTheItemInTheBag()
	{
		LoginToMain();

		Click("root/ui_win_main/window/store");
		Frames(60);
		Click("root/ui_win_store/window/storeItemList/grid/ui_item_store/onDetailClick");
		Assert.Equal("Sweep token", Text("root/ui_win_store/window/detailProp/nameL"));
		Click("root/ui_win_store/window/confirmBuyBtn");
		Until(() => Text("root/ui_win_store/window/typeVal") == "90");
		Assert.Equal("90", Text("topwindow/panel/gold"));
		Assert.Equal(1, HttpWrapper.instance.GetPackageItem("item_xiaohao_saodangling").count);

		Click("root/ui_win_store/window/Package");
		Frames(60);
		int price = int.Parse(Text("root/ui_win_package/window/leftProp/price"));
		Click("root/ui_win_package/window/SellBtn");
		Click("root/ui_win_package/window/confirmSell");
		string silver = (10000 + price).ToString();
		Until(() => Text("topwindow/panel/silver") == silver);

		Assert.Equal(silver, Text("topwindow/panel/silver"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void SigningInTodayGrantsTheFirstDaysSilver()
	{
		LoginToMain();

		Click("root/ui_win_main/window/topRightList/login");
		Frames(60);
		Click("root/ui_win_sign/window/signRewardScrollList/grid/ui_item_signReward/onDetailClick");
		Until(() => Text("root/ui_win_sign/window/signTotal") == "1");

		Assert.Equal("1", Text("root/ui_win_sign/window/signTotal"));
		Assert.Equal(11000, HttpWrapper.instance.PlayerInfo.silver);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void ChoosingAGoldPackCreatesAnOrderThatCreditsNothing()
	{
		LoginToMain();

		Click("root/ui_win_main/window/vipRight");
		Frames(60);
		Click("root/ui_win_pay/window/VipBtn");
		Frames(30);
		Click("root/ui_win_pay/window/payItemList/grid/ui_item_pay/onDetailClick");
		Frames(90);

		Assert.Equal("100", Text("topwindow/panel/gold"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void ClaimingAReachedGoalGrantsItsGold()
	{
		LoginToMain();

		Click("root/ui_win_main/window/bottomRightList/GoalTask");
		Frames(60);
		Assert.Equal("0/7", Text("root/ui_win_goaltask/window/totalDesp"));
		Click("root/ui_win_goaltask/window/goalTaskList/grid/ui_item_goaltask/onBtnClick");
		Until(() => Text("root/ui_win_goaltask/window/totalDesp") == "1/7");

		Assert.Equal("1/7", Text("root/ui_win_goaltask/window/totalDesp"));
		Assert.Equal(150, HttpWrapper.instance.PlayerInfo.gold);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}
}
