/*
 * Shows the lifetime-card gift window, whose claim button and six reward slots reflect the gift
 * status returned by the HTTP wrapper. DoInitShow stores the caller's refresh callback and calls
 * LoadValue. LoadValue requests the card state, sets the button from lifeTimeCardGiftStatus, then
 * fills the reward slots from the card-gift resource table. A click either starts a payment
 * (status 1) or claims the gift (status 2). Both the payment window and the claim callback end in
 * UpdateValue, which runs the caller's callback and reloads the state.
 */
using System.Collections.Generic;

using UnityEngine;

using Pathfinding.Serialization.JsonFx;
using ProtoBuf;

/// <summary>
/// UIManager subclass that has its widgets wired in InitOther and its state reloaded from the
/// server through LoadValue.
/// </summary>
public sealed class LifeTimeCardGiftUIManager : UIManager
{
    public UISprite btnIconBack;
    public UILabel btnLabel;
    public GameObject btn;
    public List<GiftItemRewardProp> rewards;
    private GameObject viewObj;
    private System.Action onUpdate;
    private LifeTimeCardResp myResp;
    private RewardLifeTimeCardGiftResp myRewardResp;

    /// <summary>
    /// Runs before DoInitShow and assigns widgets from the container components by fixed index.
    /// Game objects 1 to 6 each get a GiftItemRewardProp, so the prefab must supply at least seven
    /// game objects.
    /// </summary>
    protected override void InitOther()
    {
        // 设定窗口显示动画
        this.ShowWindowAni = true;
        this.BackWindowAni = true;
        this.ShowShadow = true;

        var sprites = GetComponent<UISpriteContainer>().sprites;
        var gameObjects = GetComponent<GameObjectContainer>().pars;
        var labels = GetComponent<UILabelContainer>().labels;
        btnIconBack = sprites[0];
        btn = gameObjects[0];
        btnLabel = labels[0];
        rewards = new List<GiftItemRewardProp>
        {
            gameObjects[1].AddComponent<GiftItemRewardProp>(),
            gameObjects[2].AddComponent<GiftItemRewardProp>(),
            gameObjects[3].AddComponent<GiftItemRewardProp>(),
            gameObjects[4].AddComponent<GiftItemRewardProp>(),
            gameObjects[5].AddComponent<GiftItemRewardProp>(),
            gameObjects[6].AddComponent<GiftItemRewardProp>()
        };
    }

    /// <summary>
    /// pars[0] is kept as onUpdate, which UpdateValue invokes without a null check, so callers are
    /// expected to pass an Action there.
    /// </summary>
    protected override void DoInitShow(System.Object[] pars, System.Action onFinished)
    {
        onUpdate = pars[0] as System.Action;
        LoadValue(onFinished);
    }

    /// <summary>
    /// onFinished runs inside the response callback, after the button state is set but before the
    /// reward slots are bound.
    /// </summary>
    private void LoadValue(System.Action onFinished)
    {
        var wrapper = SingletonBehaviour<HttpWrapper>.instance;
        
        wrapper.InitLifeTimeCard((resp) =>
        {
            var localization = Localization.instance;
            myResp = resp;
            // Status 0 disables the button. Status 2 enables it with the "monthCard_lingqu" text.
            // Any other value, including 1, enables it with the "monthcardgift_lijichongzhi" text.
            if (myResp.lifeTimeCardGiftStatus == 0)
            {
                ButtonHelper.SetButtonEnabled(btn, false);
                btnIconBack.spriteName = "ui_com_anniu15";
                btnLabel.text = localization.Get("monthcardgift_yilingqu");
            }
            else if (myResp.lifeTimeCardGiftStatus == 2)
            {
                ButtonHelper.SetButtonEnabled(btn, true);
                btnIconBack.spriteName = "ui_com_anniu14";
                btnLabel.text = localization.Get("monthCard_lingqu");
            }
            else
            {
                ButtonHelper.SetButtonEnabled(btn, true);
                btnIconBack.spriteName = "ui_com_anniu14";
                btnLabel.text = localization.Get("monthcardgift_lijichongzhi");
            }

            if(onFinished != null)
            {
                onFinished();
            }

            BindLifetimeCard();

        }, null);
    }

