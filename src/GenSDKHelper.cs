using System;
using System.Collections.Generic;
using LocalUtils;
using UnityEngine;

/// <summary>
/// The platform SDK's side of the game, with no platform SDK behind it: settings come from the
/// config, the game's own account login is the way in, SDK sign-in logs nobody in, the billing
/// side answers unpaid and statistics report nothing.
/// </summary>
public sealed class GenSDKHelper : SingletonBehaviour<GenSDKHelper>
{
	private Dictionary<string, object> config = new Dictionary<string, object>();

	public string Platform { get; private set; }
	public string Channel { get; private set; }
	public string loginUrl { get; private set; }
	public string chooseZoneUrl { get; private set; }
	public string checkOrderUrl { get; private set; }
	public bool StartConnect { get; private set; }
	public bool isShowFacebookLoginBtn { get; private set; }
	public bool isShowContactCustomerService { get; private set; }
	public bool isShowServiceHint { get; private set; }
	public bool ShowUserCenter { get; private set; }

	public bool HasPrologue { get; set; }
	public bool HasNewGuide { get; set; }
	public string IP { get; set; }
	public string UserId { get; set; }
	public string PlayerId { get; set; }

	/// <summary>
	/// Set from the server's main sync (isPlatformPay).
	/// </summary>
	public bool IsPlatformPay { get; set; }

	public Action<string> onPaybackAction;

	public bool isSelfLogin { get { return true; } }
	public bool is3rdPay { get { return false; } }
	public bool isStandIOSPay { get { return false; } }
	public bool enableAibeiWebPay { get { return false; } }

	public string Udid
	{
		get
		{
			return SystemInfo.deviceUniqueIdentifier;
		}
	}

	public void setConfig(Dictionary<string, object> config)
	{
		this.config = config;
		Platform = loadValue<string>("platform", Application.platform.ToString());
		Channel = loadValue<string>("channel", string.Empty);
		loginUrl = loadValue<string>("loginUrl", string.Empty);
		chooseZoneUrl = loadValue<string>("chooseZoneUrl", string.Empty);
		checkOrderUrl = loadValue<string>("checkOrderUrl", string.Empty);
		StartConnect = loadValue<bool>("startConnect", true);
		isShowFacebookLoginBtn = loadValue<bool>("showFacebookLogin", false);
		isShowContactCustomerService = loadValue<bool>("showCustomerService", false);
		isShowServiceHint = loadValue<bool>("showServiceHint", false);
		ShowUserCenter = loadValue<bool>("showUserCenter", true);
	}

	public T loadValue<T>(string key, T defaultValue)
	{
		object value;
		return this.config.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
	}

	public void setMode(bool isTest)
	{
		Debug.Log("SDK mode: " + (isTest ? "test" : "release"));
	}

	/// <summary>
	/// The game's own notice window is shown when the config asks for it; the SDK has none.
	/// </summary>
	public bool selfNotice()
	{
		return loadValue<bool>("selfNotice", true);
	}

	public void showSdkNotice()
	{
	}

	#region login
	/// <summary>
	/// SDK sign-in: nobody is signed in, so the callback that carries a login is never called.
	/// </summary>
	public void login(Action<string[]> onLogin)
	{
		Debug.Log("SDK sign-in: nobody signed in");
	}

	/// <summary>
	/// Facebook sign-in: reports failure.
	/// </summary>
	public void Login(Action<bool, string, string[]> onLogin)
	{
		onLogin(false, null, null);
	}

	public void doFaceBookLogin()
	{
	}

	public void selectServer(string serverDbName)
	{
	}

	public void userCenter(string serverDbName, string serverName, string playerId, string nickName, int level, int vipLevel)
	{
	}

	public void DoContactCustomerService(string playerId, string nickName, string serverDbName, int level, int vipLevel)
	{
	}

	public string calcSign(string a, string b, string c)
	{
		return Utils.Md5(a + b + c);
	}
	#endregion

	#region pay
	/// <summary>
	/// Third-party pay: the billing side answers that nothing was paid.
	/// </summary>
	public void pay(string serverDbName, string serverName, string playerId, string nickName, int level, int vipLevel)
	{
		if (onPaybackAction != null)
		{
			onPaybackAction(string.Empty);
		}
	}

	/// <summary>
	/// Store pay: the billing side answers with an empty receipt, so the server's order check
	/// finds nothing paid.
	/// </summary>
	public void pay(string serverDbName, string serverName, string playerId, string nickName, int level, int vipLevel,
		string orderId, string itemId, string name, string desc, string price, string count, Action<string> onPayBack)
	{
		onPayBack(string.Empty);
	}
	#endregion

	#region statistics (reported nowhere)
	public void onPay(string serverDbName, string serverName, string playerId, string nickName, int level, int vipLevel,
		string orderId, string itemId, string name, string desc, string price, int count)
	{
	}

	public void doInstall()
	{
	}

	public void enterGame(string serverDbName, string serverName, string playerId, string nickName, int level, int vipLevel)
	{
	}

	public void levelUp(string serverDbName, string serverName, string playerId, string nickName, int level, int vipLevel)
	{
	}

	public void vipLevelup(string serverDbName, string serverName, string playerId, string nickName, int level, int vipLevel)
	{
	}

	public void createRole(string serverDbName, string serverName, string playerId, string nickName)
	{
	}

	public void task(string serverDbName, string serverName, string playerId, string nickName, int taskType, int taskId, string title, int status)
	{
	}

	public void submitPVEMission(string serverDbName, string serverName, string playerId, string nickName, int daGuan, int xiaoGuan)
	{
	}

	public void buyItem(string serverDbName, string serverName, string playerId, string nickName, string moneyType, string itemId, string itemName, int price, int count)
	{
	}

	public void give(string serverDbName, string serverName, string playerId, string nickName, int gold, string reason, int totalGold)
	{
	}

	public void consume(string serverDbName, string serverName, string playerId, string nickName, int gold, string reason, int totalGold, int count)
	{
	}

	public void useItem(string serverDbName, string serverName, string playerId, string nickName, string itemType, string itemName, string itemDesc = "", int count = 1)
	{
	}

	public static void SilverChanged(long silver, long levelSilver)
	{
	}

	public static void GoldChanged(long gold)
	{
	}

	public static void ExpChanged(long exp)
	{
	}
	#endregion

	public void gameUpdate(string url)
	{
		Application.OpenURL(url);
	}

	/// <summary>
	/// The device clipboard is the SDK's; here the text only goes to the log.
	/// </summary>
	public void copyTextToClipboard(string text)
	{
		Debug.Log("clipboard: " + text);
	}
}
