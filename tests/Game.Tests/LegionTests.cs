/*
 * Tests the legion: founding, applying and approval, donation and red packets, tech research, the
 * boss and the legion war, each from the main screen. Row finds a list row by a label's text,
 * retrying inside Until because rows fill over frames. ClickIn clicks a child of that row directly
 * through EngineLoop's input queue, which avoids path lookups when several rows share a name.
 * CreateLegion founds a legion with the given name and the default flag, and leaves the legion
 * window open. The two-player tests switch accounts with Boot and LoginAgain.
 */
using System;
using UnityEngine;
using Xunit;

public class LegionTests : PlayTest
{
	const string legion = "root/ui_win_legion/window/";

	// The row of a list whose label shows text.
	static GameObject Row(string grid, string label, string text)
	{
		GameObject row = null;
		Until(() =>
		{
			Transform g = EngineLoop.Find(grid)?.transform;
			// Each pass scans the grid's children and keeps the first whose label child has the
			// text; ?. lets a missing grid or label simply fail that pass. If Until gives up with
			// no row, Assert.NotNull fails the test.
			for (int i = 0; g != null && i < g.childCount && row == null; i++)
				if (g.GetChild(i).Find(label)?.GetComponent<UILabel>().text == text)
					row = g.GetChild(i).gameObject;
			return row != null;
		});
		Assert.NotNull(row);
		return row;
	}

	/// <summary>
	/// Enqueues a click on the named child of row and runs one frame to handle it; a child that
	/// Find cannot reach makes .gameObject throw.
	/// </summary>
	static void ClickIn(GameObject row, string child)
	{
		EngineLoop.input.Enqueue(new InputEvent { kind = "click", target = row.transform.Find(child).gameObject });
		EngineLoop.RunFrame();
	}

	/// <summary>
	/// Goes through the legion button, the join window's Create, the name, create and the confirm
	/// alert. It then waits for the legion window's name label and 30 more frames for the member
	/// list.
	/// </summary>
	static void CreateLegion(string name)
	{
		Click("root/ui_win_main/window/bottomRightList/legion");
		Frames(30);
		Click("root/ui_win_addLegion/window/Create");
		Frames(30);
		Type("root/ui_win_createLegion/window/nameInput", name);
		Click("root/ui_win_createLegion/window/createlegion");
		Click("alertview/window/sure");
		WaitFor(legion + "legionName");
		Frames(30);
	}

