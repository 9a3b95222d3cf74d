/*
 * Drives the rewards window: a tab list built from the "jiangli" table, and a content area where
 * each tab's page is built by its own manager. LoadValue filters the table ids through HttpWrapper
 * checks into tabIds, and clicking a tab asks the matching manager to show its page inside window,
 * passing any page object built earlier for reuse. Each page's callback records the object as both
 * the cached and the current page, then ChangeWindow hides every other cached page without
 * destroying it. UpdateValue refreshes every visible tab and is bound to the top bar and handed to
 * each page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public sealed class jiangliUIManager : UIManager
{
    public JiangLiList jiangLiList;
    public UI3DFX jiantoushang;
    public UI3DFX jiantouxia;
    private GameObject window;
    private int currentId;

    // 分开保存各个界面对象(避免切换页面时每次重做)
    private GameObject currentObj;
    /// <summary>
    /// Each of these stays null until its tab is first opened, and HideObj skips null entries.
    /// </summary>
    private GameObject firstPayGiftObj;
    private GameObject monthCardObj;
    private GameObject lifeTimeCardObj;
    private GameObject payGiftObj;
    private GameObject vipGiftObj;
    private GameObject growthFundObj;
    private GameObject giftCodeObj;
    private GameObject levelGiftObj;
    private GameObject loginGiftObj;
    private GameObject lookForGiftObj;
    private GameObject payDayGiftObj;
    private GameObject caiShenObj;
    private GameObject fightRewardObj;
    private GameObject dailyPayGiftObj;
    private GameObject spendgoldGiftObj;
    private GameObject HuntSoulGiftObj;

    /// <summary>
    /// Public and static, so the latest value read from the tab list's panel is shared by every
    /// instance.
    /// </summary>
    public static int depth;
    /// <summary>
    /// Ids of the tabs that passed the visibility checks, in table order; rebuilt by every
    /// LoadValue call.
    /// </summary>
    List<int> tabIds = new List<int>();
    protected override string groupName { get { return "jiangli"; } }

    protected override void InitOther()
    {
        resetTopWindow = true;
        ShowShadow = true;

        // Container order matters: pars[0] must host the tab list and pars[1] is the page
        // container, while fx[0] and fx[1] become jiantoushang and jiantouxia.
        var pars = GetComponent<GameObjectContainer>().pars;
        var fx = GetComponent<UI3DFxContainer>().ui3dFx;
        jiangLiList = pars[0].AddComponent<JiangLiList>();//分页
        window = pars[1];
        jiantoushang = fx[0];
        jiantouxia = fx[1];

        // Tab clicks route into OnJiangLiItemClick, the same entry DoInitShow uses to select the
        // first tab.
        jiangLiList.OnDetailClick = OnJiangLiItemClick;
    }

    protected override void DoEnable()
    {
        // While enabled, top bar updates call UpdateValue; DeActive unbinds it by passing null.
        SingletonBehaviour<TopWindowContent>.instance.BindUpdateOther(UpdateValue);
    }

    protected override void DeActive()
    {
        SingletonBehaviour<TopWindowContent>.instance.BindUpdateOther(null);
    }

    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        var files = new List<string> { "ui_item_jiangli", };
        // The setup that needs tab data sits in this callback in a fixed order: LoadValue must
        // fill tabIds before tabIds[0] is read, and with no visible tab that index throws
        // ArgumentOutOfRangeException.
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
        {
            LoadValue();
            depth = jiangLiList.GetComponent<UIPanel>().depth;//弹窗按钮框弹出更改其他界面的深度了 需要重新设置
            currentId = tabIds[0];
            OnJiangLiItemClick(currentId);//选中第一个
            // onFinished is reported before the tab list repositions, so the list layout is
            // applied last.
            onFinished();
            jiangLiList.Reposition();
        }, files.ToArray());
    }

    protected override void DoAfterEnable()
    {
        // Binds no handler to background clicks on the shadow.
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(null);
    }

    public override void AfterReloadValue()
    {
        // tabIds is cleared inside LoadValue, so reloading does not duplicate tabs.
        LoadValue();//每次都需要加载
    }

    protected override void DoShowUI()
    {
        base.DoShowUI();
        PlayJianTouFx();
        // Children are moved to the NoShow layer for the first frame; doShow yields once and then
        // puts them back on this object's own layer.
        LocalUtils.Utils.SetChildLayer(gameObject, LayerManager.NoShow);
        this.StartCoroutine(doShow());
    }

    private IEnumerator doShow()
    {
        yield return null;
        LocalUtils.Utils.SetChildLayer(gameObject, gameObject.layer);
    }

    private void LoadValue()
    {
        var httpWrapper = SingletonBehaviour<HttpWrapper>.instance;
        // Reads the id column of the "jiangli" table in row order; int.Parse throws
        // FormatException on any non-numeric cell.
        var ids = WPUtils.ConvertAll(ResTableContainer.GetTable("jiangli").GetCol("id"), id => int.Parse(id));

        tabIds.Clear();
        foreach (int id in ids)
        {
            bool showType = true;
            // Ids with a case appear only when their HttpWrapper check passes; id 12 is always
            // dropped, and ids without a case, such as 1, 2, 3, 6 and 16, are always shown.
            switch(id)
            {
                case 0:
                    if(!httpWrapper.ShowFirstPayGift())
                        showType = false;
                    break;
                case 4://vip
                    if(!httpWrapper.ShowVIP())
                        showType = false;
                    break;
                case 5:
                    if(!httpWrapper.ShowPayGift())
                        showType = false;
                    break;
                case 7:
                    if(!httpWrapper.ShowGiftCode)
                        showType = false;
                    break;
                case 8:
                    if(!httpWrapper.ShowLookForGift())
                        showType = false;
                    break;
                case 9:
                    if(!httpWrapper.ShowPayDayGift())
                        showType = false;
                    break;
                case 10:
                    if(!httpWrapper.ShowCaiShen())
                        showType = false;
                    break;
                case 11:
                    if(!httpWrapper.ShowFightReward())
                        showType = false;
                    break;
                case 12:
                    showType = false;
                    break;
                case 13:
                    if (!httpWrapper.ShowSpendGoldGift())
                        showType = false;
                    break;
                case 14:
                    if (!httpWrapper.ShowHuntSoulGift())
                        showType = false;
                    break;
                default:
                    break;
            }

            if(showType)
                tabIds.Add(id);
        }

        jiangLiList.UpdateList(tabIds, 0);        
    }

    private void PlayJianTouFx()
    {
        // The effects run only with more than five tabs: six entries start both, five or fewer
        // stop both. The IsPlaying checks keep an effect that is already running from being
        // restarted.
        if(jiangLiList.Data.Length > 5)
        {
            if(!jiantoushang.IsPlaying)
                jiantoushang.Play();
            if(!jiantouxia.IsPlaying)
                jiantouxia.Play();
        }
        else
        {
            jiantoushang.Stop();
            jiantouxia.Stop();
        }
    }

    private void UpdateValue()
    {
        // Refreshes each visible tab through jiangLiList, so ids filtered out by LoadValue, such
        // as 12, are never refreshed.
        foreach (int i in tabIds)
        {
            jiangLiList.UpdateValue(i);
        }
    }

    private void ChangeWindow()
    {
        // Called after every page switch; HideObj skips the new currentObj, so only the page just
        // shown stays active.
        HideObj(firstPayGiftObj);
        HideObj(monthCardObj);
        HideObj(lifeTimeCardObj);
        HideObj(payGiftObj);
        HideObj(vipGiftObj);
        HideObj(growthFundObj);
        HideObj(giftCodeObj);
        HideObj(levelGiftObj);
        HideObj(loginGiftObj);
        HideObj(lookForGiftObj);
        HideObj(payDayGiftObj);
        HideObj(caiShenObj);
        HideObj(fightRewardObj);
        HideObj(dailyPayGiftObj);
        HideObj(spendgoldGiftObj);
        HideObj(HuntSoulGiftObj);
    }

    /// <summary>
    /// Null entries belong to tabs never opened and are skipped; pages are deactivated, not
    /// destroyed, so a later click can reuse them.
    /// </summary>
    private void HideObj(GameObject obj)
    {
        // 隐藏当前界面以外的界面，对象保留
        if(obj != null && obj.activeSelf && obj != currentObj)
            obj.SetActive(false);
    }

    public void OnJiangLiItemClick(int id)
    {
        // Marks the tab as selected before the page exists; an id without a case below still
        // changes the selection but shows nothing.
        jiangLiList.CheckedValue = id;
        switch(id)
        {
            case 0://初回充值
                // Each case hands its manager the container, the cached page (null on first open),
                // the refresh callback and a callback that receives the page object; that callback
                // must set currentObj before ChangeWindow, or the new page would be hidden too.
                firstpaygiftUIManager.Show(window, firstPayGiftObj, UpdateValue, obj =>
                {
                    firstPayGiftObj = obj;
                    currentObj = firstPayGiftObj;
                    ChangeWindow();
                });
                break;
            case 1://月卡
                monthcardUIManager.Show(window, monthCardObj, UpdateValue, obj =>
                {
                    monthCardObj = obj;
                    currentObj = monthCardObj;
                    ChangeWindow();
                });
                break;
            case 16://终身卡
                LifeTimeCardUIManager.Show(window, lifeTimeCardObj, UpdateValue, obj =>
                {
                    lifeTimeCardObj = obj;
                    currentObj = lifeTimeCardObj;
                    ChangeWindow();
                });
                break;
            case 5://充值限时奖励
                paygiftUIManager.Show(window, payGiftObj, UpdateValue, obj =>
                {
                    payGiftObj = obj;
                    currentObj = payGiftObj;
                    ChangeWindow();
                });
                break;
            case 4://VIP福利
                vipgiftUIManager.Show(window, vipGiftObj, UpdateValue, obj =>
                {
                    vipGiftObj = obj;
                    currentObj = vipGiftObj;
                    ChangeWindow();
                });
                break;
            case 6://成长基金
                growthfundUIManager.Show(window, growthFundObj, UpdateValue, obj =>
                {
                    growthFundObj = obj;
                    currentObj = growthFundObj;
                    ChangeWindow();
                });
                break;
            case 7://领取激活码
                giftcodeUIManager.Show(window, giftCodeObj, UpdateValue, obj =>
                {
                    giftCodeObj = obj;
                    currentObj = giftCodeObj;
                    ChangeWindow();
                });
                break;
            case 3://达成等级领取大礼
                levelgiftUIManager.Show(window, levelGiftObj, UpdateValue, obj =>
                {
                    levelGiftObj = obj;
                    currentObj = levelGiftObj;
                    ChangeWindow();
                });
                break;
            case 2://每日登陆奖励
                logingiftUIManager.Show(window, loginGiftObj, UpdateValue, obj =>
                {
                    loginGiftObj = obj;
                    currentObj = loginGiftObj;
                    ChangeWindow();
                });
                break;
            case 8://特惠寻访
                lookforgiftUIManager.Show(window, lookForGiftObj, UpdateValue, obj =>
                {
                    lookForGiftObj = obj;
                    currentObj = lookForGiftObj;
                    ChangeWindow();
                });
                break;
            case 9://充值送好礼
                paydaygiftUIManager.Show(window, payDayGiftObj, UpdateValue, obj =>
                {
                    payDayGiftObj = obj;
                    currentObj = payDayGiftObj;
                    ChangeWindow();
                });
                break;
            case 10://财神送礼
                caishenUIManager.Show(window, caiShenObj, UpdateValue, obj =>
                {
                    caiShenObj = obj;
                    currentObj = caiShenObj;
                    ChangeWindow();
                });
                break;
            case 11://战力奖励
                fightrewardUIManager.Show(window, fightRewardObj, UpdateValue, obj =>
                {
                    fightRewardObj = obj;
                    currentObj = fightRewardObj;
                    ChangeWindow();
                });
                break;
            case 12://每日充值
                dailypayUIManager.Show(window, dailyPayGiftObj, UpdateValue, obj =>
                {
                    dailyPayGiftObj = obj;
                    currentObj = dailyPayGiftObj;
                    ChangeWindow();
                });
                break;
            case 13://消费宝物 
                spendgoldlaterUIManager.Show(window, spendgoldGiftObj, UpdateValue, obj =>
                {
                    spendgoldGiftObj = obj;
                    currentObj = spendgoldGiftObj;
                    ChangeWindow();
                });
                break;
            case 14://招募宝物
                huntsoulgiftUIManager.Show(window, HuntSoulGiftObj, UpdateValue, obj =>
                {
                    HuntSoulGiftObj = obj;
                    currentObj = HuntSoulGiftObj;
                    ChangeWindow();
                });
                break;
            default:
                break;
        }
    }

    private void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(sender);
    }

}
