/*
 * Runs the PVE stage-selection screen. DoInitShow reads optional parameters into the static
 * currentDaGuan and currentXiaoGuan, then requests the PVE state with InitPVE and caches the
 * needed assets. When that finishes, LoadValue fills the daguan list, the selected daguan's box
 * and star rewards, the xiaoguan items, the next-unlock hint and the pass-reward bar. Picking
 * another daguan, from the list or by a swipe, fetches its detail from the server and refreshes
 * those views in the same order. Box and pass-reward claims call the server, report any gold
 * gained, show the received items and rebuild the affected views. A PVE_StartFight message builds
 * the battle request, may advance the static position and then switches to the battle window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class pveUIManager : BaseUIManager
{
	/// <summary>
	/// Read by CheckShowDialog; DoStartFightClick sets it to true when the last xiaoguan of the
	/// frontier daguan is fought and DaGuanCount shows that more daguans follow.
	/// </summary>
	public static bool showDaguan = true;

	public PVEDaGuanList daguanList;
	public List<PVEXiaoGuanItem> xiaoguanList;

	public UILabel title;

	public UISprite copperBox;
	public UIButton copperBoxBtn;

	public UILabel currentStar;
	public UITexture ditu;

	public FingerMove fingerMove;
	public UI3DFX leftFX;
	public UI3DFX rightFX;
	public UI3DFX boxFx;

	public GameObject rewardPanel;
	public List<PVEStarRewardProp> starRewardProps;

	public GameObject nextRewardPanel;
	public GameObject nextRewardContent;
	public List<RewardItemProp> nextRewardProps;
	public UILabel nextUnlock;
	public UISprite nextRewardArrow;

	public GameObject lastRewardPanel;
	public List<RewardItemProp> lastRewardProps;
	public UILabel lastUnlock;

	public UILabel daguanMoney;

	public GameObject activityObj;
	public UILabel needStar;

	public GameObject passRewardPanel;
	public List<PassRewardProp> passRewardProps;
	public GameObject passRewardXiaoGuanObj;
	public GameObject passRewardXiaoGuanRewardObj;
	public List<RewardItemProp> passRewardXiaoGuanRewards;
	public UISprite passRewardProgress;

	public GameObject soulWeekActivity;

	/// <summary>
	/// Static, so the position survives between openings of this screen. It is written by
	/// DoInitShow parameters, LoadDaGuanDetail, BackXiaoGuan and DoStartFightClick.
	/// </summary>
	public static int currentDaGuan;
	/// <summary>
	/// Star threshold (10, 20 or 30) of the box to claim. LoadDaGuanDetail sets it, and OnBoxClick
	/// sends it to the server and uses it to look up the rewards.
	/// </summary>
	public int rewardStar = 10;
	/// <summary>
	/// Written by DoInitShow, OnXiaoGuanClick, BackXiaoGuan and DoStartFightClick, which advances
	/// it past the frontier xiaoguan before a battle.
	/// </summary>
	public static int currentXiaoGuan;
	private InitPVEResp pveInfo;
	/// <summary>
	/// Taken from SysInfo in DoInitShow and searched by daguan id and star threshold.
	/// </summary>
	private List<DaGuanReward> daGuanRewards;
	/// <summary>
	/// Holds the view returned by the ShowReceivedItemView callback, and is passed back into that
	/// call on the next claim.
	/// </summary>
	private GameObject viewObj;

	/// <summary>
	/// True while the next-reward panel should be visible, so that OnBoxRelease can restore it
	/// after OnBoxPress has hidden it.
	/// </summary>
	private bool showRewardPanel;
	private bool showLastRewardPanel;

	/// <summary>
	/// Three slots for the non-special pass-reward marker; LoadPassReward picks one by its place
	/// among the special milestones.
	/// </summary>
	private readonly List<Vector2> passXiaoGuanPositions = new List<Vector2> { new Vector2(-138, -25), new Vector2(81, -25), new Vector2(296, -25) };
	/// <summary>
	/// Fill amount at the start of each milestone segment. Five entries cover up to four special
	/// milestones, one for each of the four passRewardProps, with 1 meaning a full bar.
	/// </summary>
	private readonly List<float> progressVals = new List<float> { 0, 0.114f, 0.388f, 0.69f, 1 };

	protected override string groupName 
	{
		get
		{
			return "pve";		
		}
	}
		
	/// <summary>
	/// Binds widgets by fixed index into the prefab's container components and adds the behaviour
	/// components at runtime. These indices must match the order of the prefab's containers.
	/// </summary>
	protected override void InitOther()
	{
		resetTopWindow = true;

		List<UILabel> labels = GetComponent<UILabelContainer>().labels;
		List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
		List<GameObject> gos = GetComponent<GameObjectContainer>().pars;
		List<UIButton> buttons = GetComponent<UIButtonContainer>().buttons;
		List<UI3DFX> _3dFx = GetComponent<UI3DFxContainer>().ui3dFx;
		List<UITexture> textures = GetComponent<UITextureContainer>().textures;

		daguanList = gos[4].AddComponent<PVEDaGuanList>();

		// LoadXiaoGuan fills this list by position, so a daguan can show at most these ten
		// xiaoguan slots.
		xiaoguanList = new List<PVEXiaoGuanItem> {
			gos[5].AddComponent<PVEXiaoGuanItem>(),
			gos[6].AddComponent<PVEXiaoGuanItem>(),
			gos[7].AddComponent<PVEXiaoGuanItem>(),
			gos[8].AddComponent<PVEXiaoGuanItem>(),
			gos[9].AddComponent<PVEXiaoGuanItem>(),
			gos[10].AddComponent<PVEXiaoGuanItem>(),
			gos[11].AddComponent<PVEXiaoGuanItem>(),
			gos[12].AddComponent<PVEXiaoGuanItem>(),
			gos[13].AddComponent<PVEXiaoGuanItem>(),
			gos[14].AddComponent<PVEXiaoGuanItem>()
		};

		title = labels[0];

		copperBox = sprites[0];
		copperBoxBtn = buttons[0];

		currentStar = labels[1];

		ditu = textures[0];

		fingerMove = gos[15].AddComponent<FingerMove>();
		leftFX = _3dFx[1];
		rightFX = _3dFx[2];
		boxFx = _3dFx[3];

		rewardPanel = gos[16];
		starRewardProps = new List<PVEStarRewardProp>() { 
			gos[17].AddComponent<PVEStarRewardProp>(),
			gos[18].AddComponent<PVEStarRewardProp>(),
			gos[19].AddComponent<PVEStarRewardProp>()
		};

		nextRewardPanel = gos[22];
		nextRewardContent = gos[23];
		nextRewardProps = new List<RewardItemProp>() {
				gos[24].AddComponent<RewardItemProp>(),	
				gos[25].AddComponent<RewardItemProp>()
		};
		nextUnlock = labels[2];
		nextRewardArrow = sprites[1];

		lastRewardPanel = gos[26];
		lastRewardProps = new List<RewardItemProp>() {
				gos[27].AddComponent<RewardItemProp>(),
				gos[28].AddComponent<RewardItemProp>()
		};
		lastRewardPanel.SetActive(false);
		lastUnlock = labels[3];

		activityObj = gos[29];
		needStar = labels[4];

		passRewardPanel = gos[30];
		passRewardProps = new List<PassRewardProp>() {
				gos[31].AddComponent<PassRewardProp>(),
				gos[32].AddComponent<PassRewardProp>(),
				gos[33].AddComponent<PassRewardProp>(),
				gos[34].AddComponent<PassRewardProp>()
		};
		passRewardXiaoGuanObj = gos[35];
		passRewardXiaoGuanRewardObj = gos[36];
		passRewardXiaoGuanRewards = new List<RewardItemProp>(){
				gos[37].AddComponent<RewardItemProp>(),
				gos[38].AddComponent<RewardItemProp>(),
				gos[39].AddComponent<RewardItemProp>(),
				gos[40].AddComponent<RewardItemProp>()
		};
		passRewardProgress = sprites[2];

		soulWeekActivity = gos[41];

		// Each xiaoguan item reports its click to OnXiaoGuanClick, and the daguan list reports to
		// OnDaGuanDetailClick.
		daguanList.OnDetailClick = OnDaGuanDetailClick;
		for (int i = 0; i < xiaoguanList.Count; ++i)
		{
			xiaoguanList[i].onDetailClick = OnXiaoGuanClick;
		}

		// A left slide moves to the next daguan and a right slide moves to the previous one.
		fingerMove.onSlideLeft = MoveRight;
		fingerMove.onSlideRight = MoveLeft;
	}

	/// <summary>
	/// Selects the daguan whose id is one lower. It does nothing at id 1 or when that daguan is
	/// locked, so it relies on ids running contiguously from 1.
	/// </summary>
	private void MoveLeft()
	{
		int tmpId = pveInfo.currentDaGuan.info.id;
		if (tmpId <= 1)
			return;
		DaGuanIndex dag = pveInfo.FindDaGuanIndex(tmpId - 1);
		if (dag.locked)
			return;
		daguanList.CheckedValue = dag;
	}

	/// <summary>
	/// Selects the daguan whose id is one higher. PVEDaguanCount caps it, and it does nothing when
	/// that daguan is locked.
	/// </summary>
	private void MoveRight()
	{
		int tmpId = pveInfo.currentDaGuan.info.id;
		if (tmpId >= SingletonBehaviour<HttpWrapper>.instance.PVEDaguanCount)
			return;
		DaGuanIndex dag = pveInfo.FindDaGuanIndex(tmpId + 1);
		if (dag.locked)
			return;
		daguanList.CheckedValue = dag;
	}

	private void OnLeftBtnClick(GameObject sender)
	{
		MoveLeft();
	}

	private void OnRightBtnClick(GameObject sender)
	{
		MoveRight();
	}

	/// <summary>
	/// The left-arrow effect plays while a lower daguan exists. The right-arrow effect plays only
	/// when a higher daguan exists and is unlocked. The box effect starts when any box status is 1
	/// (the can-open state in LoadBox); only LoadBox stops it.
	/// </summary>
	private void PlayFX()
	{
		if (currentDaGuan > 1)
		{
			if (!leftFX.IsPlaying)
				leftFX.Play();
		}
		else
		{
			leftFX.Stop();
		}

		DaGuanIndex dag = pveInfo.FindDaGuanIndex(pveInfo.currentDaGuan.info.id + 1);
		if (currentDaGuan < SingletonBehaviour<HttpWrapper>.instance.PVEDaguanCount && !dag.locked)
		{
			if (!rightFX.IsPlaying)
				rightFX.Play();
		}
		else
		{
			rightFX.Stop();
		}

		if (pveInfo.currentDaGuan.info.boxStatusList.Exists(status => status == 1) && !boxFx.IsPlaying)
		{
			boxFx.Play();
		}
	}

	protected override void DoEnable()
	{
		base.DoEnable();

		// Subscribed only while the screen is enabled, and DoDisable removes it, so fight messages
		// are handled only while this screen is active.
		MsgCenterT<int>.instance.Subscribe((int)UIEvents.PVE_StartFight, StartFightClick);
        SingletonBehaviour<AudioManager>.instance.PlayBg("music_main", true, 2f, 1f);
	}
	
	protected override void DoDisable()
	{
		base.DoDisable();

		MsgCenterT<int>.instance.Unsubscribe((int)UIEvents.PVE_StartFight, StartFightClick);
	}

	/// <summary>
	/// Steps the static position back one xiaoguan. With CurrentDaGuanIndex 3, position (4, 1)
	/// becomes (3, 10), and (3, 5) becomes (3, 4). Any other position stays unchanged.
	/// </summary>
	public static void BackXiaoGuan()
	{
		if (currentDaGuan == SingletonBehaviour<HttpWrapper>.instance.CurrentDaGuanIndex + 1 && currentXiaoGuan == 1)
		{
			--currentDaGuan;
			currentXiaoGuan = 10;
		}
		else if (currentDaGuan == SingletonBehaviour<HttpWrapper>.instance.CurrentDaGuanIndex && currentXiaoGuan > 1)
		{
			--currentXiaoGuan;
		}
	}

	protected override void DoAfterChangeWindow()
	{
		// Skips the base behaviour while the battle loading screen is showing.
		if (!SingletonBehaviour<BattleLoading>.instance.isShowing)
		{
			base.DoAfterChangeWindow();
		}
	}

	private bool CheckShowDialog
	{
		get
		{
			// True only when the daguan on view is the player's current one and showDaguan is set.
			return SingletonBehaviour<HttpWrapper>.instance.CurrentDaGuanIndex == currentDaGuan && showDaguan;
		}
	}

	private bool ShowHint(GameObject obj)
	{
		return true;
	}

	/// <summary>
	/// obj[0] must be the list of wuJiang names chosen for the fight; it is cast straight into the
	/// request.
	/// </summary>
	private void DoStartFightClick(object[] obj)
	{
		StartPVEPB wParam = new StartPVEPB();
		wParam.daguanID = currentDaGuan;
		wParam.xiaoguanID = currentXiaoGuan;
		wParam.wuJiangs = (List<string>)obj[0];
        // Resets the star count shown by the battle screen before the new fight.
        battleUIManager.star = 0;

		XiaoGuan currentXiaoGuanData = SingletonBehaviour<HttpWrapper>.instance.GetXiaoGuan(currentDaGuan, currentXiaoGuan);
		bool autoRelease = false;
		// A config entry "autoRelease" takes precedence. Otherwise, when LevelBehaviour A is 0,
		// autoRelease is on only if this xiaoguan already has at least one star. In every other
		// case it stays off.
		if (SingletonBehaviour<ResourceManager>.instance.LoadConfig().ContainsKey("autoRelease"))
		{
			autoRelease = (bool)SingletonBehaviour<ResourceManager>.instance.LoadConfig()["autoRelease"];
		}
		else if (SingletonBehaviour<LevelBehaviour>.instance.A == 0)
		{
			autoRelease = currentXiaoGuanData == null ? false : currentXiaoGuanData.star < 1 ? false : true;
		}
			
        // Fighting the frontier xiaoguan moves the static position one step ahead, so the screen
        // points at the next xiaoguan after the battle. At xiaoguan 10 the position is left as it
        // is, and showDaguan is raised instead.
        if (currentDaGuan == pveInfo.currentDaGuanIndex && currentXiaoGuan == pveInfo.currentXiaoGuanIndex)
        {            
            if (currentXiaoGuan == 10)
            {
                if (currentDaGuan < SingletonBehaviour<HttpWrapper>.instance.DaGuanCount)
				{
                    showDaguan = true;                    
				}
            }
			else
			{
	            ++currentXiaoGuan;
			}
        }
        // The battle window receives the request and the autoRelease flag, in that order.
        TransTo(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_BattleTemp", new object[] { wParam, autoRelease }, true);
	}

	private void StartFightClick(object obj)
	{
		// The message payload is the object[] that DoStartFightClick unpacks.
		DoStartFightClick((object[])obj);
	}

	private void OnDaGuanDetailClick(DaGuanIndex daguan)
	{
		// Reselecting the daguan already on view does nothing, which avoids a server round trip.
		if (daguan.id == pveInfo.currentDaGuan.info.id)
			return;
		SingletonBehaviour<HttpWrapper>.instance.LoadPVEDaGuanDetail(daguan.id, resp =>
		{
			// LoadDaGuanDetail must run first, because it sets currentDaGuan, which
			// LoadNextRewardInfo and PlayFX then read.
			pveInfo.currentDaGuan = resp;
			LoadDaGuanDetail(pveInfo.currentDaGuan);
			LoadXiaoGuan();
			LoadNextRewardInfo(pveInfo);
			PlayFX();
		}, null);
	}

	private void OnXiaoGuanClick(XiaoGuan xiaoguan)
	{
		// A locked xiaoguan, or a player below the xiaoguan's level, only gets a floating message.
		// Otherwise the static position is set and the detail window opens with the xiaoguan and
		// the battle formation.
		if (xiaoguan.locked)
		{			
			SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("pvexiaoguanlocked"), 2, 0.5f);
		}
		else if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level < xiaoguan.level)
		{
			SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("UnLockLevel"), xiaoguan.level), 2, 0.5f);
		}
		else
		{
			currentXiaoGuan = xiaoguan.id;
			ShowWindow(gameObject, "ui_win_pvexiaoguandetail", new object[] {xiaoguan, SingletonBehaviour<HttpWrapper>.instance.BattleFormation }, true);
		}
	}

	/// <summary>
	/// Opens the detail of the xiaoguan at the static position as if it had been clicked. If the
	/// shown daguan has no match, for example when currentXiaoGuan is 0, nothing happens.
	/// </summary>
	public void ClickCurrent()
	{
		List<XiaoGuan> xiaoguans = null;
		xiaoguans = pveInfo.currentDaGuan.xiaoGuans;

		XiaoGuan xg = null;

		for (int i = 0; i < xiaoguans.Count; ++i)
			if (xiaoguans[i].daguanID == currentDaGuan && xiaoguans[i].id == currentXiaoGuan)
			{
				xg = xiaoguans[i];
				break;
			}

		if (xg != null)
		{
			OnXiaoGuanClick(xg);
		}
	}

	/// <summary>
	/// Collects the daguan item prefab and the logo of each unlocked daguan, the same logo path
	/// that LoadDaGuanDetail later requests from ObjectCache.
	/// </summary>
	private void CheckAssets(InitPVEResp pveInfo, List<string> assets)
	{
		AddAsset(assets, "ui_item_pvedaguan");
		for (int i = 0; i < pveInfo.daguans.Count; ++i)
		{
			DaGuanIndex dag = pveInfo.daguans[i];
			if (dag.locked)
				continue;
			AddAsset(assets, ResTableFullNameWrapper.GetItem("pve_daguan", PVEHelper.GetDaGuanKey(dag.id), "logo"));
		}
	}

	/// <summary>
	/// Finds the list position of the current daguan, falling back to 0 when it is absent, then
	/// fills and selects the list at that position.
	/// </summary>
	private void LoadDaGuan(InitPVEResp pveInfo)
	{
		int index = 0;
		for (int i = 0; i < pveInfo.daguans.Count; ++i)
		{
			if (pveInfo.daguans[i].id == pveInfo.currentDaGuan.info.id)
			{
				index = i;
				break;
			}
		}
			
		daguanList.UpdateList(pveInfo.daguans, index);
		daguanList.CheckedValue = pveInfo.daguans[index];
	}

	/// <summary>
	/// Status 0 shows the cannot-open sprite, 1 the can-open sprite and 2 the opened sprite; any
	/// other value changes nothing. With playBoxFx false the effect is not started, and PlayFX can
	/// start it later.
	/// </summary>
	private void LoadBox(UISprite box, UIButton boxBtn, UI3DFX fx, int boxStatus, string cannotOpenName, string canOpenName, string openedName, bool playBoxFx = true)
	{
		if (boxStatus == 0)
		{
			box.spriteName = cannotOpenName;
			fx.Stop();
		}
		else if (boxStatus == 1)
		{
			box.spriteName = canOpenName;
			if (playBoxFx && !fx.IsPlaying)
				fx.Play();
		}
		else if (boxStatus == 2)
		{
			box.spriteName = openedName;
			fx.Stop();
		}
	}

	private void OnBoxClick(GameObject sender)
	{
		// Only runs when some box is claimable. The gold amount is read before the request so that
		// the gain can be reported afterwards.
		if (pveInfo.currentDaGuan.info.boxStatusList.Exists(status => status == 1))
		{
			HttpWrapper wrapper = SingletonBehaviour<HttpWrapper>.instance;
			int beforeGold = wrapper.PlayerInfo.gold;
			List<string> allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
			SingletonBehaviour<HttpWrapper>.instance.GetDaguanReward(currentDaGuan, rewardStar, success =>
			{
				if (success)
				{
					int gold = wrapper.PlayerInfo.gold;
					if (gold > beforeGold)
					{
						SingletonBehaviour<GenSDKHelper>.instance.give(wrapper.serverDbName, wrapper.serverName, 
							wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName, gold-beforeGold, string.Format("DaGuanReward_{0}", currentDaGuan), wrapper.PlayerInfo.gold);
					}
					// The reward lookup runs before LoadDaGuanDetail, because that call recomputes
					// rewardStar for the next box.
					ReceivedItemView.ShowReceivedItemView(this.gameObject, viewObj, daGuanRewards.Find(d => { return d.id == currentDaGuan && d.star == rewardStar; }).rewardItems, allWuJiangNames, delegate(GameObject o)
					{
						viewObj = o;
					});

					LoadDaGuanDetail(pveInfo.currentDaGuan);
					DaGuanIndex[] daguans = daguanList.Data;
					for (int i = 0; i < daguans.Length; ++i)
					{
						DaGuanIndex daguan = daguans[i];
						if (daguan.id == currentDaGuan)
						{
							// Copies the matching entry of pveInfo.daguans into the list's own
							// item, then redraws that item.
							daguan.CopyFrom(pveInfo.daguans.Find(d => { return d.id == daguan.id; }));
							daguanList.UpdateValue(daguan);
						}
					}

					SingletonBehaviour<TopWindowContent>.instance.UpdateValueWithOutOther();
				}	
			}, null);
		}

	}

	/// <summary>
	/// While the star-reward panel is held open, the next-reward panel is hidden and flagged so
	/// that OnBoxRelease can bring it back.
	/// </summary>
	private void OnBoxPress(GameObject sender)
	{
		rewardPanel.SetActive(true);
		if (nextRewardPanel.activeSelf)
		{
			nextRewardPanel.SetActive(false);
			showRewardPanel = true;
		}
	}

	private void OnBoxRelease(GameObject sender)
	{
		rewardPanel.SetActive(false);
		if (showRewardPanel)
		{
			nextRewardPanel.SetActive(true);
			showRewardPanel = false;
		}
	}

	/// <summary>
	/// The first box whose status is not 2 decides both the box sprite and rewardStar. For example,
	/// statuses [2, 1, 0] give status 1 and rewardStar 20, while [2, 2, 2] give opened and 30.
	/// </summary>
	private void LoadDaGuanDetail(DaGuanDetail daguan, bool playBoxFx = true)
	{
		currentDaGuan = daguan.info.id;

		string key = PVEHelper.GetDaGuanKey(currentDaGuan);
		title.text = ResTableFullNameWrapper.GetItem("pve_daguan", key, "title");

		int boxStatus = 2;
		if (daguan.info.boxStatusList.Exists(status => status != 2))
		{
			boxStatus = daguan.info.boxStatusList.Find(status => status != 2);
			rewardStar = (daguan.info.boxStatusList.FindIndex(status => status != 2) + 1) * 10;
		}
		else
		{
			boxStatus = 2;
			rewardStar = 30;
		}

		// Sprite tier comes from the star total: above 29 gives tier 3, above 19 tier 2, otherwise
		// tier 1. For example, 25 stars on a claimable box give "ui_com_baoxiang2_2".
		int tempValue = 1;
		if(daguan.info.star > 29)
		{
			tempValue = 3;
		}
		else if(daguan.info.star > 19)
		{
			tempValue = 2;
		}
		else
		{
			tempValue = 1;
		}

		string tempName1 = "ui_com_baoxiang" + tempValue;
		string tempName2 = "ui_com_baoxiang" + tempValue + "_2";
		string tempName3 = "ui_com_baoxiang" + tempValue + "_3";
		LoadBox(copperBox, copperBoxBtn, boxFx, boxStatus, tempName1, tempName2, tempName3, playBoxFx);
		currentStar.text = daguan.info.star + string.Empty;
		needStar.text = "/" + rewardStar;
		ditu.mainTexture = SingletonBehaviour<ObjectCache>.instance.SharedObject(ResTableFullNameWrapper.GetItem("pve_daguan", PVEHelper.GetDaGuanKey(currentDaGuan), "logo")) as Texture;

		// Shows one star-reward row for each threshold 10, 20 and 30 that has a DaGuanReward
		// entry. It indexes boxStatusList by row, so that list needs three entries.
		for (int i = 0; i < 3; ++i)
		{
			int star = (i + 1) * 10;
			DaGuanReward dar = daGuanRewards.Find(d => { return d.id == currentDaGuan && d.star == star; });
			if (dar != null)
			{
				starRewardProps[i].gameObject.SetActive(true);
				starRewardProps[i].BindValue(dar.rewardItems, star, daguan.info.boxStatusList[i]);
			}
			else
				starRewardProps[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Adds an item only when the table names one for this column; the count comes from the paired
	/// column.
	/// </summary>
	private void AddRewardItem(List<RewardItem> items, string key, string colName, string colNameCount)
	{
		string rewardItemName = ResTableFullNameWrapper.GetItem("pve_xiaoguan", key, colName);
		if (!string.IsNullOrEmpty(rewardItemName))
		{
			int rewardItemCount = ResTableFullNameWrapper.GetIntItem("pve_xiaoguan", key, colNameCount);
			items.Add(new RewardItem { itemName = rewardItemName, count = rewardItemCount });
		}
	}

	private void LoadNextRewardInfo(InitPVEResp pveInfo)
	{		
		// The panel starts hidden, and stays hidden once CurrentLevelId reaches 159 or when the
		// daguan on view is not the player's current one.
		nextRewardPanel.SetActive(false);
		showRewardPanel = false;
		if (SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId >= 159)
		{
			return;
		}
		if (currentDaGuan == pveInfo.currentDaGuanIndex)
		{
			// Scans from the current xiaoguan up to xiaoguan 9 and stops at the first one whose
			// "unlock" text is not empty; xiaoguan 10 is never checked.
			for (int i = pveInfo.currentXiaoGuanIndex; i <= 9; ++i)
			{
				string key = PVEHelper.GetXiaoGuanKey(pveInfo.currentDaGuanIndex, i);
				string text = ResTableFullNameWrapper.GetItem("pve_xiaoguan", key, "unlock");
				if (!string.IsNullOrEmpty(text))
				{
					List<RewardItem> items = new List<RewardItem>();
					AddRewardItem(items, key, "reward1", "reward1Count");
					AddRewardItem(items, key, "reward2", "reward2Count");

					for (int j = 0; j < nextRewardProps.Count; ++j)
					{
						if (j < items.Count)
						{
							nextRewardProps[j].gameObject.SetActive(true);
							nextRewardProps[j].BindValue(items[j], true);
						}
						else
							nextRewardProps[j].gameObject.SetActive(false);

					}

					nextUnlock.text = text;

					float x = ResTableFullNameWrapper.GetIntItem("pve_xiaoguan", key, "x");
					float y = ResTableFullNameWrapper.GetIntItem("pve_xiaoguan", key, "y");
					int dir = ResTableFullNameWrapper.GetIntItem("pve_xiaoguan", key, "direction");

					nextRewardPanel.transform.localPosition = new Vector3(x, y, 0);

					// The panel sits beside the xiaoguan's table position. Direction 1 moves it up
					// 110, 2 right 150, 3 down 130 and 4 left 130. For example, (100, 50) with
					// direction 2 becomes (250, 50); any other direction leaves it at (x, y).
					switch (dir)
					{
						case 1:
							float top = y + 110;
							nextRewardPanel.transform.localPosition = new Vector3(x, top, 0);
							break;
						case 2:
							float right = x + 150;
							nextRewardPanel.transform.localPosition = new Vector3(right, y, 0);
							break;				
						case 3:
							float bottom = y - 130;
							nextRewardPanel.transform.localPosition = new Vector3(x, bottom, 0);
							break;
						case 4:
							float left = x - 130;
							nextRewardPanel.transform.localPosition = new Vector3(left, y, 0);
							break;
					}			

					nextRewardPanel.SetActive(true);
					showRewardPanel = true;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Special pass rewards fill up to four props in order, and their levelIds become the
	/// milestones for the marker and the progress bar.
	/// </summary>
	private void LoadPassReward()
	{
		List<PassReward> rewardsAll = SingletonBehaviour<HttpWrapper>.instance.SysInfo.passRewards;
		List<PassReward> rewards = rewardsAll.FindAll(p => { return p.isSpecial; });
		List<int> levelIds = WPUtils.ConvertAll1<PassReward, int>(rewards, p => { return p.levelId; });
		PassReward nextReward = SingletonBehaviour<HttpWrapper>.instance.SysInfo.NextPassReward;
		for (int i = 0; i < passRewardProps.Count; ++i)
		{
			if (i < rewards.Count)
			{
				passRewardProps[i].gameObject.SetActive(true);
				passRewardProps[i].BindValue(i, rewards[i], ClickPassReward);
			}
			else
			{
				passRewardProps[i].gameObject.SetActive(false);
			}
		}
		if (nextReward != null && !nextReward.isSpecial)
		{
			passRewardXiaoGuanObj.SetActive(true);
			passRewardXiaoGuanRewardObj.SetActive(false);
			for (int i = 0; i < passRewardXiaoGuanRewards.Count; ++i)
			{
				if (i < nextReward.rewardItems.Count)
				{
					passRewardXiaoGuanRewards[i].gameObject.SetActive(true);
					passRewardXiaoGuanRewards[i].BindValue(nextReward.rewardItems[i], false);
				}
				else
				{
					passRewardXiaoGuanRewards[i].gameObject.SetActive(false);
				}
			}
			// Places the non-special reward marker in the gap after the last special milestone
			// below it; index 0..2 selects passXiaoGuanPositions. A reward below the first
			// milestone uses the first position, one above the last milestone the last position.
			int index = levelIds.FindIndex(id => id > nextReward.levelId)-1;
			// With levelIds [20, 40, 60, 80], a next reward at 50 gives FindIndex 2, so index 1. A
			// reward at 90 finds nothing, so -1 - 1 = -2, which becomes 3 and is then clamped to
			// 2.
			if (index < -1)
				index = levelIds.Count - 1;
			index = Mathf.Clamp(index, 0, passXiaoGuanPositions.Count - 1);
			passRewardXiaoGuanObj.transform.localPosition = passXiaoGuanPositions[index];
			UISprite sprite = passRewardXiaoGuanObj.GetComponentInChildren<UISprite>();
			UI3DFX fx = passRewardXiaoGuanObj.GetComponentInChildren<UI3DFX>();
			UILabel label = passRewardXiaoGuanObj.GetComponentInChildren<UILabel>();
			label.text = PassRewardTbl.getDesc(nextReward.levelId);
			// Once CurrentLevelId has passed the reward's level, it shows as claimable, with the
			// open sprite and a playing effect.
			if (SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId > nextReward.levelId)
			{
				sprite.spriteName = "ui_com_baoxiang3_2";
				if (!fx.IsPlaying)
					fx.Play();
			}
			else
			{
				sprite.spriteName = "ui_com_baoxiang3";
				fx.Stop();
			}
			sprite.MakePixelPerfect();
			// Set after MakePixelPerfect, which resizes the sprite to its native size.
			sprite.transform.localScale = new Vector2(0.6f, 0.6f);
		}
		else
		{
			passRewardXiaoGuanObj.SetActive(false);
		}
		BindProgress(levelIds);
	}

	/// <summary>
	/// Interpolates the bar within the milestone segment that holds CurrentLevelId - 1. With
	/// levelIds [20, 40, 60, 80] and CurrentLevelId 31, index is 1, giving 0.114 + 0.274 * 10 / 20,
	/// about 0.251. Past every milestone, FindIndex gives -1 and the bar is full.
	/// </summary>
	private void BindProgress(List<int> levelIds)
	{
		int curLevelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId - 1;
		int index = levelIds.FindIndex(id => id >= curLevelId);
		if (index >= progressVals.Count)
		{
			return;
		}
		if (index == -1 || index == progressVals.Count-1)
		{
			passRewardProgress.fillAmount = 1;
			return;
		}
		float val = progressVals[index];
		if (index == 0)
		{
			// In the first segment the bar grows from 0 toward progressVals[1]; level 10 of 20
			// gives 0.114 * 10 / 20 = 0.057.
			passRewardProgress.fillAmount = val + progressVals[1] * curLevelId/levelIds[0];
		}
		else
		{
			passRewardProgress.fillAmount = val + (progressVals[index+1] - progressVals[index]) * (curLevelId - levelIds[index - 1]) / (levelIds[index] - levelIds[index - 1]);
		}
	}

	/// <summary>
	/// Claims a pass reward, reports any gold gain, shows the received items, then rebuilds the
	/// pass-reward view and the top bar.
	/// </summary>
	private void ClickPassReward(PassReward reward)
	{
		HttpWrapper wrapper = SingletonBehaviour<HttpWrapper>.instance;
		int beforeGold = wrapper.PlayerInfo.gold;
		PassReward r = reward;
		List<string> allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
		SingletonBehaviour<HttpWrapper>.instance.GetPassReward(r.levelId, success =>
		{
			if (success)
			{
				int gold = wrapper.PlayerInfo.gold;
				if (gold > beforeGold)
				{
					SingletonBehaviour<GenSDKHelper>.instance.give(wrapper.serverDbName, wrapper.serverName, 
						wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName, gold-beforeGold, string.Format("PassReward_{0}", r.levelId), wrapper.PlayerInfo.gold);
				}
				ReceivedItemView.ShowReceivedItemView(this.gameObject, viewObj, r.rewardItems, allWuJiangNames, delegate(GameObject o)
				{
					viewObj = o;
				});	
				LoadPassReward();
				SingletonBehaviour<TopWindowContent>.instance.UpdateValueWithOutOther();
			}
		}, null);
	}

	private void OnNextPassRewardClick(GameObject sender)
	{
		// Claims only once the player has passed NextPassRewardLevelId.
		if (SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId > SingletonBehaviour<HttpWrapper>.instance.NextPassRewardLevelId)
		{
			PassReward reward = SingletonBehaviour<HttpWrapper>.instance.SysInfo.passRewards.Find(p => p.levelId == SingletonBehaviour<HttpWrapper>.instance.NextPassRewardLevelId );
			ClickPassReward(reward);
		}
	}

	/// <summary>
	/// The reward list is shown only while the marker is held down.
	/// </summary>
	private void OnNextPassRewardPress(GameObject sender)
	{
		passRewardXiaoGuanRewardObj.SetActive(true);
	}

	private void OnNextPassRewardRelease(GameObject sender)
	{
		passRewardXiaoGuanRewardObj.SetActive(false);
	}

	private void LoadValue(InitPVEResp pveInfo)
	{
		// The soul-week badge moves right to 235 when the activity badge is shown, and sits at 110
		// otherwise.
		activityObj.SetActive(SingletonBehaviour<HttpWrapper>.instance.ShowPVEActivity);
		soulWeekActivity.SetActive(SingletonBehaviour<HttpWrapper>.instance.ShowPVEDoubleSoulActivity);
		if (activityObj.activeSelf)
		{
			soulWeekActivity.transform.localPosition = new Vector3(235, 503, 0);
		}
		else
		{
			soulWeekActivity.transform.localPosition = new Vector3(110, 503, 0);
		}
		LoadDaGuan(pveInfo);
		// Passes false so the box effect does not start during loading; PlayFX in DoShowUI decides
		// it later. This call also sets currentDaGuan before LoadNextRewardInfo compares it.
		LoadDaGuanDetail(pveInfo.currentDaGuan, false);
		LoadXiaoGuan();
		LoadNextRewardInfo(pveInfo);
		LoadPassReward();
	}

	/// <summary>
	/// pars[0] sets the daguan and resets the xiaoguan to 0, and pars[1] sets the xiaoguan. With no
	/// pars, the previous static position is requested again.
	/// </summary>
	protected override void DoInitShow(object[] pars, Action onFinished)
	{		
		pveInfo = null;
		if (pars != null)
		{
			if (pars.Length >= 1)
			{
				currentDaGuan = (int)((object[])pars)[0];
				currentXiaoGuan = 0;
			}
			if (pars.Length >= 2)
			{
				currentXiaoGuan = (int)((object[])pars)[1];
			}
		}

		daGuanRewards = SingletonBehaviour<HttpWrapper>.instance.SysInfo.daGuanRewards;
		
		SingletonBehaviour<HttpWrapper>.instance.InitPVE(currentDaGuan, currentXiaoGuan, resp =>
		{
			pveInfo = resp;
			List<string> assets = new List<string>();
			CheckAssets(pveInfo, assets);

			SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, delegate()
			{
				// With two parameters, the detail of that xiaoguan opens after onFinished, and
				// only when onFinished was given.
				LoadHint();
				LoadValue(pveInfo);
				rewardPanel.SetActive(false);

				if (onFinished != null)
				{
					onFinished();
					if (pars != null && pars.Length >= 2)
					{
						ClickCurrent();
					}
				}
			}, assets.ToArray());
		}, null);
			
	}

	protected override void DoShowUI()
	{
		base.DoShowUI();

		daguanList.Reposition();
		PlayFX();
	}

	/// <summary>
	/// Places each item at its table coordinates. An item is marked current only when the shown
	/// daguan is the player's current one and its id matches. The list must not hold more entries
	/// than xiaoguanList.
	/// </summary>
	private void LoadXiaoGuan(int daguanID, int curDaGuan, int curXiaoGuan, List<XiaoGuan> list)
	{
		for (int i = 0; i < list.Count; ++i)
		{
			PVEXiaoGuanItem xg = xiaoguanList[i];
			XiaoGuan obj = list[i];
			string key = PVEHelper.GetXiaoGuanKey(obj.daguanID, obj.id);
			float x = ResTableFullNameWrapper.GetIntItem("pve_xiaoguan", key, "x");
			float y = ResTableFullNameWrapper.GetIntItem("pve_xiaoguan", key, "y");
			xg.transform.localPosition = new Vector3(x, y, 0);
			xg.BindValue(curDaGuan == daguanID && curXiaoGuan == obj.id, obj);
		}
	}

	private void LoadXiaoGuan()
	{
		LoadXiaoGuan(pveInfo.currentDaGuan.info.id, pveInfo.currentDaGuanIndex, pveInfo.currentXiaoGuanIndex, pveInfo.currentDaGuan.xiaoGuans);
	}
}
