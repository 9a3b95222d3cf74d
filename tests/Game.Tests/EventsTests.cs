/*
 * Each test logs in, opens one rewards or event window from the main screen, claims a step, code
 * or draw, and checks the labels against HttpWrapper's cached PlayerInfo. RecruitWithGold is
 * internal so that other test classes can spend gold the same way before reading step progress.
 */
using System;
using UnityEngine;
using Xunit;

// The event panels of the rewards screen, the mini-games and the daily tasks, driven from the main screen.
public class EventsTests : PlayTest
{
	const string task = "root/ui_win_dailyTask/window/dailyTaskList/grid/ui_win_dailyTask_content/";
	/// <summary>
	/// The path ends in '#', so the number appended to it picks a tab of the rewards list.
	/// </summary>
	const string tab = "root/ui_win_jiangli/window/jiangLiList/grid/ui_item_jiangli#";
	const string panels = "root/ui_win_jiangli/window/panels/";

	/// <summary>
	/// Spends gold on one recruit, waits for the par19 result slot to show a name, dismisses the
	/// result and closes the recruit window, which leaves the main screen in front.
	/// </summary>
	internal static void RecruitWithGold()
	{
		Click("root/ui_win_main/window/bottomList/HuntSoul");
		Click("ui_win_huntsoul/window/lookfor");
		WaitFor("ui_win_huntsoul/window/par19/wuJiangName");
		Frames(60);
		Click("ui_win_huntsoul/window/background");
		Frames(30);
		Click("ui_win_huntsoul/window/CloseBtn");
	}