    /// <summary>
    /// Reads one table row per reward slot, keyed "lifetime" plus the slot index. For example, slot
    /// 3 reads row "lifetime3". A row with an empty name hides its slot. int.Parse throws if the
    /// count cell is not an integer.
    /// </summary>
    private void BindLifetimeCard()
    {
        var pii = new RewardItem();

        var tbl = ResTableContainer.Get(CardGiftTbl.tblName);
        for (int i = 0; i < rewards.Count; i++)
        {
            var key = "lifetime" + i;
            pii.itemName = tbl.Get(key, "name");
            if (!string.IsNullOrEmpty(pii.itemName))
            {
                pii.count = int.Parse(tbl.Get(key, "count"));
                var desp = tbl.Get(key, "desc");
                rewards[i].gameObject.SetActive(true);
                rewards[i].BindValue(pii, desp, 77);
            }
            else
            {
                rewards[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Notifies the opener first, then reloads the state with no completion callback.
    /// </summary>
    private void UpdateValue()
    {
        onUpdate();
        LoadValue(null);
    }

    /// <summary>
    /// Any status other than 1 or 2 makes the click do nothing.
    /// </summary>
    private void OnLingquBtnClick(GameObject sender)
    {
        if(myResp.lifeTimeCardGiftStatus == 1)
        {
            if (SingletonBehaviour<GenSDKHelper>.instance.is3rdPay)
            {
                var wrapper = SingletonBehaviour<HttpWrapper>.instance;
                SingletonBehaviour<GenSDKHelper>.instance.pay(wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName, wrapper.PlayerInfo.Level, wrapper.PlayerInfo.VipLevel);
            }
            else
            {
                // The pay window receives UpdateValue, so this window reloads after the payment
                // flow finishes. Once the window is shown, the current uiManager is cast to
                // payUIManager to preselect the lifetime card.
                System.Action onFinished = UpdateValue;

                ShowWindow(gameObject, "ui_win_pay", new object[] { onFinished }, true, () =>
                {
                    (SingletonBehaviour<UIController>.instance.uiManager as payUIManager).ClickLifeTimeCard();
                });
            }
        }
        else if(myResp.lifeTimeCardGiftStatus == 2)
        {
            var wrapper = SingletonBehaviour<HttpWrapper>.instance;
            var allWuJiangNames = wrapper.GetAllWuJiangNames();

            // 运营统计
            var beforeGold = wrapper.PlayerInfo.gold;

            // UpdateValue runs whether or not the claim succeeded, so the button always reflects
            // the server's new status.
            wrapper.GetLifeTimeCardGift((resp) =>
            {
                if (resp.success)
                {
                    var afterGold = wrapper.PlayerInfo.gold;
                    // Only a gold increase is reported to the SDK, tagged "LifeTimeCardGift". The
                    // amount is afterGold minus beforeGold, so 100 before and 150 after gives 50.
                    if (afterGold > beforeGold)
                    {
                        SingletonBehaviour<GenSDKHelper>.instance.give(wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName, afterGold - beforeGold, "LifeTimeCardGift", wrapper.PlayerInfo.gold);
                    }

                    // The view object is passed back through the callback and cached in viewObj,
                    // so later claims can reuse it.
                    ReceivedItemView.ShowReceivedItemView(gameObject, viewObj, resp.rewardItemList, allWuJiangNames, (o) => { viewObj = o; });
                }

                UpdateValue();
            }, null);
        }
    }

    protected override void DoAfterEnable()
    {
        // Clicking the shared shadow background closes this window the same way as the close
        // button.
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }

    private void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(gameObject);
    }

    protected override string groupName
    {
        get { return "lifetimecardgift"; }
    }
}