	[Fact]
	public void ALegionIsFoundedFromTheJoinWindowWithItsNameAndItsFounderAsChief()
	{
		LoginToMain();
		Click("root/ui_win_main/window/bottomRightList/legion");
		Frames(30);
		Click("root/ui_win_addLegion/window/Create");
		Frames(30);
		// With no name typed, the create button only alerts. Item #1 of the flag chooser sets the
		// icon to ui_skill_zhangfei0, which the founded legion keeps.
		Click("root/ui_win_createLegion/window/createlegion");
		Assert.Equal("The legion name is too short", Text("alertview/window/normal/hint"));
		Click("alertview/window/sure");
		Click("root/ui_win_createLegion/window/changeflag");
		AwaitWindow<ChooseLegionFlagUIManager>();
		Click("root/ui_win_ChooseLegionFlag/window/flagList/grid/ui_item_chooseFlag#1/onDetailClick");
		Await("root/ui_win_createLegion/window/icon", o => o.GetComponent<UISprite>().spriteName == "ui_skill_zhangfei0");
		Type("root/ui_win_createLegion/window/nameInput", "Tigers");
		Click("root/ui_win_createLegion/window/createlegion");
		Click("alertview/window/sure");

		Assert.Equal("Tigers", Text(legion + "legionName"));
		Assert.Equal("ui_skill_zhangfei0", WaitFor(legion + "icon").GetComponent<UISprite>().spriteName);
		Frames(30);
		Assert.Equal("Zhao", Text(legion + "memberScrollView/grid/ui_item_legionmember/nickName"));
		Assert.Equal("Chief", Text(legion + "memberScrollView/grid/ui_item_legionmember/job"));
		// The founding's 50 gold reaches the player with the next time sync, and the main screen on closing the legion.
		Until(() => HttpWrapper.instance.PlayerInfo.gold == 50);
		Click(legion + "Close");
		Until(() => Text("root/ui_win_main/window/gold") == "50");
		Assert.Equal("50", Text("root/ui_win_main/window/gold"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void AnApplicantApprovedByTheChiefJoinsIsMadeViceChiefAndSparsWithTheChief()
	{
		// Guan founds Tigers; after a Boot, Zhao logs in, finds it in the join list and applies.
		LoginToMain("guan@mail.com", "Guan");
		CreateLegion("Tigers");
		Boot();
		LoginToMain();
		Click("root/ui_win_main/window/bottomRightList/legion");
		Frames(30);
		Assert.Equal("Tigers", Text("root/ui_win_addLegion/window/scrollView/grid/ui_item_legion/legionName"));
		Click("root/ui_win_addLegion/window/Add");
		Assert.Equal("Applied. Wait for the legion's approval", Text("alertview/window/normal/hint"));

		Boot();
		LoginAgain("guan@mail.com");
		Click("root/ui_win_main/window/bottomRightList/legion");
		Frames(30);
		Click(legion + "pages/apply");
		Assert.Equal("Zhao", Text(legion + "applyScrollView/grid/ui_item_legionapply/nickName"));
		Click(legion + "applyScrollView/grid/ui_item_legionapply/onDetailClick");
		// Approval removes Zhao's row from the applications page.
		Until(() => EngineLoop.Find(legion + "applyScrollView/grid/ui_item_legionapply") == null);
		Click(legion + "pages/member");
		// zhao is kept across the promotion and its job label is read again afterwards, so the
		// same row object must be updated in place to read Vice chief.
		GameObject zhao = Row(legion + "memberScrollView/grid", "nickName", "Zhao");
		ClickIn(zhao, "onDetailClick");
		Frames(30);
		Assert.Equal("Zhao", Text("root/ui_win_legionmemberdetail/window/nickName"));
		Click("root/ui_win_legionmemberdetail/window/SubCheifBtn");
		Click("alertview/window/sure");
		Until(() => EngineLoop.Find("root/ui_win_legionmemberdetail") == null);

		Assert.Equal("Vice chief", zhao.transform.Find("job").GetComponent<UILabel>().text);
		Click(legion + "Close");
		Frames(30);
		Click("root/ui_win_main/window/bottomRightList/legion");
		Frames(30);
		// From the chief's session, after the legion is reopened, Zhao's row opens the sparring
		// window with 0 of 3 sparring used today.
		ClickIn(Row(legion + "memberScrollView/grid", "nickName", "Zhao"), "onBtnClick");
		Frames(30);
		Assert.Equal("Sparring today: 0/3", Text("root/ui_win_friendbattle/window/countLabel"));
		Click("root/ui_win_friendbattle/window/Battle");
		WaitFor("root/ui_win_pvpbattle");
		WaitFor("root/ui_win_pvpbattleend", 60000);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void AGoldDonationRaisesTheLegionsExpAndLeavesARedPacketThatGivesGold()
	{
		LoginToMain();
		CreateLegion("Tigers");
		// Item2 donates 50 gold, which after the 50-gold founding leaves 0 gold, and the legion's
		// exp reaches 100 of 1000.
		Click(legion + "DonateBtn");
		Frames(30);
		Click("root/ui_win_donate/window/Item2");
		Assert.Equal("Donated 50 gold\nContribution +100\nLegion exp +100", Text("alertview/window/normal/hint"));
		Click("alertview/window/sure");
		Until(() => Text(legion + "exp") == "100/1000");
		Assert.Equal("0", Text("root/ui_win_main/window/gold"));
		// The donation leaves a red packet on the member's row; picking it gives 10 gold with 1 of
		// 5 picked, and the main screen's gold goes from 0 to 10.
		Click(legion + "memberScrollView/grid/ui_item_legionmember/onPacket");

		Assert.Equal("10", Text("root/ui_win_legionpacket/window/gold"));
		Assert.Equal("Picked 1/5", Text("root/ui_win_legionpacket/window/count"));
		Until(() => Text("root/ui_win_main/window/gold") == "10");
		Assert.Equal("10", Text("root/ui_win_main/window/gold"));
		Click("root/ui_win_legionpacket/window/SureBtn");
		Frames(30);
		// After the donation, the donate button is expected to be off.
		AwaitDisabled(legion + "DonateBtn");
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void ResearchPaidWithContributionAddsTechExpUntilTheContributionRunsOut()
	{
		LoginToMain();
		CreateLegion("Tigers");
		Click(legion + "DonateBtn");
		Frames(30);
		// Item0 adds 10 legion exp. One research paid with contribution adds 10 of 100 tech exp; a
		// second try is refused for lack of contribution, exp stays 10/100, and the title still
		// reads 4 left.
		Click("root/ui_win_donate/window/Item0");
		Click("alertview/window/sure");
		Until(() => Text(legion + "exp") == "10/1000");
		Click(legion + "TechBtn");
		Frames(30);
		Assert.Equal("Front line health", Text("root/ui_win_legiontech/window/techName"));
		Click("root/ui_win_legiontech/window/gongxianPanel/gongxian");
		Until(() => Text("root/ui_win_legiontech/window/exp") == "10/100");

		Assert.Equal("10/100", Text("root/ui_win_legiontech/window/exp"));
		Assert.Equal("Contribute (4 left)", Text("root/ui_win_legiontech/window/gongxianPanel/title"));
		Click("root/ui_win_legiontech/window/gongxianPanel/gongxian");
		Assert.Equal("Not enough contribution", Text("floatView/window/content"));
		Assert.Equal("10/100", Text("root/ui_win_legiontech/window/exp"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void TheSummonedLegionBossIsFoughtToItsBattleEndAndThenRests()
	{
		LoginToMain();
		CreateLegion("Tigers");
		Click(legion + "LegionPVE");
		Frames(30);
		// Summoning raises the alert and shows the boss at full life. The fight gets a longer wait
		// for its end screen, which shows 3000 hurt and a kill, and afterwards the summon button
		// is off.
		Click("root/ui_win_legionboss/window/activeObj/activebtn");
		Assert.Equal("The legion boss is summoned", Text("alertview/window/normal/hint"));
		Click("alertview/window/sure");
		Assert.Equal("Life left: 100%", Text("root/ui_win_legionboss/window/lifeObj/life"));
		Click("root/ui_win_legionboss/window/fightObj/fightbtn");
		Frames(30);
		Click("ui_win_limitbossformation/window/FightBtn");
		WaitFor("root/ui_win_limitbossbattle");
		WaitFor("root/ui_win_legionbossbattleend/window/Sure", 60000);
		Until(() => Text("root/ui_win_legionbossbattleend/window/par0/hurt") == "3000");

		Assert.Equal("3000", Text("root/ui_win_legionbossbattleend/window/par0/hurt"));
		Assert.Equal("You slew the legion boss!", Text("root/ui_win_legionbossbattleend/window/par0/killObj/kill"));
		Click("root/ui_win_legionbossbattleend/window/Sure");
		AwaitDisabled("root/ui_win_legionboss/window/activeObj/activebtn");
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void ATeamSentToALaneFightsARobotLegionsTeamInTheLegionWarAndFallsForGood()
	{
		const string war = "root/ui_win_legionWar/window/";
		LoginToMain("guan@mail.com", "Guan");
		// Five generals, as a new player gets them: silver bought with gold (a goal's gold keeps enough for the legion)
		// pays ten recruits, which bring Sun Shangxiang and the soul stones that summon Liu Bei and Guan Yu.
		Click("root/ui_win_main/window/bottomRightList/GoalTask");
		Click("root/ui_win_goaltask/window/goalTaskList/grid/ui_item_goaltask/onBtnClick");
		Until(() => Text("topwindow/panel/gold") == "150");
		Click("root/ui_win_goaltask/window/closebtn");
		Frames(30);
		Click("topwindow/panel/addSilver");
		Frames(30);
		Click("root/ui_win_buysilver/window/BuyTenBtn");
		// Ten buys at 10000 silver each take silver from 10000 to 110000.
		Until(() => Text("topwindow/panel/silver") == "110000");
		Click("root/ui_win_buysilver/window/CloseBtn");
		Frames(30);
		Click("root/ui_win_main/window/bottomList/HuntSoul");
		Frames(30);
		Click("root/ui_win_huntsoul/window/silverlookforten");
		// The ten recruit reveals are clicked through on the background, 5 frames apart, until the
		// close button appears.
		Until(() => { Click("root/ui_win_huntsoul/window/background"); Frames(5); return EngineLoop.Find("root/ui_win_huntsoul/window/CloseBtn") != null; });
		Click("root/ui_win_huntsoul/window/CloseBtn");
		Click("root/ui_win_main/window/ZhaoXiang");
		// 20 soul stones are held against the 10 that a summon needs.
		Await("root/ui_win_summon/window/soulCount", go => go.GetComponent<UILabel>().text == "20/10");
		Click("root/ui_win_summon/window/SummonBtn");
		WaitFor("ui_win_destinyunlock/window/item/destinyName");
		Frames(30);
		Click("shadow/window/background");
		Frames(30);
		Click("root/ui_win_summon/window/Background");
		// Summoned, Liu Bei goes down the list, and Guan Yu heads it.
		Click("root/ui_win_summon/window/wuJiangList/grid/ui_item_summonwujiang#0/onDetailClick");
		Await("root/ui_win_summon/window/wuJiangName", go => go.GetComponent<UILabel>().text == "Guan Yu");
		Click("root/ui_win_summon/window/SummonBtn");
		// Once Guan Yu is summoned, Guan has five generals in all.
		Until(() => HttpWrapper.instance.GetAllWuJiangs().Count == 5);
		Frames(30);
		Click("root/ui_win_summon/window/Background");
		Click("root/ui_win_summon/window/CloseBtn");
		AwaitWindow<mainUIManager>();
		CreateLegion("Tigers");
		Click(legion + "LegionPVP");
		Frames(30);
		// The first press registers the legion; on reopening, the war window's button reads Send
		// teams.
		Click(war + "mutilFunctionBtn");
		Assert.Equal("The legion is registered for the war", Text("floatView/window/content"));
		Frames(30);
		Click(war + "CloseBtn");
		Frames(30);
		Click(legion + "LegionPVP");
		Frames(30);
		Assert.Equal("Send teams", Text(war + "mutilFunctionBtn/mutilFuncitonLbl"));
		Click(war + "rightWindow/AddTeamBtn");
		Frames(30);
		Transform generals = WaitFor("root/ui_win_pveformation/window/list/grid").transform;
		// The first five generals of the formation list make up the team.
		for (int i = 0; i < 5; i++)
			ClickIn(generals.GetChild(i).gameObject, "onDetailClick");
		Click("root/ui_win_pveformation/window/FightBtn");
		Frames(30);
		Click(war + "mutilFunctionBtn");
		Frames(30);
		// The unassigned team is given to the war and saved, after which the button reads Fight.
		Click("root/ui_win_legionWarSetTeam/window/unAssignScrollView/grid/ui_item_wujiangTeamDetail/onDetailClick");
		Click("root/ui_win_legionWarSetTeam/window/SaveBtn");
		Frames(30);
		Click(war + "CloseBtn");
		Frames(30);
		Click(legion + "LegionPVP");
		Frames(30);
		Assert.Equal("Fight", Text(war + "mutilFunctionBtn/mutilFuncitonLbl"));
		Click(war + "mutilFunctionBtn");
		Frames(30);
		// Lane up0 is challenged; the end screen then shows a loss, with Zhang Fei dead.
		Click("root/ui_win_legionwarselect/window/map/up0/onDetailClick");
		Click("root/ui_win_legionwarselect/window/battleWindow/TiaoZhan");
		WaitFor("root/ui_win_pvpbattle");
		WaitFor("root/ui_win_legionwarbattleend/window/Sure", 60000);

		Assert.NotNull(EngineLoop.Find("root/ui_win_legionwarbattleend/window/loseWindow"));
		Assert.Equal("Zhang Fei", Text("root/ui_win_legionwarbattleend/window/wuJiang0/wujiangName"));
		Assert.NotNull(EngineLoop.Find("root/ui_win_legionwarbattleend/window/wuJiang0/deadObj"));
		Click("root/ui_win_legionwarbattleend/window/Sure");
		Frames(30);
		// Choosing the same lane again finds the challenge button off, since the fallen team
		// cannot fight there again.
		Click("root/ui_win_legionwarselect/window/map/up0/onDetailClick");
		AwaitDisabled("root/ui_win_legionwarselect/window/battleWindow/TiaoZhan");
		Assert.Equal(0, EngineLoop.exceptionCount);
	}
}
