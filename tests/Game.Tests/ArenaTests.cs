using System;
using UnityEngine;
using Xunit;

// The arenas and rankings, from the main screen as the player drives them.
public class ArenaTests : PlayTest
{
	static void AwaitText(string path, string text) => Await(path, go => go.GetComponent<UILabel>().text == text, 60000);

	// Zhao joins the ladder below Li, sets a defence formation and beats Li, who has set none: they swap ranks.
	[Fact]
	public void AWonLadderFightSwapsTheRanks()
	{
		LoginToMain("li@mail.com", "Li");
		Boot();
		LoginToMain();
		Click("root/ui_win_main/window/bottomList/pvpLadder");
		AwaitText("ui_win_pvp/window/rank", "2");
		Click("ui_win_pvp/window/ChangeFormation");
		Frames(30);
		Click("ui_win_pveformation/window/list/grid/ui_item_formationwujiang/onDetailClick");
		Frames(10);
		Click("ui_win_pveformation/window/FightBtn");
		Until(() => HttpWrapper.instance.PVPBattleFormation.wuJiangs.Count == 1);
		Frames(30);
		Click("ui_win_pvp/window/Opponent");
		AwaitText("ui_win_pvpdetail/window/opponents/opp0/playerName", "Li");
		Click("ui_win_pvpdetail/window/opponents/opp0/onClickWrapper");
		Click("ui_win_pvpdetail/window/TiaoZhan");
		Frames(30);
		Click("ui_win_pveformation/window/FightBtn");

		AwaitText("ui_win_pvpbattleend/window/current", "1");
		Assert.Equal("2", Text("ui_win_pvpbattleend/window/highest"));
		Assert.Equal("x5", Text("ui_win_pvpbattleend/window/gold"));
		Click("ui_win_pvpbattleend/window/Sure");
		AwaitText("ui_win_pvp/window/leaveCount", "Fights left: 2/3");
		Assert.Equal("1", Text("ui_win_pvp/window/rank"));
		Click("ui_win_pvp/window/FightRecord");
		AwaitText("ui_win_fightrecord/window/recordList/grid/ui_item_fightrecord/playerName", "Li");
		Assert.Equal("Attack:Won, rank changed", Text("ui_win_fightrecord/window/recordList/grid/ui_item_fightrecord/result"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}
}
