// Stand-in for the game's server: connect, the background and resource checks, accounts, zones and nickname.
using System;
using System.Linq;
using System.Security.Cryptography;

public sealed partial class GameServer
{
	// Whether the connect answer offers the new-player guide: the GAMESERVER_GUIDE setting (1), or a test's own call.
	public bool NewGuide = Environment.GetEnvironmentVariable("GAMESERVER_GUIDE") == "1";
	// Whether it offers the prologue, where a new player picks a first general before the nickname: GAMESERVER_PROLOGUE (1), or a test's own call.
	public bool Prologue = Environment.GetEnvironmentVariable("GAMESERVER_PROLOGUE") == "1";

	[Cmd("firstConnect")]
	LoginResponse FirstConnect(LoginRequest req)
	{
		var resp = Fill(new LoginResponse { sessionId = Guid.NewGuid().ToString("N"), randomBytes = RandomNumberGenerator.GetBytes(16) });
		resp.config.notice = notice;
		resp.config.activity = activity;
		resp.config.hasNewGuide = NewGuide;
		resp.config.hasPrologue = Prologue;
		return resp;
	}

	[Cmd("update/checkDownloadBack")]
	CheckDownloadBackResp CheckDownloadBack(CheckDownloadBackReq req)
	{
		return Fill(new CheckDownloadBackResp { update = false, majorVersion = req.majorVersion, subVersion = req.subVersion });
	}

	[Cmd("update/checkResource")]
	CheckResourceResp CheckResource(CheckDownloadReq req)
	{
		return Fill(new CheckResourceResp { majorVersion = req.majorVersion, subVersion = req.subVersion, macroVersion = req.macroVersion });
	}

	[Cmd("checkMailID")]
	CheckNameResp CheckMailId(CheckNameReq req)
	{
		return new CheckNameResp { valid = !string.IsNullOrEmpty(req.mail) && !accounts.ContainsKey(req.mail) };
	}

	[Cmd("newRegister")]
	UserLoginResponse Register(RegisterRequest req)
	{
		if (string.IsNullOrEmpty(req.account) || req.pwd == null || req.pwd.Length == 0)
			Reject("EmptyReg");
		if (accounts.ContainsKey(req.account))
			Reject("AccountExist");
		return LoginAs(NewAccount(req.account, req.pwd));
	}

	// Registration and login both send HttpBehaviour.A(UTF-8 of Md5Pwd(password)): the stored bytes must match.
	[Cmd("newUserLogin")]
	UserLoginResponse UserLogin(UserLoginRequest req)
	{
		Account acc = null;
		if (req.usr == null || !accounts.TryGetValue(req.usr, out acc) || req.pwd == null || !req.pwd.SequenceEqual(acc.pwd))
			Reject("WrongPassword");
		return LoginAs(acc);
	}

	[Cmd("newAnonLogin")]
	AnonLoginResp AnonLogin(AnonLoginReq req)
	{
		if (string.IsNullOrEmpty(req.udid))
			Reject("NoUdid");
		Account acc = accounts.Values.FirstOrDefault(a => a.anon && a.udid == req.udid);
		if (acc == null)
		{
			acc = NewAccount("guest" + (10000 + accounts.Count), RandomNumberGenerator.GetBytes(16));
			acc.anon = true;
			acc.udid = req.udid;
		}
		return AnonAnswer(acc);
	}

	[Cmd("GenLogin")]
	AnonLoginResp AutoLogin(AutoLoginReq req)
	{
		Account acc = accounts.Values.FirstOrDefault(a => a.uid.ToString() == req.playerId);
		if (acc == null)
			Reject("NoAccount");
		return AnonAnswer(acc);
	}

	[Cmd("newBindUser")]
	BindUserResp BindUser(BindUserReq req)
	{
		Account acc = LoggedIn();
		if (!acc.anon || string.IsNullOrEmpty(req.user) || accounts.ContainsKey(req.user))
			return new BindUserResp { status = 1 };
		accounts.Remove(acc.name);
		acc.name = req.user;
		acc.pwd = req.pwd;
		acc.anon = false;
		accounts[acc.name] = acc;
		return new BindUserResp { status = 0 };
	}

	[Cmd("ChooseGenZone", "doChooseZone", "ChoosePlay58Zone")]
	LoginZoneResponse ChooseZone(LoginZoneRequest req)
	{
		Account acc = LoggedIn();
		if (!zoneNames.Contains(req.zone))
			Reject("NoZone");
		currentZone = req.zone;
		Player p;
		if (!acc.players.TryGetValue(req.zone, out p))
			acc.players[req.zone] = p = new Player(acc.uid.ToString());
		return new LoginZoneResponse { needNickName = p.info.nickName == "", url = BaseUrl + req.zone + "/" };
	}

	[Cmd("confirmNickName")]
	SetNicknameResponse SetNickname(SetNicknameRequest req)
	{
		Player me = Me;
		if (string.IsNullOrEmpty(req.nickname))
			Reject("warning_name_invalid");
		Player other = Find(req.nickname);
		if (other != null && other != me)
			return new SetNicknameResponse { nicknameUsed = true };
		me.info.nickName = req.nickname;
		return new SetNicknameResponse { nicknameUsed = false };
	}

	UserLoginResponse LoginAs(Account acc)
	{
		current = acc;
		currentZone = null;
		var resp = new UserLoginResponse { playerId = acc.PlayerId, ip = "127.0.0.1", success = true };
		for (int i = 0; i < zoneNames.Length; i++)
			resp.zones.Add(new ZoneStatus { name = zoneNames[i], chName = "Zone " + (i + 1), status = ZoneStatus.ZoneStatus_Good, zoneId = i + 1 });
		return resp;
	}

	AnonLoginResp AnonAnswer(Account acc)
	{
		return new AnonLoginResp { resp = LoginAs(acc), userId = acc.name, pwd = acc.pwd, isAnnoLogin = acc.anon };
	}
}
