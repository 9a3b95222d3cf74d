using System;
using UnityEngine;
using Xunit;

// The arenas and rankings, from the main screen as the player drives them.
public class ArenaTests : PlayTest
{
	static void AwaitText(string path, string text) => Await(path, go => go.GetComponent<UILabel>().text == text, 60000);

	// Clicks the button of the index-th item of a list's grid (the items share one name).
	static void ClickItem(string grid, int index, string button)
	{
		EngineLoop.input.Enqueue(new InputEvent { kind = "click", target = WaitFor(grid).transform.GetChild(index).Find(button).gameObject });
		EngineLoop.RunFrame();
	}

	static void OpenPvpTab(string tab)
	{
		Click("root/ui_win_main/window/bottomList/pvpLadder");
		AwaitText("ui_win_pvp/window/rankList/grid/ui_item_pvpladderrank/playerName", "[f36243]Zhao[-]");
		Click("ui_win_pvp/window/pvpbottom/bottomList/" + tab);
	}

	// Opens the formation window by the opener and puts in the general of its list at index item (the first unless given).
	static void PutGeneral(string opener, int item = 0)
	{
		Click(opener);
		Frames(30);
		Click("ui_win_pveformation/window/list/grid/ui_item_formationwujiang#" + item + "/onDetailClick");
		Frames(10);
		Click("ui_win_pveformation/window/FightBtn");
	}

