/*
 * Drives the reward, store, silver, stamina, bag and sign-in screens by clicking scene paths after
 * a LoginToMain in every test, then checks both the shown labels and the values HttpWrapper holds.
 * Between a click and the labels it reads, each test waits with Until or Frames, since the screens
 * update over later frames. Every test ends by checking that EngineLoop.exceptionCount is still
 * zero. The labels imply a fresh player with 10000 silver, 100 gold and 60 stamina, so every
 * expected figure is that start plus or minus one gift or price.
 */
using System;
using UnityEngine;
using Xunit;

// Buying silver and stamina, free stamina, the bag's items, the pay gifts and cards (nothing is paid) and the
// login, online and level gifts, each from the main screen as the player reaches it.
public class GiftsTests : PlayTest
{
	/// <summary>
	/// Path prefix of the reward window. Going by the panel each test opens next, its tabs are the
	/// first pay gift (0), the month card (1), the login gift (2) and the level gift (3).
	/// </summary>
	const string jiangli = "root/ui_win_jiangli/window/";

	// Clicks the n-th (from 0) of the like-named items of a list.
	static void ClickItem(string grid, string item, int n, string button)
	{
		Transform parent = WaitFor(grid).transform;
		// Only a child whose name matches lowers n, because && skips the decrement for other
		// names; with n = 2 the third matching child is clicked, even if other names sit between
		// them. The click goes straight onto EngineLoop's input queue and one frame runs to handle
		// it; running out of children fails the test.
		for (int i = 0; i < parent.childCount; i++)
			if (parent.GetChild(i).name == item && n-- == 0)
			{
				EngineLoop.input.Enqueue(new InputEvent { kind = "click", target = parent.GetChild(i).Find(button).gameObject });
				EngineLoop.RunFrame();
				return;
			}
		Assert.Fail(grid + "/" + item + " is missing");
	}

	/// <summary>
	/// Opens the reward window from the main screen and picks its n-th tab, waiting 60 frames after
	/// each click for the window and then the panel to show.
	/// </summary>
	static void OpenJiangliTab(int n)
	{
		Click("root/ui_win_main/window/topRightList/Jiangli");
		Frames(60);
		ClickItem(jiangli + "jiangLiList/grid", "ui_item_jiangli", n, "onDetailClick");
		Frames(60);
	}

