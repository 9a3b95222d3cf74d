using System;
using UnityEngine;
using Xunit;

// The campaign beyond its first battle, as the player drives it from the main screen: sweeping a three-star stage
// with sweep tokens (bought when short) and buying its tries back, the chapter's star chest and the pass reward,
// the drop guide that leads from a general's soul stones to the stages that drop them, the biographies, and
// exploring, which the player reaches from the unlock shown at level 2.
public class CampaignTests : PlayTest
{
	const string detail = "root/ui_win_pvexiaoguandetail/window/", sweep = "ui_win_saodang/window/";

	public CampaignTests()
	{
		LoginToMain();
		Click("root/ui_win_main/window/bottomList/Chuzheng");
		Frames(60);
	}

	static void AwaitText(string path, string text) => Await(path, go => go.GetComponent<UILabel>().text == text);

	// The part of the row-th item of a list.
	static GameObject Row(string grid, int row, string part) => WaitFor(grid).transform.GetChild(row).Find(part).gameObject;

	static void ClickRow(string grid, int row, string part)
	{
		EngineLoop.input.Enqueue(new InputEvent { kind = "click", target = Row(grid, row, part) });
		Frames(60);
	}

	// Buys sweep tokens where the game offers them when there are too few: count of them at 1 gold each.
	static void BuyTokens(int count)
	{
		AwaitText("alertview/window/normal/hint", "Not enough sweep tokens");
		Click("alertview/window/cancel");
		Frames(60);
		for (int i = 1; i < count; i++)
			Click("ui_win_buysaodangling/window/Add");
		Click("ui_win_buysaodangling/window/BuyBtn");
		Click("alertview/window/sure");
		Frames(60);
		Click("ui_win_buysaodangling/window/CloseBtn");
		Frames(60);
	}

	// Fights the stage in slot par of the campaign screen (par5 is stage 1) and returns to the campaign screen.
	static void Win(string par)
	{
		Click("root/ui_win_pve/window/" + par + "/onClick");
		Frames(60);
		Click(detail + "TiaoZhan");
		if (par == "par8")
			Click("ui_win_ruledialog/window/sureBtn");
		WaitFor("root/ui_win_battleend/window/Sure", 60000);
		Click("root/ui_win_battleend/window/Sure");
		WaitFor("root/ui_win_pve/window/Box");
		Frames(30);
	}

	// Wins stage 1-1, buys the four sweep tokens that sweeping its other tries asks for, and sweeps them: their exp
	// raises the player to level 2.
	static void SweepStageOne()
	{
		Win("par5");
		Click("root/ui_win_pve/window/par5/onClick");
		Frames(60);
		Click(detail + "SaoDang");
		BuyTokens(4);
		Click(detail + "SaoDang");
		Frames(60);
		Click(sweep + "SaoDang10");
		AwaitText(sweep + "leaveCountLabel", "0/5");
	}

