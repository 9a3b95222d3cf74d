/*
 * Search result popup for one opponent. It shows the opponent's level, fight, generals and
 * robbable value, and gives a 60-second window in which the rob button stays enabled. Searching
 * again spends silver, replaces the result and restarts that window. Robbing opens the formation
 * window, whose fight callback returns to the stored back level and starts the battle. While the
 * window is enabled, the top bar's update hook keeps the search button in step with the player's
 * silver, and DeActive removes that hook.
 */
using System;
using System.Collections;
using UnityEngine;

public sealed class hubaosearchUIManager : UIManager
{
	/// <summary>
	/// Rob window length in milliseconds: 60 * 1000 = 60000, which is 60 seconds.
	/// </summary>
	private const int expirationTime = 60 * 1000;

	public UILabel level;
	public UILabel title;
	public UILabel fight;
	public UILabel canRobVal;
	public UISprite canRobIcon;
	public UILabel searchMoney;
	public UIButton searchBtn;
	public UIButton robBtn;
	public UILabel time;
	public System.Collections.Generic.List<WuJiangItem> wuJiangs;

	private HuBaoSearchResp myResp;
	private HuBaoResp hubaoResp;
	private int backLevel;
	private string robPlayerId = string.Empty;

	protected override void InitOther()
	{
		ShowWindowAni = true;
		BackWindowAni = true;
		ShowShadow = true;
		// Makes the top bar reload, and silver changes refresh the search button through BindUpdateOther.
		resetTopWindow = true;

		var labels = GetComponent<UILabelContainer>().labels;
		var sprites = GetComponent<UISpriteContainer>().sprites;
		var pars = GetComponent<GameObjectContainer>().pars;
		var buttons = GetComponent<UIButtonContainer>().buttons;
		this.level = labels[0];
		this.title = labels[1];
		this.fight = labels[2];
		this.canRobVal = labels[3];
		this.canRobIcon = sprites[0];
		this.searchMoney = labels[4];
		this.searchBtn = buttons[0];
		this.robBtn = buttons[1];
		this.time = labels[5];
		this.wuJiangs = new System.Collections.Generic.List<WuJiangItem>(){
			pars[0].AddComponent<WuJiangItem>(),
			pars[1].AddComponent<WuJiangItem>(),
			pars[2].AddComponent<WuJiangItem>(),
			pars[3].AddComponent<WuJiangItem>(),
			pars[4].AddComponent<WuJiangItem>(),
		};
	}

	protected override void DoInitShow(object[] pars, Action onFinished)
	{
		myResp = pars[0] as HuBaoSearchResp;
		hubaoResp = pars[1] as HuBaoResp;
		// pars[2] must be a boxed int. The optional pars[3] sets the player id passed to later
		// searches; without it, robPlayerId keeps its initial value.
		backLevel = (int)pars[2];
		if(pars.Length > 3)
		{
			robPlayerId = (string)pars[3];
		}
		LoadValue();
		if(onFinished != null) onFinished();
	}

	protected override void DeActive()
	{
		UI3DHelper.instance.RecycleAll();
		// Clearing the hook stops the top bar from calling into this window after it closes.
		TopWindowContent.instance.BindUpdateOther(null);
	}

	protected override void DoEnable()
	{
		TopWindowContent.instance.BindUpdateOther(() => ButtonHelper.SetButtonEnabledOrange(searchBtn, HttpWrapper.instance.PlayerInfo.silver >= myResp.searchMoney));
	}

	private void LoadValue()
	{
		level.text = StarHelper.LevelFormat(myResp.oppInfo.level);
		title.text = string.Format(Localization.instance.Get(string.Format("hubaosearchtitle_{0}", myResp.type)), myResp.oppInfo.playerName);
		fight.text = myResp.oppInfo.fight.ToString();
		searchMoney.text = myResp.searchMoney.ToString();
		canRobVal.text = myResp.canRobVal.ToString();
		canRobIcon.spriteName = HuBaoTbl.GetIcon(myResp.type);
		canRobIcon.MakePixelPerfect();
		ButtonHelper.SetButtonEnabledOrange(searchBtn, HttpWrapper.instance.PlayerInfo.silver >= myResp.searchMoney);
		// Each load re-enables the rob button, undoing the disable left by an expired timer.
		ButtonHelper.SetButtonEnabledOrange(robBtn, true, false);
		// Callers that run LoadValue again stop the running timer first.
		StartCoroutine("ShowTime");

		for(var i = 0; i < wuJiangs.Count; i++)
		{
			if(i < myResp.oppInfo.wuJiangs.Count)
			{
				var wj = myResp.oppInfo.wuJiangs[i];
				wuJiangs[i].BindValue(wj.wuJiangName, wj.star, wj.level, wj.breakLevel, true);
			}
			else
			{
				wuJiangs[i].BindValue(string.Empty, 0, 0, -1, true);
			}
		}
	}

