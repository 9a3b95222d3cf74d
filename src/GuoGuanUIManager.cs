/*
 * Runs the GuoGuan screen. On show it fetches GuoGuanInfo through CheckGuoGuanInfo, binds the
 * GuanQia views and four reward slots, hides the reward panel and opens the rule dialog. Clicking
 * the GuanQia equal to info.current, or the TiaoZhan button, opens ui_win_GuoGuanDetail with
 * DoFormationFight as its callback. That callback checks the wuJiangs, calls ReturnBack with
 * backLevel under the battle loader and then moves to ui_win_BattleTemp with a GuoGuanBattleReq.
 * The reward, reset and reload handlers update or replace the shared info field and call LoadValue
 * again.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class GuoGuanUIManager : UIManager
{
    GameObject rewardPanel;
    UISprite gift;
    UISprite reward;

    List<GuoGuanGuanQia> guanQias;
    List<GuoGuanRewardItem> rewards;
    
    GuoGuanInfo info;

    GameObject ruleObj;
    GameObject rewardObj;
    protected override void InitOther()
    {   
        resetTopWindow = true;
        List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
        reward = sprites[0];
        gift = sprites[1];
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;

        // The pars layout puts GuanQia views at 0–4, the reward panel at 5 and the reward slots at
        // 6–9, so the container needs at least ten entries.
        guanQias = new List<GuoGuanGuanQia>();
        for (int i = 0; i < 5; ++i)
        {
            GuoGuanGuanQia guanQia = pars[i].AddComponent<GuoGuanGuanQia>();
            guanQias.Add(guanQia);
        }

        rewardPanel = pars[5];

        rewards = new List<GuoGuanRewardItem>();
        for (int i = 0; i < 4; ++i)
        {
            GuoGuanRewardItem rewardItem = pars[6 + i].AddComponent<GuoGuanRewardItem>();
            rewards.Add(rewardItem);
        }

        HuoDongBottomView.Show(this.gameObject.GetComponentInChildren<UIPanel>().gameObject, EHuoDongType.GuoGuan);
    }

    void DoClickGuanQia()
    {
        System.Action<object[]> onFight = new System.Action<object[]>(DoFormationFight);
        // The detail window receives the whole info, not a single GuanQia, together with the fight
        // callback.
        ShowWindow(this.gameObject, "ui_win_GuoGuanDetail", new object[] { onFight , info});
    }

    void OnGuoQuanClick(GuoGuanGuanQiaInfo guanqia)
    {               
        this.rewardPanel.SetActive(false);
        Localization loc = Localization.instance;
        // With current 3, GuanQia 2 warns GuoGuan_before, GuanQia 4 warns GuoGuan_after, and
        // GuanQia 3 opens the detail window.
        if (guanqia.GuanQia < info.current)
        {
            ShowWarning(loc.Get("warning"),loc.Get("GuoGuan_before"),loc.Get("sure"));
        }
        else if (guanqia.GuanQia > info.current)
        {
            ShowWarning(loc.Get("warning"),loc.Get("GuoGuan_after"),loc.Get("sure"));
        }
        else
        {
            DoClickGuanQia();
        }
    }

    void LoadValue()
    {
        // Both buttons show their enabled look only while todayRewarded is false.
        ButtonHelper.SetButtonEnabled(gift.gameObject, info.todayRewarded == false, "ui_com_baoxiang1_2", "ui_com_baoxiang1_3");
        ButtonHelper.SetButtonEnabled(reward.gameObject, info.todayRewarded == false, "ui_com_lingjiang1","ui_com_lingjiang2", false);
        // If info.rewards has fewer than four entries, the remaining slots are bound with null and
        // shown blank.
        for (int i = 0; i < rewards.Count; ++i)
        {
            if (i < info.rewards.Count)
            {
                rewards[i].BindValue(info.rewards[i]);
            }
            else
            {
                rewards[i].BindValue(null);
            }
        }
        // The loop runs on the server's guanQias count, so that list must hold at most five
        // entries, one per view.
        for (int i = 0; i < info.guanQias.Count; ++i)
        {
            guanQias[i].BindValue(info.guanQias[i], this.info.current, OnGuoQuanClick);
        }
    }

    public override void AfterReloadValue()
    {
        SingletonBehaviour<HttpWrapper>.instance.CheckGuoGuanInfo((resp) =>
        {
            this.info = resp;
            LoadValue();
        });
    }

    protected override void DoInitShow(object[] pars, System.Action onFinished)
    {
        SingletonBehaviour<HttpWrapper>.instance.CheckGuoGuanInfo(delegate(GuoGuanInfo resp)
        {
            info = resp;
            LoadValue();
            rewardPanel.SetActive(false);

            onFinished();
            RuleDialogView.ShowRuleDialogView(gameObject,ERuleDialogType.GGZJ);
        });
    }

    protected override void DoEnable()
    {
        base.DoEnable();
        AudioManager.instance.PlayBg("music_main");
    }

    void OnGiftClick(GameObject sender)
    {
        rewardPanel.SetActive(true);
    }

    void OnRewardClick(GameObject sender)
    {
        Localization loc = Localization.instance;
        // todayRewarded is checked before current, so an already claimed reward warns
        // GuoGuan_rewarded even when current is 0.
        if (info.todayRewarded)
        {
            ShowWarning(loc.Get("warning"),loc.Get("GuoGuan_rewarded"),loc.Get("sure"));
        }
        else if (info.current == 0)
        {
            ShowWarning(loc.Get("warning"),loc.Get("GuoGuan_cantreward"),loc.Get("sure"));
        }
        else
        {
            ShowAlertView(loc.Get("Hint"),loc.Get("GuoGuan_giftHint"),loc.Get("cancel"),null,loc.Get("sure"),delegate
            {
                // The WuJiang name list is read before the reward request is sent and then passed
                // to ReceivedItemView.
                List<string> allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
                SingletonBehaviour<HttpWrapper>.instance.GuoGuanReward((resp)=>{
                    // Status 0 marks the reward claimed locally, shows the drops and refreshes the
                    // top window. Status 1 warns that it was already claimed, and every status
                    // ends with LoadValue.
                    if (resp.status == 0)
                    {
                        info.todayRewarded = true;
                        // rewardObj goes in and is replaced by the object the callback returns, so
                        // the next claim hands that object to ReceivedItemView.
                        ReceivedItemView.ShowReceivedItemView(this.gameObject, rewardObj, resp.drops, allWuJiangNames, delegate(GameObject o)
                        {
                            rewardObj = o;
                        });
                        SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
                    }
                    else if (resp.status == 1)
                    {
                        ShowWarning(loc.Get("warning"),loc.Get("GuoGuan_rewarded"),loc.Get("sure"));
                    }
                    LoadValue();
                });
            });
        }
    }

    void OnDituClick(GameObject sender)
    {
        this.rewardPanel.SetActive(false);
    }

    void OnRuleClick(GameObject sender)
    {
        this.rewardPanel.SetActive(false);
        // ruleObj is kept from the callback in the same way, so the next rule click receives it.
        RuleView.ShowRuleView(this.gameObject, ruleObj, ERuleType.GGZJ, delegate(GameObject o)
        {
            ruleObj = o;
        });
    }
    
    void OnTiaoZhanClick(GameObject sender)
    {
        this.rewardPanel.SetActive(false);
        DoClickGuanQia();
    }

    void OnResetClick(GameObject sender)
    {
        this.rewardPanel.SetActive(false);
        Localization loc = Localization.instance;
        ShowAlertView(loc.Get("Hint"),loc.Get("GuoGuan_resetHint"),loc.Get("cancel"),null,loc.Get("sure"),delegate
        {
            // The server's response replaces info completely before the views are rebound.
            SingletonBehaviour<HttpWrapper>.instance.ResetGuoGuan((resp)=>{
                this.info = resp;
                LoadValue();
            });
        });
    }

    void OnGiftRewardClick(GameObject sender)
    {
        this.rewardPanel.SetActive(false);
        SingletonBehaviour<HttpWrapper>.instance.CheckGuoGuanRewards((resp) =>
        {
            ShowWindow(this.gameObject, "ui_win_rankreward", new object [] { resp,"GuoGuanRank","GuoGuanRankLabel"});
        });
    }
       
    void DoFight(List<string> wuJiangs)
    {
        GuoGuanBattleReq req = new GuoGuanBattleReq();
        req.wuJiangs = wuJiangs;
        TransTo(UIController.instance.uiManager.gameObject, "ui_win_BattleTemp", new object[] { req, true });
    }
        
    void DoFormationFight(object[] pars)
    {
        // pars[0] carries the wuJiangs list and pars[1] carries backLevel.
        int backLevel = (int)pars[1];
        List<string> wuJiangs = (List<string>)pars[0];
        // The list goes to resetGuoGuanWuJiang before CheckFormationWuJiang runs, so it is sent
        // even when the check fails and no fight starts.
        SingletonBehaviour<HttpWrapper>.instance.resetGuoGuanWuJiang(wuJiangs);
        
        if (CheckStatusHelper.CheckFormationWuJiang(wuJiangs))
        {
            SingletonBehaviour<BattleLoading>.instance.ResetShow(delegate
            {
                // The manager can be destroyed while the loader runs. Unity's overloaded == then
                // makes this test false, and the loader is hidden instead of starting the fight.
                if (this != null && this.gameObject != null)
                {
                    // DoFight runs only after ReturnBack completes, so the battle window opens
                    // from the returned-to screen.
                    this.ReturnBack(UIController.instance.uiManager.gameObject, backLevel, delegate
                    {
                        this.DoFight(wuJiangs);
                    });
                }
                else if (BattleLoading.instance != null)
                {
                    BattleLoading.instance.Hide();
                }
            });
        }        
    }

    void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(this.gameObject);
    }
    
	/// <summary>
	/// Returns false while a child named ui_win_ruledialog exists and is active, and true
	/// otherwise.
	/// </summary>
	bool ShowHint (GameObject obj) {
        
		Transform transform = this.gameObject.transform.Find("ui_win_ruledialog");
		
		if (transform != null && transform.gameObject.activeSelf) return false;
		return true;
	}
}
