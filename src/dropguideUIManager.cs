/*
 * Shows where an item can be obtained: DoInitShow requests a DropGuideResp from the server, caches
 * two UI assets, and LoadValue then fills the item header, the owned/needed count and the list of
 * drop sources. Clicking a source runs OnDetail, which either sends shop-type sources to the store
 * window or opens a detail panel with the remaining attempt count and the drop list. Reposition
 * then places the main panel and shows one of the two close buttons, depending on whether that
 * panel is visible. The selected source is kept in current, which the sweep and challenge handlers
 * read; a finished sweep calls DoUpdate, which runs the caller's callback and redraws from the
 * cached response.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One drop source as sent by the server; type and status are compared with EDropType and
/// EDropStatusType.
/// </summary>
[ProtoBuf.ProtoContract()]
public sealed class DropTableItem
{
    [ProtoBuf.ProtoMember(1, IsRequired=true)]
    public string itemName;

    [ProtoBuf.ProtoMember(2, IsRequired=true)]
    public int type;

    /// <summary>
    /// id1 and id2 are strings; most source types parse them with int.Parse, which throws
    /// FormatException on non-numeric text, while liezhuan uses id1 as a name.
    /// </summary>
    [ProtoBuf.ProtoMember(3, IsRequired=true)]
    public string id1;

    [ProtoBuf.ProtoMember(4, IsRequired=true)]
    public string id2;

    [ProtoBuf.ProtoMember(5, IsRequired=true)]
    public int status;
}

[ProtoBuf.ProtoContract()]
public sealed class DropGuideReq
{
    [ProtoBuf.ProtoMember(1, IsRequired=true)]
    public string itemName;
}

/// <summary>
/// Pairs a drop source with the item names it can drop, which OnDetail shows in the detail list.
/// </summary>
[ProtoBuf.ProtoContract()]
public sealed class DropSourceItem
{
    [ProtoBuf.ProtoMember(1, IsRequired=true)]
    public DropTableItem dropSource;

    [ProtoBuf.ProtoMember(2, IsRequired=true)]
    public List<string> dropItems;

    public DropSourceItem()
    {
        // Starting with an empty list means locally built instances, such as LoadValue's
        // placeholder, never have a null dropItems.
        dropItems = new List<string>();
    }
}

/// <summary>
/// Server reply to a DropGuideReq for one item name.
/// </summary>
[ProtoBuf.ProtoContract()]
public sealed class DropGuideResp
{
    [ProtoBuf.ProtoMember(1, IsRequired=true)]
    public string itemName;

    [ProtoBuf.ProtoMember(2, IsRequired=true)]
    public int count;

    [ProtoBuf.ProtoMember(3, IsRequired=true)]
    public List<DropSourceItem> dropSourceItems;

    public DropGuideResp()
    {
        dropSourceItems = new List<DropSourceItem>();
    }

    /// <summary>
    /// Returns the first source whose status is 2, 3 or 4, or null if none match; entries are
    /// checked in list order.
    /// </summary>
    public DropSourceItem FindUnlockedItem()
    {
        foreach (var item in dropSourceItems)
        {
            if (item.dropSource.status == 2 || item.dropSource.status == 3 || item.dropSource.status == 4) return item;
        }

        return null;
    }
}

/// <summary>
/// UI fields are public but are assigned by InitOther from the container components.
/// </summary>
public sealed class dropguideUIManager : UIManager 
{
    public UISprite icon;
    public UISprite frame;

    public UISprite soul;
    public UISprite jinengshu;

    public UILabel title;
    public UILabel count;
    public DropGuideList dropGuideList;

    public GameObject mainWindow;
    public GameObject detailWindow;
    public UILabel detailTitle;
    public UILabel xiaoguanTitle;
    public UILabel leaveCount;
    public DropItemList itemList;

    public UIButton saoDang;
    public UIButton qianWang;

    public UIButton closeLeft;
    public UIButton closeRight;

    protected override string groupName
    {
        get
        {
            return "DropGuide";
        }
    }

    /// <summary>
    /// resp is kept so DoUpdate can redraw without a new request; current is the source last
    /// clicked in OnDetail and is read by the sweep and challenge handlers.
    /// </summary>
    DropGuideResp resp;
    string itemName;
    int needCount;
    DropSourceItem current;
    /// <summary>
    /// Caller-supplied refresh action from pars[2]; DoUpdate does nothing if it is null.
    /// </summary>
    Action UpdateValue;

    /// <summary>
    /// Fields are bound by index into each container, so the container order in the prefab must
    /// match these assignments.
    /// </summary>
    protected override void InitOther()
    {
        ShowWindowAni = true;
        BackWindowAni = true;
        ShowShadow = true;
        resetTopWindow = true;

        var labels = GetComponent<UILabelContainer>().labels;
        var pars = GetComponent<GameObjectContainer>().pars;
        var buttons = GetComponent<UIButtonContainer>().buttons;
        var sprites = GetComponent<UISpriteContainer>().sprites;

        icon = sprites[0];
        frame = sprites[1];

        soul = sprites[2];
        jinengshu = sprites[3];

        title = labels[0];
        count = labels[1];
        dropGuideList = pars[0].AddComponent<DropGuideList>();
        mainWindow = pars[1];
        detailWindow = pars[2];
        detailTitle = labels[2];
        xiaoguanTitle = labels[3];
        leaveCount = labels[4];
        itemList = pars[3].AddComponent<DropItemList>();
        saoDang = buttons[0];
        qianWang = buttons[1];

        closeLeft = buttons[2];
        closeRight = buttons[3];

        // Clicks in the source list go to OnDetail.
        dropGuideList.OnDetailClick = OnDetail;
        
    }

    //掉落item点击事件
    void OnDetail(DropSourceItem item)
    {
        // A null item skips all branches and only reaches Reposition(null), which hides the detail
        // panel.
        if (item != null)
        {
            //副本 vip 商店商城
            if (item.dropSource.type == (int)EDropType.shangcheng ||
                item.dropSource.type == (int) EDropType.vipbuycoin)
            {
                // Store and VIP coin sources never open the detail panel: they check unlock level
                // first, then close this window and open the store.
                var playerInfo = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
                var sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
                var levelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;

                //未达到开放等级
                if ((item.dropSource.type == (int)EDropType.vipbuycoin && (playerInfo.Level < sysInfo.unlockPvpLadderLevel || levelId < sysInfo.unlockPvpLadderLevelId))
                    || (item.dropSource.type == (int)EDropType.shangcheng && playerInfo.Level < sysInfo.unlockLilianLevel))
                {
                    SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("guideStatus_1"), 2, 0.5f);
                    return;
                }

                // Store tab argument: "gcbz" for shangcheng sources, "jjc" for vipbuycoin.
                var param = item.dropSource.type == (int)EDropType.shangcheng ? "gcbz" : "jjc";
                // The store opens inside the ReturnBack callback, so this window has closed first.
                ReturnBack(gameObject, () =>
                               {
                                   var uiManager = SingletonBehaviour<UIController>.instance.uiManager;
                                   //返回商店
                                   ShowWindowWithOthersHide(uiManager.gameObject, "ui_win_store", new object[] { param }, true, null);
                               });

                return;
            }

            //出现详细信息
            current = item;

            // Invalid sources return before Reposition, so the layout is left as it was, though
            // current has already changed.
            if(item.dropSource.status == (int)EDropStatusType.invalid) return;

            //也需要有警告提示
            if (item.dropSource.status == (int)EDropStatusType.lock_before || item.dropSource.status == (int) EDropStatusType.lock_require)
            {
                // Locked sources only show the floating warning; Reposition below then hides the
                // detail panel because these statuses fall into its first branch.
                SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("guideStatus_1"), 2, 0.5f);
            }
            else
            {
                // Detail fill: titles, remaining attempts (filled asynchronously for some types),
                // then the drop list, which is repositioned after being updated.
                detailTitle.text = dropGuideItem.DropTitle(item);
                xiaoguanTitle.text = dropGuideItem.DropXiaoGuanTitle(item);
                BindLeaveCount(item.dropSource);
                itemList.UpdateList(item.dropItems, 0);
                itemList.Reposition();

                detailWindow.SetActive(true);

                // Only x changes; y and z of the go button are kept.
                var transform = qianWang.transform.localPosition;

                // qunxiong and hengsao sources have no sweep, so that button is hidden and the go
                // button is centred at x 0 instead of 62.
                if (item.dropSource.type == (int) EDropType.qunxiong || item.dropSource.type == (int) EDropType.hengsao)
                {
                    saoDang.gameObject.SetActive(false);
                    qianWang.transform.localPosition = new Vector3(0, transform.y, transform.z);

                }
                else
                {
                    saoDang.gameObject.SetActive(true);
                    qianWang.transform.localPosition = new Vector3(62, transform.y, transform.z);

                    // Sweep looks enabled for lock_over3 and unlock_over3, but OnSaoDangClick only
                    // proceeds for unlock_over3 and shows "saodangthreestar" otherwise.
                    if (item.dropSource.status == (int)EDropStatusType.lock_over3 || item.dropSource.status == (int)EDropStatusType.unlock_over3)
                    {
                        ButtonHelper.SetButtonEnabledOrange(saoDang, true, false);
                    }
                    else
                    {
                        ButtonHelper.SetButtonEnabledOrange(saoDang, false, true);
                    }
                }
            }
        }

        // Runs for every path that gets this far, including a null item.
        Reposition(item);
    }

    //第一次显示
    void LoadValue(DropGuideResp resp)
    {
        //type skill,jinengshu
        if (resp.itemName.StartsWith("skill_"))
        {
            // The skill-book badge is shown only for skill_ items, with a sprite chosen by break
            // level.
            jinengshu.gameObject.SetActive(true);
            var breakLevel = ResTableFullNameWrapper.GetIntItem("skill_mat", resp.itemName, "breakLevel");
            jinengshu.spriteName = string.Format("ui_com_jinengshu{0}", breakLevel);
        }
        else
        {
            jinengshu.gameObject.SetActive(false);
        }


        //type soul, chip
        var color = DropHelper.DropColor(resp.itemName);
        // soul_ items use a head frame with 0 instead of the drop colour; the soul badge shows for
        // soul_ and chip_ items.
        if (resp.itemName.StartsWith("soul_"))
        {
            soul.gameObject.SetActive(true);
            StarHelper.BindHeadFrame(frame, 0, true);
        }
        else
        {
            soul.gameObject.SetActive(resp.itemName.StartsWith("chip_"));
            StarHelper.BindItemFrame(frame, color, true);
        }

        AtlasHelper.BindDropSprite(icon, resp.itemName, true);
        title.text = DropHelper.DropTitle(resp.itemName);

        // The owned count is looked up by the itemName field from DoInitShow, not by
        // resp.itemName.
        var menge = SingletonBehaviour<HttpWrapper>.instance.GetPackageItemIncludeSoul(itemName);

        // A needCount of 0 shows only the owned count through the "dropCount" text.
        if(needCount == 0)
        {
            count.text = string.Format(Localization.instance.Get("dropCount"), menge != null ? menge.count : 0);
        }
        else
        {
            //需要的颜色
            string format;
            // Red count when nothing is owned or too few, green when enough: owned 3, needed 5
            // gives "[ff0000]3[-][c0e3ad]/5[-]"; owned 5 gives "[26ad3c]5/5[-]".
            if (menge == null || menge.count == 0)
            {
                format = "[ff0000]{0}[-][c0e3ad]/{1}[-]";
            }
            else if (menge.count < needCount)
            {
                format = "[ff0000]{0}[-][c0e3ad]/{1}[-]";
            }
            else
            {
                format = "[26ad3c]{0}/{1}[-]";
            }
            count.text = string.Format(format, menge != null ? menge.count : 0, needCount);
        }

        // An empty reply gets one placeholder with status -1 and type 0, so the list still shows a
        // row; after that the list is not empty, so a later LoadValue call from DoUpdate does not
        // add a second one.
        if(resp.dropSourceItems.Count == 0)
        {
            resp.dropSourceItems.Add(new DropSourceItem() { dropSource = new DropTableItem() { status = -1 } });
        }

        dropGuideList.UpdateList(resp.dropSourceItems, 0);

        //默认选中两个满足解锁
        if (resp.dropSourceItems.Exists(val=>(val.dropSource.status==(int)EDropStatusType.lock_over3 || val.dropSource.status==(int)EDropStatusType.unlock_over3 || val.dropSource.status == (int)EDropStatusType.unlock_nopower) && val.dropSource.type != (int)EDropType.shangcheng && val.dropSource.type != (int)EDropType.vipbuycoin))
        {
            // Any matching entry triggers this, but the list always selects the first entry.
            dropGuideList.CheckedValue = resp.dropSourceItems[0];
        }

        // The first unlocked source opens its detail at once unless it is a store type or invalid
        // or locked.
        var ar = resp.FindUnlockedItem();
        if( ar != null 
            && ar.dropSource.type != (int)EDropType.shangcheng 
            && ar.dropSource.type != (int)EDropType.vipbuycoin
            && ar.dropSource.status!=(int)EDropStatusType.invalid
            && ar.dropSource.status!=(int)EDropStatusType.lock_before
            && ar.dropSource.status!=(int)EDropStatusType.lock_require)
        {
            OnDetail(resp.FindUnlockedItem());
        }

        // Lays out for the same source OnDetail was given; when no source qualified, this hides
        // the detail panel.
        Reposition(ar);
    }

    void Reposition(DropSourceItem sourceItem)
    {
        // No detail panel when there is no source, a store type, or an invalid or locked status:
        // main panel centred and the left close button shown.
        if (sourceItem == null || sourceItem.dropSource.type == (int)EDropType.shangcheng || sourceItem.dropSource.type == (int)EDropType.vipbuycoin || sourceItem.dropSource.status == (int)EDropStatusType.invalid || sourceItem.dropSource.status == (int)EDropStatusType.lock_before
            || sourceItem.dropSource.status == (int)EDropStatusType.lock_require)
        {
            closeLeft.gameObject.SetActive(true);
            closeRight.gameObject.SetActive(false);

            detailWindow.SetActive(false);
            mainWindow.transform.localPosition = Vector3.zero;
        }
        else
        {
            closeLeft.gameObject.SetActive(false);
            closeRight.gameObject.SetActive(true);

            // With the detail panel showing, the main panel moves to (-127, 16, 0) and the right
            // close button is used.
            mainWindow.transform.localPosition = new Vector3(-127, 16, 0);
        }
    }

    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        // pars must hold the item name (string), the needed count (int) and a refresh Action in
        // this order; a different type makes the cast throw InvalidCastException.
        itemName = (string)pars[0];
        needCount = (int)pars[1];
        UpdateValue = (Action)pars[2];
        current = null;

        // LoadValue and onFinished run only after both the server reply and the asset caching
        // finish.
        SingletonBehaviour<HttpWrapper>.instance.DropGuide(itemName, resp =>
            {
                this.resp = resp;

                List<string> assets = new List<string>();
                assets.Add("ui_item_dropguide");
                assets.Add("ui_item_drop");

                SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
                {
                    LoadValue(this.resp);

                    if(onFinished != null)
                    {
                        onFinished();
                    }
                }, assets.ToArray());
            }, null);
    }

    protected override void DoShowUI()
    {
        base.DoShowUI();
        // The source list is repositioned every time the window is shown.
        dropGuideList.Reposition();
    }

    protected override void DoAfterEnable()
    {
        //所有弹出窗口均理应支持点击阴影退出
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }

    void OnCloseBtnClick(GameObject sender)
    {
        // ReturnBack here ignores sender, so any caller may pass any GameObject.
        ReturnBack(gameObject, null);
    }

    void OnBackBtnClick(GameObject sender)
    {
        OnCloseBtnClick(gameObject);
    }

    //更新资源(获得道具)
    void DoUpdate()
    {
        // Runs the caller's refresh, then redraws from the cached resp; the source list is not
        // requested again, only the owned count and header change.
        if(UpdateValue != null)
        {
            UpdateValue();
            LoadValue(resp);
        }
    }

    //扫荡操作
    void OnSaoDangClick(GameObject sender)
    {
        // Nothing happens until a source has been clicked.
        if (current == null) return;

        // Sweeping needs status unlock_over3 exactly; any other status shows the three-star hint.
        if(current.dropSource.status != (int)EDropStatusType.unlock_over3)
        {
            SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("saodangthreestar"), 2, 0.5f);
            return;
        }
        else
        {
            // Stops if the sweep check fails for a count of 1.
            if (!CheckStatusHelper.CheckSaodangling(null, 1)) return;

            if (current.dropSource.type == (int)EDropType.pve)
            {
                // pve sources parse both ids as ints; liezhuan keeps id1 as a name; any other type
                // does nothing.
                var id1 = int.Parse(current.dropSource.id1);
                var id2 = int.Parse(current.dropSource.id2);

                SingletonBehaviour<HttpWrapper>.instance.GetPVESaoDangInfo(id1, id2, resp =>
                {
                    // The sweep window opens only if the power check on the returned cost passes,
                    // and gets DoUpdate as its callback.
                    if (SingletonBehaviour<TopWindowContent>.instance.CheckPower(resp.power))
                    {
                        Action callback = DoUpdate;
                        ShowWindow(sender, "ui_win_saodang", new object[] { ESaodangType.pve, resp, callback }, true);
                    }
                }, null);
            }
            else if (current.dropSource.type == (int)EDropType.liezhuan)
            {
                var liezhuanWujiang = current.dropSource.id1;
                var id2 = int.Parse(current.dropSource.id2);

                SingletonBehaviour<HttpWrapper>.instance.GetLieZhuanSaoDangInfo(liezhuanWujiang, id2, resp =>
                {
                    if (SingletonBehaviour<TopWindowContent>.instance.CheckPower(resp.power))
                    {
                        Action callback = DoUpdate;
                        // The liezhuan sweep window also receives the liezhuan name as a fourth
                        // argument.
                        ShowWindow(sender, "ui_win_saodang", new object[] { ESaodangType.liezhuan, resp, callback, liezhuanWujiang }, true);
                    }

                }, null);
            }
                
        }
    }

    //挑战操作
    void OnTiaoZhanClick(GameObject sender)
    {
        if (current == null) return;
        
        // This window closes first; the callback reads current when it runs and opens the window
        // for its source type, and unlisted types open nothing.
        ReturnBack(gameObject, () =>
	    {
	        if (current.dropSource.type == (int)EDropType.pve)
	        {
	            var id1 = int.Parse(current.dropSource.id1);
	            var id2 = int.Parse(current.dropSource.id2);
	            // pve, pvp and gcbz pass false as the last argument and the others pass true.
	            ShowWindowWithOthersHide(gameObject, "ui_win_pve", new object[] { id1, id2 }, false);
	        }
	        else if (current.dropSource.type == (int)EDropType.qunxiong)
	        {
	            var id1 = int.Parse(current.dropSource.id1);
	            var id2 = int.Parse(current.dropSource.id2);
	            ShowWindowWithOthersHide(gameObject, "ui_win_qunxiong", new object[] { id1, id2 }, true);
	        }
            else if (current.dropSource.type == (int)EDropType.hengsao)
            {
                var id1 = int.Parse(current.dropSource.id1);
                var id2 = int.Parse(current.dropSource.id2);
                ShowWindowWithOthersHide(gameObject, "ui_win_hengsao", new object[] { id1, id2 }, true);
            }
	        else if (current.dropSource.type == (int)EDropType.liezhuan)
	        {
	            var liezhuanWujiang = current.dropSource.id1;
	            var id2 = int.Parse(current.dropSource.id2);
	            ShowWindowWithOthersHide(gameObject, "ui_win_liezhuan", new object[] { liezhuanWujiang, id2 }, true);
	        }
	        else if (current.dropSource.type == (int)EDropType.jingjichang)
	        {
	            ShowWindowWithOthersHide(gameObject, "ui_win_pvp", new object[] {}, false);
	        }
	        else if (current.dropSource.type == (int)EDropType.gcbz)
	        {
	            ShowWindowWithOthersHide(gameObject, "ui_win_alwaysattack", new object[] {}, false);
	        }

	        return;
	    });
    }

    //请求剩余次数
    void BindLeaveCount(DropTableItem dropSource)
    {
        var loc = Localization.instance;
        // Fills the remaining/total attempts label: pve, liezhuan, jingjichang and gcbz set it
        // when a server reply arrives, qunxiong and hengsao set it right away from data
        // HttpWrapper returns, using only id1.
        if (dropSource.type == (int)EDropType.pve)
        {
            var id1 = int.Parse(dropSource.id1);
            var id2 = int.Parse(dropSource.id2);
            SingletonBehaviour<HttpWrapper>.instance.GetPVESaoDangInfo(id1, id2, resp =>
                {
                    leaveCount.text = string.Format(loc.Get("dropguideleavecount"), resp.leaveCount, resp.totalCount);
                }, null);
        }
        else if (dropSource.type == (int)EDropType.liezhuan)
        {
            var liezhuanWujiang = dropSource.id1;
            var id2 = int.Parse(dropSource.id2);
            SingletonBehaviour<HttpWrapper>.instance.GetLieZhuanSaoDangInfo(liezhuanWujiang, id2, resp =>
                {
                    leaveCount.text = string.Format(loc.Get("dropguideleavecount"), resp.leaveCount, resp.totalCount);
                },null);
        }
        else if (dropSource.type == (int)EDropType.qunxiong)
        {
            var id1 = int.Parse(dropSource.id1);

            var qun = SingletonBehaviour<HttpWrapper>.instance.GetQunXiongDaGuanInfo(id1);
            leaveCount.text = string.Format(loc.Get("dropguideleavecount"), qun.leaveCount, qun.totalCount);
        }
        else if (dropSource.type == (int)EDropType.hengsao)
        {
            var id1 = int.Parse(dropSource.id1);

            var qun = SingletonBehaviour<HttpWrapper>.instance.GetHengSaoDaGuanInfo(id1);
            leaveCount.text = string.Format(loc.Get("dropguideleavecount"), qun.leaveCount, qun.totalCount);
        }
        else if (dropSource.type == (int)EDropType.jingjichang)
        {
            SingletonBehaviour<HttpWrapper>.instance.GetPVPInfo(resp =>
                {
                    leaveCount.text = string.Format(loc.Get("dropguideleavecount"), resp.leaveCount, resp.totalCount);
                }, null);
        }
        else if (dropSource.type == (int)EDropType.gcbz)
        {
            SingletonBehaviour<HttpWrapper>.instance.InitAlwaysAttack(resp =>
                {
                    // Remaining gcbz attempts are the VIP daily allowance minus today's count,
                    // e.g. 10 - 3 shows 7 over totalCount.
                    leaveCount.text = string.Format(loc.Get("dropguideleavecount"), SingletonBehaviour<HttpWrapper>.instance.SysInfo.CurrentVIPLevelInfo.alwaysAttackCount - resp.alwaysAttackInfo.todayCount, resp.alwaysAttackInfo.totalCount);
                }, null);
                
        }
        
        else
        {
            // Other source types have no attempt count, so the label is cleared.
            leaveCount.text = string.Empty;
        }
    }
}
