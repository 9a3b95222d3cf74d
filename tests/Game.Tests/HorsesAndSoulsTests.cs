/*
 * Tests horses and fight souls, each starting from a fresh LoginToMain in the constructor, which
 * xUnit runs for every test. RideTheFirstStallHorse is the shared lead-in: it opens the first
 * general's detail page, picks the first horse on the horse page and rides it, waiting until the
 * horse's name label shows. AwaitText waits for a UILabel's exact text, coloured markup included.
 * The checks compare labels with the general's stats that HttpWrapper holds.
 */
using System;
using UnityEngine;
using Xunit;

// Horses (a general's horse page and the horse bag) and fight souls (worn on a general, fed exp), driven from the
// main screen as the player does.
public class HorsesAndSoulsTests : PlayTest
{
	const string detail = "ui_win_wujiangdetail/window/";
	const string eat = "ui_win_eatsoul/window/";

	public HorsesAndSoulsTests()
	{
		LoginToMain();
	}

	static void AwaitText(string path, string text) => Await(path, go => go.GetComponent<UILabel>().text == text);

	static void RideTheFirstStallHorse()
	{
		Click("window/bottomList/WuJiang");
		AwaitText(detail + "detail_level", "Lv.1");
		Click(detail + "pages/horse");
		Click(detail + "horseScrollViewObj/grid/ui_item_horse/onBtnClick");
		Click(detail + "equiphorseBtn");
		AwaitText(detail + "horseNameL", "[ff25fc]Red Hare[-]");
	}

	[Fact]
	public void ARiddenHorseFedAndRefinedStrengthensTheGeneral()
	{
		RideTheFirstStallHorse();
		// One fodder raises the horse to level 2 and leaves 3 fodder; refining then costs 20 gold,
		// taking it from 100 to 80.
		Click(detail + "fodderScrollViewObj/grid/ui_item_fodder/onDetailClick");
		AwaitText(detail + "horseLevelL", "2");
		Click(detail + "conciseBtn");
		AwaitText("topwindow/panel/gold", "80");

		Assert.Equal("3", Text(detail + "fodderScrollViewObj/grid/ui_item_fodder/count"));
		WuJiang general = HttpWrapper.instance.GetWuJiangDetail("wujiang_zhangfei");
		// The general's life is expected to be a base of 240 plus the ridden horse's life bonus,
		// and the aptitude label shows the horse's life aptitude out of 40.
		Assert.Equal(240 + general.horse.life, general.detail.life);
		Assert.Equal(general.horse.lifeAptitude + "/40", Text(detail + "lifeAptitudeL"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void FeedingWithNoFodderLeftShowsTheWarning()
	{
		RideTheFirstStallHorse();
		// The feed button uses up the fodder, taking the horse to level 4; a second press finds
		// none left, and the level stays at 4.
		Click(detail + "eatfodderBtn");
		AwaitText(detail + "horseLevelL", "4");
		Click(detail + "eatfodderBtn");

		AwaitText("alertview/window/normal/hint", "Not enough fodder");
		Assert.Equal("4", Text(detail + "horseLevelL"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void TheHorseBagDecomposesAHorseAndCompoundsSouls()
	{
		Click("window/bottomList/Package");
		Click("packagebottom/bottomList/Horse");
		// The horse bag opens on Dilu, and decomposing it yields Hay. The soul page then shows Red
		// Hare, and after a compound its count reads 6 of 15 in red markup.
		AwaitText("ui_win_horsepackage/window/title", "Dilu");
		Click("ui_win_horsepackage/window/decompose");
		AwaitText("ui_win_receiveditemview/window/itemList/grid/ui_item_receiveditem/itemObj/lbName", "Hay");
		Click("ui_win_horsepackage/window/pages/horseSoul");
		AwaitText("ui_win_horsepackage/window/title", "Red Hare");
		Click("ui_win_horsepackage/window/compound");

		AwaitText("floatView/window/content", "A horse was compounded");
		AwaitText("ui_win_horsepackage/window/count", "[ff0000]6[-][333333]/15[-]");
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void AHuntedSoulWornAndFedExpStrengthensTheGeneral()
	{
		Click("window/bottomList/HuntSoul");
		// A silver hunt brings a soul that is worn in the first general's slot 0. A second soul is
		// then fed to it, raising it from Lv.2 to Lv.3 on both windows; the list then shows x2,
		// and the general's hurt is expected at 36 plus 30.
		Click("ui_win_huntsoul/window/huntsoulbtn");
		Click("ui_win_huntsoul/window/silverhuntsoul");
		Frames(60);
		Click("ui_win_huntsoul/window/equipsoul");
		Click("ui_win_wujiangdetail/ui_win_fightsoul/window/soul0/onClick");
		AwaitText(eat + "capacity", "2/50");
		Frames(30);
		Click(eat + "soulList/grid/ui_item_fightsoul/onDetailClick");
		Click(eat + "EquipBtn");
		AwaitText(eat + "title", "Metal soul");
		Click(eat + "soulList/grid/ui_item_fightsoul/onDetailClick");
		AwaitText(eat + "level2", "Lv.2");
		Click(eat + "EatBtn");

		AwaitText(eat + "level2", "Lv.3");
		AwaitText("ui_win_wujiangdetail/ui_win_fightsoul/window/soul0/val/level", "Lv.3");
		Assert.Equal("x2", Text(eat + "soulList/grid/ui_item_fightsoul/level"));
		Assert.Equal(36 + 30, HttpWrapper.instance.GetWuJiangDetail("wujiang_zhangfei").detail.hurt);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void ALockedSoulSlotTellsItsLevel()
	{
		Click("window/bottomList/WuJiang");
		AwaitText(detail + "detail_level", "Lv.1");
		Click(detail + "FightSoul");
		// Slot 2 is locked until level 5, so the click only brings a float message, and the eat
		// window never opens.
		Click("ui_win_wujiangdetail/ui_win_fightsoul/window/soul2/onClick");

		AwaitText("floatView/window/content", "Unlocks at level 5");
		Assert.Null(EngineLoop.Find("ui_win_eatsoul"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}
}
