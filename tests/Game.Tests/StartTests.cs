/*
 * Drives the start and account flows against the test's GameServer, restarting the client with
 * Boot(true) to check what persists between starts. Server settings made before the first click,
 * such as Package, NewGuide, Prologue and PlayersFile, choose which flow the login goes through.
 * The helpers chain clicks into steps a player takes: EnterAsNew names a fresh player, StartAgain
 * runs a later start up to the main screen, and FightTheFirstStage plays one campaign stage to its
 * end screen. Each test checks HttpWrapper's player data, files on disk or a window's text, and
 * ends with no engine exceptions.
 */
using System;
using System.IO;
using System.IO.Compression;
using UnityEngine;
using Xunit;

// The start and account jobs, as the player drives them: guest login and binding it, the login of the next
// start, the update package, the new-player guide, the prologue's first general, level-up, the notices, the time
// sync of the main screen.
public class StartTests : PlayTest
{
	/// <summary>
	/// Waits for the label to show exactly that text, so a label still loading or showing earlier
	/// text keeps it waiting.
	/// </summary>
	static void AwaitText(string path, string text) => Await(path, go => go.GetComponent<UILabel>().text == text);

	/// <summary>
	/// For a player with no name yet: the nickname window comes between the zone's gotoGame and the
	/// main screen.
	/// </summary>
	static void EnterAsNew(string nickName)
	{
		Click("ui_win_start/zone/gotoGame");
		Type("ui_win_nickname/window/name", nickName);
		Click("ui_win_nickname/window/ConfirmNickName");
		WaitFor("root/ui_win_main/window/Mail");
	}

