/*
 * Plays each trial mode reached from the main screen's HuoDong button: HengSao, QunXiong, the
 * always-attack run, TongTian and GuoGuan. Step clicks and then waits 45 frames for the window to
 * settle, so the tests need not name each window they wait for. Battles are awaited for up to
 * 60000 on a label of their end screen. Each test then checks the HttpWrapper player data that the
 * fight changed.
 */
using System;
using UnityEngine;
using Xunit;

public class TrialTests : PlayTest
{
	/// <summary>
	/// Path of the bottom bar whose buttons switch between trial modes.
	/// </summary>
	const string bottom = "root/ui_win_hengsao/window/huodongbottom/bottomList/";

	// Clicks and lets the window it opens settle.
	static void Step(string path)
	{
		Click(path);
		Frames(45);
	}

	static void OpenTrials()
	{
		LoginToMain();
		Step("root/ui_win_main/window/bottomList/HuoDong");
	}

	[Fact]
	public void AHengSaoStageIsFoughtForKillsAndItsDailyTryRunsOut()
	{
		OpenTrials();
		Step("root/ui_win_hengsao/window/ChangBan");
		Step("root/ui_win_hengsaoxiaoguan/window/xiaoguan0/onClick");
		Step("root/ui_win_hengsaoxiaoguandetail/window/TiaoZhan");
		WaitFor("root/ui_win_battle");
		// The end screen's rank must read 1 once the fight is over.
		Await("root/ui_win_hengsaobattleend/window/rankObj/rank", o => o.GetComponent<UILabel>().text == "1", 60000);

		Assert.Equal("4", Text("root/ui_win_hengsaobattleend/window/killLabel"));
		Assert.Equal(10200, HttpWrapper.instance.PlayerInfo.silver);
		Step("root/ui_win_hengsaobattleend/window/Sure");
		Step("root/ui_win_hengsao/window/ChangBan");
		Step("root/ui_win_hengsaoxiaoguan/window/xiaoguan0/onClick");
		// The stage's one daily try is used, so the count reads 0 of 1 and the next fight is
		// refused.
		Assert.Equal("[f6c73d]0[-]/1", Text("root/ui_win_hengsaoxiaoguandetail/window/leaveCount"));
		Step("root/ui_win_hengsaoxiaoguandetail/window/TiaoZhan");
		Assert.Equal("No tries left today", Text("floatView/window/content"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void AQunXiongStageWonWithThreeStarsIsSwept()
	{
		OpenTrials();
		Step(bottom + "QunXiong");
		Step("root/ui_win_qunxiong/window/DaGuan0");
		Step("root/ui_win_qunxiongxiaoguan/window/xiaoguan0/onClick");
		Step("root/ui_win_qunxiongxiaoguandetail/window/SaoDang");
		// Before a three-star win, a sweep is refused with this float text.
		Assert.Equal("Win the stage with three stars to sweep it", Text("floatView/window/content"));
		Step("root/ui_win_qunxiongxiaoguandetail/window/TiaoZhan");
		WaitFor("root/ui_win_battle");
		// With no condition, this waits only for the first dropped item to appear.
		Await("root/ui_win_battleend/window/par0/itemList/grid/ui_win_battleend_itemContent", null, 60000);
		Assert.Equal("+100", Text("root/ui_win_battleend/window/par0/expAdd"));

		Step("root/ui_win_battleend/window/Sure");
		// The win's 100 experience raised the player to level 2, so its unlock window must be
		// closed before the stage map takes clicks.
		Step("ui_win_playerlevelupunlock/window/Stretch");
		Step("root/ui_win_qunxiong/window/DaGuan0");
		Step("root/ui_win_qunxiongxiaoguan/window/xiaoguan0/onClick");
		Step("root/ui_win_qunxiongxiaoguandetail/window/SaoDang");
		Step("root/ui_win_saodang/window/SaoDang");
		// One sweep uses one of three tries and one sweep token, leaving one token.
		Await("root/ui_win_saodang/window/leaveCountLabel", o => o.GetComponent<UILabel>().text == "1/3");
		Assert.Equal(1, HttpWrapper.instance.GetPackageItem("item_xiaohao_saodangling").count);
		Assert.Equal(2, HttpWrapper.instance.PlayerInfo.Level);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void AnAlwaysAttackRunWinsItsFirstStageWithTheGeneralsChosenAndLosesTheNextWounded()
	{
		OpenTrials();
		Step(bottom + "LiLian");
		Step("root/ui_win_alwaysattack/window/Fight");
		Step("root/ui_win_alwaysAttackformation/window/FightBtn");
		// The formation refuses to fight with no general chosen; tapping the first card below adds
		// one.
		Assert.Equal("Choose at least one general", Text("floatView/window/content"));
		Step("root/ui_win_alwaysAttackformation/window/list/grid/ui_item_alwaysattackformationwujiang/onDetailClick");
		Step("root/ui_win_alwaysAttackformation/window/FightBtn");
		WaitFor("root/ui_win_battle");
		Await("root/ui_win_alwaysattackbattleend/window/silver", o => o.GetComponent<UILabel>().text == "x200", 60000);

		// The win moves the run to stage 1 and counts one run today.
		Assert.Equal(1, HttpWrapper.instance.AlwaysAttackInfo.currentDaGuan);
		Assert.Equal(1, HttpWrapper.instance.AlwaysAttackInfo.todayCount);
		Step("root/ui_win_alwaysattackbattleend/window/winSure/Sure");
		Step("root/ui_win_alwaysattack/window/Fight");
		// The same generals fight on, wounded from the first battle, and lose.
		Step("root/ui_win_alwaysAttackformation/window/FightBtn");
		WaitFor("root/ui_win_battle");
		Await("root/ui_win_alwaysattackbattleend/window/loseWindow/goLevelUp/label", o => o.GetComponent<UILabel>().text == "100%", 60000);

		Step("root/ui_win_alwaysattackbattleend/window/loseSure/Sure");
		WaitFor("root/ui_win_alwaysattack/window/Fight");
		// The loss leaves the run at the stage it had reached.
		Assert.Equal(1, HttpWrapper.instance.AlwaysAttackInfo.currentDaGuan);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void ATongTianFloorIsWonForAFightSoul()
	{
		OpenTrials();
		// Counted first, so the win's one new soul shows as a difference.
		int souls = HttpWrapper.instance.FightSoulCount();
		Step(bottom + "TongTian");
		Assert.Equal("[f6c73d]1[-]/1", Text("root/ui_win_tongtian/window/leaveCount"));
		Step("root/ui_win_tongtian/window/Fight");
		Step("root/ui_win_tongtiandetail/window/TiaoZhan");
		WaitFor("root/ui_win_pvpbattle");
		Await("root/ui_win_tongtianbattleend/window/drop0/soulName", o => o.GetComponent<UILabel>().text == "Wood soul", 60000);

		// Winning the floor moves the player on to floor 2.
		Assert.Equal(2, HttpWrapper.instance.GetTongTianInfo().currentFloor);
		Assert.Equal(souls + 1, HttpWrapper.instance.FightSoulCount());
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void AGuoGuanGateIsBeatenInTurn()
	{
		OpenTrials();
		Step(bottom + "GuoGuan");
		Step("root/ui_win_GuoGuan/window/gate1/onClick");
		// Gate 1 is locked until the gates before it are beaten.
		Assert.Equal("Beat the gates before this one first", Text("alertview/window/normal/hint"));
		Step("alertview/window/sure");
		Step("root/ui_win_GuoGuan/window/TiaoZhan");
		Step("root/ui_win_GuoGuanDetail/window/TiaoZhan");
		Step("root/ui_win_GuoGuanFormation/window/list/grid/ui_item_tongtianformationwujiang/onDetailClick");
		Step("root/ui_win_GuoGuanFormation/window/FightBtn");
		WaitFor("root/ui_win_battle");
		Await("root/ui_win_GuoGuanBattleEnd/window/drop0/count", o => o.GetComponent<UILabel>().text == "300", 60000);

		Step("root/ui_win_GuoGuanBattleEnd/window/Sure");
		// Once the gate before it is beaten, gate 1 shows its name.
		Assert.Equal("Luoyang Pass", Text("root/ui_win_GuoGuan/window/gate1/guanQiaName"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}
}
