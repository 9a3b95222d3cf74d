/*
 * Defines the protobuf messages for gift purchases, iOS order checks and VIP level gift claims,
 * plus the window that shows VIP progress, the gift list and the per-level VIP rights panel. On
 * show, the window fetches the gift list, caches assets, fills the header (LoadValue), reads the
 * max VIP level and toggles to the first panel (InitValue), then fills the list. A purchase
 * creates an order, pays, and refreshes the item, the header and the caller's onUpdate callback.
 * Static flags, reset by per-frame coroutines after five minutes, gate month card, growth fund and
 * lifetime card purchases across every window instance. In third-party pay mode the list is
 * skipped and payment goes to GenSDKHelper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 检查IOS订单的返回数据
/// </summary>
[ProtoBuf.ProtoContract]
public sealed class CheckOrderIosResp
{
    /// <summary>
    /// 判定服务器返回数据
    /// </summary>
    [ProtoBuf.ProtoMember(1, IsRequired = true)]
    public global::CheckOrderResp resp;

    /// <summary>
    /// 当前未完成的订单数据
    /// </summary>
    [ProtoBuf.ProtoMember(2, IsRequired = true)]
    public global::System.Collections.Generic.List<global::System.String> receipts;

    /// <summary>
    /// Creates the receipts list up front, so a newly built instance never holds a null list.
    /// </summary>
    public CheckOrderIosResp()
    {
        receipts = new global::System.Collections.Generic.List<global::System.String>();
    }
}

/// <summary>
/// One purchasable gift. The ProtoMember numbers are wire tags, so renumbering a field breaks
/// decoding of existing messages. payUIManager.ClickOnItem compares giftType with GiftType values,
/// and there isCanBuy gates only the month card, growth fund and lifetime card types.
/// </summary>
[ProtoBuf.ProtoContract]
public sealed class GiftItem
{
    /// <summary>
    /// id
    /// </summary>
    [ProtoBuf.ProtoMember(1, IsRequired = true)]
    public global::System.Int32 id;

    /// <summary>
    /// item标示
    /// </summary>
    [ProtoBuf.ProtoMember(2, IsRequired = true)]
    public global::System.String itemId;

    /// <summary>
    /// 价格
    /// </summary>
    [ProtoBuf.ProtoMember(3, IsRequired = true)]
    public global::System.Single price;

    /// <summary>
    /// 是否推荐
    /// </summary>
    [ProtoBuf.ProtoMember(4, IsRequired = true)]
    public global::System.Boolean isRecommend;

    /// <summary>
    /// 是否首次
    /// </summary>
    [ProtoBuf.ProtoMember(5, IsRequired = true)]
    public global::System.Boolean isFirstPay;

    /// <summary>
    /// 礼包类型0.通用1.月卡
    /// </summary>
    [ProtoBuf.ProtoMember(6, IsRequired = true)]
    public global::System.Int32 giftType;

    /// <summary>
    /// 只有达到购买条件才表示可购买
    /// </summary>
    [ProtoBuf.ProtoMember(7, IsRequired = true)]
    public global::System.Boolean isCanBuy;

    /// <summary>
    /// 道具数量
    /// </summary>
    [ProtoBuf.ProtoMember(8, IsRequired = true)]
    public global::System.Int32 count;

    /// <summary>
    /// 充值时的增加数量
    /// </summary>
    [ProtoBuf.ProtoMember(9, IsRequired = true)]
    public global::System.Int32 addCount;

    /// <summary>
    /// 首充的赠送数量
    /// </summary>
    [ProtoBuf.ProtoMember(10, IsRequired = true)]
    public global::System.Int32 firstAddCount;

    /// <summary>
    /// Overwrites all ten fields with detail's values, so an existing instance is refreshed in
    /// place without swapping the reference; a null detail throws.
    /// </summary>
    public void CopyFrom(global::GiftItem detail)
    {
        this.id = detail.id;
        this.itemId = detail.itemId;
        this.price = detail.price;
        this.isRecommend = detail.isRecommend;
        this.isFirstPay = detail.isFirstPay;
        this.giftType = detail.giftType;
        this.isCanBuy = detail.isCanBuy;
        this.count = detail.count;
        this.addCount = detail.addCount;
        this.firstAddCount = detail.firstAddCount;
    }
}

/// <summary>
/// Names a gift by GiftItem.id, the same value payUIManager sends as CreateOrderReq.productId.
/// </summary>
[ProtoBuf.ProtoContract]
public sealed class BuyGiftItemReq
{
    /// <summary>
    /// GiftItem的Id
    /// </summary>
    [ProtoBuf.ProtoMember(1, IsRequired = true)]
    public global::System.Int32 id;
}

/// <summary>
/// Reply to a gift purchase that bundles the refreshed player state with the state of each
/// gift-related feature.
/// </summary>
[ProtoBuf.ProtoContract]
public sealed class BuyGiftItemResp
{
    [ProtoBuf.ProtoMember(1, IsRequired = true)]
    public global::System.Boolean success;

    [ProtoBuf.ProtoMember(2, IsRequired = true)]
    public global::GiftItem giftItem;

    [ProtoBuf.ProtoMember(3, IsRequired = true)]
    public global::PlayerInfo playerInfo;

    [ProtoBuf.ProtoMember(4, IsRequired = true)]
    public global::PayGiftResp payGiftResp;

    [ProtoBuf.ProtoMember(5, IsRequired = true)]
    public global::FirstPayGiftResp firstPay;

    [ProtoBuf.ProtoMember(6, IsRequired = true)]
    public global::MonthCardResp monthCard;

    [ProtoBuf.ProtoMember(7, IsRequired = true)]
    public global::VIPGiftResp vipGiftResp;

    [ProtoBuf.ProtoMember(8, IsRequired = true)]
    public global::VIPLevelGiftResp vipLevelGiftResp;

    [ProtoBuf.ProtoMember(9, IsRequired = true)]
    public global::System.Int32 oldLevel;

    [ProtoBuf.ProtoMember(10, IsRequired = true)]
    public global::GrowthFundResp growthFundResp;

    [ProtoBuf.ProtoMember(11, IsRequired = true)]
    public PayDayGiftResp payDayGiftResp;

    [ProtoBuf.ProtoMember(12, IsRequired = true)]
    public DailyPayGiftResp dailyPayGiftResp;

    [ProtoBuf.ProtoMember(13, IsRequired = true)]
    public LifeTimeCardResp lifeTimeCardResp;
}

/// <summary>
/// VIP等级礼品
/// </summary>
[ProtoBuf.ProtoContract]
public sealed class VIPLevelGiftItem
{
    /// <summary>
    /// VIP礼品等级
    /// </summary>
    [ProtoBuf.ProtoMember(1, IsRequired = true)]
    public global::System.Int32 vipLevel;

    /// <summary>
    /// 领取状态0.不可领取1.可领取2.已领取
    /// </summary>
    [ProtoBuf.ProtoMember(2, IsRequired = true)]
    public global::System.Int32 status;

    /// <summary>
    /// 礼品信息
    /// </summary>
    [ProtoBuf.ProtoMember(3, IsRequired = true)]
    public global::System.Collections.Generic.List<global::RewardItem> rewardItems;

    /// <summary>
    /// 原价
    /// </summary>
    [ProtoBuf.ProtoMember(4, IsRequired = true)]
    public global::System.Int32 oriPrice;

    /// <summary>
    /// 现价
    /// </summary>
    [ProtoBuf.ProtoMember(5, IsRequired = true)]
    public global::System.Int32 nowPrice;

    /// <summary>
    /// Starts with an empty reward list, so CopyFrom and readers see a list before any rewards are
    /// assigned.
    /// </summary>
    public VIPLevelGiftItem()
    {
        this.rewardItems = new global::System.Collections.Generic.List<global::RewardItem>();
    }

    /// <summary>
    /// Level, status and prices are always overwritten.
    /// </summary>
    public void CopyFrom(global::VIPLevelGiftItem sou)
    {
        this.vipLevel = sou.vipLevel;
        this.status = sou.status;
        // The reward list is taken only when sou has at least one reward, so an update with a null
        // or empty list keeps the rewards already held. Because it is taken by reference, both
        // objects then share one list.
        if (sou.rewardItems != null && sou.rewardItems.Count > 0)
        {
            this.rewardItems = sou.rewardItems;
        }
        this.oriPrice = sou.oriPrice;
        this.nowPrice = sou.nowPrice;
    }
}

/// <summary>
/// 领取VIP礼品请求
/// </summary>
[ProtoBuf.ProtoContract]
public sealed class RewardVIPLevelGiftReq
{
    /// <summary>
    /// vip等级
    /// </summary>
    [ProtoBuf.ProtoMember(1, IsRequired = true)]
    public global::System.Int32 vipLevel;
}

/// <summary>
/// 领取VIP礼品回复，客户端需要根据返回来的信息来播放获得道具的动画
/// </summary>
[ProtoBuf.ProtoContract]
public sealed class RewardVIPLevelGiftResp
{
    [ProtoBuf.ProtoMember(1, IsRequired = true)]
    public global::System.Boolean success;
    /// <summary>
    /// VIP礼品信息
    /// </summary>
    [ProtoBuf.ProtoMember(2, IsRequired = true)]
    public global::VIPLevelGiftItem item;
    /// <summary>
    /// 玩家信息
    /// </summary>
    [ProtoBuf.ProtoMember(3, IsRequired = true)]
    public global::PlayerInfo playerInfo;

    /// <summary>
    /// 道具信息
    /// </summary>
    [ProtoBuf.ProtoMember(4, IsRequired = true)]
    public global::System.Collections.Generic.List<global::PackageItemInfo> packageItems;

    /// <summary>
    /// 武将信息
    /// </summary>
    [ProtoBuf.ProtoMember(5, IsRequired = true)]
    public global::System.Collections.Generic.List<global::WuJiangBase> infos;

    /// <summary>
    /// Both lists start empty, so an instance always has non-null lists even before any entries are
    /// set.
    /// </summary>
    public RewardVIPLevelGiftResp()
    {
        this.packageItems = new global::System.Collections.Generic.List<global::PackageItemInfo>();
        this.infos = new global::System.Collections.Generic.List<global::WuJiangBase>();
    }
}

/// <summary>
/// Opened with pars[0] as an optional Action to call after any purchase or claim, and an optional
/// bool in pars[1] that picks the first panel. Before each toggle, isVipRight names the panel that
/// toggle will show; after it, isVipRight names the panel the next toggle will show.
/// </summary>
public sealed class payUIManager : UIManager
{
    public UISprite spCurrentLevelIcon; //当前VIP等级图标
    public UISprite spCurrentLevel1; //当前VIP等级1
    public UISprite spCurrentLevel2; //当前VIP等级2
    public UISprite spNextLevel1; //下一个VIP等级1
    public UISprite spNextLevel2; //下一个VIP等级2
    public UISlider sliderMoney; //升级进度条
    public UILabel lbMoney; //当前金额
    public UILabel lbNeedPay; //需要的充值金额

    public GameObject goRightInfo;
    public UISprite spMax; //是否满级

    public PayItemList payItemList; //GiftItem List
    public GameObject pay;
    public GameObject vipRight;
    public GameObject left; //左箭头
    public GameObject right; //右箭头
    public UISprite spCurrentLevelTitle1; //当前VIP等级1
    public UISprite spCurrentLevelTitle2; //当前VIP等级2
    public UI3DFX leftFX;
    public UI3DFX rightFX;

    public VIPRightProp vipRightProp;
    public UIScrollView vipRightScrollView;
    private GameObject hint;

    private GameObject viewObj;
    /// <summary>
    /// Lowest level the rights panel can page to. Level 0 has no page, so a level-0 player starts
    /// on level 1.
    /// </summary>
    private const int minLevel = 1;
    private UILabel title;
    private UILabel vipBtnTitle;
    private UILabel currentLevel;
    private Action onUpdate;
    /// <summary>
    /// VIP level shown on the rights page, kept within minLevel..maxLevel by ChangeLevel.
    /// </summary>
    private int selectedLevel;
    /// <summary>
    /// Read from SysInfo in InitValue and zero until then.
    /// </summary>
    private int maxLevel;
    private bool isVipRight = false;

    /// <summary>
    /// Static, so cooldown timestamps are shared by every instance of this window and survive
    /// closing it. Values are Time.realtimeSinceStartup seconds.
    /// </summary>
    private static float lastMonthCardTime = 0;
    private static float lastGrowFundTime = 0;
    private static float lastLifeTimeCardTime = 0;
    /// <summary>
    /// True while the matching item may be bought. ClickOnItem clears it after a pay callback, and
    /// the refresh coroutines set it back after 300 seconds.
    /// </summary>
    private static bool canBuyMonthCard = true;
    private static bool canBuyGrowFund = true;
    private static bool canBuyLifeTimeCard = true;

    protected override string groupName
    {
        get
        {
            return "VipDetail";
        }
    }

    /// <summary>
    /// Binds every reference by fixed index into this object's container lists, so reordering a
    /// list in the prefab rebinds the wrong widget, and an index past a list's end throws.
    /// PayItemList, VIPRightProp and UIScrollView are added at runtime rather than found.
    /// </summary>
    protected override void InitOther()
    {
        ShowWindowAni = true;
        BackWindowAni = true;
        ShowShadow = true;

        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        List<UISlider> sliders = GetComponent<UISliderContainer>().sliders;
        List<UI3DFX> ui3DFXs = GetComponent<UI3DFxContainer>().ui3dFx;
        spCurrentLevelIcon = sprites[1];
        spCurrentLevel1 = sprites[2];
        spCurrentLevel2 = sprites[3];
        spNextLevel1 = sprites[4];
        spNextLevel2 = sprites[5];
        sliderMoney = sliders[0];
        lbMoney = labels[0];
        lbNeedPay = labels[1];

        goRightInfo = pars[0];
        spMax = sprites[6];

        payItemList = pars[1].AddComponent<PayItemList>();
        pay = pars[2];
        vipRight = pars[3];
        left = pars[4];
        right = pars[5];
        spCurrentLevelTitle1 = sprites[7];
        spCurrentLevelTitle2 = sprites[8];
        leftFX = ui3DFXs[0];
        rightFX = ui3DFXs[1];
        //右页信息
        vipRightProp = pars[3].AddComponent<VIPRightProp>();
        vipRightScrollView = pars[8].AddComponent<UIScrollView>();
        hint = pars[9];
        title = labels[2];
        vipBtnTitle = labels[3];
        currentLevel = labels[4];
        // A click on a gift in the list goes straight to the purchase path in ClickOnItem.
        payItemList.OnDetailClick = ClickOnItem;
    }

    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        // Becomes null when pars[0] is not an Action, which is why every call to onUpdate is
        // null-checked.
        onUpdate = pars[0] as Action;
        if (pars.Length > 1)
        {
            // When present, pars[1] must be a bool or the cast throws.
            isVipRight = (bool)pars[1];
        }
        if (!GenSDKHelper.instance.is3rdPay)
        {
            // In normal mode onFinished runs only after the gift list arrives and ui_item_pay is
            // cached. LoadValue must run before InitValue because it sets selectedLevel, which the
            // toggle in InitValue can read through LoadRightInfo.
            HttpWrapper.instance.GetGiftList(giftList =>
            {
                List<string> preRes = new List<string> { "ui_item_pay" };
                ObjectCache.instance.CacheAssets(false, groupName, null, () =>
                {
                    LoadValue();
                    InitValue();
                    initList(giftList);
                    onFinished();
                }, preRes.ToArray());
            }, null);
        }
        else
        {
            // Third-party mode skips the gift list, so payItemList is never filled.
            LoadValue();
            InitValue();
            onFinished();
        }
    }

    private bool hasVipReward()
    {
        // Drives the hint object: true while any VIP level gift is still unclaimed.
        return HttpWrapper.instance.hasUnRewardVipLevelGiftItem();
    }

    protected override void DoShowUI()
    {
        base.DoShowUI();
        // The cooldown coroutines start only in normal mode. Each show starts a new set, and they
        // run until the GameObject is deactivated or destroyed.
        if (!GenSDKHelper.instance.is3rdPay)
        {
            payItemList.Reposition();
            StartCoroutine(refreshMonthCard());
            StartCoroutine(refreshGrowFund());
            StartCoroutine(refreshLifeTimeCard());
        }
    }

    /// <summary>
    /// Checks once per frame and sets canBuyMonthCard again when more than 300 seconds have passed
    /// since lastMonthCardTime. For example, a purchase at 1000 s unlocks on the first frame after
    /// 1300 s. It never clears the flag.
    /// </summary>
    IEnumerator refreshMonthCard()
    {
        while (true)
        {
            yield return null;
            if (Time.realtimeSinceStartup - lastMonthCardTime > 5 * 60)
            {
                canBuyMonthCard = true;
            }
        }
    }

    /// <summary>
    /// The same 300-second check for the lifetime card, measured from lastLifeTimeCardTime.
    /// </summary>
    IEnumerator refreshLifeTimeCard()
    {
        while (true)
        {
            yield return null;
            if (Time.realtimeSinceStartup - lastLifeTimeCardTime > 5 * 60)
            {
                canBuyLifeTimeCard = true;
            }
        }
    }

    /// <summary>
    /// The same 300-second check for the growth fund, measured from lastGrowFundTime.
    /// </summary>
    IEnumerator refreshGrowFund()
    {
        while (true)
        {
            yield return null;
            if (Time.realtimeSinceStartup - lastGrowFundTime > 5 * 60)
            {
                canBuyGrowFund = true;
            }
        }
    }

    protected override void DoAfterEnable()
    {
        // A click on the shadow behind the window closes it, just like the close button.
        Shadow.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }

    private void InitValue()
    {
        SysInfo sysInfo = HttpWrapper.instance.SysInfo;
        // Must be set before the toggle, because LoadRightInfo compares selectedLevel with
        // maxLevel to decide which arrows to show.
        maxLevel = sysInfo.maxVipLevel;
        OnVipBtnClick(gameObject);
    }

    /// <summary>
    /// Redraws the header from the cached PlayerInfo and SysInfo, at init and again after each pay
    /// callback. After a payment, isVipRight holds its post-toggle meaning, so the title and hint
    /// branch repeats what OnVipBtnClick last set. At init, the toggle in InitValue overwrites it.
    /// </summary>
    private void LoadValue()
    {
        Localization local = Localization.instance;
        if (isVipRight)
        {
            title.text = local.Get("PayTitle");
            hint.SetActive(hasVipReward());
        }
        else
        {
            title.text = local.Get("VipRightTitle");
            hint.SetActive(false);
        }
        PlayerInfo pInfo = HttpWrapper.instance.PlayerInfo;
        SysInfo sysInfo = HttpWrapper.instance.SysInfo;
        currentLevel.text = string.Format(Localization.instance.Get("viplevel"), pInfo.VipLevel);
        // The next-level badge stops at the max level instead of going past it.
        int nextLevel = pInfo.VipLevel >= sysInfo.maxVipLevel ? pInfo.VipLevel : pInfo.VipLevel + 1;
        BindVipLevel(nextLevel, spNextLevel1, spNextLevel2);
        // At the max level the text shows the requirement over itself, for example 5000/5000.
        if (pInfo.VipLevel == sysInfo.maxVipLevel)
        {
            goRightInfo.SetActive(false);
            spMax.gameObject.SetActive(true);
            lbMoney.text = string.Format("{0}/{1}", pInfo.nextVipNeedMoney, pInfo.nextVipNeedMoney);
        }
        else
        {
            goRightInfo.SetActive(true);
            spMax.gameObject.SetActive(false);
            lbMoney.text = string.Format("{0}/{1}", pInfo.currentMoney, pInfo.nextVipNeedMoney);
        }
        // The slider shows the progress ratio: 300 of 1000 gives 0.3. At or above the max level
        // the slider is pinned full and no division happens.
        if (pInfo.VipLevel >= sysInfo.maxVipLevel)
        {
            sliderMoney.value = 1;
        }
        else
        {
            sliderMoney.value = (float)pInfo.currentMoney / (float)pInfo.nextVipNeedMoney;
        }
        // The remaining amount is need minus current, for example 1000 - 300 = 700, formatted with
        // two extra localized fragments.
        lbNeedPay.text = string.Format(Localization.instance.Get("mainplayerinfo_needPay"), pInfo.nextVipNeedMoney - pInfo.currentMoney,
               Localization.instance.Get("mainplayerinfo_needPay1"), Localization.instance.Get("mainplayerinfo_needPay2"));
        selectedLevel = pInfo.VipLevel == 0 ? 1 : pInfo.VipLevel;
    }

    /// <summary>
    /// Draws a level as digit sprites named ui_com_vip followed by the digit. Levels 1 to 9 use
    /// only vipLevel1. Levels of 10 and up are split with /10 and %10, so 12 shows ui_com_vip1 and
    /// ui_com_vip2. Level 0 sets ui_com_vip0 without MakePixelPerfect. The optional icon gets the
    /// same sprite at every level.
    /// </summary>
    public static void BindVipLevel(int vipLevel, UISprite vipLevel1, UISprite vipLevel2, UISprite vipIcon = null)
    {
        if (vipLevel == 0)
        {
            if (vipIcon != null)
            {
                vipIcon.spriteName = "ui_com_vip_chat02";
                vipIcon.MakePixelPerfect();
            }
            vipLevel1.gameObject.SetActive(true);
            vipLevel2.gameObject.SetActive(false);
            vipLevel1.spriteName = "ui_com_vip0";
        }
        else
        {
            if (vipIcon != null)
            {
                vipIcon.spriteName = "ui_com_vip_chat02";
                vipIcon.MakePixelPerfect();
            }
            if (vipLevel < 10)
            {
                vipLevel1.gameObject.SetActive(true);
                vipLevel2.gameObject.SetActive(false);
                vipLevel1.spriteName = string.Format("ui_com_vip{0}", vipLevel);
                vipLevel1.MakePixelPerfect();
            }
            else
            {
                vipLevel1.gameObject.SetActive(true);
                vipLevel2.gameObject.SetActive(true);
                vipLevel1.spriteName = string.Format("ui_com_vip{0}", (int)vipLevel / 10);
                vipLevel2.spriteName = string.Format("ui_com_vip{0}", (int)vipLevel % 10);
                vipLevel1.MakePixelPerfect();
                vipLevel2.MakePixelPerfect();
            }
        }
    }

    private void initList(List<GiftItem> list)
    {
        payItemList.UpdateList(list, 0);
    }

    /// <summary>
    /// Steps selectedLevel by one and clamps it to minLevel..maxLevel, so pressing right at the max
    /// or left at level 1 just redraws the same page.
    /// </summary>
    private void ChangeLevel(bool next)
    {
        if (next)
        {
            if (selectedLevel < maxLevel)
            {
                selectedLevel++;
            }
            else
            {
                selectedLevel = maxLevel;
            }
        }
        else
        {
            if (selectedLevel > minLevel)
            {
                selectedLevel--;
            }
        }
        LoadRightInfo();
    }

    private void LoadRightInfo()
    {
        // A selectedLevel of 0 falls back to the player's VIP level, or to 1 if that is also 0.
        if (selectedLevel == 0)
        {
            selectedLevel = HttpWrapper.instance.PlayerInfo.VipLevel;
            if (selectedLevel == 0)
            {
                selectedLevel = 1;
            }
        }
        BindVipLevel(selectedLevel, spCurrentLevelTitle1, spCurrentLevelTitle2);
        // Arrows hide at the ends: left at level 1, right at maxLevel. When maxLevel is 1 the
        // first test wins, so left is hidden and right stays shown.
        if (selectedLevel == minLevel)
        {
            SetActive(false, true);
        }
        else if (selectedLevel == maxLevel)
        {
            SetActive(true, false);
        }
        else
        {
            SetActive(true, true);
        }
        // Binds the page for the selected level with ReceiveVIPLevelGift as its claim handler,
        // then resets the scroll position.
        vipRightProp.BindValue(HttpWrapper.instance.GetVIPLevelGiftItem(selectedLevel), ReceiveVIPLevelGift);
        vipRightScrollView.ResetPosition();
    }

    /// <summary>
    /// Starts an arrow's effect only when the arrow is shown and its effect is idle, so repeated
    /// paging does not restart it. Hiding an arrow leaves its effect as it is.
    /// </summary>
    private void SetActive(bool leftVisible, bool rightVisible)
    {
        left.gameObject.SetActive(leftVisible);
        right.gameObject.SetActive(rightVisible);
        if (leftVisible && !leftFX.IsPlaying)
        {
            leftFX.Play(null);
        }
        if (rightVisible && !rightFX.IsPlaying)
        {
            rightFX.Play(null);
        }
    }

    private void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(sender);
    }

    private void OnStretchClick(GameObject sender)
    {
        ReturnBack(sender);
    }

    /// <summary>
    /// 会员按钮点击
    /// </summary>
    /// <param name="sender"></param>
    public void OnVipBtnClick(GameObject sender)
    {
        // Third-party mode never shows the pay list. A call with isVipRight true shows the rights
        // panel; a call with it false opens the SDK pay flow with the server and player details.
        // So with pars[1] false, the toggle in InitValue opens the SDK at once.
        if (GenSDKHelper.instance.is3rdPay)
        {
            if (isVipRight)
            {
                vipRight.gameObject.SetActive(true);
                pay.gameObject.SetActive(false);
                LoadRightInfo();
                Localization local = Localization.instance;
                vipBtnTitle.text = local.Get("PayTitle");
                title.text = local.Get("VipRightTitle");
                hint.SetActive(false);
            }
            isVipRight = !isVipRight;
            if (isVipRight)
            {
                HttpWrapper http = HttpWrapper.instance;
                GenSDKHelper.instance.pay(http.serverDbName, http.serverName, http.PlayerInfo.playerId, http.PlayerInfo.nickName, http.PlayerInfo.Level, http.PlayerInfo.VipLevel);
            }
        }
        else
        {
            // Normal mode shows the panel named by isVipRight and then flips the flag, so the
            // button label afterwards names the other panel.
            vipRight.gameObject.SetActive(isVipRight);
            pay.gameObject.SetActive(!isVipRight);
            if (isVipRight)
            {
                LoadRightInfo();
            }
            isVipRight = !isVipRight;

            Localization local = Localization.instance;
            if (isVipRight)
            {
                vipBtnTitle.text = local.Get("VipRight");
                title.text = local.Get("PayTitle");
                hint.SetActive(hasVipReward());
            }
            else
            {
                vipBtnTitle.text = local.Get("PayTitle");
                title.text = local.Get("VipRightTitle");
                hint.SetActive(false);
                // Opening the rights panel while a VIP gift is unclaimed also shows a floating
                // reminder.
                if (hasVipReward())
                {
                    FloatView.instance.Show(Localization.instance.Get("unrewardVipLevelGift"), 2, 0.5f);
                }
            }
        }
    }

    /// <summary>
    /// Arrow clicks page one level through ChangeLevel.
    /// </summary>
    private void OnLeftBtnClick(GameObject sender)
    {
        MoveLeft();
    }

    private void MoveLeft()
    {
        ChangeLevel(false);
    }

    private void OnRightBtnClick(GameObject sender)
    {
        MoveRight();
    }

    private void MoveRight()
    {
        ChangeLevel(true);
    }

    protected override void DeActive()
    {

    }

    /// <summary>
    /// Reads IsNoPay from the resource config. A missing key leaves pay open, and a present value
    /// must be a bool or the cast throws.
    /// </summary>
    private bool IsNoPay()
    {
        Dictionary<string, object> config = ResourceManager.instance.LoadConfig();
        return config.ContainsKey("IsNoPay") && (bool)config["IsNoPay"];
    }

    /// <summary>
    /// Buys through the first month card in the loaded list as if it were clicked, and does nothing
    /// when the list has none.
    /// </summary>
    public void ClickMonthCard()
    {
        foreach (var item in payItemList.Data)
        {
            if (item.giftType == (int)GiftType.GT_MONTH_CARD)
            {
                ClickOnItem(item);
                break;
            }
        }
    }

    /// <summary>
    /// Buys through the first lifetime card in the list the same way.
    /// </summary>
    public void ClickLifeTimeCard()
    {
        foreach (var item in payItemList.Data)
        {
            if (item.giftType == (int)GiftType.GT_LIFE_TIME_CARD)
            {
                ClickOnItem(item);
                break;
            }
        }
    }

    public void ClickOnItem(GiftItem item)
    {
        // With the config switch on, every purchase is refused with a notice before any other
        // check.
        if (IsNoPay())
        {
            FloatView.instance.Show(Localization.instance.Get("payfunctionnotopen"), 2, 0.5f);
            return;
        }

        // Common and pay-day gifts always pass. Month card, growth fund and lifetime card need
        // both the server's isCanBuy and the local cooldown flag. Any other giftType fails here
        // and matches no warning below, so the click does nothing.
        if (item.giftType == (int)GiftType.GT_COMMON
            || (item.giftType == (int)GiftType.GT_MONTH_CARD && canBuyMonthCard && item.isCanBuy)
            || (item.giftType == (int)GiftType.GT_GROWTH_FUND && canBuyGrowFund && item.isCanBuy)
            || item.giftType == (int)GiftType.GT_PAY_DAY
            || (item.giftType == (int)GiftType.GT_LIFE_TIME_CARD && canBuyLifeTimeCard && item.isCanBuy)
            )
        {
            // Only normal mode buys here; in third-party mode a click that passes the checks does
            // nothing.
            if (!GenSDKHelper.instance.is3rdPay)
            {
                CreateOrderReq req = new CreateOrderReq();
                req.productId = item.id;
                // Runs in order: create an order for the gift id, then pay with its serial number;
                // everything after that runs in the pay callback.
                HttpWrapper.instance.CreateOnlyOrder(req, (order) =>
                {
                    HttpWrapper.instance.Pay(item, order.serialNum, resp =>
                    {
                        // The cooldown is set whenever the callback fires, whatever resp.success
                        // says. Month and lifetime cards also record the time that starts their
                        // 300-second wait.
                        if (item.giftType == (int)GiftType.GT_MONTH_CARD)
                        {
                            canBuyMonthCard = false;
                            lastMonthCardTime = Time.realtimeSinceStartup;
                        }
                        else if (item.giftType == (int)GiftType.GT_GROWTH_FUND)
                        {
                            canBuyGrowFund = false;
                        }
                        else if (item.giftType == (int)GiftType.GT_LIFE_TIME_CARD)
                        {
                            canBuyLifeTimeCard = false;
                            lastLifeTimeCardTime = Time.realtimeSinceStartup;
                        }
                        // Refreshes the list entry, the header and the caller before any level-up
                        // window opens.
                        payItemList.UpdateValue(item);
                        LoadValue();
                        if (onUpdate != null)
                        {
                            onUpdate();
                        }
                        // success is tested first, so playerInfo is read only on a successful
                        // reply. The level-up window receives the old level.
                        if (resp.success && resp.playerInfo.VipLevel > resp.oldLevel)
                        {
                            ShowWindow(gameObject, "ui_win_viplevelup", new object[] { resp.oldLevel });
                        }
                    });
                }, null);
            }
        }
        else
        {
            // When both the server flag and the cooldown block an item, the cannot-buy message
            // wins over the wait message.
            if (item.giftType == (int)GiftType.GT_MONTH_CARD)
            {
                if (!item.isCanBuy)
                {
                    ShowWarning(Localization.instance.Get("BuyTitle"), Localization.instance.Get("monthCardCantBuy"), Localization.instance.Get("sure"));
                }
                else if (!canBuyMonthCard)
                {
                    ShowWarning(Localization.instance.Get("BuyTitle"), Localization.instance.Get("monthcardWait"), Localization.instance.Get("sure"));
                }
            }
            else if (item.giftType == (int)GiftType.GT_GROWTH_FUND)
            {
                if (!item.isCanBuy)
                {
                    ShowWarning(Localization.instance.Get("BuyTitle"), Localization.instance.Get("growthFundCantBuy"), Localization.instance.Get("sure"));
                }
                else if (!canBuyGrowFund)
                {
                    ShowWarning(Localization.instance.Get("BuyTitle"), Localization.instance.Get("growthFundWait"), Localization.instance.Get("sure"));
                }
            }
            else if (item.giftType == (int)GiftType.GT_LIFE_TIME_CARD)
            {
                if (!item.isCanBuy)
                {
                    ShowWarning(Localization.instance.Get("BuyTitle"), Localization.instance.Get("lifeTimeCardCantBuy"), Localization.instance.Get("sure"));
                }
                else if (!canBuyLifeTimeCard)
                {
                    ShowWarning(Localization.instance.Get("BuyTitle"), Localization.instance.Get("lifeTimeCardWait"), Localization.instance.Get("sure"));
                }
            }
        }
    }

    /// <summary>
    /// Only status 1 can be claimed; 0 and 2 are ignored. Gold is checked against nowPrice first,
    /// then a confirmation dialog with the ui_com_yuanbao1 icon asks before the claim is sent.
    /// </summary>
    public void ReceiveVIPLevelGift(VIPLevelGiftItem item)
    {
        if (item.status == 1)
        {
            if (CheckGold(item.nowPrice))
            {
                Localization local = Localization.instance;
                ShowBuyCountAlertView(local.Get("BuyTitle"), string.Format(local.Get("VIPGiftBuyHint"), item.vipLevel), item.nowPrice, local.Get("cancel"), null, local.Get("sure"), () =>
                {
                    // Read before the claim request, so the received-item view gets the names as
                    // they stood before the reward.
                    List<string> allWuJiangNames = HttpWrapper.instance.GetAllWuJiangNames();
                    HttpWrapper.instance.RewardVIPLevelGift(item.vipLevel, delegate (bool success)
                    {
                        // Runs whatever success says: it redraws the page, then shows the rewards.
                        // The view object handed back is stored in viewObj, so the next claim
                        // passes it in again.
                        LoadRightInfo();
                        ReceivedItemView.ShowReceivedItemView(gameObject, viewObj, item.rewardItems, allWuJiangNames, value => { viewObj = value; }, false);
                        if (onUpdate != null)
                        {
                            onUpdate();
                        }
                    }, null);
                }, false, "ui_com_yuanbao1");
            }
        }
    }

    /// <summary>
    /// Passes when gold equals the price. With too little gold it shows an alert and returns false;
    /// the alert's confirm runs OnVipBtnClick, which from the rights panel leads to paying.
    /// </summary>
    private bool CheckGold(int needGold)
    {
        Localization local = Localization.instance;
        if (HttpWrapper.instance.PlayerInfo.gold < needGold)
        {
            ShowAlertView(local.Get("BuyTitle"), local.Get("buy_gold"), local.Get("cancel"), null, local.Get("sure"), () =>
            {
                OnVipBtnClick(gameObject);
            });
            return false;
        }

        return true;
    }
}