	[Fact]
	public void AGuestBindsAFreeAccountThatThenLogsInToTheSamePlayer()
	{
		const string bind = "ui_win_bind/window/";
		// Logging in once under this account creates it, so the name check below finds it taken.
		LoginToMain("hero@mail.com");
		Logout();
		Click("LoginGame");
		Click("AnonNewLogin");
		CloseNotice();
		EnterAsNew("Guest");
		// Kept to prove that the bound account logs into this same player and not a new one.
		string guest = HttpWrapper.instance.PlayerInfo.playerId;
		Assert.True(HttpWrapper.instance.IsAnonLogin);

		Click("ui_win_main/window/nickname");
		AwaitWindow<mainplayerinfoUIManager>();
		Click("ui_win_mainplayerinfo/window/BindUserBtn");
		AwaitWindow<bindUIManager>();
		Type(bind + "account", "hero@mail.com");
		Click(bind + "CheckName");
		AwaitText("alertview/window/normal/hint", "This account name is taken.");
		Click("alertview/window/sure");
		Type(bind + "account", "guest@mail.com");
		Type(bind + "password", "secret1");
		Type(bind + "rePassword", "secret1");
		Click(bind + "CheckName");
		AwaitText("alertview/window/normal/hint", "This account name is free.");
		Click("alertview/window/sure");
		Click(bind + "Bind");
		AwaitText("floatView/window/content", "The account is bound.");
		// Binding turns the guest login into an account login within the same session.
		Assert.False(HttpWrapper.instance.IsAnonLogin);

		Logout();
		LoginAgain("guest@mail.com");
		AwaitText("ui_win_main/window/nickName", "Guest");
		Assert.Equal(guest, HttpWrapper.instance.PlayerInfo.playerId);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void TheNextStartLogsInByItselfToTheSamePlayerUntilItLogsOut()
	{
		LoginToMain(null, "Zhao");
		string id = HttpWrapper.instance.PlayerInfo.playerId;

		Boot(true);
		Click("LoginGame");
		CloseNotice();
		// With a saved login, gotoGame leads straight to the main screen, with no login or
		// nickname step.
		Click("ui_win_start/zone/gotoGame");

		AwaitText("ui_win_main/window/nickName", "Zhao");
		Assert.Equal(id, HttpWrapper.instance.PlayerInfo.playerId);

		// Logged out, the player quits (Unity saves the prefs): the next start asks for a login.
		Logout();
		Application.Quit();
		Boot(true);
		Click("LoginGame");
		// After a logout, the start shows the first-login choice again.
		WaitFor("ui_win_start/firstLogin/NewLogin");
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void TheServerKeepsItsPlayersForTheNextStart()
	{
		// A fresh file in the temp folder on each run, so players from earlier runs are never
		// loaded.
		server.PlayersFile = Path.Combine(Path.GetTempPath(), "players-" + Guid.NewGuid().ToString("N") + ".json");
		LoginToMain(null, "Zhao");
		string id = HttpWrapper.instance.PlayerInfo.playerId;
		server.Stop();

		// A second server on the same port reads the same file. The player found after the next
		// start can only come from that file.
		var next = new GameServer { PlayersFile = server.PlayersFile };
		next.Start(server.Port);
		Boot(true);
		Click("LoginGame");
		CloseNotice();
		Click("ui_win_start/zone/gotoGame");

		AwaitText("ui_win_main/window/nickName", "Zhao");
		Assert.Equal(id, HttpWrapper.instance.PlayerInfo.playerId);
		Assert.Equal(0, EngineLoop.exceptionCount);
		next.Stop();
	}

	[Fact]
	public void NoticesShowAfterEachLoginAndOverTheMainScreenWhileItsTimeKeepsSyncing()
	{
		const string content = "ui_win_notice/window/content";
		Click("LoginGame");
		Click("AnonNewLogin");
		AwaitText(content, "[333333]Sign in every day for gold and items.[-]");
		// The window opens on one page. Clicking the notice tab switches its content.
		Click("ui_win_notice/window/pages/notice");
		AwaitText(content, "[333333]Welcome, my lord. Zones 1 and 2 are open.[-]");
		CloseNotice();
		EnterAsNew("Guest");
		Logout();
		Click("LoginGame");
		Click("AnonNewLogin");
		CloseNotice();
		Click("ui_win_start/zone/gotoGame");

		// On the main screen, the scrolling notice and the center view's messages come in turn.
		// The center view is awaited twice, so its text must change from the first message to the
		// second.
		AwaitText("sysnoticeview/window/notice", "Zone 2 is open to new players.");
		AwaitText("centerview/window/content", "The arena is open: challenge the players above you.");
		AwaitText("centerview/window/content", "Recruit generals in the tavern.");
		long synced = HttpWrapper.instance.ServerTime;
		// The server time must keep moving on while the main screen stays open.
		Until(() => HttpWrapper.instance.ServerTime > synced);
		Assert.True(HttpWrapper.instance.ServerTime > synced);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	// A resource package of that version, as the server offers it, holding one file.
	string Package(string version)
	{
		// Builds a folder holding language/news.txt and zips it, with the version after a hyphen
		// in the zip's name.
		string folder = Path.Combine(Path.GetTempPath(), "package-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(folder, "language"));
		File.WriteAllText(Path.Combine(folder, "language", "news.txt"), "news");
		// The zip sits beside the folder, not inside it, so CreateFromDirectory does not pack the
		// archive into itself.
		string zip = folder + "-" + version + ".zip";
		ZipFile.CreateFromDirectory(folder, zip);
		return zip;
	}

	[Fact]
	public void ANewerPackageIsDownloadedUnpackedAndNotAskedForOnTheNextStart()
	{
		server.Package = Package("1.0.1");
		Click("LoginGame");
		// The status label must show the update while it runs, before the login choice appears.
		Await("ui_win_start/progress/status", go => go.GetComponent<UILabel>().text == "Updating resources...");
		WaitFor("ui_win_start/firstLogin/AnonNewLogin");
		string news = Path.Combine(PathManager.instance.DownloadPath, "language", "news.txt");
		Assert.Equal("news", File.ReadAllText(news));
		Assert.Equal(1, LocalVerison.instance.LocalMacroVersion);

		// If the next start fetched the package again, the deleted file would come back. Its
		// absence shows the unpacked version was remembered.
		File.Delete(news);
		Boot(true);
		Click("LoginGame");
		WaitFor("ui_win_start/firstLogin/AnonNewLogin");
		Assert.False(File.Exists(news));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	// An update's file replaces the older copy that an earlier update left in the download folder.
	[Fact]
	public void AnUpdateReplacesTheCopyThatAnEarlierUpdateLeft()
	{
		// An older copy already sits where the update unpacks, before the client starts.
		string news = Path.Combine(PathManager.instance.DownloadPath, "language", "news.txt");
		Directory.CreateDirectory(Path.GetDirectoryName(news));
		File.WriteAllText(news, "old");
		server.Package = Package("1.0.1");
		Click("LoginGame");
		WaitFor("ui_win_start/firstLogin/AnonNewLogin");

		Assert.Equal("news", File.ReadAllText(news));
	}

	[Fact]
	public void ANewerMainVersionSendsThePlayerToTheStore()
	{
		// A package of main version 2 leads to the store alert instead of an update.
		server.Package = Package("2.0.0");
		Click("LoginGame");
		AwaitText("alertview/window/normal/hint", "Please install the new version from the store.");
		// OpenURL shows only in Console.Error here. It is captured for the click and a few frames,
		// then restored in finally, even if the click throws.
		var log = new StringWriter();
		TextWriter stderr = Console.Error;
		Console.SetError(log);
		try
		{
			Click("alertview/window/sure");
			Frames(5);
		}
		finally
		{
			Console.SetError(stderr);
		}

		Assert.Contains("OpenURL " + server.BaseUrl + "update/", log.ToString());
		// The login choice never appears once the player is sent to the store.
		Assert.Null(EngineLoop.Find("ui_win_start/firstLogin"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	// The next start of the game, up to the main screen of the same player.
	void StartAgain()
	{
		Boot(true);
		Click("LoginGame");
		CloseNotice();
		Click("ui_win_start/zone/gotoGame");
		AwaitWindow<mainUIManager>();
	}

	[Fact]
	public void TheGuideSkipsTheCampaignLeftHalfwayAndResumesTheRecruitOnTheNextStart()
	{
		const string hint = "guide/window/hint/label";
		// Turns on the new-player guide that the campaign and recruit steps below follow.
		server.NewGuide = true;
		LoginToMain();
		AwaitText(hint, "Lead your army: tap Campaign.");
		Click("guide/window/parent/Chuzheng(Clone)");
		AwaitText(hint, "Tap the first stage to fight.");

		// The campaign guide may be skipped: left halfway, it ends, and the recruit guide leads on.
		StartAgain();
		AwaitText(hint, "Gather generals: tap Recruit.");
		Click("guide/window/parent/HuntSoul(Clone)");
		AwaitText(hint, "Recruit a general with gold.");

		// The recruit guide may not: it resumes where the player stopped.
		StartAgain();
		// Thirty frames give the guide time to show. It must not show, because the recruit guide
		// waits until the player taps Recruit again.
		Frames(30);
		Assert.Null(EngineLoop.Find("guide/window"));
		Click("ui_win_main/window/bottomList/HuntSoul");
		AwaitText(hint, "Recruit a general with gold.");
		Click("guide/window/parent/lookfor(Clone)");

		// The guided recruit spends all the gold, and only then is the guide marked complete.
		Until(() => HttpWrapper.instance.PlayerInfo.guideCompleted && HttpWrapper.instance.PlayerInfo.gold == 0);
		Assert.True(HttpWrapper.instance.PlayerInfo.guideCompleted);
		Assert.Equal(0, HttpWrapper.instance.PlayerInfo.gold);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void TheProloguesFirstGeneralAndSuggestedNicknameReachTheMainScreen()
	{
		const string pick = "ui_win_choosefirstwujiang/window/";
		// Turns on the prologue, where the player picks a first general before reaching the main
		// screen.
		server.Prologue = true;
		Click("LoginGame");
		Click("AnonNewLogin");
		CloseNotice();
		Click("ui_win_start/zone/gotoGame");
		AwaitText(pick + "wujiang1/name", "Liu Bei");
		AwaitWindow<ChooseFirstWujiang>();
		// Also waits for the second card's choose button, so both generals are in place before the
		// pick.
		WaitFor(pick + "wujiang2/choose");
		Click(pick + "wujiang1");
		Click(pick + "ConfirmNickName");

		AwaitWindow<mainUIManager>();
		// The suggested nickname is one of six surnames followed by one of six given names.
		Assert.Matches("^(Zhao|Qian|Sun|Li|Zhou|Wu)(Yun|Feng|Long|Hu|Jian|Ming)$", Text("ui_win_main/window/nickName"));
		Assert.True(HttpWrapper.instance.GetWuJiang("wujiang_liubei").isWuJiang);
		// Only the picked general is added; the other card's general is not owned.
		Assert.Null(HttpWrapper.instance.GetWuJiang("wujiang_sunshangxiang"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	// Fights the first campaign stage to its battle-end screen, which it leaves after waiting that many frames.
	static void FightTheFirstStage(int frames)
	{
		AwaitWindow<pveUIManager>();
		Click("ui_win_pve/window/par5/onClick");
		AwaitWindow<pvexiaoguandetailUIManager>();
		Click("ui_win_pvexiaoguandetail/window/TiaoZhan");
		// A whole battle plays out first, so the end screen gets up to 60000 to appear.
		WaitFor("root/ui_win_battleend/window/Sure", 60000);
		AwaitWindow<battleendUIManager>();
		// The frames let a level-up reach the client before the end screen is closed; the level-up
		// test waits 70 on its last fight.
		Frames(frames);
		Click("ui_win_battleend/window/Sure");
	}

	[Fact]
	public void WinningStagesToTheNextLevelShowsWhatItUnlocks()
	{
		LoginToMain();
		Click("ui_win_main/window/bottomList/Chuzheng");
		// Four wins leave the player at level 1; the fifth carries it to level 2.
		for (int i = 0; i < 4; i++)
			FightTheFirstStage(0);
		Assert.Equal(1, HttpWrapper.instance.PlayerInfo.Level);
		FightTheFirstStage(70);

		AwaitText("ui_win_playerlevelupunlock/window/desc", "Explore unlocked");
		Assert.Equal(2, HttpWrapper.instance.PlayerInfo.Level);
		Assert.Equal(60, OfflineData.Instance.Power);
		// The generals levelled up with the player: their details and the main screen's fight follow.
		Assert.Equal(2, HttpWrapper.instance.GetWuJiangDetail("wujiang_zhangfei").detail.level);
		Assert.Equal(382, HttpWrapper.instance.TopFight);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}
}
