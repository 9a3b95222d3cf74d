/*
 * Runs the login gift window: it loads the gift list from the server once, shows it, and claims a
 * day's gift when its button is clicked. After a successful claim it reports any gold gained,
 * refreshes the matching list rows and the top bar, invokes the update callback and shows the
 * received items. Awake must run before LoadValue because the list component is created there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class logingiftUIManager : JiangLiUIBase<logingiftUIManager>
{
    public LoginGiftList LoginGiftList;

    private LoginGiftResp loginGiftResp;

    public static void Show(GameObject parent, GameObject obj, Action update, Action<GameObject> cacheObj)
    {
        // Loads the window prefab with its item prefab, then passes the update callback to the
        // script and hands the window object back to the caller for caching.
        logingiftUIManager.Show(parent, obj, "ui_win_logingift", delegate(logingiftUIManager script)
        {
            script.Show(update);
            cacheObj(script.gameObject);
        }, new string[]
        {
            "ui_item_logingift"
        });
    }

    protected override void Awake()
    {
        base.Awake();
        List<GameObject> pars = base.GetComponent<GameObjectContainer>().pars;
        // The first container entry is assumed to be the list's root object.
        this.LoginGiftList = pars[0].AddComponent<LoginGiftList>();
        this.LoginGiftList.OnBtnClick = new Action<LoginGiftItem>(this.OnGetBtnClick);
    }

    protected override void LoadValue()
    {
        base.LoadValue();
        // The response is fetched only once; later LoadValue calls reuse it.
        if (this.loginGiftResp == null)
        {
            this.InitLoginGift();
        }
    }

    private void InitLoginGift()
    {
        SingletonBehaviour<HttpWrapper>.instance.LoginGift(delegate(LoginGiftResp resp)
        {
            this.loginGiftResp = resp;
            this.BindLoginGift();
        }, null);
    }

    private void BindLoginGift()
    {
        this.LoginGiftList.UpdateList(this.loginGiftResp.items, 
        this.loginGiftResp.items.FindIndex(item => item.status != 2));
        this.LoginGiftList.Reposition();
    }

    public void OnGetBtnClick(LoginGiftItem item)
    {
        List<string> allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();

        HttpWrapper wrapper = SingletonBehaviour<HttpWrapper>.instance;
        // Gold is read before the request so the amount gained can be measured afterwards. For
        // example, 100 before and 150 after reports 50 with the label LoginGift_3 for day 3.
        int beforeGold = wrapper.PlayerInfo.gold;
        SingletonBehaviour<HttpWrapper>.instance.GetLoginGift(item.day, delegate(bool success)
        {
            // On failure nothing is refreshed or shown.
            if (success)
            {
                int afterGold = wrapper.PlayerInfo.gold;
                if (afterGold > beforeGold)
                {
                    SingletonBehaviour<GenSDKHelper>.instance.give(wrapper.serverDbName, 
                    wrapper.serverName, wrapper.PlayerInfo.playerId, 
                    wrapper.PlayerInfo.nickName, 
                    afterGold - beforeGold, 
                    string.Format("LoginGift_{0}", item.day), 
                    wrapper.PlayerInfo.gold);
                }

                // 更新列表信息
                LoginGiftItemProp[] pars = this.LoginGiftList.GetComponentsInChildren<LoginGiftItemProp>();
                foreach (LoginGiftItemProp par in pars)
                {
                    if (par.Value.day == item.day)
                    {
                        // Only rows whose day matches the claimed item are updated.
                        this.LoginGiftList.UpdateValue(par.Value);
                    }
                }

                // 顶部刷新
                SingletonBehaviour<TopWindowContent>.instance.UpdateValueWithOutOther();

                this.onUpdate();
                // The view object is handed back through the callback and stored in viewObj, so
                // the next call can reuse it.
                ReceivedItemView.ShowReceivedItemView(base.gameObject, this.viewObj, item.rewardItems, 
                allWuJiangNames, delegate(GameObject o)
                {
                    this.viewObj = o;
                }, true);
            }
        }, null);
    }
}
