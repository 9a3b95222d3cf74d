/*
 * Drives the player info popup, which shows name, level and experience, VIP progress, account
 * binding, the SDK user center and customer service, sound settings and an optional server clock.
 * InitOther first takes every widget from container lists by fixed position. DoInitShow then
 * stores the caller's refresh callback, hides the settings panel, fills the player and VIP views
 * and starts the clock coroutine, which DeActive stops. The settings panel copies the music and
 * sound flags from MusicSetting when it opens, and the toggle handlers write them back. Logging
 * out clears saved login prefs and waits for the Facebook SDK to report logout before DoQuit
 * resets state and returns to the start window. Changing server calls DoQuit directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class mainplayerinfoUIManager : UIManager
{
	public UILabel playerName;

	public UILabel level;

	public UILabel exp;

	public UISprite spCurrentLevelIcon;

	public UISprite spCurrentLevel1;

	public UISprite spCurrentLevel2;

	public UISprite spNextLevel1;

	public UISprite spNextLevel2;

	public UILabel lbNeedPay;

	public UISprite spMax;

	public GameObject goNextVipInfo;

	public UIToggle musicToggle;

	public UIToggle soundToggle;

	public UILabel musicStatus;

	public UILabel soundStatus;

	public UIPanel settingPanel;

	public UILabel playerId;

	public UILabel userbtnLabel;

	private string[] lineArray1;

	private string[] lineArray2;

	/// <summary>
	/// Taken from pars[0] in DoInitShow and passed on to the choose-head window.
	/// </summary>
	private Action updatePlayer;

	/// <summary>
	/// Local copies of MusicSetting flags, loaded when the settings panel opens and flipped by the
	/// toggle handlers.
	/// </summary>
	private bool music_off;

	private bool sound_off;

	private GameObject bindUserObj;

	public UILabel mailId;

	private GameObject usercenterBtn;

	private GameObject _contactCustomerServiceBtn;

	private GameObject _serviceHint;

	private UILabel serverTime;

	protected override void InitOther()
	{
		// Positions are fixed, so the container lists must keep this order. Labels need at least
		// nine entries, sprites six, pars seven and panels one.
		List<UILabel> labels = GetComponent<UILabelContainer>().labels;
		List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
		List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
		List<UIPanel> panels = GetComponent<UIPanelContainer>().panels;
		userbtnLabel = labels[0];
		playerName = labels[1];
		level = labels[2];
		exp = labels[3];
		spCurrentLevelIcon = sprites[0];
		spCurrentLevel1 = sprites[1];
		spCurrentLevel2 = sprites[2];
		spNextLevel1 = sprites[3];
		spNextLevel2 = sprites[4];
		lbNeedPay = labels[4];
		spMax = sprites[5];
		goNextVipInfo = pars[0];
		musicToggle = pars[1].GetComponent<UIToggle>();
		soundToggle = pars[2].GetComponent<UIToggle>();
		bindUserObj = pars[3];
		usercenterBtn = pars[4];
		_contactCustomerServiceBtn = pars[5];
		_serviceHint = pars[6];
		musicStatus = labels[5];
		soundStatus = labels[6];
		settingPanel = panels[0];
		playerId = labels[7];
		mailId = labels[8];
		// A tenth label is optional. When it is absent, serverTime stays null and the clock is
		// never started or stopped.
		if (labels.Count > 9)
		{
			serverTime = labels[9];
		}
	}

	protected override void DoInitShow(object[] pars, Action onFinished)
	{
		// The cast throws if pars[0] is not an Action.
		updatePlayer = (Action)pars[0];
		settingPanel.gameObject.SetActive(false);
		BindPlayerInfo();
		BindVip();
		if (serverTime != null)
		{
			// Started by name so that DeActive can stop it with the matching string overload.
			StartCoroutine("ShowServerTime");
		}
		onFinished();
	}

	protected override void DeActive()
	{
		if (serverTime != null)
		{
			StopCoroutine("ShowServerTime");
		}
	}

	private void BindPlayerInfo()
	{
		PlayerInfo playerInfo = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
		playerName.text = playerInfo.nickName;
		level.text = StarHelper.LevelFormat(playerInfo.Level);
		// At or above the max level, experience shows NextExp twice, for example "500/500", rather
		// than the current value.
		if (playerInfo.Level >= SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxWuJiangLevel)
		{
			exp.text = string.Format("{0}/{1}", playerInfo.NextExp, playerInfo.NextExp);
		}
		else
		{
			exp.text = string.Format("{0}/{1}", playerInfo.Exp, playerInfo.NextExp);
		}
		if (SingletonBehaviour<HttpWrapper>.instance.IsAnonLogin)
		{
			bindUserObj.SetActive(true);
		}
		else
		{
			bindUserObj.SetActive(false);
		}
		if (usercenterBtn != null)
		{
			if (SingletonBehaviour<GenSDKHelper>.instance.ShowUserCenter)
			{
				UISprite component = usercenterBtn.transform.FindChild("btn").GetComponent<UISprite>();
				if (SingletonBehaviour<GenSDKHelper>.instance.isSelfLogin)
				{
					component.spriteName = "ui_main_yonghuzhongxin";
					userbtnLabel.text = Localization.instance.Get("main_quit");
				}
				else
				{
					component.spriteName = "ui_main_yonghuzhongxin";
					userbtnLabel.text = Localization.instance.Get("main_usercenter");
				}
				usercenterBtn.SetActive(true);
			}
			else
			{
				usercenterBtn.SetActive(false);
			}
		}
		_contactCustomerServiceBtn.SetActive(SingletonBehaviour<GenSDKHelper>.instance.isShowContactCustomerService);
		// Runs the hint check at once and then every 180 seconds.
		InvokeRepeating("CheckIsShowServiceHint", 0f, 180f);
	}

	private void CheckIsShowServiceHint()
	{
		_serviceHint.SetActive(SingletonBehaviour<GenSDKHelper>.instance.isShowServiceHint);
	}

	private void BindVip()
	{
		PlayerInfo playerInfo = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
		playerId.text = playerInfo.playerId;
		if (!SingletonBehaviour<HttpWrapper>.instance.IsAnonLogin)
		{
			mailId.text = SingletonBehaviour<HttpWrapper>.instance.User;
		}
		else
		{
			mailId.text = string.Empty;
		}
		if (SingletonBehaviour<HttpWrapper>.instance.IsAnonLogin)
		{
			bindUserObj.SetActive(true);
		}
		else
		{
			bindUserObj.SetActive(false);
		}
		payUIManager.BindVipLevel(playerInfo.VipLevel, spCurrentLevel1, spCurrentLevel2, spCurrentLevelIcon);
		SysInfo sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
		// The next level is clamped at the max. With max 15, VIP 3 shows 4 as next, and VIP 15
		// shows 15.
		int vipLevel = (playerInfo.VipLevel < sysInfo.maxVipLevel) ? (playerInfo.VipLevel + 1) : playerInfo.VipLevel;
		payUIManager.BindVipLevel(vipLevel, spNextLevel1, spNextLevel2);
		if (playerInfo.VipLevel == sysInfo.maxVipLevel)
		{
			// Writes into the shared PlayerInfo so the need-pay amount below works out to zero.
			// With nextVipNeedMoney 1000, it shows 1000 - 1000 = 0.
			playerInfo.currentMoney = playerInfo.nextVipNeedMoney;
			NGUITools.SetActive(goNextVipInfo, false);
			spMax.gameObject.SetActive(true);
		}
		else
		{
			NGUITools.SetActive(goNextVipInfo, true);
			spMax.gameObject.SetActive(false);
		}
		// The amount still to pay is nextVipNeedMoney minus currentMoney, inserted into the
		// localized template.
		lbNeedPay.text = string.Format(Localization.instance.Get("mainplayerinfo_needPay"), playerInfo.nextVipNeedMoney - playerInfo.currentMoney);
	}

	private void OncloseBtnClick(GameObject sender)
	{
		ReturnBack(sender);
	}

	private void OnStretchClick(GameObject sender)
	{
		OncloseBtnClick(sender);
	}

	private void OnsettingBtnClick(GameObject sender)
	{
		NGUITools.SetActive(settingPanel.gameObject, true);
		music_off = MusicSetting.Music_OFF;
		sound_off = MusicSetting.Sound_OFF;
		BindSetting();
	}

	private void BindSetting()
	{
		Localization instance = Localization.instance;
		if (music_off)
		{
			musicToggle.value = false;
			musicStatus.text = instance.Get("music_off");
		}
		else
		{
			musicToggle.value = true;
			musicStatus.text = instance.Get("music_on");
		}
		if (sound_off)
		{
			soundToggle.value = false;
			// The sound status reuses the music_on and music_off text keys.
			soundStatus.text = instance.Get("music_off");
		}
		else
		{
			soundToggle.value = true;
			soundStatus.text = instance.Get("music_on");
		}
	}

	private void OnsettingCloseBtnClick(GameObject sender)
	{
		NGUITools.SetActive(settingPanel.gameObject, false);
	}

	private void OnsettingStretchClick(GameObject sender)
	{
		OnsettingCloseBtnClick(sender);
	}

	private void onUserBtnClick(GameObject sender)
	{
		HttpWrapper instance = SingletonBehaviour<HttpWrapper>.instance;
		SingletonBehaviour<GenSDKHelper>.instance.userCenter(instance.serverDbName, instance.serverName, instance.PlayerInfo.playerId, instance.PlayerInfo.nickName, instance.PlayerInfo.Level, instance.PlayerInfo.VipLevel);
	}

	private void OnMusicBtnClick(GameObject sender)
	{
		// The chained assignment flips the local flag and saves the new value in MusicSetting in
		// one step.
		MusicSetting.Music_OFF = (music_off = !music_off);
		SingletonBehaviour<AudioManager>.instance.MusicEnabled = !music_off;
		if (!music_off)
		{
			// Restarts the main background track in a loop only when music has just been turned
			// on.
			SingletonBehaviour<AudioManager>.instance.PlayBg("music_main", true);
		}
		BindSetting();
	}

	private void OnSoundBtnClick(GameObject sender)
	{
		MusicSetting.Sound_OFF = (sound_off = !sound_off);
		SingletonBehaviour<AudioManager>.instance.SoundEnabled = !sound_off;
		BindSetting();
	}

	private void OnChangeHeadBtnClick(GameObject sender)
	{
		ShowWindow(base.gameObject, "ui_win_choosehead", new object[] { updatePlayer });
	}

	protected override string groupName
	{
		get
		{
			return "MainPlayerInfo";
		}
	}

	private void DoQuit()
	{
		// Broadcasts message 3 and clears status before the login URL is reset and the UI goes
		// back to the start window.
		MsgCenterT<int>.instance.Broadcast(3);
		SysDelegate.clearStatus();
		Dictionary<string, object> dictionary = SingletonBehaviour<ResourceManager>.instance.LoadConfig();
		// The dictionary indexer throws if the config has no "LoginURL" entry.
		SingletonBehaviour<HttpBehaviour>.instance.F = (string)dictionary["LoginURL"];
		SingletonBehaviour<UIController>.instance.ResetMain("ui_win_start", true);
	}

	private void OnCopyBtnClick(GameObject sender)
	{
		SingletonBehaviour<GenSDKHelper>.instance.copyTextToClipboard(playerId.text);
	}

	private void OnQuitBtnClick(GameObject sender)
	{
		// The saved login flag and player id are cleared before the logout coroutine starts.
		LocalPrefs.SetBool("IsLogin", false);
		LocalPrefs.SetString("PlayerId", string.Empty);
		StartCoroutine(FBLogOut());
	}

	private IEnumerator FBLogOut()
	{
		FB.Logout();
		// Yields one frame at a time until the SDK reports the logout, so DoQuit runs only after
		// that.
		while (FB.IsLoggedIn)
		{
			yield return null;
		}
		DoQuit();
	}

	private void OnChangeServerBtnClick(GameObject sender)
	{
		// Changing server leaves the saved prefs and the Facebook session as they are.
		DoQuit();
	}

	private void OnBindUserBtnClick(GameObject sender)
	{
		if (SingletonBehaviour<HttpWrapper>.instance.IsAnonLogin)
		{
			ShowWindow(base.gameObject, "ui_win_bind", new object[] { 2 });
		}
	}

	private void OnServiceBtnClick(GameObject sender)
	{
		HttpWrapper instance = SingletonBehaviour<HttpWrapper>.instance;
		SingletonBehaviour<GenSDKHelper>.instance.DoContactCustomerService(instance.PlayerInfo.playerId, instance.PlayerInfo.nickName, instance.serverDbName, instance.PlayerInfo.Level, instance.PlayerInfo.VipLevel);
	}

	private IEnumerator ShowServerTime()
	{
		if (serverTime != null)
		{
			// Reads ServerTime again each second. The loop ends when the value is not above the
			// threshold or the component is disabled, and the label is then cleared.
			while (SingletonBehaviour<HttpWrapper>.instance.ServerTime > 946656000000L && enabled)
			{
				DateTime time = ToUTCTime(SingletonBehaviour<HttpWrapper>.instance.ServerTime);
				serverTime.text = time.ToString(SingletonBehaviour<HttpWrapper>.instance.ServerTimeFormat);
				yield return new WaitForSeconds(1f);
			}
			serverTime.text = string.Empty;
		}
	}

	/// <summary>
	/// Treats the input as milliseconds since the Unix epoch. Multiplying by 10000 converts it to
	/// 100-nanosecond ticks, so 1000 becomes 10,000,000 ticks, one second after the epoch, marked
	/// as UTC.
	/// </summary>
	private static DateTime ToUTCTime(long javaTime)
	{
		DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0);
		DateTime result = new DateTime(dateTime.Ticks + javaTime * 10000, DateTimeKind.Utc);
		return result;
	}
}
