using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The generals from the main screen, as the player drives them: summoning with recruited soul stones, the formation
// the campaign battle fields, equipment and weapons, auto level-up, forging, inheriting, kill ranks, book tech and
// skill points.
public class GeneralsTests : PlayTest
{
	const string detail = "ui_win_wujiangdetail/window/";

	public GeneralsTests()
	{
		LoginToMain();
	}

	static void AwaitText(string path, string text) => Await(path, go => go.GetComponent<UILabel>().text == text);

	static void AwaitFloat(string text) => AwaitText("floatView/window/content", text);

	// Clicks the button of the list item whose labels show text (a list's items share one name).
	static void ClickItem(string grid, string text, string button)
	{
		Transform item = WaitFor(grid).transform.Cast<Transform>()
			.First(t => t.gameObject.GetComponentsInChildren<UILabel>().Any(l => l.text == text));
		EngineLoop.input.Enqueue(new InputEvent { kind = "click", target = item.Find(button).gameObject });
		EngineLoop.RunFrame();
	}

	static void OpenGenerals()
	{
		Click("window/bottomList/WuJiang");
		AwaitText(detail + "detail_level", "Lv.1");
	}

	// A gold and a silver recruit bring Zhang Fei's and then Liu Bei's soul stones; Liu Bei's are enough to summon him.
	static void RecruitAndSummonLiuBei()
	{
		Click("window/bottomList/HuntSoul");
		Click("ui_win_huntsoul/window/lookfor");
		AwaitText("ui_win_huntsoul/window/par19/wuJiangName", "Zhang Fei soul");
		Frames(60);
		Click("ui_win_huntsoul/window/background");
		Frames(30);
		Click("ui_win_huntsoul/window/silverlookfor");
		AwaitText("ui_win_huntsoul/window/par19/wuJiangName", "Liu Bei soul");
		Frames(60);
		Click("ui_win_huntsoul/window/background");
		Frames(30);
		Click("ui_win_huntsoul/window/CloseBtn");
		Click("ui_win_main/window/ZhaoXiang");
		AwaitText("ui_win_summon/window/soulCount", "10/10");
		Click("ui_win_summon/window/SummonBtn");
		AwaitText("ui_win_destinyunlock/window/item/destinyName", "Peach Garden Oath");
		Frames(30);
		Click("shadow/window/background");
		Frames(30);
		Click("ui_win_summon/window/Background");
		Click("ui_win_summon/window/CloseBtn");
		WaitFor("root/ui_win_main/window/Formation");
	}

	[Fact]
	public void RecruitedSoulStonesSummonAGeneralIntoTheGeneralsList()
	{
		RecruitAndSummonLiuBei();
		Assert.True(HttpWrapper.instance.GetWuJiang("wujiang_liubei").isWuJiang);
		OpenGenerals();
		ClickItem(detail + "wuJiangList/grid", "Guan Yu", "onDetailClick");
		AwaitText(detail + "detail_life", "240");
		Click(detail + "SummonBtn");

		AwaitFloat("Not enough soul stones to summon this general");
		ClickItem(detail + "wuJiangList/grid", "Liu Bei", "onDetailClick");
		AwaitText(detail + "wuJiangNameLabel", "Liu Bei");
		AwaitText(detail + "detail_exp", "0/100");
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void TheFormationsTwoGeneralsFightTheCampaignBattle()
	{
		RecruitAndSummonLiuBei();
		Click("ui_win_main/window/Formation");
		Click("ui_win_pveformation/window/par2/onDetailClick");
		ClickItem("ui_win_pveformation/window/list/grid", "Liu Bei", "onDetailClick");
		AwaitText("ui_win_pveformation/window/par2/title", "Liu Bei");
		Frames(30);
		Click("ui_win_pveformation/window/FightBtn");
		Until(() => HttpWrapper.instance.BattleFormation.wuJiangs.Contains("wujiang_liubei"));
		Frames(90);
		Click("root/ui_win_main/window/bottomList/Chuzheng");
		Frames(60);
		Click("root/ui_win_pve/window/par5/onClick");
		Frames(60);
		Click("root/ui_win_pvexiaoguandetail/window/TiaoZhan");
		WaitFor("root/ui_win_battle");

		Assert.Equal(new[] { "wujiang_liubei", "wujiang_zhangfei" }, LevelBehaviour.instance.C(Soldier.CampType.A).Select(s => s.name).OrderBy(n => n));
		WaitFor("root/ui_win_battleend/window/Sure", 60000);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void AutoLevelupAndSilverRaiseTheGeneralAndItsEquipment()
	{
		const string equip = "ui_win_wujiangdetail/ui_win_equipupgrade/window/";
		OpenGenerals();
		Click(detail + "autoLevelUpBtn");
		AwaitText(detail + "detail_level", "Lv.2");
		AwaitText(detail + "yaoshuiList/grid/ui_item_exp/num", "x8");
		Click(detail + "Equipup");
		Click(equip + "onAutoLevelUpAllEquipClick");
		AwaitText(equip + "accessory/level", "2");
		Click(equip + "onLevelUpClick");

		AwaitFloat("Equipment cannot pass its general's level");
		Assert.Equal(10000 - 3 * (100 + 200), HttpWrapper.instance.PlayerInfo.silver);
		Assert.Equal(2, HttpWrapper.instance.GetWuJiang("wujiang_zhangfei").weaponLevel);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}
}
