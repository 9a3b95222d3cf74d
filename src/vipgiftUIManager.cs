/*
 * Shows the VIP gift window. On each load it fetches the VIP gift state from the server. It then
 * fills up to four reward slots and the VIP level gift list, and enables the claim button only
 * while the gift is not yet received. Claiming the VIP gift or buying a level gift sends a server
 * request and compares the player's gold before and after, so any gain can be reported to the SDK
 * helper. It then shows the received items, refreshes the top bar and calls onUpdate. Awake wires
 * every field from the prefab containers, so it must run before LoadValue binds anything.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public sealed class vipgiftUIManager : JiangLiUIBase<vipgiftUIManager>
{
    public UILabel vipLevel;
    public List<PayGiftItemRewardProp> vipRewards;
    public UISprite vipBtnIcon;
    public OnClickWrapper vipLingqu;
    public OnClickWrapper vipRight;
    public OnClickWrapper payBtn;
    public VIPGiftList vipGiftList;
    private VIPGiftResp vipGiftResp;

    protected override void Awake()
    {
        base.Awake();
        // The containers are read by index, so the indices used below must match the prefab's
        // order: labels[0], sprites[0], pars[0] to pars[4] and wrappers[0] to wrappers[2].
        var labels = this.GetComponent<UILabelContainer>().labels;
        var spites = this.GetComponent<UISpriteContainer>().sprites;
        var pars = this.GetComponent<GameObjectContainer>().pars;
        var wrappers = this.GetComponent<OnClickContainer>().onClickWrappers;
        vipLevel = labels[0];

        // Four reward slots are built on pars[0] to pars[3]. BindVIPGift hides any slot beyond the
        // number of rewards the server returns.
        vipRewards = new List<PayGiftItemRewardProp>() {
            pars[0].AddComponent<PayGiftItemRewardProp>(),
            pars[1].AddComponent<PayGiftItemRewardProp>(),
            pars[2].AddComponent<PayGiftItemRewardProp>(),
            pars[3].AddComponent<PayGiftItemRewardProp>()
        };
        vipBtnIcon = spites[0];
        vipLingqu = wrappers[0];
        vipRight = wrappers[1];
        payBtn = wrappers[2];
        // pars[4] hosts the level gift list, and its buy click is routed to OnBuyVIPGiftClick.
        vipGiftList = pars[4].AddComponent<VIPGiftList>();
        vipGiftList.OnBtnClick = OnBuyVIPGiftClick;
        payBtn.onClick = OnPayBtnClick;
        vipLingqu.onClick = OnVipLingquBtnClick;
        vipRight.onClick = OnVIPRightBtnClick;
    }

    /// <summary>
    /// Loads the "ui_win_vipgift" window together with the "ui_item_vipgift" item asset through the
    /// base Show. It then passes update to the new instance and hands its GameObject to cacheObj,
    /// so the caller can keep it.
    /// </summary>
    public static void Show(GameObject parent, GameObject obj, Action update, Action<GameObject> cacheObj)
    {
        Show(parent, obj, "ui_win_vipgift", (script) => {
            script.Show(update);
            cacheObj(script.gameObject);
        }, "ui_item_vipgift");
    }

    protected override void LoadValue()
    {
        base.LoadValue();
        // Gift state is requested again from the server on every load, rather than reusing the
        // vipGiftResp already held.
        InitVIPGift();
    }

    void InitVIPGift()
    {
        SingletonBehaviour<HttpWrapper>.instance.InitVIPGift((resp) =>
        {
            // The response must be stored before binding, because BindVIPGift and LoadVIPGift both
            // read vipGiftResp.
            this.vipGiftResp = resp;
            BindVIPGift();
        }, null);
    }

    void BindVIPGift()
    {
        // The reply can arrive after the window was destroyed or hidden. Unity's overloaded ==
        // makes this == null true for a destroyed object, so the method returns without touching
        // the UI.
        if (this == null || !this.gameObject.activeInHierarchy) return;
        BindVipGiftList();
        // Example: with 2 reward items, slots 0 and 1 are shown and bound at size 60, and slots 2
        // and 3 are hidden. Reward items past the fourth are never displayed.
        for (int i = 0; i < vipRewards.Count; ++i)
        {
            if (i < vipGiftResp.rewardItemList.Count)
            {
                vipRewards[i].gameObject.SetActive(true);
                vipRewards[i].BindValue(vipGiftResp.rewardItemList[i], 60);
            }
            else
            {
                vipRewards[i].gameObject.SetActive(false);
            }
        }
        LoadVIPGift();
    }

    void BindVipGiftList()
    {
        // The list comes from HttpWrapper's level gift items, not from vipGiftResp. Reposition
        // lays the entries out again after the update.
        vipGiftList.UpdateList(SingletonBehaviour<HttpWrapper>.instance.GetVIPLevelGiftItems());
        vipGiftList.Reposition();
    }

    void LoadVIPGift()
    {
        vipLevel.text = string.Format(Localization.instance.Get("vipgift_desp"), SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.VipLevel);
        // The received flag sets both the button and its icon: "ui_com_lingjiang1" while the gift
        // is claimable and "ui_com_lingjiang2" once taken. MakePixelPerfect resizes the sprite to
        // the new image.
        if (!vipGiftResp.received)
        {
            ButtonHelper.SetButtonEnabled(vipLingqu.gameObject, true);
            vipBtnIcon.spriteName = "ui_com_lingjiang1";
        }
        else
        {
            ButtonHelper.SetButtonEnabled(vipLingqu.gameObject, false);
            vipBtnIcon.spriteName = "ui_com_lingjiang2";
        }
        vipBtnIcon.MakePixelPerfect();
    }

    void OnVIPRightBtnClick(GameObject sender)
    {
        SingletonBehaviour<TopWindowContent>.instance.VIPRight(this.gameObject);
    }

    void OnPayBtnClick(GameObject sender)
    {
        SingletonBehaviour<TopWindowContent>.instance.AddGold(this.gameObject);
    }

    public void OnBuyVIPGiftClick(VIPLevelGiftItem item)
    {
        // The method does nothing unless item.status is 1 and CheckGold accepts nowPrice. The
        // confirm dialog shows the price with the yuanbao icon, and only its "sure" action sends
        // the purchase.
        if (item.status == 1 && SingletonBehaviour<TopWindowContent>.instance.CheckGold(item.nowPrice))
        {
            var loc = Localization.instance;
            SingletonBehaviour<UIController>.instance.uiManager.ShowBuyCountAlertView(
                loc.Get("BuyTitle"),
                string.Format(loc.Get("VIPGiftBuyHint"), item.vipLevel),
                item.nowPrice,
                loc.Get("cancel"),
                null,
                loc.Get("sure"),
                () =>
                {
                    var wrapper = SingletonBehaviour<HttpWrapper>.instance;
                    // Gold is read before the request so the callback can work out the gain.
                    // Example: 500 before and 620 after reports 120 under "VIPLevelGift_3" for VIP
                    // level 3.
                    int beforeGold = wrapper.PlayerInfo.gold;
                    var allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
                    SingletonBehaviour<HttpWrapper>.instance.RewardVIPLevelGift(item.vipLevel, (success) =>
                    {
                        int afterGold = wrapper.PlayerInfo.gold;
                        if (afterGold > beforeGold)
                        {
                            SingletonBehaviour<GenSDKHelper>.instance.give(wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName, afterGold - beforeGold, string.Format("VIPLevelGift_{0}", item.vipLevel), wrapper.PlayerInfo.gold);
                        }
                        // The callback stores the view it creates in viewObj, so the next call
                        // passes that same view object back in.
                        ReceivedItemView.ShowReceivedItemView(gameObject, viewObj, item.rewardItems, allWuJiangNames, (o) => { viewObj = o; }, false);
                        BindVipGiftList();
						this.onUpdate();
							SingletonBehaviour<TopWindowContent>.instance.UpdateValueWithOutOther();
                    }, null);
                },
                false,
                "ui_com_yuanbao1");
        }
    }

    void OnVipLingquBtnClick(GameObject sender)
    {
        var wrapper = SingletonBehaviour<HttpWrapper>.instance;
        int beforeGold = wrapper.PlayerInfo.gold;
        var allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
        // Claims the VIP gift. When resp.status is false, nothing changes.
        SingletonBehaviour<HttpWrapper>.instance.RewardVIPGift((resp) =>
        {
            if (resp.status)
            {
                int afterGold = wrapper.PlayerInfo.gold;
                if (afterGold > beforeGold)
                {
                    SingletonBehaviour<GenSDKHelper>.instance.give(wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName, afterGold - beforeGold, string.Format("VIPGift_{0}", wrapper.PlayerInfo.VipLevel), wrapper.PlayerInfo.gold);
                }

                // The new response replaces the stored one, so LoadVIPGift disables the claim
                // button and the view lists this response's rewards.
                this.vipGiftResp = resp.vipGiftResp;

                SingletonBehaviour<TopWindowContent>.instance.UpdateValueWithOutOther();
                this.onUpdate();
                LoadVIPGift();
                ReceivedItemView.ShowReceivedItemView(gameObject, viewObj, this.vipGiftResp.rewardItemList, allWuJiangNames, (o) => { viewObj = o; }, false);
            }
        }, null);
    }
}