	// Zhao joins the ladder below Li, sets a defence formation and beats Li, who has set none: they swap ranks.
	[Fact]
	public void AWonLadderFightSwapsTheRanks()
	{
		LoginToMain("li@mail.com", "Li");
		Boot();
		LoginToMain();
		Click("root/ui_win_main/window/bottomList/pvpLadder");
		AwaitText("ui_win_pvp/window/rank", "2");
		PutGeneral("ui_win_pvp/window/ChangeFormation");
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
		AwaitText("ui_win_pvp/window/leaveCount", "[f6c73d]2[-]/3");
		Assert.Equal("1", Text("ui_win_pvp/window/rank"));
		Click("ui_win_pvp/window/FightRecord");
		AwaitText("ui_win_fightrecord/window/recordList/grid/ui_item_fightrecord/playerName", "Li");
		Assert.Equal("Attack:Won, rank changed", Text("ui_win_fightrecord/window/recordList/grid/ui_item_fightrecord/result"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	// Two of the three WangZhe teams are set in the formation window; without the third no opponent is sought.
	// The ranking lists the zone's robots, and a ranked player's teams open from it.
	[Fact]
	public void WangZheTeamsAreKeptAndTheRankingShowsAPlayersTeams()
	{
		LoginToMain();
		OpenPvpTab("WangZhe");
		Click("ui_win_wangzhe/ui_win_ruledialog/window/sureBtn");
		for (int team = 0; team < 2; team++)
		{
			PutGeneral("ui_win_wangzhe/window/baseWindow/par" + team + "/onClick");
			Frames(30);
		}
		AwaitText("ui_win_wangzhe/window/baseWindow/par1/formationBtnLabel/wujiangName", "Sun Jian");
		Assert.Equal("Zhang Fei", Text("ui_win_wangzhe/window/baseWindow/par0/formationBtnLabel/wujiangName"));
		Click("ui_win_wangzhe/window/OppBtn");
		AwaitText("floatView/window/content", "Put generals into all three teams first");
		Assert.Null(EngineLoop.Find("ui_win_wangzheopp"));

		Click("ui_win_wangzhe/window/RankBtn");
		Until(() => EngineLoop.Find("ui_win_singlerank/window/rankList/grid/ui_item_singlerank") != null);
		Frames(10);
		Transform second = WaitFor("ui_win_singlerank/window/rankList/grid").transform.GetChild(1);
		Assert.Equal("[e864fa]QianFeng[-]", second.Find("playerName").GetComponent<UILabel>().text);
		ClickItem("ui_win_singlerank/window/rankList/grid", 1, "onDetailClick");
		AwaitText("ui_win_wangzheoppformation/window/baseWindow/par0/formationBtnLabel/wujiangName", "Sun Jian");
		Assert.Equal("QianFeng's teams", Text("ui_win_wangzheoppformation/window/title"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	// The rankings list each kind with the zone's robots, the player's fight as the main screen shows it; a ranked
	// player's generals open from a list.
	[Fact]
	public void TheRankingsListEachKindAndAPlayersGenerals()
	{
		LoginToMain();
		string fight = Text("root/ui_win_main/window/fight");
		Click("root/ui_win_main/window/bottomRightList/Rank");
		AwaitText("ui_win_rank/window/myRank", "11");
		Assert.Equal("Level", Text("ui_win_rank/window/rankBtnList/grid/ui_item_rankBtn/title"));
		ClickItem("ui_win_rank/window/rankBtnList/grid", 1, "onDetailClick");
		AwaitText("ui_win_rank/window/myVal", fight);
		ClickItem("ui_win_rank/window/rankBtnList/grid", 2, "onDetailClick");
		AwaitText("ui_win_rank/window/myRank", "1");
		Assert.Equal("Zhao", Text("ui_win_rank/window/rankList/grid/ui_item_rankItem/playerName"));
		ClickItem("ui_win_rank/window/rankList/grid", 1, "onDetailClick");

		AwaitText("ui_win_playerdetail/window/par2/wuJiangName", "Sun Shangxiang");
		Assert.Equal("Lv.20", Text("ui_win_playerdetail/window/par0/level"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	// A new player recruits and summons Liu Bei for a third team and fights the WangZhe opponent it is offered, best of
	// three fights, whose level-one robot fields the same generals and wins: the player stays unranked, a fight is spent
	// and the cooldown runs (shortened to 20 s), which the gold spent on recruiting cannot skip; once the client's
	// countdown ends, the next fight starts without paying.
	[Fact]
	public void AWangZheFightLostByANewPlayerLeavesItUnrankedAndStartsTheCooldown()
	{
		server.WangZheCooldown = 20000;
		LoginToMain();
		GeneralsTests.RecruitAndSummonLiuBei();
		OpenPvpTab("WangZhe");
		Click("ui_win_wangzhe/ui_win_ruledialog/window/sureBtn");
		for (int team = 0; team < 3; team++)
		{
			PutGeneral("ui_win_wangzhe/window/baseWindow/par" + team + "/onClick");
			Frames(30);
		}
		AwaitText("ui_win_wangzhe/window/baseWindow/par2/formationBtnLabel/wujiangName", "Liu Bei");
		Click("ui_win_wangzhe/window/OppBtn");
		AwaitText("ui_win_wangzheopp/window/par2/rank", "19");
		AwaitWindow<wangzheoppUIManager>();
		Click("ui_win_wangzheopp/window/OppDetail");
		AwaitWindow<wangzheoppformationUIManager>();
		Assert.EndsWith("'s teams", Text("ui_win_wangzheoppformation/window/title"));
		Click("ui_win_wangzheoppformation/window/CloseBtn");
		AwaitWindow<wangzheoppUIManager>();
		Click("ui_win_wangzheopp/window/FightBtn");
		WaitFor("root/ui_win_pvpbattle", 30000);

		WaitFor("ui_win_pvpbattleend/window/loseWindow", 60000);
		AwaitWindow<pvpbattleendUIManager>();
		Click("ui_win_pvpbattleend/window/Sure");
		WaitFor("ui_win_wangzhe/window/unRank");
		Assert.Null(EngineLoop.Find("ui_win_wangzhe/window/rank"));
		Assert.Equal(2, HttpWrapper.instance.GetWangZheInfo().info.leaveCount);
		Assert.Matches("^00:(20|1[0-9])$", Text("ui_win_wangzhe/window/coolDownCDRoot/cooldownTimeLabel"));
		Click("ui_win_wangzhe/window/OppBtn");
		AwaitText("alertview/window/normal/hint", "Skipping the cooldown costs 10 gold: not enough gold");
		Click("alertview/window/cancel");
		int gold = HttpWrapper.instance.PlayerInfo.gold;

		AwaitText("ui_win_wangzhe/window/leaveCountRoot/leaveCount", "[3df39e]2[-][c3e6b0]/3[-]");
		Assert.Null(EngineLoop.Find("ui_win_wangzhe/window/coolDownCDRoot"));
		Click("ui_win_wangzhe/window/OppBtn");
		AwaitText("ui_win_wangzheopp/window/par2/rank", "19");
		AwaitWindow<wangzheoppUIManager>();
		Click("ui_win_wangzheopp/window/FightBtn");
		WaitFor("root/ui_win_pvpbattle", 30000);
		Assert.Equal(gold, HttpWrapper.instance.PlayerInfo.gold);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	// Gives the named general that many exp pills.
	static void FeedPills(string general, int pills)
	{
		const string detail = "ui_win_wujiangdetail/window/";
		Click("root/ui_win_main/window/bottomList/WuJiang");
		WaitFor(detail + "wuJiangList/grid/ui_item_wujiangdetailwujiang");
		GeneralsTests.ClickItem(detail + "wuJiangList/grid", general, "onDetailClick");
		Click(detail + "Levelup");
		for (int i = 0; i < pills; i++)
		{
			Frames(20);
			Click(detail + "yaoshuiList/grid/ui_item_exp/onDetailClick");
		}
		Frames(30);
		Click(detail + "CloseBtn");
		WaitFor("root/ui_win_main/window/Mail");
	}

	// Sets the three WangZhe teams (the third general of the list first) and beats the offered opponent of index opp,
	// taking the rank.
	static void WinWangZheFight(int opp, string rank)
	{
		OpenPvpTab("WangZhe");
		Click("ui_win_wangzhe/ui_win_ruledialog/window/sureBtn");
		for (int team = 0; team < 3; team++)
		{
			PutGeneral("ui_win_wangzhe/window/baseWindow/par" + team + "/onClick", team == 0 ? 2 : 0);
			Frames(30);
		}
		Click("ui_win_wangzhe/window/OppBtn");
		AwaitWindow<wangzheoppUIManager>();
		Click("ui_win_wangzheopp/window/par" + opp + "/onClickWrapper");
		Click("ui_win_wangzheopp/window/FightBtn");
		WaitFor("ui_win_pvpbattleend/window/Sure", 90000);
		AwaitWindow<pvpbattleendUIManager>();
		Click("ui_win_pvpbattleend/window/Sure");
		AwaitText("ui_win_wangzhe/window/rank", rank);
		AwaitWindow<wangzheUIManager>();
		Click("ui_win_wangzhe/window/CloseBtn");
	}

	// Zhao takes a robot's WangZhe place and loses it to Guan; his lost defence shows the drop, and its revenge opens
	// the versus window with Guan's teams (only the first shown at Guan's rank) and his own, whose fight is played out.
	[Fact]
	public void ARevengeFromALostWangZheDefenceFightsTheAttacker()
	{
		server.WangZheCooldown = 0;
		LoginToMain("zhao@mail.com");
		GeneralsTests.RecruitAndSummonLiuBei();
		FeedPills("Zhang Fei", 2);
		FeedPills("Sun Jian", 2);
		WinWangZheFight(1, "18");
		Logout();
		LoginToMain("guan@mail.com", "Guan");
		Click("root/ui_win_main/window/bottomList/HuntSoul");
		foreach (string draw in new[] { "lookfor", "silverlookfor" })
		{
			Click("ui_win_huntsoul/window/" + draw);
			Frames(90);
			Click("ui_win_huntsoul/window/background");
			Frames(30);
		}
		Click("ui_win_huntsoul/window/CloseBtn");
		FeedPills("Zhang Fei", 6);
		FeedPills("Sun Shangxiang", 2);
		FeedPills("Sun Jian", 2);
		WinWangZheFight(0, "18");
		Logout();
		LoginAgain("zhao@mail.com");

		OpenPvpTab("WangZhe");
		Click("ui_win_wangzhe/window/FightRecordBtn");
		AwaitText("ui_win_fightrecord/window/recordList/grid/ui_item_fightrecord/result", "Defence:Lost, rank changed");
		Assert.Equal("1", Text("ui_win_fightrecord/window/recordList/grid/ui_item_fightrecord/changeValue"));
		AwaitWindow<fightrecordUIManager>();
		ClickItem("ui_win_fightrecord/window/recordList/grid", 0, "onDetailClick");
		AwaitWindow<wangzhehostilityUIManager>();
		Click("ui_win_wangzhehostility/window/TiaoZhan");
		AwaitText("ui_win_wangzhevs/window/oppName", "Guan's teams");
		AwaitWindow<wangzhevsUIManager>();
		Assert.Equal("???", Text("ui_win_wangzhevs/window/oppWindow/par1/fight"));
		Assert.Null(EngineLoop.Find("ui_win_wangzhevs/window/oppWindow/par0/onClick"));
		Assert.Equal("Liu Bei", Text("ui_win_wangzhevs/window/myWindow/par0/formationBtnLabel/wujiangName"));
		Click("ui_win_wangzhevs/window/OppDetail");
		AwaitText("ui_win_wangzheoppformation/window/title", "Guan's teams");
		AwaitWindow<wangzheoppformationUIManager>();
		Click("ui_win_wangzheoppformation/window/CloseBtn");
		AwaitWindow<wangzhevsUIManager>();
		Click("ui_win_wangzhevs/window/CloseBtn");
		AwaitWindow<wangzhehostilityUIManager>();
		Click("ui_win_wangzhehostility/window/TiaoZhan");
		AwaitWindow<wangzhevsUIManager>();
		Click("ui_win_wangzhevs/window/FightBtn");
		WaitFor("root/ui_win_pvpbattle", 30000);
		WaitFor("ui_win_pvpbattleend/window/Sure", 90000);
		Assert.Equal(2, HttpWrapper.instance.GetWangZheInfo().info.leaveCount);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	// The HuangCheng screen shows the player's score and fights and the best three of both servers. A new player's two
	// generals fill two of the three teams; with Liu Bei summoned into the third, a fight against the other server's player
	// sets team against team, the loser's next team against the winner's generals still standing; the score moves to the
	// winner, the other server's level-one robot with the same generals; a fight is spent and the cooldown runs, which
	// the gold spent on recruiting cannot skip. The fight shows in the record, the best in the ranking, and the rewards
	// by rank with the player's title.
	[Fact]
	public void ACrossServerFightMovesTheScoreAndStartsTheCooldown()
	{
		LoginToMain();
		GeneralsTests.RecruitAndSummonLiuBei();
		OpenPvpTab("HuangCheng");
		AwaitText("ui_win_crosspvp/window/myScore", "1000");
		Assert.Equal("[f3a843]5[-][c0e3ad]/5[-]", Text("ui_win_crosspvp/window/leaveCount"));
		Click("ui_win_crosspvp/window/Fight");
		AwaitText("alertview/window/normal/hint", "Put generals into all three teams first");
		Click("alertview/window/sure");
		Click("ui_win_crosspvp/window/FormationBtn");
		AwaitWindow<CrossPvpFormationUIManager>();
		PutGeneral("ui_win_CrossPvpFormation/window/baseWindow/par2/onClick");
		AwaitText("ui_win_CrossPvpFormation/window/baseWindow/par2/formationBtnLabel/wujiangName", "Liu Bei");
		AwaitWindow<CrossPvpFormationUIManager>();
		Click("ui_win_CrossPvpFormation/window/SureBtn");
		AwaitWindow<CrossPvpUIManager>();
		Click("ui_win_crosspvp/window/Fight");
		AwaitText("ui_win_CrossPvpOpp/window/oppName", "1.ZhouMing's teams");
		Assert.Equal("Liu Bei", Text("ui_win_CrossPvpOpp/window/myWindow/par2/wuJiang0/wujiangName"));
		Assert.Equal("???", Text("ui_win_CrossPvpOpp/window/oppWindow/par2/fight"));
		AwaitWindow<CrossPvpOppUIManager>();
		Click("ui_win_CrossPvpOpp/window/FightBtn");
		WaitFor("root/ui_win_pvpbattle", 30000);

		AwaitText("ui_win_pvpbattleend/window/scoreChange", "20");
		Click("ui_win_pvpbattleend/window/Sure");
		AwaitText("ui_win_crosspvp/window/myScore", "980");
		Assert.Equal("[f3a843]4[-][c0e3ad]/5[-]", Text("ui_win_crosspvp/window/leaveCount"));
		Assert.StartsWith("Cooldown 00:09:", Text("ui_win_crosspvp/window/cdTime"));
		Click("ui_win_crosspvp/window/ResetCD");
		AwaitText("alertview/window/normal/hint", "Not enough gold. Top up now?");
		Click("alertview/window/cancel");
		Click("ui_win_crosspvp/window/FightRecord");
		AwaitText("ui_win_fightrecord/window/recordList/grid/ui_item_fightrecord/playerName", "ZhouMing");
		AwaitWindow<fightrecordUIManager>();
		Click("ui_win_fightrecord/window/Close");
		AwaitWindow<CrossPvpUIManager>();
		Click("ui_win_crosspvp/window/Rank");
		AwaitText("ui_win_CrossPvpRank/window/rank1/title", "Zhang Fei");
		AwaitWindow<CrossPvpRankUIManager>();
		Click("ui_win_CrossPvpRank/window/CloseBtn");
		AwaitWindow<CrossPvpUIManager>();
		Click("ui_win_crosspvp/window/Reward");
		AwaitText("ui_win_CrossPvpRankReward/window/official", "No title yet");
		WaitFor("ui_win_CrossPvpRankReward/window/rewardList/grid/ui_item_rankreward#1");
		Assert.Equal(0, EngineLoop.exceptionCount);
	}
}
