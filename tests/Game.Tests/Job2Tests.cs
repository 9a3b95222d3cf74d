using System;
using System.Linq;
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

		Assert.Equal("+100", EngineLoop.Find("root/ui_win_battleend/window/par0/goldAdd").GetComponent<UILabel>().text);
		Assert.Equal("+20", EngineLoop.Find("root/ui_win_battleend/window/par0/expAdd").GetComponent<UILabel>().text);
		Assert.DoesNotContain(LevelBehaviour.instance.C(Soldier.CampType.B), Soldier.F);
		// The generals' kills are those the battle counted: together, both enemies of stage 1-1.
		Assert.Equal(2, WaitFor("root/ui_win_battleend/window/par0/wujiangList/grid").GetComponentsInChildren<BattleEndPVEWujiangProp>().Sum(p => p.Value.killNum));

		// Back on the campaign screen the won stage has its stars, the next stage is open, and the top window
		// shows the silver won and the stamina spent.
		Click("root/ui_win_battleend/window/Sure");
		Await("root/ui_win_pve/window/currentStar", go => go.GetComponent<UILabel>().text == "3");
		Assert.Equal("xiaoguan_icon", WaitFor("root/ui_win_pve/window/par6/icon").GetComponent<UISprite>().spriteName);
		Await("topwindow/panel/silver", go => go.GetComponent<UILabel>().text == "10100");
		Assert.Equal("54", Text("topwindow/panel/power"));
		// Six minutes on the server's clock give a point back, which the time sync brings.
		server.TimeShift += TimeSpan.FromMilliseconds(HttpWrapper.reconvertime);
		Until(() => HttpWrapper.instance.PlayerInfo.power == 55);
		Assert.Equal(55, HttpWrapper.instance.PlayerInfo.power);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}
}
