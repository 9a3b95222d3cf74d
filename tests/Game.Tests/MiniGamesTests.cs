/*
 * Plays the roulette, dice board and limited-general windows by clicking through them and reading
 * back labels, sprites and the client's PlayerInfo. Each test logs in and opens its window with
 * Open, which waits until the named UI manager is in front and no window is still showing. Filled
 * then waits for a label that the screen fills later. Gold and silver are read just before a
 * milestone claim, so the claim's reward shows as a difference. Every test ends with no engine
 * exceptions.
 */
using System;
using UnityEngine;
using Xunit;

// The week's mini-games of the main screen: the roulette, the dice board and the limited general.
public class MiniGamesTests : PlayTest
{
	/// <summary>
	/// Path prefixes of each window's content, joined with child names below.
	/// </summary>
	const string roulette = "ui_win_roulette/window/";
	const string dice = "ui_win_bigMillionaire/window/";
	const string limit = "ui_win_limitwujiang/window/";

	static string Sprite(string path)
	{
		return WaitFor(path).GetComponent<UISprite>().spriteName;
	}

	// Clicks the button and waits until the window that it opens takes the clicks.
	static void Open(string button, string manager)
	{
		Click(button);
		Until(() => UIController.instance.uiManager.GetType().Name == manager && !UIController.instance.IsShowingWindow);
	}

	// The label's text once the screen has filled it.
	static string Filled(string path)
	{
		// An empty label keeps Await waiting, so the text returned is the one the screen wrote.
		return Await(path, o => o.GetComponent<UILabel>().text != "").GetComponent<UILabel>().text;
	}

	[Fact]
	public void AFreeSpinReachesTheRoulettesFirstMilestoneWhoseGiftIsClaimedAndTenSpinsWantMoreGold()
	{
		LoginToMain();
		Open("root/ui_win_main/window/topRightListbelow/Roulette", "rouletteUIManager");
		Assert.Equal("0", Filled(roulette + "myCount"));
		Click(roulette + "RouletteBtn");
		// The spin's result dialog can take long to appear, hence the 20000 wait.
		WaitFor("ui_win_roulette/ui_win_receiveditemview/window/sureBtn", 20000);
		Click("ui_win_roulette/ui_win_receiveditemview/window/sureBtn");
		PlayerInfo info = HttpWrapper.instance.PlayerInfo;
		// Read after the spin's items are confirmed, so the asserts below measure only the
		// milestone claim: 10 gold and 2000 silver.
		long gold = info.gold, silver = info.silver;
		Click(roulette + "reward0");
		// Gold is polled because PlayerInfo changes only once the claim's reply arrives.
		Until(() => info.gold == gold + 10);
		Click("ui_win_roulette/ui_win_receiveditemview/window/sureBtn");
		Click(roulette + "RouletteTenBtn");

		Assert.Equal("Not enough gold. Top up now?", Text("alertview/window/normal/hint"));
		Assert.Equal(silver + 2000, info.silver);
		Assert.Equal("1", Text(roulette + "myCount"));
		Assert.Equal("ui_com_baoxiang1_3", Sprite(roulette + "reward0/icon"));
		Click("alertview/window/cancel");
		Open(roulette + "Reward", "rankrewardUIManager");
		Assert.Equal("Ranks 2-3", Text("ui_win_rankreward/window/rewardList/grid/ui_item_rankreward#1/rankTitle"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void AGoldRecruitEarnsADiceThrowThatTakesThePrizesOnTheWayAndASecondThrowIsRefused()
	{
		LoginToMain();
		// A gold recruit is what grants the one throw checked below.
		EventsTests.RecruitWithGold();
		Open("root/ui_win_main/window/topRightListbelow/BigMillionaire", "bigMillionaireUIManager");
		Assert.Equal("1", Filled(dice + "curCanThrowTimes"));
		Click(dice + "throwBtn");
		WaitFor("ui_win_bigMillionaire/ui_win_receiveditemview/window/sureBtn", 20000);
		// Read after the first throw, so the steps are those of one die: 1 to 6, checked once the
		// second throw is refused.
		int steps = int.Parse(Text(dice + "curMySteps"));
		Click(dice + "throwBtn");

		Assert.Equal("No throws left: spend gold for more", Text("floatView/window/content"));
		Assert.InRange(steps, 1, 6);
		Assert.Equal("0", Text(dice + "curCanThrowTimes"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void TheMainScreensLimitedGeneralIsDrawnFreeAndItsFirstMilestoneClaimed()
	{
		LoginToMain();
		Open("root/ui_win_main/window/FirstPayGift", "showlimitwujiangUIManager");
		Assert.Equal("Green Dragon Slash", Filled("ui_win_showlimitwujiang/window/skill1/lbName"));
		Open("ui_win_showlimitwujiang/window/gainbtn", "limitwujiangUIManager");
		Assert.Equal("Guan Yu", Filled(limit + "wuJiangName"));
		Click(limit + "LimitWuJiangBtn");
		string won = Filled(limit + "resultPanel/one/lbName");
		Click(limit + "resultPanel/Continue");
		PlayerInfo info = HttpWrapper.instance.PlayerInfo;
		int gold = info.gold;
		Click(limit + "reward0");
		Until(() => info.gold == gold + 10);
		Click("ui_win_limitwujiang/ui_win_receiveditemview/window/sureBtn");
		Click(limit + "LimitWuJiangTenBtn");

		Assert.Equal("Not enough gold. Top up now?", Text("alertview/window/normal/hint"));
		// The single draw's prize must be one of the listed items.
		Assert.Contains(won, new[] { "Guan Yu soul", "Guan Yu", "Silver", "Small exp potion", "Sweep token" });
		// One draw gave 10 points, and the refused ten-draw spent no gold, leaving only the
		// claim's 10 gold.
		Assert.Equal("10", Text(limit + "point"));
		Assert.Equal(gold + 10, info.gold);
		Assert.Equal("ui_com_baoxiang1_3", Sprite(limit + "reward0/icon"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}
}
