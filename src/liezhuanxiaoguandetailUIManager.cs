/*
 * Drives a detail window for one xiaoguan of a wuJiang's lieZhuan. It shows the title, attempts
 * left, power cost, earned stars, drop items and up to five formation slots, and offers the
 * saodang, tiaozhan, zhenrong and reset buttons. DoInitShow stores four caller values, caches the
 * window's assets and then fills the widgets through LoadValue. Both fight paths report the power
 * use, show the battle loading screen, close the window and broadcast PVELieZhuanBegin.
 * ChangeValue is the shared refresh path: it reruns LoadValue on the stored data and calls the
 * caller's onUpdate, and it is handed to the saodang window, the check helpers and
 * TopWindowContent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class liezhuanxiaoguandetailUIManager : UIManager  
{  
    public UILabel daguanName;    
    public UILabel myFightCapacity;   
    public UILabel leaveCount;  
    public UILabel desp;    
    public UILabel power;  
      
    public DropItemList itemList;  
    public List<WuJiangItem> wuJiangs;  

    public UIButton saodang;
    public UIButton tiaozhan;
    public UIButton zhenrong;
    public UIButton reset;
    
    public GameObject star1;  
    public GameObject star2;  
    public GameObject star3;  
      
    string wuJiangName;
    LieZhuanXiaoGuan xiaoguanData;
    Formation formation;
    Action onUpdate;
    protected override string groupName 
    {
        get
        {
            return "LieZhuanXiaoGuanDetail";
        }
    }

    /// <summary>
    /// Widgets are taken by fixed index from the container components, so their order in the prefab
    /// must match. Labels 0, 1, 3 and 5 are used. pars 0 holds the drops, 1 to 5 the formation
    /// slots and 6 to 8 the stars. Buttons 0 to 3 are saodang, tiaozhan, zhenrong and reset.
    /// </summary>
    protected override void InitOther()
    {
        ShowWindowAni = true;
        BackWindowAni = true;
        ShowShadow = true;
        resetTopWindow = true;
        
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        List<UIButton> buttons = GetComponent<UIButtonContainer>().buttons;
        
        daguanName = labels[0];
        myFightCapacity = labels[1];
        leaveCount = labels[3];
        power = labels[5];

        itemList = pars[0].AddComponent<DropItemList>();
        wuJiangs = new List<WuJiangItem>()
        {
            pars[1].AddComponent<WuJiangItem>(),
            pars[2].AddComponent<WuJiangItem>(),
            pars[3].AddComponent<WuJiangItem>(),
            pars[4].AddComponent<WuJiangItem>(),
            pars[5].AddComponent<WuJiangItem>(),
        };
        saodang = buttons[0];
        tiaozhan = buttons[1];
        zhenrong = buttons[2];
        reset = buttons[3];

        star1 = pars[6];
        star2 = pars[7];
        star3 = pars[8];
    }

    void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(sender);
    }
    
    void LoadValue(string wuJiangName, LieZhuanXiaoGuan xiaoguan, Formation formation)
    {
        // The displayed name comes from the pve_liezhuan table under a key built from wuJiangName
        // and xiaoguanId. The wuJiang's title comes from the actor table and is placed in the
        // bracketed part.
        string luckykey = PVEHelper.GetLieZhuanKey(wuJiangName, xiaoguan.xiaoguanId);
        string wujiangFullName = ResTableFullNameWrapper.GetItem("actor", wuJiangName, "title");
        string wujiangLieZhuan = string.Format(Localization.instance.Get("LieZhuanXX"), wujiangFullName);
        string title = ResTableFullNameWrapper.GetItem("pve_liezhuan", luckykey, "name");
        
        daguanName.text = string.Format("【{0}】{1}", wujiangLieZhuan, title);
        leaveCount.text = string.Format(Localization.instance.Get("leavecountformat"), xiaoguan.leaveCount, xiaoguan.totalCount);
        power.text = xiaoguan.power.ToString();
        
        myFightCapacity.text = SingletonBehaviour<HttpWrapper>.instance.FormationFight.ToString();
        
        // 是否显示星级
        star1.SetActive(xiaoguan.isPassed && xiaoguan.star >= 1);
        // Stars show only once the xiaoguan is passed, and they are cumulative: star 2 lights
        // star1 and star2. A xiaoguan that is not passed shows no stars whatever its star value.
        star2.SetActive(xiaoguan.isPassed && xiaoguan.star >= 2);
        star3.SetActive(xiaoguan.isPassed && xiaoguan.star >= 3);
        
        // With attempts left, reset hides and the other three buttons show, with saodang enabled
        // only at three stars. At zero attempts only reset shows. It is enabled while buyCount is
        // below the VIP limit, so buyCount 2 with a limit of 3 is enabled and buyCount 3 is not.
        if(xiaoguan.leaveCount > 0)
        {
            reset.gameObject.SetActive(false);
            saodang.gameObject.SetActive(true);
            tiaozhan.gameObject.SetActive(true);
            zhenrong.gameObject.SetActive(true);
            
            ButtonHelper.SetButtonEnabledOrange(saodang, xiaoguan.star >= 3);
        }
        else
        {
            reset.gameObject.SetActive(true);
            ButtonHelper.SetButtonEnabledOrange(reset, xiaoguan.buyCount < SingletonBehaviour<HttpWrapper>.instance.SysInfo.CurrentVIPBuyCount.liezhuanGuanQiaCount);
            
            saodang.gameObject.SetActive(false);
            tiaozhan.gameObject.SetActive(false);
            zhenrong.gameObject.SetActive(false);
        }

        itemList.UpdateList(xiaoguan.dropItems);

        // Slots fill in formation order. Slots beyond formation.wuJiangs.Count are cleared with an
        // empty name and breakLevel -1, and formation entries beyond the five slots are not shown.
        // GetWuJiang must return a non-null value for each shown entry, because info is used
        // directly.
        for(int i = 0; i < wuJiangs.Count; i++)
        {
            if(i < formation.wuJiangs.Count)
            {
                WuJiangBase info = SingletonBehaviour<HttpWrapper>.instance.GetWuJiang(formation.wuJiangs[i]);
                wuJiangs[i].BindValue(info.name, info.star, info.level, info.breakLevel);
            }
            else
            {
                wuJiangs[i].BindValue(string.Empty, 0, 0, -1);
            }
        }
    }
	
    /// <summary>
    /// pars must hold, in this order, the wuJiang name, the LieZhuanXiaoGuan, the Formation and an
    /// Action; the casts throw on any other types. onUpdate must be non-null, because ChangeValue
    /// calls it without a check. Widgets are filled only after CacheAssets finishes, and onFinished
    /// runs after that.
    /// </summary>
    protected override void DoInitShow(object[] pars, Action onFinished)
	{
        this.wuJiangName = (string)pars[0];
        this.xiaoguanData = (LieZhuanXiaoGuan)pars[1];
        this.formation = (Formation)pars[2];
        this.onUpdate = (Action)pars[3];

        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
        {
            LoadValue(this.wuJiangName, this.xiaoguanData, this.formation);

            if (onFinished != null)
                onFinished();
        }, new string[] { "ui_item_drop" });
	}
	
    protected override void DoShowUI()
    {
        base.DoShowUI();
        // Drop items are laid out again after the base show step.
        itemList.Reposition();
    }
    
    /// <summary>
    /// A value reload closes this window instead of refreshing it.
    /// </summary>
    public override void AfterReloadValue()
    {
        OnCloseBtnClick(gameObject);
    }
    
    /// <summary>
    /// Runs as the fight action passed to the pveformation window. obj comes from that window and
    /// is forwarded unchanged in the broadcast.
    /// </summary>
    void OnFormationFight(object[] obj)
    {
        var wrapper = SingletonBehaviour<HttpWrapper>.instance;
        SingletonBehaviour<GenSDKHelper>.instance.useItem(wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName, string.Empty, "Power", string.Empty, xiaoguanData.power);

        SingletonBehaviour<BattleLoading>.instance.ResetShow(() => 
        {
            // The loading-screen callback can run after this window is destroyed, which Unity's
            // overloaded null test detects. In that case only the loading screen is hidden, so it
            // does not stay up.
            if (this != null && gameObject != null)
            {
                ReturnBack(SingletonBehaviour<UIController>.instance.uiManager.gameObject, 2, () =>
                {
                    MsgCenterT<int>.instance.Broadcast((int)MsgType.PVELieZhuanBegin, obj);
                });
            }
            else if (SingletonBehaviour<BattleLoading>.instance != null)
            {
                SingletonBehaviour<BattleLoading>.instance.Hide();
            }
        });
    }
    
    void OnZhenRongClick(GameObject sender)
	{
		// Opens the formation window only when CheckPower accepts the power cost. That window
		// receives the formation, OnFormationFight as its action, the button title and null.
		if(SingletonBehaviour<TopWindowContent>.instance.CheckPower(this.xiaoguanData.power))
        {
			Action<object[]> action = new Action<object[]>(OnFormationFight);
			string btnTitle = Localization.instance.Get("fight");
		    ShowWindow(gameObject, "ui_win_pveformation", new object[]{ this.formation, action, btnTitle, null }, true);
		}
	}
	
	void OnTiaoZhanClick(GameObject sender)
	{
		// 检查怒气是否足够
		if(SingletonBehaviour<TopWindowContent>.instance.CheckPower(this.xiaoguanData.power))
		{
            var wrapper = SingletonBehaviour<HttpWrapper>.instance;
            SingletonBehaviour<GenSDKHelper>.instance.useItem(wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName, string.Empty, "Power", string.Empty, xiaoguanData.power);

            SingletonBehaviour<BattleLoading>.instance.ResetShow(
                () => 
                {
                    if (this != null && gameObject != null)
                    {
                        ReturnBack(gameObject, () =>
                        {
                            // Unlike OnFormationFight, this path broadcasts the stored formation's
                            // wuJiangs and returns from this window's own gameObject.
                            MsgCenterT<int>.instance.Broadcast((int)MsgType.PVELieZhuanBegin, new object[] { this.formation.wuJiangs });
                        });
                    }
                    else if (SingletonBehaviour<BattleLoading>.instance != null)
                    {
                        SingletonBehaviour<BattleLoading>.instance.Hide();
                    }
                }
            );
		}
	}
	
	void OnSaoDangClick(GameObject sender)
	{
		// The checks run left to right and stop at the first failure: power, then three stars,
		// then a saodang item count of 1, which is given ChangeValue as its callback.
		if(SingletonBehaviour<TopWindowContent>.instance.CheckPower(this.xiaoguanData.power) && CheckStatusHelper.CheckThreeStar(this.xiaoguanData.star) && CheckStatusHelper.CheckSaodangling(ChangeValue, 1))
		{
		    Action callback = ChangeValue;
		    ShowWindow(sender, "ui_win_saodang", new object[]{ ESaodangType.liezhuan, this.xiaoguanData, callback, this.wuJiangName }, true);
		}
	}
	
	void OnResetClick(GameObject sender)
	{
		// Both the remaining-buy check and the gold check must pass before the confirmation dialog
		// opens.
		if(CheckStatusHelper.CheckLieZhuanBuyCount(this.xiaoguanData.buyCount, ChangeValue) && SingletonBehaviour<TopWindowContent>.instance.CheckGold(this.xiaoguanData.buyMoney))
		{
			Localization loc = Localization.instance;
			int totalBuy = SingletonBehaviour<HttpWrapper>.instance.SysInfo.CurrentVIPBuyCount.liezhuanGuanQiaCount;
			// The hint shows the buys left and the limit; for example, a limit of 5 with buyCount
			// 2 gives 3 and 5.
			ShowBuyCountAlertView(loc.Get("BuyTitle"), 
			                      string.Format(loc.Get("LieZhuanBuyHint"), totalBuy - this.xiaoguanData.buyCount, totalBuy), 
			                      this.xiaoguanData.buyMoney, loc.Get("cancel"), null, 
                                  loc.Get("sure"), () =>
                                  {
                                      HttpWrapper wrapper = SingletonBehaviour<HttpWrapper>.instance;
                                      // The spending is reported before BuyLieZhuanCount sends its
                                      // request, whatever that request's result. Only a true
                                      // result reloads this window and the top bar.
                                      SingletonBehaviour<GenSDKHelper>.instance.consume(wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName, xiaoguanData.buyMoney, string.Format("BuyLieZhuanCount_{0}_{1}", xiaoguanData.wuJiang, xiaoguanData.xiaoguanId), wrapper.PlayerInfo.gold, 1);

                                      SingletonBehaviour<HttpWrapper>.instance.BuyLieZhuanCount(wuJiangName, this.xiaoguanData.xiaoguanId, (o) => 
                                      {
                                          if(o)
                                          {
                                              ChangeValue();
                                              SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
                                          }
                                      }, null);
                                  }, false, "ui_com_yuanbao1");
        }
	}
    /// <summary>
    /// Reloads from the same xiaoguanData object, so new values appear only if other code has
    /// updated that object in place.
    /// </summary>
    void ChangeValue()
    {
        LoadValue(wuJiangName, xiaoguanData, formation);
        onUpdate();
    }

    protected override void DoAfterEnable()
    {
        // Clicking the shadow behind the window closes it, the same as the close button.
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }
    protected override void DoEnable()
    {
        base.DoEnable();
		// Any TopWindowContent update also refreshes this window through ChangeValue.
		SingletonBehaviour<TopWindowContent>.instance.BindUpdateOther(ChangeValue);
    }
}
