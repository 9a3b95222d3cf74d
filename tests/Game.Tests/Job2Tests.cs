using System;
using UnityEngine;
using Xunit;

public class Job2Tests : PlayTest
{
	[Fact]
	public void TheFirstCampaignStageIsFoughtAndWonToTheBattleEndScreen()
	{
		LoginToMain();
		Click("root/ui_win_main/window/bottomList/Chuzheng");
		Frames(60);
		Click("root/ui_win_pve/window/par5/onClick");
		Frames(60);
		Click("root/ui_win_pvexiaoguandetail/window/TiaoZhan");
		WaitFor("root/ui_win_battle");
		Assert.Equal(2, LevelBehaviour.instance.C(Soldier.CampType.A).Count);
		WaitFor("root/ui_win_battleend/window/Sure", 60000);

		Assert.Equal("+100", EngineLoop.Find("root/ui_win_battleend/window/goldAdd").GetComponent<UILabel>().text);
		Assert.Equal("+20", EngineLoop.Find("root/ui_win_battleend/window/expAdd").GetComponent<UILabel>().text);
		Assert.DoesNotContain(LevelBehaviour.instance.C(Soldier.CampType.B), Soldier.F);
	}
}
