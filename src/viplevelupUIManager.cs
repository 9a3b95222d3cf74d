/*
 * Popup shown when the player's VIP level rises. When shown, it reports the level-up to the SDK
 * helper and fills the reward slots with the new level's gift items. It also shows the old level,
 * the current and next level sprites, and either the money still needed or the max-level marker,
 * then plays a 3D effect. A background click closes it. If a pay window is the current UI, closing
 * reopens its VIP page; otherwise it runs a callback passed in, or simply closes. InitOther wires
 * the fields from the prefab containers and must run before DoInitShow.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public sealed class viplevelupUIManager : UIManager
{
    public UISprite spOldLevelIcon;
    public UISprite spOldLevel1;
    public UISprite spOldLevel2;
    public UISprite spCurrentLevel1;
    public UISprite spCurrentLevel2;
    public UISprite spNextLevel1;
    public UISprite spNextLevel2;

    public UILabel lbNeedPay;
    public UILabel oldLevelText;
    public List<PayGiftItemRewardProp> items;
    public GameObject needPayObj;
    public GameObject maxLevel;

    public UI3DFX uiFx;

    /// <summary>
    /// Optional callback taken from objs[1]. It runs on close only when the current uiManager is
    /// not a payUIManager.
    /// </summary>
    private System.Action onFinishedAction;

    protected override void InitOther()
    {
        this.ShowWindowAni = true;
        this.BackWindowAni = true;
        this.ShowShadow = true;

        var labels = this.GetComponent<UILabelContainer>().labels;
        var spites = this.GetComponent<UISpriteContainer>().sprites;
        var pars = this.GetComponent<GameObjectContainer>().pars;
        var ui3dfxs = this.GetComponent<UI3DFxContainer>().ui3dFx;

        // Sprite, label, effect and object indices follow the prefab's container order.
        spOldLevelIcon = spites[0];
        spOldLevel1 = spites[1];
        spOldLevel2 = spites[2];
        spCurrentLevel1 = spites[3];
        spCurrentLevel2 = spites[4];
        spNextLevel1 = spites[5];
        spNextLevel2 = spites[6];

        lbNeedPay = labels[0];
        oldLevelText = labels[1];

        uiFx = ui3dfxs[0];

        items = new List<PayGiftItemRewardProp>(){
            pars[0].AddComponent<PayGiftItemRewardProp>(),
            pars[1].AddComponent<PayGiftItemRewardProp>(),
            pars[2].AddComponent<PayGiftItemRewardProp>(),
            pars[3].AddComponent<PayGiftItemRewardProp>()
        };
        needPayObj = pars[4];
        maxLevel = pars[5];

    }

    protected override void DoInitShow(object[] objs, Action onFinished)
    {
        // objs[0] must be the old VIP level as a boxed int, and objs[1] is an optional Action.
        // onFinished is called synchronously once binding ends.
        HttpWrapper wrapper = SingletonBehaviour<HttpWrapper>.instance;
        SingletonBehaviour<GenSDKHelper>.instance.vipLevelup(wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName, wrapper.PlayerInfo.Level, wrapper.PlayerInfo.VipLevel);
        BindValue((int)objs[0]);

        if (objs.Length >= 2)
        {
            this.onFinishedAction = (Action)objs[1];
        }

        onFinished();
    }

    void BindValue(int oldLevel)
    {
        var playInfo = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
        var sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        VIPLevelGiftItem info = SingletonBehaviour<HttpWrapper>.instance.GetVIPLevelGiftItem(playInfo.VipLevel);
        // Slots are filled from the current level's gift. Example: 3 reward items fill slots 0 to
        // 2 at size 77 and hide slot 3.
        for (int i = 0; i < items.Count; ++i)
        {
            if (i < info.rewardItems.Count)
            {
                items[i].gameObject.SetActive(true);
                items[i].BindValue(info.rewardItems[i], 77);
            }
            else
            {
                items[i].gameObject.SetActive(false);
            }
        }

        oldLevelText.text = "VIP" + oldLevel;

        // The payUIManager static helper draws a VIP level across two sprites.
        payUIManager.BindVipLevel(playInfo.VipLevel, spCurrentLevel1, spCurrentLevel2);
        // At max VIP level, the needed-money area is hidden and the label reads need/need, such as
        // "5000/5000". Otherwise it shows the remaining amount, for example 3000 - 1200 = 1800,
        // and draws the next level's sprites.
        if (playInfo.VipLevel == sysInfo.maxVipLevel)
        {
            needPayObj.SetActive(false);
            maxLevel.gameObject.SetActive(true);
            lbNeedPay.text = string.Format("{0}/{1}", playInfo.nextVipNeedMoney, playInfo.nextVipNeedMoney);
        }
        else
        {
            needPayObj.SetActive(true);
            maxLevel.gameObject.SetActive(false);
            lbNeedPay.text = string.Format(Localization.instance.Get("mainplayerinfo_needPay"), playInfo.nextVipNeedMoney - playInfo.currentMoney, Localization.instance.Get("mainplayerinfo_needPay1"), Localization.instance.Get("mainplayerinfo_needPay2"));

            payUIManager.BindVipLevel(playInfo.VipLevel + 1, spNextLevel1, spNextLevel2);
        }
    }

    protected override void DoShowUI()
    {
        base.DoShowUI();
        uiFx.Play(null);
    }

    void ongotoBtnClick(GameObject sender)
    {
        // Checks which window the UIController currently holds. If it is a payUIManager, this
        // window returns first and then opens that window's VIP page.
        if (SingletonBehaviour<UIController>.instance.uiManager is payUIManager)
        {
            ReturnBack(sender, () => { (SingletonBehaviour<UIController>.instance.uiManager as payUIManager).OnVipBtnClick(SingletonBehaviour<UIController>.instance.uiManager.gameObject); });
        }
        else if (onFinishedAction != null)
        {
            this.ReturnBack(sender, onFinishedAction);
        }
        else
        {
            ReturnBack(sender, null);
        }
    }

    protected override void DoAfterEnable()
    {
        // Clicking the shadow behind the popup closes it through ongotoBtnClick.
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(ongotoBtnClick);
    }

    protected override string groupName
    {
        get
        {
            return "vipLevelup";
        }
    }

}