	[Fact]
	public void AThreeStarStageIsSweptWithBoughtTokensAndItsTriesBoughtBack()
	{
		SweepStageOne();
		Assert.Equal("0", Text(sweep + "saodanglingCount"));
		Assert.Equal("+400", Text(sweep + "goAdd/moneyAdd"));
		Assert.Equal(96, HttpWrapper.instance.PlayerInfo.gold);
		// The level the sweeps' exp gave refilled the stamina they spent, and its unlock is shown.
		Assert.Equal(2, HttpWrapper.instance.PlayerInfo.Level);
		Assert.Equal(60, HttpWrapper.instance.PlayerInfo.power);
		AwaitText("ui_win_playerlevelupunlock/window/desc", "Explore unlocked");
		Frames(60);
		Click("ui_win_playerlevelupunlock/window/Stretch");
		Frames(60);

		Click(sweep + "Reset");
		Click("alertview/window/sure");
		AwaitText(sweep + "leaveCountLabel", "5/5");
		Assert.Equal(76, HttpWrapper.instance.PlayerInfo.gold);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void TenStarsOpenTheChapterChestAndFourStagesThePassReward()
	{
		foreach (string par in new[] { "par5", "par6", "par7", "par8" })
			Win(par);
		AwaitText("root/ui_win_pve/window/currentStar", "12");

		Click("root/ui_win_pve/window/Box");
		AwaitText("root/ui_win_pve/window/needStar", "/20");
		Await("topwindow/panel/silver", go => go.GetComponent<UILabel>().text == (10000 + 100 + 200 + 300 + 400 + 1000).ToString());
		Click("ui_win_receiveditemview/window/sureBtn");
		Click("root/ui_win_pve/window/passRewardPanel/par31/clickWrapper");
		Await("topwindow/panel/gold", go => go.GetComponent<UILabel>().text == "150");
		Assert.Equal(1, HttpWrapper.instance.GetPackageItem("item_xiaohao_saodangling").count);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void TheDropGuideOfASoulStoneLeadsToTheStagesThatDropIt()
	{
		Win("par5");
		Click("root/ui_win_pve/window/Home");
		Frames(60);
		Click("window/bottomList/WuJiang");
		AwaitText("ui_win_wujiangdetail/window/detail_level", "Lv.1");
		Click("ui_win_wujiangdetail/window/Starup");
		Frames(60);
		Click("ui_win_wujiangdetail/ui_win_starup/window/onAddClick");

		AwaitText("ui_win_dropguide/window/detailWindow/xiaoguanTitle", "1-1");
		Assert.Equal("Tries: 4/5", Text("ui_win_dropguide/window/detailWindow/leaveCount"));
		Assert.True(WaitFor("ui_win_dropguide/window/mainWindow/dropGuideList/grid").transform.childCount >= 2);
		Frames(60);
		Click("ui_win_dropguide/window/detailWindow/TiaoZhan");
		AwaitText(detail + "daguanName", "1-1");
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void ABiographyStageIsFoughtSweptAndItsTriesBoughtBack()
	{
		const string rows = "ui_win_liezhuan/window/xiaoGuanList/grid";
		Click("root/ui_win_pve/window/LieZhuan");
		Frames(60);
		AwaitDisabled(rows + "/ui_item_liezhuanxiaoguan#1/tiaozhanBtn");
		ClickRow(rows, 0, "tiaozhanBtn");
		Click("ui_win_liezhuanxiaoguandetail/window/TiaoZhan");
		WaitFor("root/ui_win_battleend/window/Sure", 60000);
		Assert.Equal("+200", Text("root/ui_win_battleend/window/par0/goldAdd"));
		Click("root/ui_win_battleend/window/Sure");
		Await(rows, go => Row(rows, 0, "countRoot/leaveCount").GetComponent<UILabel>().text == "2");
		Assert.True(Row(rows, 1, "countRoot").activeSelf);

		ClickRow(rows, 0, "saodangBtn");
		BuyTokens(2);
		ClickRow(rows, 0, "saodangBtn");
		Click(sweep + "SaoDang10");
		AwaitText(sweep + "leaveCountLabel", "0/3");
		Assert.Equal("+400", Text(sweep + "goAdd/moneyAdd"));
		Click(sweep + "Reset");
		Click("alertview/window/sure");
		AwaitText(sweep + "leaveCountLabel", "3/3");
		Assert.Equal(100 - 2 - 30, HttpWrapper.instance.PlayerInfo.gold);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void GeneralsSentExploringBringBackRewardsAndAVisitBringsMore()
	{
		const string explore = "ui_win_explore/window/", formation = "ui_win_exploreformation/window/";
		SweepStageOne();
		WaitFor("ui_win_playerlevelupunlock/window/Goto");
		Frames(60);
		Click("ui_win_playerlevelupunlock/window/Goto");
		Click("ui_win_ruledialog/window/sureBtn");
		Click(explore + "ExploreBtn");
		Frames(60);
		Click(formation + "FightBtn");
		AwaitText("floatView/window/content", "Choose a general for every open slot");
		ClickRow(formation + "list/grid", 0, "onDetailClick");
		Click(formation + "FightBtn");
		Frames(60);
		Click("ui_win_exploregrade/window/grade1/onClick");
		Await(explore + "addWuJiangObj/add1/icon", go => (go.GetComponent<UISprite>().spriteName ?? "").StartsWith("head_"));

		Click(explore + "ExploreBtn");
		Until(() => HttpWrapper.instance.PlayerInfo.silver == 10500 + 100);
		Assert.Equal(10500 + 100, HttpWrapper.instance.PlayerInfo.silver);
		Click("ui_win_explore/ui_win_receiveditemview/window/sureBtn");
		Click(explore + "VisitBtn");
		AwaitText(explore + "visitPanel/visit1/lbCount", "x500");
		Assert.Equal(96, HttpWrapper.instance.PlayerInfo.gold);
		Click(explore + "visitPanel/VisitAgainBtn");
		Until(() => HttpWrapper.instance.PlayerInfo.gold == 76);
		Assert.Equal(10600 + 2 * (500 + 1000 + 3000), HttpWrapper.instance.PlayerInfo.silver);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}
}
