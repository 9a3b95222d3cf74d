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
		Click("root/ui_win_mowang/ui_win_ruledialog/window/sure");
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
}
