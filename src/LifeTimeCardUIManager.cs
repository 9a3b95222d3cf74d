/*
 * Shows the purchasable lifetime card: up to four reward slots and one button that either buys the
 * card or claims its reward. LoadValue makes the first network fetch and later only rebinds the
 * cached response. The first fetch is followed by one RefreshLifeTimeCard request. Every response
 * goes through BindLifeTimeCard, which binds the slots and then calls LoadLifeTimeCard to set the
 * button. A successful claim replaces the cached response and refreshes only the button, the top
 * window and the received-items view.
 */
using System.Collections.Generic;

using UnityEngine;

using Pathfinding.Serialization.JsonFx;
using ProtoBuf;

public sealed class LifeTimeCardUIManager : JiangLiUIBase<LifeTimeCardUIManager>
{
    public List<PayGiftItemRewardProp> rewards;
    public UIButton btnLingqu;
    public UILabel lbBtn;

    public OnClickWrapper lingquBtn;

    private LifeTimeCardResp myResp;

    /// <summary>
    /// Widgets come from the container components by fixed index. The first click wrapper is routed
    /// to OnLingquBtnClick.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        var labels = GetComponent<UILabelContainer>().labels;
        var gameObjs = GetComponent<GameObjectContainer>().pars;
        var buttons = GetComponent<UIButtonContainer>().buttons;
        var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;

        rewards = new List<PayGiftItemRewardProp>
        {
            gameObjs[0].AddComponent<PayGiftItemRewardProp>(),
            gameObjs[1].AddComponent<PayGiftItemRewardProp>(),
            gameObjs[2].AddComponent<PayGiftItemRewardProp>(),
            gameObjs[3].AddComponent<PayGiftItemRewardProp>()
        };

        btnLingqu = buttons[0];
        lbBtn = labels[0];

        lingquBtn = onClickWrappers[0];
        lingquBtn.onClick = OnLingquBtnClick;
    }

    /// <summary>
    /// Cleared only inside the refresh callback, so the refresh is requested once the initial
    /// response arrives and not on later binds.
    /// </summary>
    private bool refreshLifeTimeCard = true;

    /// <summary>
    /// Opens "ui_win_lifetimecard" through the base Show, passes the update callback to the
    /// instance, and hands its game object back through cacheObj for the caller to keep.
    /// </summary>
    public static void Show(GameObject parent, GameObject obj, System.Action update, System.Action<GameObject> cacheObj)
    {
        Show(parent, obj, "ui_win_lifetimecard", (script) =>
        {
            script.Show(update);
            cacheObj(script.gameObject);
        });
    }

    protected override void LoadValue()
    {
        base.LoadValue();
        // myResp stays null until the first InitLifeTimeCard response, so each reload before then
        // issues a new request.
        if (myResp == null)
        {
            InitLifeTimeCard();
        }
        else
        {
            BindLifeTimeCard();
        }
    }

    private void InitLifeTimeCard()
    {
        var wrapper = SingletonBehaviour<HttpWrapper>.instance;
        wrapper.InitLifeTimeCard((resp) =>
        {
            myResp = resp;
            // The initial response is bound right away, then bound again when the refresh response
            // arrives.
            BindLifeTimeCard();
            if (refreshLifeTimeCard)
            {
                wrapper.RefreshLifeTimeCard((newResp) =>
                {
                    myResp = newResp;
                    BindLifeTimeCard();
                    refreshLifeTimeCard = false;
                }, null);
            }

        }, null);
    }

    /// <summary>
    /// Slots beyond the response's reward count are hidden. With two rewards, slots 0 and 1 are
    /// shown and slots 2 and 3 are hidden.
    /// </summary>
    private void BindLifeTimeCard()
    {
        for (int i = 0; i < rewards.Count; i++)
        {
            if (i < myResp.rewardItemList.Count)
            {
                rewards[i].gameObject.SetActive(true);
                rewards[i].BindValue(myResp.rewardItemList[i], 77);
            }
            else
            {
                rewards[i].gameObject.SetActive(false);
            }
        }

        LoadLifeTimeCard();
    }

    private void LoadLifeTimeCard()
    {
        var localization = Localization.instance;

        // A bought card enables the button only while received is false. An unbought card always
        // enables it, because it then acts as a purchase button.
        if(myResp.isbuy)
        {
            lbBtn.text = localization.Get("monthCard_lingqu");

            ButtonHelper.SetButtonEnabledYellow(btnLingqu, !myResp.received);
        }
        else
        {
            lbBtn.text = localization.Get("monthCard_buy");

            ButtonHelper.SetButtonEnabledYellow(btnLingqu, true);
        }
    }

    private void OnLingquBtnClick(GameObject sender)
    {
        if (myResp.isbuy)
        {
            // Gold before and after is read from the shared HttpWrapper instance that makes the
            // request.
            var wrapper = SingletonBehaviour<HttpWrapper>.instance;

            // 运营统计
            var beforeGold = wrapper.PlayerInfo.gold;
            var allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();

            // On success, resp.lifeTimeCard becomes the cached state, and its rewardItemList is
            // the list shown in the received-items view.
            SingletonBehaviour<HttpWrapper>.instance.GetLifeTimeCard((resp) =>
            {
                if (resp.status)
                {
                    var afterGold = wrapper.PlayerInfo.gold;
                    // A gold gain is reported to the SDK with the "LifeTimeCard" tag. A failed
                    // status changes nothing on screen.
                    if (afterGold > beforeGold)
                    {
                        SingletonBehaviour<GenSDKHelper>.instance.give(wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName, afterGold - beforeGold, "LifeTimeCard", wrapper.PlayerInfo.gold);
                    }

                    myResp = resp.lifeTimeCard;
                    SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
                    LoadLifeTimeCard();
                    ReceivedItemView.ShowReceivedItemView(gameObject, viewObj, myResp.rewardItemList, allWuJiangNames, (o) => { viewObj = o; });
                }
            }, null);
        }
        else
        {
            // Without a purchase, the button sends the player to the gold top-up flow of
            // TopWindowContent.
            SingletonBehaviour<TopWindowContent>.instance.AddGold(gameObject);
        }
    }
}
