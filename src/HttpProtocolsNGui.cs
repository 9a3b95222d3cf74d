/*
 * Defines the protobuf-net messages for store traffic and the store screen that shows one
 * currency's shop at a time. DoInitShow picks the store type (yuanbao by default) and caches the
 * UI atlases. Once they are cached, LoadTab sets tab visibility and LoadPackageItems fills the
 * sell panel. A tab change, or a direct call, runs OnPageChanged, which maps a tab index to
 * curType, reloads the refresh schedule and asks the server for the list; initList then draws it.
 * Buying goes through ClickOnItem, which stores currentItem, and then OnconfirmBuyBtnClick. The
 * shared fields curType, storeResp, refreshItems and currentItem tie these steps together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

//人是否在军团
[ProtoContract]
public sealed class IsInLegionResp
{
    /// <summary>
    /// Read by InitJudgeIsInLegion and JudgeIsShowJt to show or hide the jt and jg tabs.
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
    public bool isInLegion;
}

//商店
//取商店信息
[ProtoContract]
public sealed class StoreReq
{
    [ProtoMember(1, IsRequired = true)]
    public string typeId;
}

[ProtoContract]
public sealed class StoreItem
{
    /// <summary>
    /// Sent to buyStoreItem and put into the consume log key, as in "BuyStoreItem_{id}".
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
    public int id;
    [ProtoMember(2, IsRequired = true)]
    public string typeId;
    [ProtoMember(3, IsRequired = true)]
    public string itemId;
    /// <summary>
    /// The cost checked before buying is price times count, paid in the store's own currency.
    /// </summary>
    [ProtoMember(4, IsRequired = true)]
    public int price;
    [ProtoMember(5, IsRequired = true)]
    public int count;
    [ProtoMember(6, IsRequired = true)]
    public int disCount;
    /// <summary>
    /// When set, ClickOnItem shows a sold-out message instead of opening the detail panel.
    /// </summary>
    [ProtoMember(7, IsRequired = true)]
    public bool isBought;
	/// <summary>
	/// Holds a stage number: the tens part selects the chapter and the units part selects the stage
	/// inside it, each shifted by one. The item is locked while CurrentLevelId is less than or
	/// equal to this value.
	/// </summary>
	[ProtoMember(8, IsRequired = true)]
    public int levelId;

    /// <summary>
    /// Copies only the fields tagged 1 to 8; researchType is not copied.
    /// </summary>
    public void CopyFrom(StoreItem sou)
    {
        id = sou.id;
        typeId = sou.typeId;
        itemId = sou.itemId;
        price = sou.price;
        count = sou.count;
        disCount = sou.disCount;
        isBought = sou.isBought;
        levelId = sou.levelId;
    }
    /// <summary>
    /// Its protobuf tag, not its place after the method, decides where it sits in the wire order.
    /// </summary>
    [ProtoMember(9, IsRequired = true)] public int researchType;
}

[ProtoContract]
public sealed class StoreRefreshItem
{
    /// <summary>
    /// Matched against a store type so the refresh entries can be filtered per store.
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
    public string typeId;
    /// <summary>
    /// A value above zero marks a pending refresh today. AutoRefresh reloads the list once this
    /// value drops below zero.
    /// </summary>
    [ProtoMember(2, IsRequired = true)]
    public long time;
    /// <summary>
    /// Shown after the localized "today" or "tomorrow" text in nextAutoRefresh.
    /// </summary>
    [ProtoMember(3, IsRequired = true)]
    public string timeStr;
}

//购买商品
[ProtoContract]
public sealed class StoreBuyItemReq
{
    [ProtoMember(1, IsRequired = true)]
    public int id;
}

//购买商品返回
[ProtoContract]
public sealed class StoreBuyItemResp
{
    [ProtoMember(1, IsRequired = true)]
    public bool success;
    [ProtoMember(2, IsRequired = true)]
    public PlayerInfo playerInfo;
    [ProtoMember(3, IsRequired = true)]
    public PackageItemInfo item;
    [ProtoMember(4, IsRequired = true)]
    public WuJiangBase info;
    [ProtoMember(5, IsRequired = true)]
    public StoreItem storeItem;
    [ProtoMember(6, IsRequired = true)]
    public FightSoulItem fightSoulItem;
    [ProtoMember(7, IsRequired = true)]
    public PackageItemInfo secretItem;
    [ProtoMember(8, IsRequired = true)] public int resultCode;
}

//商店刷新返回
[ProtoContract]
public sealed class StoreRefreshResp
{
    [ProtoMember(1, IsRequired = true)]
    public bool success;
    [ProtoMember(2, IsRequired = true)]
    public PlayerInfo playerInfo;
    /// <summary>
    /// Replaces the current store data in OnRefreshBtnClick, but only when success is true.
    /// </summary>
    [ProtoMember(3, IsRequired = true)]
    public StoreResp storeResp;
}

/// <summary>
/// Store screen controller. It binds prefab widgets by index, switches between currency stores, and
/// handles buying, refreshing and bulk-selling of exchange items.
/// </summary>
public sealed class storeUIManager : BaseUIManager
{
    /// <summary>
    /// These type keys are sent to InitStore and RefreshStore. They also form localization keys,
    /// such as "store_title_jjc" and "store_type_jjc".
    /// </summary>
    public const string TYPE_YUANBAO = "yuanbao";
    public const string TYPE_JJC = "jjc";
    public const string TYPE_GCBZ = "gcbz";
    public const string TYPE_WZ = "wz";
    public const string TYPE_JT = "jt";
    public const string TYPE_JG = "jg";
    public const string TYPE_HB = "hb";
    public const string TYPE_SM = "shenmi";
    /// <summary>
    /// A static initializer runs once, before the type is first used. It reads the HttpWrapper
    /// singleton at that moment, so later changes to the icon there are not reflected here.
    /// </summary>
    public static string ICON_SM = SingletonBehaviour<HttpWrapper>.instance.SecretStoreMoneyIcon;

    /// <summary>
    /// Sprite names that MoneyIcon and RefreshMoneyIcon return for each currency type.
    /// </summary>
    public const string ICON_YUANBAO = "ui_com_yuanbao1";
    public const string ICON_JJC = "ui_com_rongyu1";
    public const string ICON_GCBZ = "ui_com_shengwang1";
    public const string ICON_WZ = "ui_com_wangzhe0";
    public const string ICON_JT = "ui_com_gongxian";
    public const string ICON_JG = "ui_com_jungong";
    public const string ICON_HB = "ui_com_cailiao77";

    public StoreItemList storeItemList;

    public UILabel typeVal;
    public UILabel typeLabel;
    public UISprite typeIcon;

    public UILabel refreshMoney;
    public UISprite refreshIcon;
    public UILabel nextAutoRefresh;

    public StoreDetailProp detailProp;

    public PackageItemScrollList packageItemList;
    public UILabel totalSilver;
    public UIPanel sellItemsPanel;

    public UIPageItem yuanbaoTab;
    public UIPageItem jjcTab;
    public UIPageItem gcbzTab;
    public UIPageItem wzTab;
    public UIPageItem jtTab;
    public UIPageItem jgTab;
    public UIPageItem hbTab;

    public UIPageTable pageTable;

    public UI3DFX jiantoushang;
    public UI3DFX jiantouxia;
    public UILabel title;

    IResTable itemsRes;
    /// <summary>
    /// The active store type. DoInitShow and OnPageChanged set it, and MoneyVal, MoneyIcon, the
    /// title and the buy flow all read it.
    /// </summary>
    string curType;
    /// <summary>
    /// Stays null until the first LoadList or refresh answer arrives. RefreshMoneyIcon,
    /// RefreshMoneyVal and initList dereference it.
    /// </summary>
    StoreResp storeResp;
    /// <summary>
    /// Starts out empty so the Count check in DoShowUI works before LoadPackageItems has run.
    /// </summary>
    List<PackageItemInfo> packageItems = new List<PackageItemInfo>();
    /// <summary>
    /// Set per type in OnPageChanged. initList reads element 0 when no entry has a positive time,
    /// so it must not be empty then.
    /// </summary>
    List<StoreRefreshItem> refreshItems;
    /// <summary>
    /// The received-item view created after a purchase. ClickOnItem hides it on the next click.
    /// </summary>
    GameObject viewObj;

    /// <summary>
    /// Used as the cache group for the atlas assets loaded in DoInitShow.
    /// </summary>
    protected override string groupName { get { return "Store"; } }

    /// <summary>
    /// Wires fields by fixed positions in the component containers, so the list order in the prefab
    /// must match these indexes. Three game objects get their list and detail components added
    /// here. The callbacks are hooked up last.
    /// </summary>
    protected override void InitOther()
    {
        resetTopWindow = true;

        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
        List<UIPanel> panels = GetComponent<UIPanelContainer>().panels;
        List<GameObject> gos = GetComponent<GameObjectContainer>().pars;
        List<UIPageItem> pageItems = GetComponent<UIPageItemContainer>().pageItems;
        List<UIPageTable> tables = GetComponent<UIPageTableContainer>().pageTables;
        List<UI3DFX> uiFx = GetComponent<UI3DFxContainer>().ui3dFx;

        storeItemList = gos[4].AddComponent<StoreItemList>();
        typeVal = labels[0];
        typeLabel = labels[1];
        typeIcon = sprites[0];
        detailProp = gos[5].AddComponent<StoreDetailProp>();
        packageItemList = gos[6].AddComponent<PackageItemScrollList>();
        totalSilver = labels[2];
        sellItemsPanel = panels[0];

        yuanbaoTab = pageItems[0];
        jjcTab = pageItems[1];
        gcbzTab = pageItems[2];
        wzTab = pageItems[3];
        jtTab = pageItems[4];
        jgTab = pageItems[5];
        hbTab = pageItems[6];

        pageTable = tables[0];

        refreshMoney = labels[3];
        refreshIcon = sprites[1];
        nextAutoRefresh = labels[4];
        jiantoushang = uiFx[0];
        jiantouxia = uiFx[1];
        title = labels[5];

        // Selecting a tab calls OnPageChanged with that tab's index.
        pageTable.doOnShow = OnPageChanged;
        storeItemList.OnDetailClick = ClickOnItem;
    }

    protected override void DoEnable()
    {
        base.DoEnable();
        
        // Lets top-window refreshes update the currency label. DeActive unbinds it by passing
        // null.
        SingletonBehaviour<TopWindowContent>.instance.BindUpdateOther(UpdateValue);
    }

    protected override void DeActive()
    {
        SingletonBehaviour<TopWindowContent>.instance.BindUpdateOther(null);
        // The coroutine was started by name, and Unity's string overload of StopCoroutine only
        // stops coroutines started by name.
        StopCoroutine("AutoRefresh");
    }

    protected override void DoShowUI()
    {
        base.DoShowUI();

        // Only the sell list needs repositioning on show, and only when it has entries.
        if (packageItems.Count > 0)
        {
            packageItemList.Reposition();
        }
    }

    void PlayJianTouFx()
    {
        // The arrow effects run only for more than ten items. With 11 items both arrows play; with
        // 10 both stop.
        if (storeItemList.Data.Length > 10)
        {
            if (!jiantoushang.IsPlaying)
            {
                jiantoushang.Play(null);
            }
            if (!jiantouxia.IsPlaying)
            {
                jiantouxia.Play(null);
            }
        }
        else
        {
            jiantoushang.Stop();
            jiantouxia.Stop();
        }
    }

    /// <summary>
    /// When args are given, objs[0] must be a string or the cast throws. With no args the yuanbao
    /// store opens. The tab, hint and package setup waits until the atlases are cached, and
    /// onFinished is called after it.
    /// </summary>
    protected override void DoInitShow(object[] objs, Action onFinished)
    {
        if (objs.Length > 0)
        {
            curType = (string)objs[0];
        }
        else
        {
            curType = TYPE_YUANBAO;
        }
        // The item table is fetched once and reused on later shows.
        if (itemsRes == null)
        {
            itemsRes = ResTableContainer.Get("item");
        }
        List<string> atlas = new List<string>();
        AddAsset(atlas, "ui_item_store", "ui_item_package");
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, delegate
        {
            detailProp.gameObject.SetActive(false);
            LoadTab();
            LoadHint();
            LoadPackageItems();

            onFinished();
        }, atlas.ToArray());
    }

    /// <summary>
    /// Four branches set the initial tab state. Then the unlock checks at the end override
    /// visibility for the jjc, gcbz, wz and hb tabs in every branch. For example, a player below
    /// unlockWangZheLevel loses the wz tab even if the wz store was requested.
    /// </summary>
    void LoadTab()
    {
        // The answer arrives asynchronously, so it can hide the jt and jg tabs after the branch
        // below has shown them.
        InitJudgeIsInLegion();
        if(curType == TYPE_JT  || curType == TYPE_JG) 
        {
            pageTable.gameObject.SetActive(true);
			jtTab.gameObject.SetActive(true);
			jgTab.gameObject.SetActive(true);
			if (curType == TYPE_JT)
			{
				jtTab.OnChecked(true);
				jgTab.OnChecked(false);
			}
            else 
            {
                jtTab.OnChecked(false);
                jgTab.OnChecked(true);
            }
		}
		else if(curType == TYPE_HB)
		{
			// The HB store skips the page table and loads through index 6 directly. The first six
			// tabs are unchecked, and hbTab's checked state is left as it was.
			OnPageChanged(6, gameObject);
			yuanbaoTab.OnChecked(false);
			jjcTab.OnChecked(false);
			gcbzTab.OnChecked(false);
			wzTab.OnChecked(false);
			jtTab.OnChecked(false);
			jgTab.OnChecked(false);
		}
		else if(curType == TYPE_SM)
		{
            // The secret store has no tab field and is loaded through index 7 directly.
            OnPageChanged(7, gameObject);
			yuanbaoTab.OnChecked(false);
			jjcTab.OnChecked(false);
			gcbzTab.OnChecked(false);
			wzTab.OnChecked(false);
			jtTab.OnChecked(false);
			jgTab.OnChecked(false);
		}
        else
        {
            pageTable.gameObject.SetActive(true);
            yuanbaoTab.gameObject.SetActive(true);
            jjcTab.gameObject.SetActive(true);
            gcbzTab.gameObject.SetActive(true);
            wzTab.gameObject.SetActive(true);
            // Any type outside these four, and outside the branches above, leaves every tab
            // unchecked here.
            if (curType == TYPE_YUANBAO || curType == TYPE_JJC || curType == TYPE_GCBZ || curType == TYPE_WZ)
            {
                yuanbaoTab.OnChecked(curType == TYPE_YUANBAO);
                jjcTab.OnChecked(curType == TYPE_JJC);
                gcbzTab.OnChecked(curType == TYPE_GCBZ);
                wzTab.OnChecked(curType == TYPE_WZ);
            }
        }
        
        PlayerInfo playerInfo = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
        SysInfo sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        int openId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;

        // The jjc and gcbz tabs share one unlock rule, which needs both the player level and the
        // current level id.
        jjcTab.gameObject.SetActive(playerInfo.Level >= sysInfo.unlockPvpLadderLevel && openId >= sysInfo.unlockPvpLadderLevelId);
        gcbzTab.gameObject.SetActive(playerInfo.Level >= sysInfo.unlockPvpLadderLevel && openId >= sysInfo.unlockPvpLadderLevelId);
        wzTab.gameObject.SetActive(playerInfo.Level >= sysInfo.unlockWangZheLevel);
		hbTab.gameObject.SetActive(playerInfo.Level >= sysInfo.unLockHuBaoLevel && openId >= sysInfo.unLockHuBaoLevelId);
    }

	void InitJudgeIsInLegion(){
		ServerAccept accept = new ServerAccept();
		// The endpoint string must match the server's name exactly as spelled here.
		SingletonBehaviour<HttpWrapper>.instance.HttpRequest<ServerAccept, IsInLegionResp>("IsInLgeion", accept, (IsInLegionResp resp) =>
		{
			if(resp.isInLegion){
				jtTab.gameObject.SetActive(true);
				jgTab.gameObject.SetActive(true);
			}else{
				jgTab.gameObject.SetActive(false);
				jtTab.gameObject.SetActive(false);
			}
		}, null);
	}

    void LoadPackageItems()
    {
        // Only package items whose id starts with this prefix count as sellable. The total is the
        // sum of price times count; for example, stacks of 3×50 and 1×200 give 350.
        packageItems = SingletonBehaviour<HttpWrapper>.instance.GetPackageItems(item => item.itemId.StartsWith("item_xiaohao_huanqian"));
        if (packageItems.Count > 0)
        {
            sellItemsPanel.gameObject.SetActive(true);
            packageItemList.UpdateList(packageItems, 0);
            int total = 0;
            foreach (PackageItemInfo item in packageItems)
            {
                total += item.price * item.count;
            }
            totalSilver.text = total.ToString();
        }
        else
        {
            sellItemsPanel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// storeResp is set before initList because initList reads the refresh cost and type from it.
    /// </summary>
    void LoadList()
    {
        SingletonBehaviour<HttpWrapper>.instance.InitStore(curType, delegate(StoreResp resp)
        {
            storeResp = resp;
            initList(storeResp.items);
        }, null);
    }

    //入口判断是否显示军团科技tab（收购\军工）
    void JudgeIsShowJt(int index){
        ServerAccept accept = new ServerAccept();
        SingletonBehaviour<HttpWrapper>.instance.HttpRequest<ServerAccept, IsInLegionResp>("IsInLgeion", accept, (IsInLegionResp resp) =>
		{
			if(resp.isInLegion){
                jtTab.gameObject.SetActive(true);
                jgTab.gameObject.SetActive(true);
			}else{
                // When the player is not in a legion, a tip is shown and the view falls back to
                // the yuanbao store (index 1). That reloads the list a second time.
                SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("legiontech_2"), 2f, 0.5f);
                OnPageChanged(1, gameObject);
                jgTab.gameObject.SetActive(false);
               jtTab.gameObject.SetActive(false);
			}
		}, null);
    }

    /// <summary>
    /// Indexes 1 to 8 map to store types; any other index keeps the previous curType. For the jt
    /// and jg tabs the list request goes out before the legion check answers. The AutoRefresh
    /// coroutine is restarted so it follows the new refresh schedule.
    /// </summary>
    void OnPageChanged(int index, GameObject target)
    {
        switch (index)
        {
            case 1:
                curType = TYPE_YUANBAO;
                break;
            case 2:
                curType = TYPE_JJC;
                break;
            case 3:
                curType = TYPE_GCBZ;
                break;
            case 4:
                curType = TYPE_WZ;
                break;
            case 5:
                curType = TYPE_JT;
                JudgeIsShowJt(index);
                break;
            case 6:
                curType = TYPE_HB;
                break;
			case 7:
                curType = TYPE_SM;
                break;

            case 8:
                curType = TYPE_JG;
                JudgeIsShowJt(index);
                break;
        }
        refreshItems = SingletonBehaviour<HttpWrapper>.instance.GetStoreRefreshItemList(curType);
        LoadList();
        StopCoroutine("AutoRefresh");
        StartCoroutine("AutoRefresh");
    }

    IEnumerator AutoRefresh()
    {
        // Follows the first entry with a positive time. If none exists, the loop never runs and
        // the coroutine ends at once.
        StoreRefreshItem item = refreshItems.Find(i => i.time > 0);
        while (item != null)
        {
            // This loop never changes item.time itself; it ends only when the value is below zero.
            // A time of exactly zero keeps it waiting.
            if (item.time < 0)
            {
                LoadList();
                break;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    void initList(List<StoreItem> items)
    {
        Localization l = Localization.instance;
        // For example, curType "jt" looks up "store_title_jt".
        title.text = l.Get("store_title_" + curType);
        typeVal.text = MoneyVal.ToString();
        typeIcon.spriteName = MoneyIcon;
        refreshIcon.spriteName = RefreshMoneyIcon;
        typeIcon.MakePixelPerfect();
        refreshIcon.MakePixelPerfect();
        refreshMoney.text = storeResp.refreshMoney.ToString();
        nextAutoRefresh.text = string.Empty;

        // The first entry with a positive time is shown as today's next refresh.
        foreach (StoreRefreshItem item in refreshItems)
        {
            if (item.time > 0)
            {
                nextAutoRefresh.text = l.Get("today") + item.timeStr;
                break;
            }
        }
        if (string.IsNullOrEmpty(nextAutoRefresh.text))
        {
            // With no refresh left today, the first entry's time is shown as tomorrow's.
            nextAutoRefresh.text = l.Get("tomorrow") + refreshItems[0].timeStr;
        }
        typeLabel.text = moneyTitle(curType);
        storeItemList.UpdateList(items, 0);
        storeItemList.Reposition();
        storeItemList.playFx();

        PlayJianTouFx(); 
    }

    /// <summary>
    /// Returns the jt icon for "jt" and for any type it does not recognise.
    /// </summary>
    string MoneyIcon
    {
        get
        {
            if (curType.Equals(TYPE_YUANBAO))
            {
                return ICON_YUANBAO;
            }
            else if (curType.Equals(TYPE_JJC))
            {
                return ICON_JJC;
            }
            else if (curType.Equals(TYPE_GCBZ))
            {
                return ICON_GCBZ;
            }
            else if (curType.Equals(TYPE_WZ))
            {
                return ICON_WZ;
            }
            else if (curType.Equals(TYPE_HB))
            {
                return ICON_HB;
            }
			else if (curType.Equals(TYPE_SM))
			{
				return ICON_SM;
			}
            else if (curType.Equals(TYPE_JG))
            {
                return ICON_JG;
            }
            return ICON_JT;
        }
    }

    /// <summary>
    /// Keyed by storeResp.refreshTypeId, which can differ from curType. This lets a store be
    /// refreshed with a different currency than the one it sells for.
    /// </summary>
    string RefreshMoneyIcon
    {
        get
        {
            if (storeResp.refreshTypeId.Equals(TYPE_YUANBAO))
            {
                return ICON_YUANBAO;
            }
            else if (storeResp.refreshTypeId.Equals(TYPE_JJC))
            {
                return ICON_JJC;
            }
            else if (storeResp.refreshTypeId.Equals(TYPE_GCBZ))
            {
                return ICON_GCBZ;
            }
            else if (storeResp.refreshTypeId.Equals(TYPE_WZ))
            {
                return ICON_WZ;
            }
            else if (storeResp.refreshTypeId.Equals(TYPE_HB))
            {
                return ICON_HB;
            }
			else if (storeResp.refreshTypeId.Equals(TYPE_SM))
			{
				return ICON_SM;
			}
            else if (storeResp.refreshTypeId.Equals(TYPE_JG))
            {
                return ICON_JG;
            }
            return ICON_JT;
        }
    }

    /// <summary>
    /// The player's balance in the current store's currency. For the secret store it is the count
    /// of a package item, or 0 if that item is absent. Unrecognised types fall back to jt.
    /// </summary>
    int MoneyVal
    {
        get
        {
            PlayerInfo playerInfo = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
            if (curType.Equals(TYPE_YUANBAO))
            {
                return playerInfo.gold;
            }
            else if (curType.Equals(TYPE_JJC))
            {
                return playerInfo.honor;
            }
            else if (curType.Equals(TYPE_GCBZ))
            {
                return playerInfo.popularity;
            }
            else if (curType.Equals(TYPE_WZ))
            {
                return playerInfo.moneyWZ;
            }
            else if (curType.Equals(TYPE_HB))
            {
                return playerInfo.hb;
            }
            else if (curType.Equals(TYPE_JG))
            {
                return playerInfo.jg;
            }
			else if(curType.Equals(TYPE_SM))
			{
				PackageItemInfo itemInfo = SingletonBehaviour<HttpWrapper>.instance.GetPackageItem(SingletonBehaviour<HttpWrapper>.instance.SecretStoreMoneyId);
				if(itemInfo != null)
					return itemInfo.count;
				else
					return 0;
			}
            return playerInfo.jt;
        }
    }

    /// <summary>
    /// The same mapping keyed by refreshTypeId. OnRefreshBtnClick checks it against the refresh
    /// cost.
    /// </summary>
    int RefreshMoneyVal
    {
        get
        {
            PlayerInfo playerInfo = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
            if (storeResp.refreshTypeId.Equals(TYPE_YUANBAO))
            {
                return playerInfo.gold;
            }
            else if (storeResp.refreshTypeId.Equals(TYPE_JJC))
            {
                return playerInfo.honor;
            }
            else if (storeResp.refreshTypeId.Equals(TYPE_GCBZ))
            {
                return playerInfo.popularity;
            }
            else if (storeResp.refreshTypeId.Equals(TYPE_WZ))
            {
                return playerInfo.moneyWZ;
            }
            else if (storeResp.refreshTypeId.Equals(TYPE_HB))
            {
                return playerInfo.hb;
            }
            else if (storeResp.refreshTypeId.Equals(TYPE_JG))
            {
                return playerInfo.jg;
            }
			else if(storeResp.refreshTypeId.Equals(TYPE_SM))
			{
				PackageItemInfo itemInfo = SingletonBehaviour<HttpWrapper>.instance.GetPackageItem(SingletonBehaviour<HttpWrapper>.instance.SecretStoreMoneyId);
				if(itemInfo != null)
					return itemInfo.count;
				else
					return 0;
			}
            return playerInfo.jt;
        }
    }

    string moneyTitle(string itemType)
    {
        if(itemType.Equals(TYPE_SM))
        {
            // The secret store's currency is a package item, so its title comes from the item
            // table.
            return ResTableFullNameWrapper.GetItem("item", SingletonBehaviour<HttpWrapper>.instance.SecretStoreMoneyId, "name");
        }
        return Localization.instance.Get("store_type_" + itemType);
    }

    /// <summary>
    /// Any open received-item view is hidden first, so a null item only does that.
    /// </summary>
    public void ClickOnItem(StoreItem item)
    {
        if (viewObj != null && viewObj.activeSelf)
        {
            viewObj.SetActive(false);
        }
        if (item == null)
        {
            return;
        }
        if (item.isBought)
        {
            SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("storeitemsoldout"), 2f, 0.5f);
        }
        else
        {
			if(SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId <= item.levelId)
			{
				// For example, levelId 23 gives chapter 3 and stage 4 for the lock message.
				int daguanId = (item.levelId / 10) + 1;
				int xiaoguanId = (item.levelId % 10) + 1;
				string daguanName = ResTableFullNameWrapper.GetItem("pve_daguan", PVEHelper.GetDaGuanKey(daguanId), "title");
				string xiaoguanName = ResTableFullNameWrapper.GetItem("pve_xiaoguan", PVEHelper.GetXiaoGuanKey(daguanId, xiaoguanId), "title");
				SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("storeitemlocked"), daguanName.Replace(' ','-'), xiaoguanName), 3f, 1f);
			}
			else
			{
	            // currentItem must be set here, because OnconfirmBuyBtnClick reads it.
	            currentItem = item;
	            detailProp.gameObject.SetActive(true);
	            detailProp.BindValue(item);
			}	
        }
    }

    StoreItem currentItem;
    /// <summary>
    /// Checks price times count against MoneyVal; price 30 with count 5 needs 150. The purchase is
    /// reported to the SDK helper before the server request. Yuanbao purchases are also logged as
    /// consumption, using the gold balance before the purchase.
    /// </summary>
    void OnconfirmBuyBtnClick(GameObject sender)
    {
        if (CheckMoney(currentItem.price * currentItem.count, MoneyVal, curType))
        {
            HttpWrapper http = SingletonBehaviour<HttpWrapper>.instance;
            SingletonBehaviour<GenSDKHelper>.instance.buyItem(http.serverDbName, http.serverName, http.PlayerInfo.playerId, http.PlayerInfo.nickName,
                                                              curType, currentItem.itemId, currentItem.itemId, currentItem.price, currentItem.count);
            if (curType.Equals(TYPE_YUANBAO))
            {
                SingletonBehaviour<GenSDKHelper>.instance.consume(http.serverDbName, http.serverName, http.PlayerInfo.playerId, http.PlayerInfo.nickName,
			                                                  currentItem.price * currentItem.count, string.Format("BuyStoreItem_{0}", currentItem.id),
			                                                  http.PlayerInfo.gold, 1);
            }
            
            // The hero name list is captured before buying and passed to the received-item view.
            List<string> allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
            SingletonBehaviour<HttpWrapper>.instance.buyStoreItem(currentItem.id, currentItem.count, success =>
			{
				detailProp.gameObject.SetActive(false);
				storeItemList.UpdateValue(currentItem);
				ReceivedItemView.ShowReceivedItemView(gameObject, viewObj, getRewardItems(), allWuJiangNames, o => viewObj = o, false);
				SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
			}, null);
        }
    }

    /// <summary>
    /// needVal holds the balance callers pass in. A price equal to it passes; a larger price shows
    /// the not-enough warning, named by moneyTitle.
    /// </summary>
    bool CheckMoney(int price, int needVal, string moneyType)
    {
        if (price > needVal)
        {
            Localization l = Localization.instance;
            ShowWarning(Localization.instance.Get("store_buy_error"),
            string.Format(Localization.instance.Get("store_buy_error_notEnough"), 
            moneyTitle(moneyType)), l.Get("sure"));
            return false;
        }
        return true;
    }

    List<RewardItem> getRewardItems()
    {
        List<RewardItem> rewardItems = new List<RewardItem>();
        // The purchase is shown as one reward made of the bought item id and count.
        rewardItems.Add(new RewardItem() { itemName = currentItem.itemId, count = currentItem.count });
        return rewardItems;
    }

    /// <summary>
    /// Called through the TopWindowContent binding set in DoEnable.
    /// </summary>
    void UpdateValue()
    {
        typeVal.text = MoneyVal.ToString();
    }

    void OnDetailCloseClick(GameObject sender)
    {
        detailProp.gameObject.SetActive(false);
    }

    void OnStretchClick(GameObject sender)
    {
        OnDetailCloseClick(sender);
    }

    /// <summary>
    /// Sells every filtered exchange item by id in one request. On reply the panel and total are
    /// rebuilt and the top window is refreshed.
    /// </summary>
    void OnSellBtnClick(GameObject sender)
    {
        if (packageItems.Count == 0)
        {
            return;
        }
        PackageSellItems sellItems = new PackageSellItems();
        foreach (PackageItemInfo item in packageItems)
        {
            sellItems.itemIds.Add(item.itemId);
        }
        SingletonBehaviour<HttpWrapper>.instance.sellItems(sellItems, success =>
        {
            LoadPackageItems();
            SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
        }, null);
    }

    void OnSellCloseBtnClick(GameObject sender)
    {
        sellItemsPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// The refresh cost is checked in the refresh currency, then confirmed by dialog. The
    /// consumption is logged before the server answers. On a failed reply the store data and list
    /// stay unchanged.
    /// </summary>
    void OnRefreshBtnClick(GameObject sender)
    {
        if (CheckMoney(storeResp.refreshMoney, RefreshMoneyVal, storeResp.refreshTypeId))
        {
            Localization l = Localization.instance;
            ShowBuyCountAlertView(l.Get("tip"), l.Get("refreshstore"), storeResp.refreshMoney, l.Get("cancel"), null, l.Get("sure"), delegate()
            {
                HttpWrapper http = SingletonBehaviour<HttpWrapper>.instance;
                SingletonBehaviour<GenSDKHelper>.instance.consume(http.serverDbName, http.serverName, http.PlayerInfo.playerId, http.PlayerInfo.nickName,
					                                              storeResp.refreshMoney, string.Format("RefreshStore_{0}", curType), http.PlayerInfo.gold, 1);

                SingletonBehaviour<HttpWrapper>.instance.RefreshStore(curType, delegate (StoreRefreshResp resp)
                {
                    if (resp.success)
                    {
                        storeResp = resp.storeResp;
                        initList(storeResp.items);
                        SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
                    }
                }, null);
            }, false, RefreshMoneyIcon);
        }
    }
}
