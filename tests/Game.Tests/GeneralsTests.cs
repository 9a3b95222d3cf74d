/*
 * xUnit builds a new instance for each test, so the constructor logs in before every one. Each
 * test then drives a generals screen by clicking paths and awaiting label text, and checks
 * HttpWrapper's cached generals, package and PlayerInfo. RecruitAndSummonLiuBei and ClickItem are
 * internal so that other test classes can reuse them. Silver starts at 10000, as the equipment
 * test's arithmetic shows.
 */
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

	/// <summary>
	/// Waits until the object's UILabel shows exactly text.
	/// </summary>
	static void AwaitText(string path, string text) => Await(path, go => go.GetComponent<UILabel>().text == text);

	/// <summary>
	/// Waits for the floating message that refusals use.
	/// </summary>
	static void AwaitFloat(string text) => AwaitText("floatView/window/content", text);

	// Clicks the button of the list item whose labels show text (a list's items share one name).
	internal static void ClickItem(string grid, string text, string button)
	{
		// Scans the grid's direct children in order and takes the first whose descendant labels
		// include text. First throws InvalidOperationException when no item matches. The button
		// path is relative to that item, and one frame runs after the click is queued.
		Transform item = WaitFor(grid).transform.Cast<Transform>()
			.First(t => t.gameObject.GetComponentsInChildren<UILabel>().Any(l => l.text == text));
		EngineLoop.input.Enqueue(new InputEvent { kind = "click", target = item.Find(button).gameObject });
		EngineLoop.RunFrame();
	}

	static void OpenGenerals()
	{
		Click("window/bottomList/WuJiang");
		// The list opens on its first general, Zhang Fei, at Lv.1.
		AwaitText(detail + "detail_level", "Lv.1");
	}

	// A gold and a silver recruit bring Zhang Fei's and then Liu Bei's soul stones; Liu Bei's are enough to summon him.
	internal static void RecruitAndSummonLiuBei()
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
		// After the two recruits the summon screen reads 10/10, enough to summon.
		AwaitText("ui_win_summon/window/soulCount", "10/10");
		Click("ui_win_summon/window/SummonBtn");
		// Summoning unlocks the Peach Garden Oath destiny. Its popup is closed through the
		// shadow's background.
		AwaitText("ui_win_destinyunlock/window/item/destinyName", "Peach Garden Oath");
		Frames(30);
		Click("shadow/window/background");
		Frames(30);
		Click("ui_win_summon/window/Background");
		Click("ui_win_summon/window/CloseBtn");
		// The main window's Formation button shows the summon screen has closed.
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

		// Guan Yu has too few soul stones, so his summon is refused.
		AwaitFloat("Not enough soul stones to summon this general");
		ClickItem(detail + "wuJiangList/grid", "Liu Bei", "onDetailClick");
		AwaitText(detail + "wuJiangNameLabel", "Liu Bei");
		// A newly summoned Liu Bei starts at 0/100 experience.
		AwaitText(detail + "detail_exp", "0/100");
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	// The reward general, reached by its daily task's go-to: today's soul stones are taken once (a second claim at
	// once is refused, and the button then says so), and they show on the summon screen.
	[Fact]
	public void TheRewardGeneralsSoulStonesAreTakenOnceADayFromItsDailyTask()
	{
		const string reward = "ui_win_rewardwujiang/window/";
		Click("window/bottomRightList/DailyTask");
		AwaitWindow<dailyTaskUIManager>();
		Click("ui_win_dailyTask/window/dailyTaskList/grid/ui_win_dailyTask_content#2/onBtnClick");
		AwaitText(reward + "wuJiangName", "Guan Yu");
		Assert.Equal("Valid for 7 of 7 days: Guan Yu gives 5 soul stones a day. The god of war.", Text(reward + "tip"));
		Assert.Equal("Green Dragon Slash", Text(reward + "skill0/lbName"));
		// One star shows: star0 exists and star1 does not.
		Assert.Null(EngineLoop.Find(reward + "star1"));
		WaitFor(reward + "star0");
		Click(reward + "RewardBtn");
		// The second quick click must not pay twice; the result still shows x5.
		Click(reward + "RewardBtn");
		AwaitText(reward + "result/count", "x5");
		Click(reward + "goContinue/Background");

		AwaitText(reward + "RewardBtn/label", "Taken");
		Click(reward + "CloseBtn");
		Click("ui_win_main/window/ZhaoXiang");
		// The summon screen then shows Guan Yu's 5 stones out of the 10 needed.
		AwaitText("ui_win_summon/window/soulCount", "5/10");
		Assert.Equal(5, HttpWrapper.instance.GetWuJiang("wujiang_guanyu").soulCount);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	// The detail's show-skill button plays the general's skill show, a level of its own from the tables, which the
	// close button ends, back on the detail.
	[Fact]
	public void TheShowSkillWindowPlaysTheGeneralsLevelUntilClosed()
	{
		OpenGenerals();
		Click(detail + "ShowSkillBtn");
		AwaitWindow<showskillUIManager>();
		Assert.Equal("Zhang Fei skill 1", Text("ui_win_showskill/window/activeSkillName"));
		Assert.Equal(LevelBehaviour.Mode.PVE_SHOWSKILL, LevelBehaviour.instance.mode);
		Assert.Contains(LevelBehaviour.instance.C(Soldier.CampType.A), s => s.name == "wujiang_zhangfei");
		Click("ui_win_showskill/window/CloseBtn");
		AwaitText(detail + "detail_level", "Lv.1");
		// Closing the show removes its soldiers, so camp A is empty.
		Assert.Empty(LevelBehaviour.instance.C(Soldier.CampType.A));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void TheFormationsTwoGeneralsFightTheCampaignBattle()
	{
		RecruitAndSummonLiuBei();
		Click("ui_win_main/window/Formation");
		// Slot two is opened and Liu Bei is put in it from the list.
		Click("ui_win_pveformation/window/par2/onDetailClick");
		ClickItem("ui_win_pveformation/window/list/grid", "Liu Bei", "onDetailClick");
		AwaitText("ui_win_pveformation/window/par2/title", "Liu Bei");
		Frames(30);
		Click("ui_win_pveformation/window/FightBtn");
		// The campaign is entered only after the saved formation lists Liu Bei.
		Until(() => HttpWrapper.instance.BattleFormation.wuJiangs.Contains("wujiang_liubei"));
		Frames(90);
		Click("root/ui_win_main/window/bottomList/Chuzheng");
		Frames(60);
		Click("root/ui_win_pve/window/par5/onClick");
		Frames(60);
		Click("root/ui_win_pvexiaoguandetail/window/TiaoZhan");
		WaitFor("root/ui_win_battle");

		// The names are sorted first, so the check ignores which slot each general fights from.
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
		// Auto level-up uses experience potions, and x8 are left.
		AwaitText(detail + "yaoshuiList/grid/ui_item_exp/num", "x8");
		Click(detail + "Equipup");
		Click(equip + "onAutoLevelUpAllEquipClick");
		AwaitText(equip + "accessory/level", "2");
		// Each piece now matches the general's level 2, so one more level is refused.
		Click(equip + "onLevelUpClick");

		AwaitFloat("Equipment cannot pass its general's level");
		// Three pieces at 100 and 200 silver each take the silver from 10000 to 9100.
		Assert.Equal(10000 - 3 * (100 + 200), HttpWrapper.instance.PlayerInfo.silver);
		Assert.Equal(2, HttpWrapper.instance.GetWuJiang("wujiang_zhangfei").weaponLevel);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void StoreMaterialBreaksTheWeaponUpToItsNextTier()
	{
		const string weapon = "ui_win_wujiangdetail/ui_win_weaponupgrade/window/";
		Click("root/ui_win_main/window/store");
		Frames(60);
		ClickItem("root/ui_win_store/window/storeItemList/grid", "Common material", "onDetailClick");
		Click("root/ui_win_store/window/confirmBuyBtn");
		// The store purchase counts once the package holds one material.
		Until(() => HttpWrapper.instance.GetPackageItemNum("item_tongyongcailiao1") == 1);
		Click("root/ui_win_store/window/CloseBtn");
		Frames(60);
		OpenGenerals();
		Click(detail + "Breakup");
		Click(weapon + "onBreakUpClick");
		Until(() => HttpWrapper.instance.GetWuJiang("wujiang_zhangfei").weaponBreakLevel == 1);
		// After the first break the weapon's damage shows 20.
		AwaitText(weapon + "before_hurt", "20");
		Click(weapon + "onClothClick");
		// The cloth's break is refused because the only material went into the weapon.
		Click(weapon + "onBreakUpClick");

		AwaitFloat("Not enough materials");
		Assert.Equal(0, HttpWrapper.instance.GetPackageItemNum("item_tongyongcailiao1"));
		Assert.Equal(8, HttpWrapper.instance.GetPackageItemNum("item_xiaohao_jingyan_1"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void TheOresForgeTheExclusiveWeaponAndGoldFinishesIt()
	{
		const string forge = "ui_win_ExclusiveForge/window/";
		Click("ui_win_main/window/ExclusiveForge");
		Click(forge + "ForgeBtn");
		WaitFor(forge + "forgingWindow/FastForgeBtn");
		Click(forge + "forgingWindow/FastForgeBtn");
		// Fast forging asks to confirm the gold spend.
		Click("alertview/window/sure");
		AwaitText(forge + "weaponList/grid/ui_item_ExclusiveForgeWeapon/weaponName", "[ff9c00]Spear[-][000000]+1[-]");
		Click(forge + "ForgeBtn");

		AwaitFloat("Not enough ores to forge");
		// Fast forging leaves 90 gold and raises the exclusive weapon to forge level 1.
		Assert.Equal(90, HttpWrapper.instance.PlayerInfo.gold);
		Assert.Equal(1, HttpWrapper.instance.GetExclusiveWeapon("wujiang_zhangfei").forgeLevel);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void OneGeneralsGrowthPassesToAnother()
	{
		const string inherit = "ui_win_WuJiangInherit/window/";
		OpenGenerals();
		Click(detail + "autoLevelUpBtn");
		AwaitText(detail + "detail_level", "Lv.2");
		Click(detail + "InheritBtn");
		Click(inherit + "leftAddPanel/LeftAddBtn");
		ClickItem(inherit + "scrollView/grid", "Zhang Fei", "onDetailClick");
		// Zhang Fei, at Lv.2 after auto level-up, is put on the left as the giver.
		AwaitText(inherit + "level_left", "LV.2");
		Click(inherit + "rightAddPanel/RightAddBtn");
		ClickItem(inherit + "scrollView/grid", "Sun Jian", "onDetailClick");
		AwaitText(inherit + "name_right", "Sun Jian");
		Click(inherit + "InheritBtn");
		Click(inherit + "confirmPanel/ConfirmBtn");

		// The growth moves rather than copies: Zhang Fei drops to level 1 and Sun Jian rises to 2.
		AwaitText(inherit + "level_left", "LV.1");
		Assert.Equal(1, HttpWrapper.instance.GetWuJiang("wujiang_zhangfei").level);
		Assert.Equal(2, HttpWrapper.instance.GetWuJiang("wujiang_sunjian").level);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void AKillCharmsKillsRaiseTheKillRank()
	{
		OpenGenerals();
		Click(detail + "KillBtn");
		Click("ui_win_wujiangkill/window/item1/itemClick");
		// Using the charm fills the kill count to 10/10.
		AwaitText("ui_win_wujiangkill/window/killNum", "10/10");
		Frames(30);
		Click("ui_win_wujiangkill/window/CloseBtn");
		Frames(60);
		Click(detail + "KillBtn");

		// Reopening shows the Novice title. Kill level is 1, with one charm left.
		AwaitText(detail + "killTitle", "[ffffff]Novice[-]");
		Assert.Equal(1, HttpWrapper.instance.GetWuJiang("wujiang_zhangfei").killLevel);
		Assert.Equal(1, HttpWrapper.instance.GetPackageItemNum("item_xiaohao_zhanqian_1"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void ABookOpensABookTechThatSilverResearches()
	{
		const string books = detail + "bookList/grid";
		OpenGenerals();
		Click(detail + "pages/book");
		ClickItem(books, "Art of War", "onDetailClick");
		Click("alertview/window/sure");
		// Opening the tech consumes the Art of War book.
		Until(() => HttpWrapper.instance.GetPackageItemNum("book_hurt") == 0);
		Click(detail + "silverResearchBooktech");
		AwaitText(detail + "bookExp", "20/100");
		// Art of Endurance is refused because its book is not in the package.
		ClickItem(books, "Art of Endurance", "onDetailClick");

		AwaitFloat("You need the book of Art of Endurance");
		// One silver research costs 1000, taking silver from 10000 to 9000, and uses 1 of 10
		// research times.
		Assert.Equal(9000, HttpWrapper.instance.PlayerInfo.silver);
		Assert.Equal("1/10", Text(detail + "bookResearchTimes"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void GoldRefillsTheSkillPointsOnceTheyRunOut()
	{
		const string skills = "ui_win_wujiangdetail/ui_win_skillupgrade/window/";
		OpenGenerals();
		Click(detail + "Skillup");
		// Nine level-ups take the active skill from 1 to 10.
		for (int level = 2; level <= 10; level++)
		{
			Click(skills + "onLevelUpClick");
			AwaitText(skills + "activeSkillItem/level", level.ToString());
			Frames(30);
		}
		Click(skills + "autoSkill1Item/onSkillClick");
		Click(skills + "onLevelUpClick");
		// A tenth level-up goes to auto skill 1, which reaches level 2.
		AwaitText(skills + "autoSkill1Item/level", "2");
		Frames(30);
		Click(skills + "onLevelUpClick");
		// Points are now spent, so the next level-up offers a gold refill, which is accepted.
		Click("alertview/window/sure");

		Until(() => HttpWrapper.instance.PlayerInfo.skillNum == 10);
		// The refill restores 10 skill points and leaves 80 gold.
		Assert.Equal(80, HttpWrapper.instance.PlayerInfo.gold);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}
}

