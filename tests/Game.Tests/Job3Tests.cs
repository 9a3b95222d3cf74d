using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

public class Job3Tests : IDisposable
{
	readonly GameServer server = new GameServer();

	public Job3Tests()
	{
		server.Start(18193);
		Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "job3-" + Guid.NewGuid().ToString("N"));
		typeof(PlayerPrefs).GetField("values", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		EngineLoop.Reset();
		new GameObject("Main").AddComponent<InitManager>();
		EngineLoop.RunFrame();
		HttpBehaviour.instance.F = server.BaseUrl + "game/";
	}

	public void Dispose()
	{
		server.Stop();
	}

	static GameObject WaitFor(string path)
	{
		var clock = Stopwatch.StartNew();
		while (EngineLoop.Find(path) == null && clock.ElapsedMilliseconds < 10000)
		{
			EngineLoop.RunFrame();
			Thread.Sleep(5);
		}
		Assert.NotNull(EngineLoop.Find(path));
		return EngineLoop.Find(path);
	}

	static void Until(Func<bool> done)
	{
		var clock = Stopwatch.StartNew();
		while (!done() && clock.ElapsedMilliseconds < 10000)
		{
			EngineLoop.RunFrame();
			Thread.Sleep(5);
		}
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			EngineLoop.RunFrame();
			Thread.Sleep(20);
		}
	}

	static void Click(string path)
	{
		EngineLoop.input.Enqueue(new InputEvent { kind = "click", target = WaitFor(path) });
		EngineLoop.RunFrame();
	}

	static void Type(string path, string text)
	{
		EngineLoop.input.Enqueue(new InputEvent { kind = "type", target = WaitFor(path), text = text });
		EngineLoop.RunFrame();
	}

	static string Text(string path)
	{
		return WaitFor(path).GetComponent<UILabel>().text;
	}

	static void LoginToMain()
	{
		Click("LoginGame");
		Click("NewLogin");
		string account = "job3" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@mail.com";
		Type("ui_win_start/hgLogin/register/account", account);
		Type("ui_win_start/hgLogin/register/password", "secret1");
		Type("ui_win_start/hgLogin/register/rePassword", "secret1");
		Click("ui_win_start/hgLogin/register/NewRegBtn");
		Click("alertview/window/sure");
		Click("ui_win_start/zone/gotoGame");
		Type("ui_win_nickname/window/name", "Zhao");
		Click("ui_win_nickname/window/ConfirmNickName");
		WaitFor("root/ui_win_main/window/Mail");
		Frames(60);
	}

	[Fact]
	public void TakingTheWelcomeMailsAttachmentRaisesTheGoldOnTheMainScreen()
	{
		LoginToMain();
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
		Assert.Equal(0, EngineLoop.exceptionCount);
	}

	[Fact]
	public void AWorldChatLineShowsInTheChatList()
	{
		LoginToMain();

		Click("root/ui_win_main/window/Liaotian");
		Frames(60);
		Type("root/ui_win_chat/window/input", "Hello all");
		Click("root/ui_win_chat/window/Speak");

		Assert.Equal("Hello all", Text("root/ui_win_chat/window/chatArea/grid/ui_win_chat_detail/content"));
		Assert.Equal("Zhao", Text("root/ui_win_chat/window/chatArea/grid/ui_win_chat_detail/sender"));
		Assert.Equal(0, EngineLoop.exceptionCount);
	}
}