	[Fact]
	public void AStaminaPillFromTheLoginGiftIsUsedInTheBag()
	{
		LoginToMain();

		// Taking the login gift raises silver from 10000 to 11000 and puts a stamina pill in the
		// bag, which the bag then shows first.
		OpenJiangliTab(2);
		Click(jiangli + "panels/ui_win_logingift/window/LoginGiftList/grid/ui_item_logingift/onBtnClick");
		Until(() => Text("topwindow/panel/silver") == "11000");
		Click(jiangli + "CloseBtn");
		Click("root/ui_win_main/window/bottomList/Package");
		Frames(60);
		Assert.Equal("Stamina pill", Text("root/ui_win_package/window/leftProp/nameL"));
		Click("root/ui_win_package/window/UseBtn");
		// Using the pill takes stamina from 60 to 90, and one pill is expected to remain.
		Until(() => Text("topwindow/panel/power") == "[58E3FF]90[-]");

		Assert.Equal("[58E3FF]90[-]", Text("topwindow/panel/power"));
		Assert.Equal(1, HttpWrapper.instance.GetPackageItem("item_xiaohao_tili").count);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void TheStoreSellsEverySilverPouchAtOnce()
	{
		LoginToMain();

		Click("root/ui_win_main/window/store");
		Frames(60);
		// The store's sixth item (index 5) is a silver pouch; gold falls from 100 to 40, so the
		// pouch costs 60.
		ClickItem("root/ui_win_store/window/storeItemList/grid", "ui_item_store", 5, "onDetailClick");
		Click("root/ui_win_store/window/confirmBuyBtn");
		Until(() => Text("topwindow/panel/gold") == "40");
		Click("root/ui_win_store/window/CloseBtn");
		// On reopening, the store's sell panel is expected to total the pouches at 600 silver;
		// selling them gives 10000 + 600 = 10600 and leaves no item_xiaohao_huanqian in the bag.
		Click("root/ui_win_main/window/store");
		Frames(60);
		Assert.Equal("600", Text("root/ui_win_store/window/sellItemsPanel/totalSilver"));
		Click("root/ui_win_store/window/sellItemsPanel/SellBtn");
		Until(() => EngineLoop.Find("root/ui_win_store/window/sellItemsPanel") == null && Text("topwindow/panel/silver") == "10600");

		Assert.Equal("10600", Text("topwindow/panel/silver"));
		Assert.Null(HttpWrapper.instance.GetPackageItems(i => i.itemId == "item_xiaohao_huanqian").Find(i => true));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void BuyingSilverSpendsGoldUntilTheDaysBuysRunOut()
	{
		LoginToMain();

		Click("topwindow/panel/addSilver");
		Frames(60);
		// One of the day's ten buys costs 10 gold (100 to 90) and adds 10000 silver (10000 to
		// 20000).
		Assert.Equal("Buys left today: 10/10", Text("root/ui_win_buysilver/window/lbTips"));
		Click("root/ui_win_buysilver/window/BuyBtn");
		Until(() => Text("root/ui_win_buysilver/window/lbTips") == "Buys left today: 9/10" && Text("topwindow/panel/silver") == "20000");

		// After that single buy, the buy-ten button is expected to be off.
		AwaitDisabled("root/ui_win_buysilver/window/BuyTenBtn");
		Assert.Equal("20000", Text("topwindow/panel/silver"));
		Assert.Equal("90", Text("topwindow/panel/gold"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	// Asking again for the stamina window while it is open leaves the window free to close.
	[Fact]
	public void TheStaminaWindowAskedForTwiceStillCloses()
	{
		LoginToMain();

		// The second click on addPower comes while buypowerUIManager is already the current
		// window; the close button must still bring back mainUIManager.
		Click("topwindow/panel/addPower");
		AwaitWindow<buypowerUIManager>();
		Click("topwindow/panel/addPower");
		Click("root/ui_win_buypower/window/CloseBtn");
		AwaitWindow<mainUIManager>();

		Assert.IsType<mainUIManager>(UIController.instance.uiManager);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void BuyingStaminaUsesTheOneBuyOfVip0()
	{
		LoginToMain();

		Click("topwindow/panel/addPower");
		Frames(60);
		// One buy at 50 gold takes gold from 100 to 50 and stamina from 60 to 120, and uses the
		// day's only buy; the second click then raises the VIP alert instead of buying.
		Assert.Equal("50", Text("root/ui_win_buypower/window/lbPrice"));
		Click("root/ui_win_buypower/window/BuyBtn");
		Until(() => Text("root/ui_win_buypower/window/lbTips") == "Buys left today: 0/1" && Text("topwindow/panel/power") == "[58E3FF]120[-]");
		Click("root/ui_win_buypower/window/BuyBtn");

		Assert.Equal("No stamina buys left today. Raise your VIP level for more?", Text("alertview/window/normal/hint"));
		Assert.Equal("[58E3FF]120[-]", Text("topwindow/panel/power"));
		Assert.Equal("50", Text("topwindow/panel/gold"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void FreeStaminaIsTakenInTheEveningHours()
	{
		// TimeShift puts the server clock at 18:30 today, so it must be set before LoginToMain for
		// the session to start in the evening.
		server.TimeShift = DateTime.Today.AddHours(18.5) - DateTime.Now;
		LoginToMain();

		Click("root/ui_win_main/window/FreePower");
		Frames(30);
		// The cards are shuffled before one can be picked.
		Until(() => { Click("root/ui_win_freepower/window/card0"); return EngineLoop.Find("root/ui_win_freepower/window/successPanel") != null; });
		// The picked card grants 60, taking stamina from 60 to 120.
		Until(() => Text("topwindow/panel/power") == "[58E3FF]120[-]");

		Assert.Equal("Stamina +60", Text("root/ui_win_freepower/window/successPanel/successDesp/addPower"));
		Assert.Equal("[58E3FF]120[-]", Text("topwindow/panel/power"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void NothingPaidLeavesTheFirstPayGiftRefusedAndTheMonthCardUnbought()
	{
		LoginToMain();

		// With nothing paid, the first pay gift is refused with a float message, and the month
		// card tab offers Buy. Its button leads to the pay window, where the seventh item is
		// clicked, but no payment happens, so gold stays 100.
		OpenJiangliTab(0);
		Click(jiangli + "panels/ui_win_firstpaygift/window/lingquBtn");
		Assert.Equal("Top up first to take this gift", Text("floatView/window/content"));
		ClickItem(jiangli + "jiangLiList/grid", "ui_item_jiangli", 1, "onDetailClick");
		Assert.Equal("Buy", Text(jiangli + "panels/ui_win_monthcard/window/lbBtn"));
		Click(jiangli + "panels/ui_win_monthcard/window/lingquBtn");
		Frames(60);
		ClickItem("root/ui_win_pay/window/payItemList/grid", "ui_item_pay", 6, "onDetailClick");
		Frames(60);

		// card is read straight after InitMonthCard returns, so its callback must have run by
		// then; -1 remaining days marks the card as unbought.
		MonthCardResp card = null;
		HttpWrapper.instance.InitMonthCard(r => card = r, null);
		Assert.Equal(-1, card.remainDays);
		Assert.Equal("100", Text("topwindow/panel/gold"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void TheDaysGiftPackEndsInAnUnpaidOrder()
	{
		LoginToMain();

		// Pressing pay leaves the window with the same title and gold at 100, and ShowBuyGift is
		// still true because the order is never paid.
		Click("root/ui_win_main/window/topRightList/buyGiftBtn");
		Frames(60);
		Assert.Equal("Gift pack for 6", Text("root/ui_win_buygift/window/lbTitle"));
		Click("root/ui_win_buygift/window/PayBtn");
		Frames(60);

		Assert.Equal("Gift pack for 6", Text("root/ui_win_buygift/window/lbTitle"));
		Assert.Equal("100", Text("topwindow/panel/gold"));
		Assert.True(HttpWrapper.instance.ShowBuyGift);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void OnlineGiftIsTakenOnceItsTimeHasPassed()
	{
		LoginToMain();

		Click("root/ui_win_main/window/topRightList/OnlineGift");
		Frames(60);
		Click("root/ui_win_onlinegift/window/LingquBtn");
		// The online gift adds 1000 silver and 5 gold; its countdown then restarts at a time
		// beginning with "09:", and a second press only brings the not-ready message.
		Until(() => Text("topwindow/panel/silver") == "11000" && Text("topwindow/panel/gold") == "105");
		Assert.StartsWith("09:", Text("root/ui_win_onlinegift/window/time"));
		Click("root/ui_win_onlinegift/window/LingquBtn");

		Assert.Equal("The online gift is not ready yet", Text("floatView/window/content"));
		Assert.Equal("105", Text("topwindow/panel/gold"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void TheLevelGiftOfTheFirstLevelGrantsGold()
	{
		LoginToMain();

		// Taking the first level's gift raises gold from 100 to 120; the LevelGift answer, read
		// straight after the call, marks level 1 as received.
		OpenJiangliTab(3);
		Click(jiangli + "panels/ui_win_levelgift/window/levelGiftList/grid/ui_item_levelgift/onBtnClick");
		Until(() => Text("topwindow/panel/gold") == "120");

		LevelGiftResp gifts = null;
		HttpWrapper.instance.LevelGift(r => gifts = r, null);
		Assert.True(gifts.items.Find(i => i.level == 1).received);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}
	[Fact]
	public void SevenDaysSignedOnThePlayersClockEarnTheTotalReward()
	{
		const string sign = "root/ui_win_sign/window/";
		LoginToMain();
		// Each pass signs one day: day d clicks reward row d - 1 and waits for the total to read
		// d.
		for (int day = 1; day <= 7; day++)
		{
			// Every later day moves the server clock forward one day and boots the game again,
			// going through login, the notice and the zone screen until the main screen's Mail
			// button is back.
			if (day > 1)
			{
				// The next day on the player's clock, and the next start of the game.
				server.TimeShift += TimeSpan.FromDays(1);
				Boot(true);
				Click("LoginGame");
				CloseNotice();
				Click("ui_win_start/zone/gotoGame");
				WaitFor("root/ui_win_main/window/Mail");
			}
			Click("root/ui_win_main/window/topRightList/login");
			Frames(30);
			Click(sign + "signRewardScrollList/grid/ui_item_signReward#" + (day - 1) + "/onDetailClick");
			Until(() => Text(sign + "signTotal") == day.ToString());
			// After the first day, the total-reward button is still off, the count shows 1 of 7 in
			// coloured markup, and no gold has arrived yet.
			if (day == 1)
			{
				AwaitDisabled(sign + "TotalSignBtn");
				Assert.Equal("[ff5a00]1[-][c0e3ad]/7[-]", Text(sign + "totalRewardCount"));
				Assert.Equal("100", Text("topwindow/panel/gold"));
			}
		}
		// Seven signed days unlock the total reward: 50 gold (100 to 150), with Zhang Fei's soul
		// count expected at 5.
		Click(sign + "TotalSignBtn");
		Until(() => Text("topwindow/panel/gold") == "150");

		Assert.Equal("150", Text("topwindow/panel/gold"));
		Assert.Equal(5, HttpWrapper.instance.GetWuJiang("wujiang_zhangfei").soulCount);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}
}
