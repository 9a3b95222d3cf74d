using System;
using UnityEngine;
using Xunit;

public class BossTests : PlayTest
{
	static Func<GameObject, bool> Shows(string text)
	{
		return o => o.GetComponent<UILabel>().text == text;
	}

	[Fact]
	public void TheDemonKingIsFoughtWithABoughtBuffAndRanksTheDamage()
	{
		LoginToMain();
		Click("root/ui_win_main/window/mowang");
		Click("ui_win_ruledialog/window/sure");
		Click("root/ui_win_mowang/window/Attack");
		Click("alertview/window/sure");
		Await("root/ui_win_mowang/window/currentAttack", o => !Shows("Now +0% attack")(o));
		Await("topwindow/panel/gold", Shows("40"));
		Click("root/ui_win_mowang/window/Life");
		Await("alertview/window/normal/hint", Shows("Not enough gold. Add gold?"));
		Click("alertview/window/cancel");
		Assert.Equal("Now +0% health", Text("root/ui_win_mowang/window/currentLife"));

		Click("root/ui_win_mowang/window/Fight");
		Await("root/ui_win_pveformation/window/par1/title", Shows("Zhang Fei"));
		Frames(30);
		Click("root/ui_win_pveformation/window/FightBtn");
		WaitFor("root/ui_win_battle");
		Assert.Equal(LevelBehaviour.Mode.PVE_WORLDBOSS, LevelBehaviour.instance.mode);
		WaitFor("root/ui_win_mowangbattleend/window/Sure", 60000);
		Frames(120);
		string hurt = Text("root/ui_win_mowangbattleend/window/hurt");
		Assert.True(int.Parse(hurt) > 0);
		Assert.Equal(2, HttpWrapper.instance.GetMoWangResp().leaveCount);

		Click("root/ui_win_mowangbattleend/window/Sure");
		Await("root/ui_win_mowang/window/leaveCount", Shows("Fights left: 2/3"), 30000);
		Click("root/ui_win_mowang/window/Rank");
		Await("root/ui_win_singlerank/window/rankList/grid/ui_item_singlerank/valLabel", o => o.GetComponent<UILabel>().text.EndsWith("Damage: " + hurt + "[-]"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void TheImmortalsFirstStageIsWonThenSwept()
	{
		LoginToMain();
		Click("root/ui_win_main/window/mowang");
		Click("ui_win_ruledialog/window/sure");
		ClickSecond("root/ui_win_mowang/window/scroll/Grid");
		Click("ui_win_ruledialog/window/sure");
		Click("root/ui_win_mowang/window/Fight");
		Click("root/ui_win_xianren/window/xiaoguan0/click");
		Await("root/ui_win_xianrenxiaoguandetail/window/title", Shows("Immortal I"));
		Frames(30);
		Click("root/ui_win_xianrenxiaoguandetail/window/SaoDang");
		Await("floatView/window/content", Shows("Win this stage before you sweep it"));
		Click("root/ui_win_xianrenxiaoguandetail/window/TiaoZhan");
		WaitFor("root/ui_win_battle");
		WaitFor("root/ui_win_xianrenbattleend/window/Sure", 60000);
		Await("root/ui_win_xianrenbattleend/window/silver", Shows("500"));
		Assert.Equal("800", Text("root/ui_win_xianrenbattleend/window/hurt"));
		Assert.Equal(1, HttpWrapper.instance.GetXianRenResp().unlockLevelId);

		Click("root/ui_win_xianrenbattleend/window/Sure");
		Await("root/ui_win_mowang/window/titleLabel", Shows("Demon King"), 30000);
		ClickSecond("root/ui_win_mowang/window/scroll/Grid");
		Click("root/ui_win_mowang/window/Fight");
		Click("root/ui_win_xianren/window/xiaoguan0/click");
		Await("root/ui_win_xianrenxiaoguandetail/window/leaveCount", Shows("Fights left: 4/5"));
		Frames(30);
		Click("root/ui_win_xianrenxiaoguandetail/window/SaoDang");
		Await("root/ui_win_xianrenxiaoguandetail/window/leaveCount", Shows("Fights left: 3/5"));
		Assert.Equal("x500", Text("ui_win_receiveditemview/window/itemList/grid/ui_item_receiveditem/lbCount"));
		Assert.Equal(11000, HttpWrapper.instance.PlayerInfo.silver);
		Assert.Equal(2, HttpWrapper.instance.GetPackageItem("item_xiaohao_jingyan_3").count);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void TheLimitBossIsFoughtByAFormationOfUpToTenAndRanksTheDamage()
	{
		LoginToMain();
		Click("root/ui_win_main/window/LimitBoss");
		Await("root/ui_win_limitboss/window/leaveCount", Shows("3"));
		Click("root/ui_win_limitboss/window/Fight");
		Await("root/ui_win_limitbossformation/window/par2/title", Shows("Sun Jian"));
		Frames(30);
		Click("root/ui_win_limitbossformation/window/par2/onClick");
		Click("root/ui_win_limitbossformation/window/par1/onClick");
		Await("root/ui_win_limitbossformation/window/par1/title", Shows(" "));
		Click("root/ui_win_limitbossformation/window/FightBtn");
		Await("floatView/window/content", Shows("Choose at least one general"));
		Click("root/ui_win_limitbossformation/window/list/grid/ui_item_formationwujiang/onDetailClick");
		Await("root/ui_win_limitbossformation/window/par1/title", o => o.GetComponent<UILabel>().text.Trim() != "");
		Click("root/ui_win_limitbossformation/window/FightBtn");
		WaitFor("root/ui_win_limitbossbattle");
		Assert.Equal(LevelBehaviour.Mode.PVE_LIMIT_WORLDBOSS, LevelBehaviour.instance.mode);
		Assert.Single(LevelBehaviour.instance.C(Soldier.CampType.A));
		WaitFor("root/ui_win_limitbossbattleend/window/Sure", 60000);
		Frames(120);
		string hurt = Text("root/ui_win_limitbossbattleend/window/hurt");
		Assert.Equal("x" + int.Parse(hurt) / 10, Text("root/ui_win_limitbossbattleend/window/itemList/grid/ui_item_explorereward/count"));

		Click("root/ui_win_limitbossbattleend/window/Sure");
		Await("root/ui_win_limitboss/window/leaveCount", Shows("2"), 30000);
		Click("root/ui_win_limitboss/window/Rank");
		Await("root/ui_win_singlerank/window/rankList/grid/ui_item_singlerank/valLabel", o => o.GetComponent<UILabel>().text.EndsWith("Damage: " + hurt + "[-]"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	// The second item of a list (a player taps the card beside the first).
	static void ClickSecond(string list)
	{
		EngineLoop.input.Enqueue(new InputEvent { kind = "click", target = WaitFor(list).transform.GetChild(1).gameObject });
		Frames(30);
	}
}
