/*
 * Tests mail, chat and friends, each logging in to the main screen first and driving the windows
 * by click paths, with frame waits between. The friend test uses two accounts. Guan is made first,
 * and Boot then restarts the game for Zhao. A later Boot and LoginAgain switch back to Guan so
 * that the request can be agreed from the other side.
 */
using System;
using UnityEngine;
using Xunit;

public class Job3Tests : PlayTest
{
	[Fact]
	public void TakingTheWelcomeMailsAttachmentRaisesTheGoldOnTheMainScreen()
	{
		LoginToMain();
		// The player starts with 100 gold. The welcome mail's attachment of 50 lifts it to 150 on
		// both the main window and the top bar, which can update on different frames, so each is
		// awaited.
		Assert.Equal("100", Text("root/ui_win_main/window/gold"));

		Click("root/ui_win_main/window/Mail");
		Frames(60);
		Assert.Equal("Welcome", Text("root/ui_win_mailmain/window/mailList/grid/ui_win_mail_content/titleLabel"));
		Click("root/ui_win_mailmain/window/mailList/grid/ui_win_mail_content/onDetailClick");
		Frames(60);
		Assert.Equal("x50", Text("root/ui_win_maildetail/window/attachScroll/attachGrid/ui_win_mail_attachement0/count"));
		Click("root/ui_win_maildetail/window/attach");
		Until(() => Text("root/ui_win_main/window/gold") == "150");

		Assert.Equal("150", Text("root/ui_win_main/window/gold"));
		Until(() => Text("topwindow/panel/gold") == "150");
		Assert.Equal("150", Text("topwindow/panel/gold"));
		// Once the attachment is taken, the mail's button reads Delete.
		Assert.Equal("Delete", Text("root/ui_win_maildetail/window/status"));

		// The taken mail's button now deletes it, and the list drops its row.
		Click("root/ui_win_maildetail/window/attach");
		Until(() => EngineLoop.Find("root/ui_win_mailmain/window/mailList/grid/ui_win_mail_content") == null);

		Assert.Null(EngineLoop.Find("root/ui_win_mailmain/window/mailList/grid/ui_win_mail_content"));
		Assert.Equal("150", Text("root/ui_win_main/window/gold"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void AWorldChatLineShowsInTheChatList()
	{
		LoginToMain();

		Click("root/ui_win_main/window/Liaotian");
		Frames(60);
		// Changing the chat logo opens the head chooser, and picking head #1 returns to the chat
		// window. The new line is then expected to carry the head_sunjian sprite and Zhao as
		// sender.
		Click("root/ui_win_chat/window/ChangeLogo");
		Frames(60);
		Click("ui_win_choosehead/window/headsGrid/ui_win_chat_head#1/onClick");
		AwaitWindow<chatUIManager>();
		Type("root/ui_win_chat/window/input", "Hello all");
		Click("root/ui_win_chat/window/Speak");

		Assert.Equal("Hello all", Text("root/ui_win_chat/window/chatArea/grid/ui_win_chat_detail/content"));
		Assert.Equal("Zhao", Text("root/ui_win_chat/window/chatArea/grid/ui_win_chat_detail/sender"));
		Assert.Equal("head_sunjian", WaitFor("root/ui_win_chat/window/chatArea/grid/ui_win_chat_detail/logo").GetComponent<UISprite>().spriteName);
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void AFriendFoundBySearchAndAskedAppearsInTheOthersFriendListOnceAgreed()
	{
		LoginToMain("guan@mail.com", "Guan");
		Boot();
		LoginToMain();

		Click("root/ui_win_main/window/bottomRightList/friend");
		Frames(30);
		Click("root/ui_win_friend/window/pages/add");
		Frames(30);
		// The search text 10000 is expected to find Guan; asking removes Guan's row from the
		// results.
		Type("root/ui_win_friend/window/searchInput", "10000");
		Click("root/ui_win_friend/window/Search");
		Until(() => Text("root/ui_win_friend/window/addFriendObjs/grid/ui_item_addfriend/title") == "Guan");
		Assert.Equal("Guan", Text("root/ui_win_friend/window/addFriendObjs/grid/ui_item_addfriend/title"));
		Click("root/ui_win_friend/window/addFriendObjs/grid/ui_item_addfriend/onBtnClick");
		Until(() => EngineLoop.Find("root/ui_win_friend/window/addFriendObjs/grid/ui_item_addfriend") == null);

		Boot();
		LoginAgain("guan@mail.com");
		Click("root/ui_win_main/window/bottomRightList/friend");
		Frames(30);
		Click("root/ui_win_friend/window/pages/apply");
		Assert.Equal("Zhao", Text("root/ui_win_friend/window/applyFriendObjs/grid/ui_item_applyfriend/title"));
		// AgreeOnce accepts Zhao's request, giving Guan 1 friend out of 50.
		Click("root/ui_win_friend/window/AgreeOnce");
		Frames(30);
		Click("root/ui_win_friend/window/pages/friends");

		Assert.Equal("Zhao", Text("root/ui_win_friend/window/friendObjs/grid/ui_item_friend/title"));
		Assert.Equal("1/50", Text("root/ui_win_friend/window/friendCount"));

		// A friend's sparring window shows the friend's fight and generals, and its fight runs to its end.
		Click("root/ui_win_friend/window/friendObjs/grid/ui_item_friend/onBattleClick");
		Frames(30);
		Assert.Equal("328", Text("root/ui_win_friendbattle/window/oppFight"));
		Assert.Equal("Zhang Fei", Text("root/ui_win_friendbattle/window/opp0/wujiangName"));
		Click("root/ui_win_friendbattle/window/Battle");
		// The battle gets a longer wait than the default before its end screen's Sure button
		// shows.
		WaitFor("root/ui_win_pvpbattleend/window/Sure", 60000);
		Click("root/ui_win_pvpbattleend/window/Sure");
		WaitFor("root/ui_win_friend/window/friendCount");
		Assert.Equal(0, EngineLoop.exceptionCount);
	}
}
