using System;
using UnityEngine;
using Xunit;

// From the main screen, as the player drives it: recruiting a general with gold, and levelling a
// general up with exp potions on the general's detail screen.
public class Job1Tests : PlayTest
{
	public Job1Tests()
	{
		LoginToMain("hero@mail.com");
		Await("ui_win_main/window/nickName", go => go.GetComponent<UILabel>().text == "Zhao");
	}

	static void AwaitText(string path, string text) => Await(path, go => go.GetComponent<UILabel>().text == text);

	[Fact]
	public void GoldRecruitingBringsAGeneralAndChargesTheGold()
	{
		Click("window/bottomList/HuntSoul");
		// Recruiting with gold spends all the player's gold, leaving 0, and brings Zhang Fei's
		// soul stones to 10.
		Click("ui_win_huntsoul/window/lookfor");

		AwaitText("ui_win_huntsoul/window/par19/wuJiangName", "Zhang Fei soul");
		Assert.Equal(0, HttpWrapper.instance.PlayerInfo.gold);
		Assert.Equal(10, HttpWrapper.instance.GetWuJiang("wujiang_zhangfei").soulCount);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void ExpPotionsLevelAGeneralUpOnItsDetailScreen()
	{
		const string potion = "window/yaoshuiList/grid/ui_item_exp/";
		Click("window/bottomList/WuJiang");
		AwaitText("ui_win_wujiangdetail/window/detail_level", "Lv.1");
		Click("ui_win_wujiangdetail/window/Levelup");
		// Each potion adds 50 exp: the first fills 50 of 100, and the second reaches 100,
		// levelling the general to 2 with 0 of 200 and 8 potions left.
		Click(potion + "onDetailClick");
		AwaitText("ui_win_wujiangdetail/window/detail_exp", "50/100");
		Click(potion + "onDetailClick");

		AwaitText("ui_win_wujiangdetail/window/detail_level", "Lv.2");
		AwaitText("ui_win_wujiangdetail/window/detail_exp", "0/200");
		AwaitText(potion + "num", "x8");
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void RecruitedSoulStonesRaiseAGeneralsStar()
	{
		const string starup = "ui_win_wujiangdetail/ui_win_starup/window/";
		Click("window/bottomList/HuntSoul");
		Click("ui_win_huntsoul/window/lookfor");
		AwaitText("ui_win_huntsoul/window/par19/wuJiangName", "Zhang Fei soul");
		Frames(60);
		// The background click and the close button, with frame waits between, take the recruit
		// window back to the main screen.
		Click("ui_win_huntsoul/window/background");
		Frames(30);
		Click("ui_win_huntsoul/window/CloseBtn");
		Frames(60);
		Click("window/bottomList/WuJiang");
		AwaitText("ui_win_wujiangdetail/window/detail_level", "Lv.1");
		// Star-up spends the recruited stones, taking Zhang Fei to star 2 with 0 of the next 20
		// stones.
		Click("ui_win_wujiangdetail/window/Starup");
		Click(starup + "onStarUpClick");

		AwaitText(starup + "soulCount", "0/20");
		Assert.Equal(2, HttpWrapper.instance.GetWuJiang("wujiang_zhangfei").star);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void SilverAndASkillPointRaiseASkillLevel()
	{
		const string skills = "ui_win_wujiangdetail/ui_win_skillupgrade/window/";
		Click("window/bottomList/WuJiang");
		AwaitText("ui_win_wujiangdetail/window/detail_level", "Lv.1");
		Click("ui_win_wujiangdetail/window/Skillup");
		// One skill level costs 100 silver (10000 to 9900) and one skill point, leaving 9.
		Click(skills + "onLevelUpClick");

		AwaitText(skills + "activeSkillItem/level", "2");
		Assert.Equal(9900, HttpWrapper.instance.PlayerInfo.silver);
		Assert.Equal(9, HttpWrapper.instance.PlayerInfo.skillNum);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}
}
