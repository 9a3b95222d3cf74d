/*
 * Plays the demon king, immortal, limit boss and escort features as a logged-in player by clicking
 * UI paths and awaiting labels, then checks the shown numbers against HttpWrapper's cached
 * replies. Every test starts from the main screen and ends by asserting that the engine raised no
 * exception. The robbery test boots and logs in three times: one account sends a convoy, the
 * default account (shown as Zhao) robs it, and the first account then reads the robbery record.
 */
using System;
using UnityEngine;
using Xunit;

public class BossTests : PlayTest
{
	static Func<GameObject, bool> Shows(string text)
	{
		// Builds the predicate most Await calls use here. It holds once the object's UILabel text
		// equals text exactly, colour tags included.
		return o => o.GetComponent<UILabel>().text == text;
	}

	[Fact]
	public void TheDemonKingIsFoughtWithABoughtBuffAndRanksTheDamage()
	{
		LoginToMain();
		Click("root/ui_win_main/window/mowang");
		// The demon king's rule dialog shows on the first visit and is dismissed before its window
		// is used.
		Click("ui_win_ruledialog/window/sureBtn");
		Click("root/ui_win_mowang/window/Rule");
		Await("ui_win_mowang/ui_win_rule/window/title", Shows("Demon King"));
		Click("ui_win_mowang/ui_win_rule/window/CloseBtn");
		// Closing the rule window removes it from the tree, so Find returns null.
		Assert.Null(EngineLoop.Find("ui_win_mowang/ui_win_rule"));
		Click("root/ui_win_mowang/window/Reward");
		AwaitWindow<rankrewardUIManager>();
		// The reward rows share one name, and the #3 suffix picks the row labelled for ranks 4-10.
		Await("ui_win_rankreward/window/rewardList/grid/ui_item_rankreward#3/rankTitle", Shows("Ranks 4-10"));
		// Clicking the shadow's background closes the reward window, and the demon king window
		// comes back.
		Click("shadow/window/background");
		AwaitWindow<mowangUIManager>();
		Click("root/ui_win_mowang/window/Attack");
		Click("alertview/window/sure");
		// Buying the attack buff moves the line off +0%, and the gold display then reads 40.
		Await("root/ui_win_mowang/window/currentAttack", o => !Shows("Now +0% attack")(o));
		Await("topwindow/panel/gold", Shows("40"));
		Click("root/ui_win_mowang/window/Life");
		// The 40 gold left is not enough for the health buff, so a top-up offer appears.
		// Cancelling it leaves health at +0%.
		Await("alertview/window/normal/hint", Shows("Not enough gold. Top up now?"));
		Click("alertview/window/cancel");
		Assert.Equal("Now +0% health", Text("root/ui_win_mowang/window/currentLife"));

		Click("root/ui_win_mowang/window/Fight");
		Await("root/ui_win_pveformation/window/par1/title", Shows("Zhang Fei"));
		Frames(30);
		Click("root/ui_win_pveformation/window/FightBtn");
		WaitFor("root/ui_win_battle");
		Assert.Equal(LevelBehaviour.Mode.PVE_WORLDBOSS, LevelBehaviour.instance.mode);
		// The battle plays out over real frames, so the end window gets up to 60 seconds. Another
		// 120 frames pass before the damage label is read.
		WaitFor("root/ui_win_mowangbattleend/window/Sure", 60000);
		Frames(120);
		string hurt = Text("root/ui_win_mowangbattleend/window/hurt");
		Assert.True(int.Parse(hurt) > 0);
		// One of three tries is spent, leaving 2. After returning, the screen shows that count in
		// a colour tag as 2/3.
		Assert.Equal(2, HttpWrapper.instance.GetMoWangResp().leaveCount);

		Click("root/ui_win_mowangbattleend/window/Sure");
		Await("root/ui_win_mowang/window/leaveCount", Shows("[f6c73d]2[-]/3"), 30000);
		Click("root/ui_win_mowang/window/Rank");
		// The first rank row must end with the same damage the end window showed, so this fight's
		// damage is what was ranked.
		Await("root/ui_win_singlerank/window/rankList/grid/ui_item_singlerank/valLabel", o => o.GetComponent<UILabel>().text.EndsWith("Damage: " + hurt + "[-]"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void TheImmortalsFirstStageIsWonThenSwept()
	{
		LoginToMain();
		Click("root/ui_win_main/window/mowang");
		Click("ui_win_ruledialog/window/sureBtn");
		// The second card of the demon king's scroll grid leads to the immortals, which have their
		// own first-visit rule dialog.
		ClickSecond("root/ui_win_mowang/window/scroll/Grid");
		Click("ui_win_ruledialog/window/sureBtn");
		Click("root/ui_win_mowang/window/Fight");
		Click("root/ui_win_xianren/window/xiaoguan0/click");
		Await("root/ui_win_xianrenxiaoguandetail/window/title", Shows("Immortal I"));
		Frames(30);
		// Sweeping stays disabled until the stage has been won once.
		AwaitDisabled("root/ui_win_xianrenxiaoguandetail/window/SaoDang");
		Click("root/ui_win_xianrenxiaoguandetail/window/TiaoZhan");
		WaitFor("root/ui_win_battle");
		WaitFor("root/ui_win_xianrenbattleend/window/Sure", 60000);
		Await("root/ui_win_xianrenbattleend/window/silver", Shows("500"));
		Assert.Equal("800", Text("root/ui_win_xianrenbattleend/window/hurt"));
		// Winning the first stage pays 500 silver for 800 damage and sets unlockLevelId to 1.
		Assert.Equal(1, HttpWrapper.instance.GetXianRenResp().unlockLevelId);

		Click("root/ui_win_xianrenbattleend/window/Sure");
		// The end window returns to the demon king window, so the immortal card and first stage
		// are chosen again.
		Await("root/ui_win_mowang/window/titleLabel", Shows("Demon King"), 30000);
		ClickSecond("root/ui_win_mowang/window/scroll/Grid");
		Click("root/ui_win_mowang/window/Fight");
		Click("root/ui_win_xianren/window/xiaoguan0/click");
		// The win used one of five tries (4/5), and the sweep below uses another (3/5).
		Await("root/ui_win_xianrenxiaoguandetail/window/leaveCount", Shows("[f6c73d]4[-]/5"));
		Frames(30);
		Click("root/ui_win_xianrenxiaoguandetail/window/SaoDang");
		Await("root/ui_win_xianrenxiaoguandetail/window/leaveCount", Shows("[f6c73d]3[-]/5"));
		Assert.Equal("x500", Text("ui_win_receiveditemview/window/itemList/grid/ui_item_receiveditem/itemObj/lbCount"));
		// 11000 silver holds both 500 rewards, one from the win and one from the sweep. The sweep
		// also leaves two item_xiaohao_jingyan_3 in the package.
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
		// The formation opens with Sun Jian in slot two.
		Await("root/ui_win_limitbossformation/window/par2/title", Shows("Sun Jian"));
		Frames(30);
		Click("root/ui_win_limitbossformation/window/par2/onClick");
		Click("root/ui_win_limitbossformation/window/par1/onClick");
		// Clicking both filled slots empties them, and an empty slot's title is a single space.
		Await("root/ui_win_limitbossformation/window/par1/title", Shows(" "));
		Click("root/ui_win_limitbossformation/window/FightBtn");
		// A fight with no general is refused with a floating message.
		Await("floatView/window/content", Shows("Choose at least one general"));
		Click("root/ui_win_limitbossformation/window/list/grid/ui_item_formationwujiang/onDetailClick");
		// Picking the first general in the list fills slot one. Only a non-blank title shows that
		// it landed.
		Await("root/ui_win_limitbossformation/window/par1/title", o => o.GetComponent<UILabel>().text.Trim() != "");
		Click("root/ui_win_limitbossformation/window/FightBtn");
		WaitFor("root/ui_win_limitbossbattle");
		Assert.Equal(LevelBehaviour.Mode.PVE_LIMIT_WORLDBOSS, LevelBehaviour.instance.mode);
		// Camp A then holds exactly that one soldier.
		Assert.Single(LevelBehaviour.instance.C(Soldier.CampType.A));
		WaitFor("root/ui_win_limitbossbattleend/window/Sure", 60000);
		Frames(120);
		string hurt = Text("root/ui_win_limitbossbattleend/window/hurt");
		// The reward count is the damage divided by ten in integer division: 845 damage shows as
		// x84.
		Assert.Equal("x" + int.Parse(hurt) / 10, Text("root/ui_win_limitbossbattleend/window/itemList/grid/ui_item_explorereward/count"));

		Click("root/ui_win_limitbossbattleend/window/Sure");
		// The fight used one of the three tries.
		Await("root/ui_win_limitboss/window/leaveCount", Shows("2"), 30000);
		Click("root/ui_win_limitboss/window/Rank");
		Await("root/ui_win_singlerank/window/rankList/grid/ui_item_singlerank/valLabel", o => o.GetComponent<UILabel>().text.EndsWith("Damage: " + hurt + "[-]"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void AnEscortIsSentAndItsConvoyClaimedOnceItsTimeIsUp()
	{
		LoginToMain();
		OpenHuBao();
		Click("root/ui_win_hubao/window/item3/onClick");
		// The third escort slot needs VIP 6. Its VIP panel is closed again before the first slot
		// is used.
		Assert.Equal("VIP 6", Text("root/ui_win_hubao/window/item3/vipLevel"));
		Click("root/ui_win_hubao/window/vipObj/VipClose");
		Click("root/ui_win_hubao/window/item0/onClick");
		Click("root/ui_win_hubaodetail/window/husong0/leftObj/leftClick");
		// Two clicks on the left arrow bring the small silver convoy up, as the await below
		// confirms.
		Click("root/ui_win_hubaodetail/window/husong0/leftObj/leftClick");
		Await("root/ui_win_hubaodetail/window/husong0/itemName", Shows("Small silver convoy"));
		Frames(30);
		Click("root/ui_win_hubaodetail/window/Sure");
		Guard();
		Await("root/ui_win_hubao/window/item0/icon", o => o.GetComponent<UISprite>().spriteName == "ui_com_hubao0_0");
		// Status 1 and sprite ui_com_hubao0_0 mark a small convoy that is under way.
		Assert.Equal(1, HttpWrapper.instance.GetHuBaoResp().items[0].status);

		// Two seconds of wall-clock time let the escort's time run out before the screen is
		// reopened.
		System.Threading.Thread.Sleep(2000);
		Click("root/ui_win_hubao/window/CloseBtn");
		// The rule dialogs only show on the first visit, so they are not clicked this time.
		OpenHuBao(false);
		Await("root/ui_win_hubao/window/item0/time", Shows("Arrived"));
		// The reopened screen's reload of the escort lands before the claim, not after it.
		Frames(30);
		Click("root/ui_win_hubao/window/item0/onClick");
		Await("topwindow/panel/silver", Shows("11000"));
		// Claiming pays 1000 silver, taking the display to 11000. The received-items grid lists
		// x1000 at child index 1, and the status returns to 0.
		Assert.Equal("x1000", WaitFor("ui_win_receiveditemview/window/itemList/grid").transform.GetChild(1).Find("itemObj/lbCount").GetComponent<UILabel>().text);
		Assert.Equal(0, HttpWrapper.instance.GetHuBaoResp().items[0].status);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void ARobbedConvoyLosesAFifthAndItsOwnerSeesWhoRobbedIt()
	{
		LoginToMain("guan@mail.com", "Guan");
		OpenHuBao();
		Click("root/ui_win_hubao/window/item0/onClick");
		Await("root/ui_win_hubaodetail/window/husong0/itemName", Shows("Great silver convoy"));
		Frames(30);
		Click("root/ui_win_hubaodetail/window/Sure");
		Guard();
		// Sprite ui_com_hubao0_2 marks the great convoy under way.
		Await("root/ui_win_hubao/window/item0/icon", o => o.GetComponent<UISprite>().spriteName == "ui_com_hubao0_2");

		// Boot restarts the game, and the default login then plays the robber.
		Boot();
		LoginToMain();
		OpenHuBao();
		Click("root/ui_win_hubao/window/Search");
		Await("root/ui_win_hubaosearch/window/title", Shows("Guan's silver convoy"));
		// The search finds Guan's convoy, with 600 that can be robbed.
		Assert.Equal("600", Text("root/ui_win_hubaosearch/window/canRobVal"));
		Frames(30);
		Click("root/ui_win_hubaosearch/window/Rob");
		Await("root/ui_win_pveformation/window/par2/title", Shows("Sun Jian"));
		Frames(30);
		Click("root/ui_win_pveformation/window/FightBtn");
		WaitFor("root/ui_win_pvpbattle");
		WaitFor("root/ui_win_hubaobattleend/window/Sure", 60000);
		Await("root/ui_win_hubaobattleend/window/val", Shows("x600"));
		Assert.Equal("x2", Text("root/ui_win_hubaobattleend/window/gold"));
		Assert.Equal(10100, HttpWrapper.instance.PlayerInfo.silver);
		// The robber gains x600 silver and x2 gold, and robPower then reads 4.
		Assert.Equal(4, HttpWrapper.instance.GetHuBaoResp().robPower);
		Assert.Equal(0, EngineLoop.exceptionCount);

		Boot();
		// LoginAgain returns to Guan's existing account to see the robbery from the owner's side.
		LoginAgain("guan@mail.com");
		OpenHuBao();
		Click("root/ui_win_hubao/window/RobRecord");
		Await("root/ui_win_hubaorobrecord/window/recordList/grid/ui_item_hubaorobrecord/nickName", Shows("Zhao"));
		Assert.Equal("600", Text("root/ui_win_hubaorobrecord/window/recordList/grid/ui_item_hubaorobrecord/loseObj/val"));
		Assert.EndsWith("robbed your Great silver convoy", Text("root/ui_win_hubaorobrecord/window/recordList/grid/ui_item_hubaorobrecord/desp"));
		// The convoy keeps 2400. With the 600 taken, that is 3000 less a fifth.
		Assert.Equal(2400, HttpWrapper.instance.GetHuBaoResp().items[0].val);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	// From the main screen through the demon king's screen to the escort tab; their rule dialogs show the first time.
	static void OpenHuBao(bool first = true)
	{
		Click("root/ui_win_main/window/mowang");
		if (first)
			Click("ui_win_ruledialog/window/sureBtn");
		Click("root/ui_win_mowang/window/huodongbottom/bottomList/HuBao");
		if (first)
			Click("ui_win_ruledialog/window/sureBtn");
	}

	// One general guards the convoy.
	static void Guard()
	{
		// The list item is awaited and given 30 frames before the click.
		WaitFor("root/ui_win_pveformation/window/list/grid/ui_item_formationwujiang/onDetailClick");
		Frames(30);
		Click("root/ui_win_pveformation/window/list/grid/ui_item_formationwujiang/onDetailClick");
		Await("root/ui_win_pveformation/window/par1/title", o => o.GetComponent<UILabel>().text.Trim() != "");
		Click("root/ui_win_pveformation/window/FightBtn");
	}

	// The second item of a list (a player taps the card beside the first).
	static void ClickSecond(string list)
	{
		// GetChild(1) is the grid's second child in transform order.
		EngineLoop.input.Enqueue(new InputEvent { kind = "click", target = WaitFor(list).transform.GetChild(1).gameObject });
		Frames(30);
	}
}
