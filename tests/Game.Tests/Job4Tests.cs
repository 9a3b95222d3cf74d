/*
 * Tests the store, bag, sign-in, pay and goal screens, each from a fresh LoginToMain, checking
 * labels and the player data HttpWrapper holds.
 */
using System;
using UnityEngine;
using Xunit;

public class Job4Tests : PlayTest
{
	[Fact]
	public void BuyingInTheStoreSpendsGoldAndPutsTheItemInTheBag()
	{
		LoginToMain();

		Click("root/ui_win_main/window/store");
		Frames(60);
		Click("root/ui_win_store/window/storeItemList/grid/ui_item_store/onDetailClick");
		Assert.Equal("Sweep token", Text("root/ui_win_store/window/detailProp/nameL"));
		Click("root/ui_win_store/window/confirmBuyBtn");
		// The sweep token costs 10 gold, taking 100 to 90 on both the store and the top bar, and
		// one lands in the bag.
		Until(() => Text("root/ui_win_store/window/typeVal") == "90");
		Assert.Equal("90", Text("topwindow/panel/gold"));
		Assert.Equal(1, HttpWrapper.instance.GetPackageItem("item_xiaohao_saodangling").count);

		Click("root/ui_win_store/window/Package");
		Frames(60);
		// The sale price is read from the bag's own label, so the expected silver is 10000 plus
		// that price, not a fixed number.
		int price = int.Parse(Text("root/ui_win_package/window/leftProp/price"));
		Click("root/ui_win_package/window/SellBtn");
		Click("root/ui_win_package/window/confirmSell");
		string silver = (10000 + price).ToString();
		Until(() => Text("topwindow/panel/silver") == silver);
		// Rows are counted before and after switching to the consumables page and back to all, so
		// the sold item must not reappear and no row may be lost.
		int rows = ShownRows();
		Click("root/ui_win_package/window/pages/xiaohaopin");
		Click("root/ui_win_package/window/pages/all");
		Frames(30);

		Assert.Equal(silver, Text("topwindow/panel/silver"));
		Assert.Equal(rows, ShownRows());
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	// The rows that the bag's list shows.
	static int ShownRows()
	{
		Transform grid = WaitFor("root/ui_win_package/window/packageContentList/grid").transform;
		int shown = 0;
		// Only active children are counted, so rows kept hidden in the grid are left out.
		for (int i = 0; i < grid.childCount; i++)
			if (grid.GetChild(i).gameObject.activeSelf)
				shown++;
		return shown;
	}

	[Fact]
	public void SigningInTodayGrantsTheFirstDaysSilver()
	{
		LoginToMain();

		Click("root/ui_win_main/window/topRightList/login");
		Frames(60);
		// The first day's reward adds 1000 silver, 10000 to 11000, which shows in HttpWrapper's
		// player data first and on the top bar after.
		Click("root/ui_win_sign/window/signRewardScrollList/grid/ui_item_signReward/onDetailClick");
		Until(() => Text("root/ui_win_sign/window/signTotal") == "1");

		Assert.Equal("1", Text("root/ui_win_sign/window/signTotal"));
		Assert.Equal(11000, HttpWrapper.instance.PlayerInfo.silver);
		Until(() => Text("topwindow/panel/silver") == "11000");
		Assert.Equal("11000", Text("topwindow/panel/silver"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	// The 30 pack's order (the test server's first, order1) stays unpaid until the test marks it paid; the next order's
	// check credits it: 300 gold, as much again on the first top-up, and 30 towards VIP 1 (10).
	[Fact]
	public void AGoldPackCreditsNothingUntilItsOrderIsPaidThenItsGoldAndAVipLevel()
	{
		LoginToMain();

		Click("root/ui_win_main/window/vipRight");
		Frames(60);
		Assert.Equal("0/10", Text("root/ui_win_pay/window/lbMoney"));
		Click("root/ui_win_pay/window/VipBtn");
		Frames(30);
		Click("root/ui_win_pay/window/payItemList/grid/ui_item_pay#1/onDetailClick");
		// The first click only places order1; while it is unpaid, gold stays 100.
		Frames(90);
		Assert.Equal("100", Text("topwindow/panel/gold"));

		server.SetOrderPaid("order1");
		Click("root/ui_win_pay/window/payItemList/grid/ui_item_pay#1/onDetailClick");
		Assert.Equal("VIP0", Text("root/ui_win_viplevelup/window/oldLevelText"));
		// 100 + 300 + 300 = 700 gold; the second click also shows the VIP level-up window,
		// starting from VIP0.
		Until(() => Text("topwindow/panel/gold") == "700");

		Assert.Equal("700", Text("topwindow/panel/gold"));
		Assert.Equal(1, HttpWrapper.instance.PlayerInfo.VipLevel);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void ClaimingAReachedGoalGrantsItsGold()
	{
		LoginToMain();

		Click("root/ui_win_main/window/bottomRightList/GoalTask");
		Frames(60);
		Assert.Equal("0/7", Text("root/ui_win_goaltask/window/totalDesp"));
		// The first goal is already reached, so claiming it moves the count from 0 to 1 of 7 and
		// gold from 100 to 150.
		Click("root/ui_win_goaltask/window/goalTaskList/grid/ui_item_goaltask/onBtnClick");
		Until(() => Text("root/ui_win_goaltask/window/totalDesp") == "1/7");

		Assert.Equal("1/7", Text("root/ui_win_goaltask/window/totalDesp"));
		Assert.Equal(150, HttpWrapper.instance.PlayerInfo.gold);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}
}
