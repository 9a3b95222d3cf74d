/*
 * Runs the inventory window. DoInitShow fetches the player's items, caches assets and then calls
 * initInfo, which filters allItems into currentItems for the selected tab, sorts them, shows them
 * and selects the first one. Tab changes, item clicks, use, batch use and sell all act on
 * currentItem. After a successful server reply, UpdateCurrentItem refreshes or removes that item,
 * and the list and left panel are bound again. Opening a box shows a received-items view, the
 * search items play a staged result panel, and several paths reload the whole list from the server
 * afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class packageUIManager : BaseUIManager
{
	public enum ETABTYPE
	{
		ALL,
		WUPIN,
		XIAOHAOPIN,
		CAILIAO,
		JIANGHUN
	}

	public const int PRICE_JIANGHUN = 10000;

	public const int PACKAGE_PAGENUM = 20;

	public const int PACKAGE_ROWNUM = 5;

	public PackageContentList packageContentList;

	public PackageLeftInfoProp leftProp;

	public PackageSellDetailProp sellProp;

	public UIPageTable pageTable;

	public GameObject resultPanel;

	public List<RewardItemProp> tenProps;

	public RewardItemProp oneProp;

	public GameObject continueObj;

	public GameObject stretch;

	private PackagePlayerItems allItems;

	private List<PackageItemInfo> currentItems = new List<PackageItemInfo>();

	private PackageItemInfo currentItem;

	private GameObject viewObj;

	private ETABTYPE currentType;

	private List<string> allWuJiangNames;

	protected override void InitOther()
	{
		resetTopWindow = true;
		List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
		List<UIPageTable> pageTables = GetComponent<UIPageTableContainer>().pageTables;
		{
			packageContentList = pars[0].AddComponent<PackageContentList>();
			leftProp = pars[1].AddComponent<PackageLeftInfoProp>();
			sellProp = pars[2].AddComponent<PackageSellDetailProp>();
			pageTable = pageTables[0];
			// The result panel parts exist only when the prefab has more than three pars.
			// ShowResult uses them without checking.
			if (pars.Count > 3)
			{
				resultPanel = pars[3];
				tenProps = new List<RewardItemProp>
				{
					pars[4].AddComponent<RewardItemProp>(),
					pars[5].AddComponent<RewardItemProp>(),
					pars[6].AddComponent<RewardItemProp>(),
					pars[7].AddComponent<RewardItemProp>(),
					pars[8].AddComponent<RewardItemProp>(),
					pars[9].AddComponent<RewardItemProp>(),
					pars[10].AddComponent<RewardItemProp>(),
					pars[11].AddComponent<RewardItemProp>(),
					pars[12].AddComponent<RewardItemProp>(),
					pars[13].AddComponent<RewardItemProp>()
				};
				oneProp = pars[14].AddComponent<RewardItemProp>();
				continueObj = pars[15];
				stretch = pars[16];
			}
		}
		pageTable.doOnShow = OnPageChanged;
		packageContentList.OnDetailClick = OnItemClick;
	}

	protected override void DoShowUI()
	{
		packageContentList.Reposition();
	}

	protected override void DoInitShow(object[] objs, Action onFinished)
	{
		List<string> assets = new List<string> { "ui_win_package_content", "ui_win_receiveditemview", "ui_item_receiveditem" };
		// The order is fixed: fetch the items, then cache the assets, then build the list, then
		// call onFinished.
		SingletonBehaviour<HttpWrapper>.instance.listPackageItems(delegate(PackagePlayerItems resp)
		{
			SingletonBehaviour<ObjectCache>.instance.CacheAssets(null, delegate
			{
				if (resultPanel != null)
				{
					resultPanel.SetActive(false);
				}
				PackageBottomView.Show(GetComponentInChildren<UIPanel>().gameObject, EPackageType.Package);
				currentType = ETABTYPE.ALL;
				allItems = resp;
				initInfo();
				LoadHint();
				onFinished();
			}, assets.ToArray());
		}, null);
	}

	private void initInfo()
	{
		InitList();
		initLeftInfo();
		sellProp.gameObject.SetActive(false);
	}

	private void InitList()
	{
		switch (currentType)
		{
		case ETABTYPE.ALL:
			// FindAll with a predicate that always returns true gives a new list. Removing from
			// currentItems therefore does not remove from allItems.items, which is why
			// UpdateCurrentItem removes from both.
			currentItems = allItems.items.FindAll((PackageItemInfo item) => true);
			break;
		case ETABTYPE.CAILIAO:
			currentItems = allItems.items.FindAll((PackageItemInfo item) => item.itemType == 4);
			break;
		case ETABTYPE.WUPIN:
			currentItems = allItems.items.FindAll((PackageItemInfo item) => item.itemType == 1);
			break;
		case ETABTYPE.JIANGHUN:
			currentItems = allItems.items.FindAll((PackageItemInfo item) => item.itemType == 5);
			break;
		case ETABTYPE.XIAOHAOPIN:
			// This tab catches every item type other than 1, 4 and 5.
			currentItems = allItems.items.FindAll((PackageItemInfo item) => item.itemType != 4 && item.itemType != 1 && item.itemType != 5);
			break;
		}
		SortList();
		packageContentList.UpdateList(currentItems, 0);
		// The previous selection is restored after the list is rebuilt.
		packageContentList.CheckedValue = currentItem;
		packageContentList.Reposition();
	}

	private void SortList()
	{
		// The three comparers order items by type rank ascending (by3), by drop color descending
		// (by2) and by count descending (by). They are passed to Sort.By in the order by3, by2,
		// by.
		Func<PackageItemInfo, PackageItemInfo, int> by = (PackageItemInfo x, PackageItemInfo y) => y.count.CompareTo(x.count);
		Func<PackageItemInfo, PackageItemInfo, int> by2 = (PackageItemInfo x, PackageItemInfo y) => DropHelper.DropColor(y.itemId).CompareTo(DropHelper.DropColor(x.itemId));
		Func<PackageItemInfo, PackageItemInfo, int> by3 = (PackageItemInfo x, PackageItemInfo y) => GetItemTypeSortValue(x).CompareTo(GetItemTypeSortValue(y));
		currentItems.Sort(Sort<PackageItemInfo>.By(by3, by2, by));
	}

	/// <summary>
	/// The ranks, lowest first: type 6 is -2, type 0 is -1, type 5 and unknown types are 0, type 3
	/// is 1, type 2 is 2, type 1 is 3, and type 4 is 4, or 5 when its id starts with "skill_".
	/// </summary>
	private int GetItemTypeSortValue(PackageItemInfo item)
	{
		switch (item.itemType)
		{
		case 3:
			return 1;
		case 2:
			return 2;
		case 1:
			return 3;
		case 0:
			return -1;
		case 6:
			return -2;
		case 4:
			if (item.itemId.StartsWith("skill_"))
			{
				return 5;
			}
			return 4;
		case 5:
			return 0;
		default:
			return 0;
		}
	}

	public void OnItemClick(PackageItemInfo item)
	{
		// Any received-items view still open is hidden when another item is selected.
		if (viewObj != null && viewObj.activeSelf)
		{
			viewObj.SetActive(false);
		}
		currentItem = item;
		leftProp.BindValue(item);
		// The list checkmark moves only for items with a non-empty id, but the left panel binds
		// every item.
		if (!string.IsNullOrEmpty(item.itemId))
		{
			packageContentList.CheckedValue = item;
		}
	}

	private void OnPageChanged(int index, GameObject target)
	{
		// Tab indices 2 to 5 choose a filter. Any other index, including 0 and 1, falls back to
		// ALL.
		switch (index)
		{
		case 2:
			currentType = ETABTYPE.WUPIN;
			break;
		case 3:
			currentType = ETABTYPE.XIAOHAOPIN;
			break;
		case 4:
			currentType = ETABTYPE.CAILIAO;
			break;
		case 5:
			currentType = ETABTYPE.JIANGHUN;
			break;
		default:
			currentType = ETABTYPE.ALL;
			break;
		}
		InitList();
		initLeftInfo();
	}

	private void OnSellBtnClick(GameObject sender)
	{
		sellProp.gameObject.SetActive(true);
		sellProp.BindValue(currentItem);
	}

	private void OnUseBtnClick(GameObject sender)
	{
		// Type 3 items open the wujiang detail window instead of calling useItem. After the window
		// opens, the item id's prefix selects the action: level-up for "item_xiaohao_jingyan_" or
		// the kill view for "item_xiaohao_zhanqian_".
		if (currentItem.itemType == 3)
		{
			ChangeWindow(sender, "ui_win_wujiangdetail", new object[0], true, delegate
			{
				if (currentItem.itemId.StartsWith("item_xiaohao_jingyan_"))
				{
					(SingletonBehaviour<UIController>.instance.uiManager as wujiangdetailUIManager).ClickLevelup();
				}
				else if (currentItem.itemId.StartsWith("item_xiaohao_zhanqian_"))
				{
					(SingletonBehaviour<UIController>.instance.uiManager as wujiangdetailUIManager).ShowWuJiangKill();
				}
			});
			return;
		}
		// Fight soul boxes cannot be opened while the fight soul count is 99 or more.
		if (currentItem.itemId.StartsWith("box_fightsoul") && SingletonBehaviour<HttpWrapper>.instance.FightSoulCount() >= 99)
		{
			SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("huntsoulfull"), 2f, 0.5f);
			return;
		}
		// The count and id are captured before the call because UpdateCurrentItem overwrites
		// currentItem. With c at 1 or less the item is used up, so the whole list is rebuilt and
		// the first item selected.
		int c = currentItem.count;
		string itemId = currentItem.itemId;
		// The owned wujiang names are captured before use so that ShowDestiny can tell which
		// rewarded wujiang are new.
		allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
		SingletonBehaviour<HttpWrapper>.instance.useItem(currentItem.itemId, false, delegate(PackageResp resp)
		{
			if (resp.success)
			{
				UpdateCurrentItem();
				if (c <= 1)
				{
					initInfo();
				}
				else
				{
					leftProp.BindValue(currentItem);
					packageContentList.UpdateValue(currentItem);
				}
				if (itemId.StartsWith("box_"))
				{
					ReceivedItemView.ShowReceivedItemView(base.gameObject, viewObj, resp.rewardItems, allWuJiangNames, delegate(GameObject o)
					{
						viewObj = o;
					});
					ShowDestiny(resp.rewardItems);
					UpdateAllList();
				}
				else if (itemId.Equals("item_lookfor_1"))
				{
					StartCoroutine(ShowResult(resp.rewardItems, isOne: true));
				}
				else if (itemId.Equals("item_lookfor_10"))
				{
					StartCoroutine(ShowResult(resp.rewardItems, isOne: false));
				}
				SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
			}
		}, null);
	}

	private void ShowDestiny(List<RewardItem> rewardItems)
	{
		// Only rewards with the "wujiang_" prefix that were not owned before the use count as
		// newly unlocked.
		List<RewardItem> list = rewardItems.FindAll((RewardItem r) => r.itemName.StartsWith("wujiang_") && !allWuJiangNames.Contains(r.itemName));
		List<string> names = list.ConvertAll((RewardItem r) => r.itemName);
		DestinyHelper.ShowUnlockedDestines(names);
	}

	private IEnumerator ShowResult(List<RewardItem> rewardItems, bool isOne)
	{
		resultPanel.SetActive(true);
		stretch.SetActive(true);
		continueObj.SetActive(false);
		oneProp.gameObject.SetActive(false);
		for (int i = 0; i < tenProps.Count; i++)
		{
			tenProps[i].gameObject.SetActive(false);
		}
		if (isOne)
		{
			oneProp.gameObject.SetActive(true);
			// Single mode reads only the first reward. Ten mode reads one reward per slot, so it
			// expects at least as many rewards as tenProps holds.
			oneProp.BindValue(rewardItems[0]);
			StartCoroutine(ShowItem(oneProp.gameObject));
			// Each item's pop-in starts 0.2 seconds after the previous one, so the reveal is
			// staggered.
			yield return new WaitForSeconds(0.2f);
		}
		else
		{
			oneProp.gameObject.SetActive(false);
			for (int j = 0; j < tenProps.Count; j++)
			{
				tenProps[j].gameObject.SetActive(true);
				tenProps[j].BindValue(rewardItems[j]);
				StartCoroutine(ShowItem(tenProps[j].gameObject));
				yield return new WaitForSeconds(0.2f);
			}
		}
		continueObj.SetActive(true);
		ShowDestiny(rewardItems);
		UpdateAllList();
	}

	private IEnumerator ShowItem(GameObject itemObj)
	{
		Transform fab = itemObj.transform;
		float acc = 0f;
		// The item starts at a tiny scale rather than zero.
		fab.localScale = Vector3.one * 0.0001f;
		// Scale grows as acc/0.3 while acc is below 0.2. For example, at acc 0.1 the scale is
		// about 0.33, and it reaches about two thirds before the final line sets full size.
		while (acc < 0.2f)
		{
			acc += Time.deltaTime;
			yield return null;
			fab.localScale = Mathf.Clamp01(acc / 0.3f) * Vector3.one;
		}
		fab.localScale = Vector3.one;
	}

	private void OnContinueClick(GameObject sender)
	{
		// This hides the search result panel that ShowResult opened.
		resultPanel.SetActive(false);
	}

	private void OnBatchUseBtnClick(GameObject sender)
	{
		int num = SingletonBehaviour<HttpWrapper>.instance.FightSoulCount();
		Localization instance = Localization.instance;
		// For example, with 90 fight souls held and 12 boxes, 12 is at least 99 - 90 = 9, so an
		// alert appears and confirming runs BatchUse. With 5 boxes, BatchUse runs directly.
		if (currentItem.itemId.StartsWith("box_fightsoul") && num >= 99)
		{
			SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("huntsoulfull"), 2f, 0.5f);
		}
		else if (currentItem.itemId.StartsWith("box_fightsoul") && currentItem.count >= 99 - num)
		{
			ShowAlertView(instance.Get("tip"), instance.Get("tongtian_soulfull"), instance.Get("cancel"), null, instance.Get("sure"), BatchUse);
		}
		else
		{
			BatchUse();
		}
	}

	private void BatchUse()
	{
		string itemId = currentItem.itemId;
		// The names are captured before the request for the same reason as in the single-use path.
		List<string> wuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
		SingletonBehaviour<HttpWrapper>.instance.useItem(currentItem.itemId, true, delegate(PackageResp resp)
		{
			if (resp.success)
			{
				UpdateCurrentItem();
				// A batch use always consumes the whole stack, so the list is always rebuilt.
				initInfo();
				SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
				UpdateAllList();
				if (itemId.StartsWith("box_"))
				{
					ReceivedItemView.ShowReceivedItemView(base.gameObject, viewObj, resp.rewardItems, wuJiangNames, delegate(GameObject o)
					{
						viewObj = o;
					});
					ShowDestiny(resp.rewardItems);
				}
			}
		}, null);
	}

	private void UpdateAllList()
	{
		SingletonBehaviour<HttpWrapper>.instance.listPackageItems(delegate(PackagePlayerItems resp)
		{
			allItems = resp;
			InitList();
			LoadHint();
		}, null);
	}

	private void OnconfirmSellClick(GameObject sender)
	{
		// The count is captured before selling. Selling at least that many means the item is gone
		// and the list is rebuilt.
		int count = currentItem.count;
		List<string> wuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
		SingletonBehaviour<HttpWrapper>.instance.sellItem(currentItem.itemId, sellProp.Total, delegate(bool success)
		{
			// The silver is computed from the price before UpdateCurrentItem refreshes the item.
			// For example, price 50 and Total 3 give 150 silver, shown as a single "money_silver"
			// reward.
			int silver = currentItem.price * sellProp.Total;
			UpdateCurrentItem();
			if (sellProp.Total >= count)
			{
				initInfo();
			}
			else
			{
				leftProp.BindValue(currentItem);
				packageContentList.UpdateValue(currentItem);
			}
			ReceivedItemView.ShowReceivedItemView(base.gameObject, viewObj, getRewardItems(silver), wuJiangNames, delegate(GameObject o)
			{
				viewObj = o;
			}, false);
			SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
			sellProp.gameObject.SetActive(false);
		}, null);
	}

	private void UpdateCurrentItem()
	{
		HttpWrapper instance = SingletonBehaviour<HttpWrapper>.instance;
		// For a "soul_" id, the five-character prefix is stripped to get the wujiang id, and the
		// count comes from that wujiang's soul conversion.
		if (currentItem.itemId.StartsWith("soul_"))
		{
			WuJiangBase wuJiang = instance.GetWuJiang(currentItem.itemId.Substring(5));
			PackageItemInfo packageItemInfo = instance.transSoulToPackageItem(wuJiang);
			if (packageItemInfo.count <= 0)
			{
				// The item is removed from both lists because currentItems is a separate list from
				// allItems.items. CopyFrom instead updates the shared object in place, so both
				// lists see the change.
				allItems.items.Remove(currentItem);
				currentItems.Remove(currentItem);
			}
			else
			{
				currentItem.CopyFrom(packageItemInfo);
			}
		}
		else
		{
			PackageItemInfo packageItem = instance.GetPackageItem(currentItem.itemId);
			if (packageItem == null)
			{
				allItems.items.Remove(currentItem);
				currentItems.Remove(currentItem);
			}
			else
			{
				currentItem.CopyFrom(packageItem);
			}
		}
	}

	private List<RewardItem> getRewardItems(int totalCount)
	{
		return new List<RewardItem>
		{
			new RewardItem
			{
				itemName = "money_silver",
				count = totalCount
			}
		};
	}

	public void initLeftInfo()
	{
		// This selects the first entry of the current tab. An empty currentItems throws
		// ArgumentOutOfRangeException here.
		OnItemClick(currentItems[0]);
	}

	private void OnsellDetailCloseClick(GameObject sender)
	{
		sellProp.gameObject.SetActive(false);
	}

	private void OnStretchClick(GameObject sender)
	{
		// Clicking the stretch area closes the sell detail.
		OnsellDetailCloseClick(sender);
	}
}
