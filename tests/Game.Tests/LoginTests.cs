using System;
using UnityEngine;
using Xunit;

// The login job in-process, as the player drives it: register (an empty account is refused first),
// choose the zone, set a nickname, reach the main screen with the server stand-in's values, and log out;
// a taken account name and a wrong password are then refused at the login.
public class LoginTests : PlayTest
{
	static new string Text(string path) => Await(path, go => go.GetComponent<UILabel>().text != "").GetComponent<UILabel>().text;

	// A stored login that the server refuses gives the login choice back.
	[Fact]
	public void AStoredLoginThatTheServerRefusesGivesTheLoginChoiceBack()
	{
		LocalPrefs.SetBool("IsLogin", true);
		LocalPrefs.SetString("PlayerId", "unknown");
		Click("LoginGame");

		WaitFor("ui_win_start/firstLogin/NewLogin");
		Assert.Null(EngineLoop.Find("ui_win_start/hgLogin"));
	}

	[Fact]
	public void RegisterChooseZoneAndNameReachTheMainScreen()
	{
		const string form = "ui_win_start/hgLogin/register/";
		Click("LoginGame");
		Click("NewLogin");
		Click(form + "NewRegBtn");
		Assert.Equal("Enter an account and a password.", Text("alertview/window/normal/hint"));
		Click("alertview/window/sure");

		Type(form + "account", "hero@mail.com");
		Type(form + "password", "secret1");
		Type(form + "rePassword", "secret1");
		Click(form + "NewRegBtn");
		Assert.Equal("Account created.", Text("alertview/window/normal/hint"));
		Click("alertview/window/sure");
		CloseNotice();
		Click("ui_win_start/zone/gotoGame");
		Type("ui_win_nickname/window/name", "Zhao");
		Click("ui_win_nickname/window/ConfirmNickName");

		Assert.Equal("Zhao", Text("ui_win_main/window/nickName"));
		Assert.Equal("1", Text("ui_win_main/window/level"));
		Assert.Equal("10000", Text("ui_win_main/window/silver"));
		Assert.Equal("100", Text("ui_win_main/window/gold"));
		Assert.NotEqual("0", Text("ui_win_main/window/fight"));

		Logout();
		Assert.Null(EngineLoop.Find("ui_win_main"));

		// The taken account name and a wrong password are refused: the player stays at the login, free to type again.
		Click("LoginGame");
		Click("NewLogin");
		Type(form + "account", "hero@mail.com");
		Type(form + "password", "other22");
		Type(form + "rePassword", "other22");
		Click(form + "NewRegBtn");
		Assert.Equal("This account name is taken.", Text("alertview/window/normal/hint"));
		Click("alertview/window/sure");
		Type("ui_win_start/hgLogin/login/account", "hero@mail.com");
		Type("ui_win_start/hgLogin/login/password", "secret9");
		Click("ui_win_start/hgLogin/login/NewLoginGame");
		Assert.Equal("The account or password is wrong.", Text("alertview/window/normal/hint"));
		Click("alertview/window/sure");
		Type("ui_win_start/hgLogin/login/password", "secret1");
		Click("ui_win_start/hgLogin/login/NewLoginGame");
		CloseNotice();
		Assert.Equal(0, EngineLoop.exceptionCount);
	}
}