	[Fact]
	public void AGoldRecruitReachesTheRecruitGiftsFirstStepWhoseGoldIsClaimed()
	{
		const string steps = panels + "ui_win_lookforgift/window/huoDongGiftList/grid/ui_item_huodonggift";
		LoginToMain();
		RecruitWithGold();
		Click("root/ui_win_main/window/topRightList/Jiangli");
		// Tab 8 holds the recruit gift, whose first step needs one gold recruit.
		Click(tab + "8/onDetailClick");
		Assert.Equal("Recruit with gold 1/1 times", Text(steps + "/lbTitle"));
		Click(steps + "#1/btnGet");
		// The unmet #1 step (1/5) is clicked first. Only the met step's claim pays, leaving gold
		// at 20.
		Click(steps + "/btnGet");
		Until(() => Text("topwindow/panel/gold") == "20");

		Assert.Equal("20", Text("topwindow/panel/gold"));
		// ui_com_lingjiang2 is the sprite of a step already claimed.
		Assert.Equal("ui_com_lingjiang2", WaitFor(steps + "/spGetBtn").GetComponent<UISprite>().spriteName);
		Assert.Equal("Recruit with gold 1/5 times", Text(steps + "#1/lbTitle"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void AGiftCodeGivesItsGoldOnceAndIsThenRefused()
	{
		LoginToMain();
		Click("root/ui_win_main/window/topRightList/Jiangli");
		// Tab 5 holds the gift-code panel.
		Click(tab + "5/onDetailClick");
		Type(panels + "ui_win_giftcode/window/input", "WELCOME");
		Click(panels + "ui_win_giftcode/window/giftCodeBtn");
		Until(() => Text("topwindow/panel/gold") == "200");
		// The same code entered a second time is refused, and gold stays at 200.
		Click(panels + "ui_win_giftcode/window/giftCodeBtn");

		Assert.Equal("This code has been used.", Text("floatView/window/content"));
		Assert.Equal(200, HttpWrapper.instance.PlayerInfo.gold);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	// Opened at once after the login, the list holds today's tasks; the recruit task's go-to opens the recruit
	// window over it, and closing that comes back to the list.
	[Fact]
	public void ARecruitFinishesTheDailyRecruitTaskWhoseSilverIsClaimed()
	{
		const string recruitTask = "root/ui_win_dailyTask/window/dailyTaskList/grid/ui_win_dailyTask_content#1/";
		LoginToMain();
		Click("root/ui_win_main/window/bottomRightList/DailyTask");
		AwaitWindow<dailyTaskUIManager>();
		Assert.Equal("Recruit", Text(recruitTask + "title"));
		Click(recruitTask + "onBtnClick");
		Click("ui_win_huntsoul/window/lookfor");
		WaitFor("ui_win_huntsoul/window/par19/wuJiangName");
		Frames(60);
		Click("ui_win_huntsoul/window/background");
		// The recruit window stays open until HasTask reports true, so the list it returns to is
		// current.
		Until(() => HttpWrapper.instance.HasTask());
		Click("ui_win_huntsoul/window/CloseBtn");

		Assert.Equal("Recruit", Text(task + "title"));
		Click(task + "onDetailClick");
		// Claiming the finished recruit task takes silver to 12000. Campaign then takes the first
		// row, at 0/3.
		Until(() => Text("topwindow/panel/silver") == "12000");

		Assert.Equal("12000", Text("topwindow/panel/silver"));
		Assert.Equal("Campaign", Text(task + "title"));
		Assert.Equal("[f6c73d]0[-]/3", Text(task + "time"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void GoldPutInTheJuBaoPenDrawsBackOnceAndASecondDrawIsRefused()
	{
		const string pen = "ui_win_jubaopen/window/";
		LoginToMain();
		Click("root/ui_win_main/window/topRightListbelow/JuBaoPen");
		AwaitWindow<jubaopenUIManager>();
		Await(pen + "needGold", o => o.GetComponent<UILabel>().text == "50");
		Click(pen + "lingquBtn");
		// Substring(1) drops the leading x of the count, so "x30" gives 30.
		int drawn = int.Parse(Text("ui_win_jubaopen/ui_win_receiveditemview/window/itemList/grid/ui_item_receiveditem/itemObj/lbCount").Substring(1));
		Click("ui_win_jubaopen/ui_win_receiveditemview/window/sureBtn");
		Click(pen + "lingquBtn");

		Assert.Equal("You have drawn already.", Text("floatView/window/content"));
		// Gold ends at the 50 shown as needed plus the drawn amount. The draw record names the
		// default account, Zhao.
		Assert.Equal(50 + drawn, HttpWrapper.instance.PlayerInfo.gold);
		Assert.Equal("Zhao put in 50 gold and drew " + drawn, Text(pen + "reward0"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void TheMainScreensEventWindowsShowTheirStepsAndAGoldRecruitsSpendStepIsClaimed()
	{
		const string steps = "ui_win_dailyconsumejl/window/ui_win_spendgold/window/huoDongGiftList/grid/ui_item_huodonggift";
		LoginToMain();
		RecruitWithGold();
		Click("root/ui_win_main/window/DailyConsumeBtn");
		AwaitWindow<dailyconsumejlUIManager>();
		// The gold recruit already counts 100 toward the spend window's first step.
		Assert.Equal("Spend 100/100 gold today", Text(steps + "/lbTitle"));
		Click(steps + "#1/btnGet");
		Click(steps + "/btnGet");
		// As on the recruit gift, only the met step pays. The #1 step stays at 100/500.
		Until(() => HttpWrapper.instance.PlayerInfo.gold == 20);
		Assert.Equal("ui_com_lingjiang2", WaitFor(steps + "/spGetBtn").GetComponent<UISprite>().spriteName);
		Assert.Equal("Spend 100/500 gold today", Text(steps + "#1/lbTitle"));
		Click("ui_win_dailyconsumejl/window/CloseBtn");
		AwaitWindow<mainUIManager>();
		Click("root/ui_win_main/window/topRightListbelow/dailypayBtn");
		AwaitWindow<dailypayjlUIManager>();
		// No top-up has been made, so the daily-pay and pay-gift windows both show 0 progress.
		Assert.Equal("Top up 0/6 gold today", Text("ui_win_dailypayjl/window/ui_win_dailypay/window/huoDongGiftList/grid/ui_item_huodonggift/lbTitle"));
		Click("ui_win_dailypayjl/window/CloseBtn");
		AwaitWindow<mainUIManager>();
		Click("root/ui_win_main/window/topRightListbelow/PaygiftBtn");
		AwaitWindow<paygiftjlUIManager>();

		Assert.Equal("Top up 0/10 gold", Text("ui_win_paygiftjl/window/ui_win_paygiftlater/window/huoDongGiftList/grid/ui_item_huodonggift/lbTitle"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}
}