	IEnumerator ShowTime()
	{
		// The countdown is local: it starts at 60000 ms and shows mm:ss (01:00, then 00:59 after
		// the first second), dropping 1000 per second. After 60 waits it reaches 0, hides the
		// label and disables robbing.
		var leaveTime = expirationTime;
		while(leaveTime > 0)
		{
			var time = new TimeSpan(TimeSpan.FromMilliseconds(leaveTime).Ticks);
			this.time.text = string.Format(Localization.instance.Get("hubaorobtime"), Convert.ToDateTime(time.ToString()).ToString("mm:ss"));
			yield return new WaitForSeconds(1f);
			leaveTime -= 1000;
		}
		if(leaveTime <= 0)
		{
			this.time.gameObject.SetActive(false);
			ButtonHelper.SetButtonEnabledOrange(robBtn, false, false);
		}
	}

	private void OnSearchClick(GameObject sender)
    {
        if(TopWindowContent.instance.CheckSilver(myResp.searchMoney) && CheckStatusHelper.CheckRobPower(hubaoResp.robPower))
        {
            HttpWrapper.instance.HuBaoSearch(robPlayerId, resp =>
            {
                if (resp.success) 
                {
                    // A successful search replaces the shown opponent and restarts the 60-second
                    // window; a failed one leaves the window as it was.
                    myResp = resp;
                    StopCoroutine("ShowTime");
                    LoadValue();
                    TopWindowContent.instance.UpdateValue();
                }
            }, null);
        }
    }

    private void OnFormationFight(object[] obj)
    {
        SingletonBehaviour<BattleLoading>.instance.ResetShow(()=>
        {
            // Unity's overloaded null check catches a window destroyed during loading; in that
            // case only the loading screen is hidden.
            if(this != null && this.gameObject != null)
            {
                // The battle request is built and the battle window opened only after returning to
                // backLevel.
                this.ReturnBack(SingletonBehaviour<UIController>.instance.uiManager.gameObject, backLevel, ()=> 
                {
					var requestParam = new HuBaoBattleReq();
					requestParam.playerId = myResp.oppInfo.playerID;
					// obj[0] holds the general ids chosen in the formation window.
					requestParam.wuJiangs = (System.Collections.Generic.List<string>)obj[0];

					MsgCenterT<int>.instance.Broadcast(MsgEventType.StartPlunderOrRob, myResp.oppInfo);
					this.TransTo(SingletonBehaviour<UIController>.instance.uiManager.gameObject, 
						"ui_win_BattleTemp", 
                        new object[]{requestParam, myResp.oppInfo.playerID, myResp.oppInfo.playerName,
								myResp.oppInfo.headTexture});
                });
            }
            else
            {              
                if(BattleLoading.instance != null)
                {
                    BattleLoading.instance.Hide();
                }
            }
        });
    }

    private void OnRobClick(GameObject sender)
    {
        // Robbing checks only rob power; silver is checked when searching.
        if(CheckStatusHelper.CheckRobPower(hubaoResp.robPower))
        {
            Action<object[]> fightAction = OnFormationFight;
            var fightText = Localization.instance.Get("fight");
            var formation = HttpWrapper.instance.HuBaoFormation;
            // OnFormationFight is passed as the formation window's fight callback.
            ShowWindow(gameObject, "ui_win_pveformation", new object[]{formation, fightAction, fightText, null});
        }
    }

    private void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(gameObject, null);
    }
    protected override void DoAfterEnable()
    {
        Shadow.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }

	protected override string groupName
	{
		get{ return "HuBaoSearch"; }
	}
}
