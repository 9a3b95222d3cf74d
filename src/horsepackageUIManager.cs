/*
 * Shows the player's horse package in two tabs, owned horses and horse souls, with a detail panel
 * for the selected entry and compound and decompose actions. HorsePackageItem flattens both server
 * types into one row model shared by the list, the sort and the detail panel. The manager fetches
 * horses on show and fetches souls once, on the first visit to the soul tab, keeping both lists
 * locally. Compound and decompose replies edit those lists, and UpdateValue rebuilds, resorts and
 * selects the first row of the current tab.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

/// <summary>
/// Row model for either tab: horse rows (isHorse true) use horseId and level, soul rows use count
/// and needCount. star is a horse's star or a soul's color from the horse table.
/// </summary>
public sealed class HorsePackageItem
{
		public bool isHorse;
		public int horseId;
		public string horseName;
		public int star;
		public int level;
		public int count;
		public int needCount;

		/// <summary>
		/// Copies every field from sou, which must not be null.
		/// </summary>
		public void CopyFrom (HorsePackageItem sou)
		{
				isHorse = sou.isHorse;
				horseId = sou.horseId;
				horseName = sou.horseName;
				star = sou.star;
				level = sou.level;
				count = sou.count;
				needCount = sou.needCount;
		}

		/// <summary>
		/// Returns null for a null horse; count and needCount stay 0 on the result.
		/// </summary>
		public static HorsePackageItem transHorse (HorseBase horse)
		{
				if (horse == null) {
						return null;
				}
				var item = new HorsePackageItem ();
				item.isHorse = true;
				item.horseId = horse.horseId;
				item.horseName = horse.horseName;
				item.star = horse.star;
				item.level = horse.level;
				return item;
		}

		/// <summary>
		/// Reads star from the color column of the horse resource table row keyed by the soul's
		/// horseName; horseId and level stay 0.
		/// </summary>
		public static HorsePackageItem transHorseSoul(HorseSoul horseSoul)
		{
				if (horseSoul == null) {
						return null;
				}
				var item = new HorsePackageItem ();
				item.isHorse = false;
				item.horseName = horseSoul.horseName;
				item.count = horseSoul.count;
				item.needCount = horseSoul.needCount;
				item.star = ResTableFullNameWrapper.GetIntItem ("horse", horseSoul.horseName, "color");
				return item;
		}
}

public sealed class horsepackageUIManager : BaseUIManager
{
		public HorsePackageList packageContentList;
		public UIPageTable pageTable;
		public UISprite icon;
		public UISprite frame;
		public UILabel title;
		public UILabel level;
		public UILabel count;
		public UILabel desc;
		public GameObject soul;
		public GameObject compoundBtn;
		public GameObject decomposeBtn;
		/// <summary>
		/// Rows of the active tab, rebuilt from horseList or horseSoulList on every tab change and
		/// update.
		/// </summary>
		private List<HorsePackageItem> currentItems = new List<HorsePackageItem> ();
		private HorsePackageItem currentItem;
		/// <summary>
		/// Received-items popup created after a decompose; OnItemClick hides it on the next
		/// selection.
		/// </summary>
		private GameObject viewObj;

		protected override void InitOther ()
		{
				resetTopWindow=true;
				var objs = GetComponent<GameObjectContainer>().pars;
				var tables = GetComponent<UIPageTableContainer>().pageTables;
				var labels = GetComponent<UILabelContainer>().labels;
				var sprites = GetComponent<UISpriteContainer>().sprites;
				// The list component is added at runtime, so each InitOther call attaches a new
				// HorsePackageList to objs[0].
				packageContentList = objs[0].AddComponent<HorsePackageList> ();
				pageTable = tables [0];
				icon = sprites [0];
				frame = sprites [1];
				title = labels [0];
				level = labels [1];
				count = labels [2];
				desc = labels [3];
				soul=objs[1];
				compoundBtn=objs[2];
				decomposeBtn=objs[3];
				pageTable.doOnShow = OnPageChanged;
				packageContentList.OnDetailClick = OnItemClick;
		}

		protected override void DoShowUI ()
		{
				packageContentList.Reposition ();
		}

		/// <summary>
		/// Runs the checkHorse request, then caches the list item asset, and only then fills the
		/// package UI. onFinished runs after both callbacks finish. The soul tab is not fetched
		/// here.
		/// </summary>
		protected override void DoInitShow (object[] objs, Action onFinished)
		{
				var assets = new List<string>{"ui_item_horsepackage"};
				var req = new ServerAccept();
				SingletonBehaviour<HttpWrapper>.instance.HttpRequest ("checkHorse", req, (CheckHorseResp resp) => {
						SingletonBehaviour<ObjectCache>.instance.CacheAssets(null,()=>{
								PackageBottomView.Show(gameObject.GetComponentInChildren<UIPanel>().gameObject,EPackageType.Horse);
								currentType=ETABTYPE.Horse;
								horseList=resp.horses;
								currentItems=resp.horses.ConvertAll(h => HorsePackageItem.transHorse(h));
								InitValue();
								LoadHint();
								onFinished();
						}, assets.ToArray());
				}, null);
		}

		/// <summary>
		/// Local copies of the server lists; horseSoulList stays empty until the soul tab is first
		/// opened.
		/// </summary>
		List<HorseBase> horseList = new List<HorseBase> ();
		List<HorseSoul> horseSoulList = new List<HorseSoul> ();
		/// <summary>
		/// Precondition: currentItems has at least one entry, because the last step indexes [0] and
		/// selects it. CheckedValue first gets the previous selection, and OnItemClick then moves
		/// it to the first sorted row when that row has a name.
		/// </summary>
		private void InitValue ()
		{
				SortList ();
				packageContentList.UpdateList (currentItems, 0);
				packageContentList.CheckedValue = currentItem;
				packageContentList.Reposition ();
				OnItemClick (currentItems [0]);
		}

		private void SortList ()
		{
				if (currentType == ETABTYPE.Horse) {
						// Horse tab: ascending star first, then descending level within equal
						// stars.
						Func<HorsePackageItem, HorsePackageItem, int> starComparison = (x, y) => {
								return x.star.CompareTo (y.star);
						};
						Func<HorsePackageItem, HorsePackageItem, int> levelComparison = (x, y) => {
								return y.level.CompareTo (x.level);
						};
						currentItems.Sort (Sort<HorsePackageItem>.By (starComparison, levelComparison));
				} else {
						// remain = count - needCount. Two rows that can both compound compare
						// equal here; otherwise the larger remain sorts first. Example: remain 1
						// against remain -2 returns -3, so the composable row goes first. Remain
						// -2 against -4 returns -2, so the -2 row goes first.
						Func<HorsePackageItem, HorsePackageItem, int> canComposeComparison = (x, y) => {
								var remainX = x.count - x.needCount;
								var remainY = y.count - y.needCount;
								if(remainX >= 0 && remainY >= 0) return 0;
								return remainY - remainX;
						};
						// Ties are then ordered by higher star first, then by larger count first.
						Func<HorsePackageItem, HorsePackageItem, int> starComparison = (x, y) => {
								return y.star.CompareTo (x.star);
						};
						Func<HorsePackageItem, HorsePackageItem, int> countComparison = (x, y) => {
								return y.count.CompareTo (x.count);
						};
						currentItems.Sort (Sort<HorsePackageItem>.By (canComposeComparison, starComparison, countComparison));
				}
		}

		/// <summary>
		/// Closes an open received-items popup, records the selection and fills the detail panel. A
		/// row with no horseName is shown as an empty slot: texts cleared, default frame and both
		/// buttons hidden.
		/// </summary>
		public void OnItemClick (HorsePackageItem item)
		{
				if (viewObj != null && viewObj.activeSelf) {
						viewObj.SetActive (false);
				}
				currentItem = item;
				if (!String.IsNullOrEmpty (item.horseName)) {
						packageContentList.CheckedValue = item;
				}
				if (string.IsNullOrEmpty (item.horseName)) {
						desc.text = string.Empty;
						level.text = string.Empty;
						title.text = string.Empty;
						count.text = string.Empty;
						icon.spriteName = string.Empty;
						soul.SetActive(false);
			frame.spriteName="ui_com_wupinbai2";
			compoundBtn.SetActive(false);
			decomposeBtn.SetActive(false);
						return;
				}
				var wuJiangModelIconTable = ResTableContainer.jgv ("horse");
				// The columns are requested in this order, so arr[0] is the name, arr[1] the
				// atlas, arr[2] the icon sprite and arr[3] the description.
				var arr = wuJiangModelIconTable.GetRow (item.horseName, new string[]{"horseChName", "atlasName", "icon", "desc1"});
				AtlasHelper.BindSprite (icon, arr [1], arr [2], false);
				StarHelper.BindItemFrame (frame, item.star, false);
				title.text = arr [0];
				desc.text = arr [3];
				if (item.isHorse) {
			compoundBtn.SetActive(false);
			decomposeBtn.SetActive(true);
						soul.SetActive (false);
						level.text = item.level.ToString ();
						count.text = string.Empty;
				} else {
			compoundBtn.SetActive(true);
			decomposeBtn.SetActive(false);
						soul.SetActive (true);
						level.text = string.Empty;
						// NGUI color tags: with count 3 and need 5 this renders 3 in red followed
						// by /5 in gray.
						count.text = "[ff0000]" + item.count + "[-]" + "[333333]/" + item.needCount + "[-]";
			// The compound button is enabled only when count reaches needCount, the same test
			// OncompoundClick applies.
			ButtonHelper.SetButtonEnabledOrange(compoundBtn,currentItem.count >= currentItem.needCount,false);
				}
		}

		public enum ETABTYPE{
				Horse,
				HorseSoul
		}
		ETABTYPE currentType;
		/// <summary>
		/// Page index 1 selects horses and 2 selects souls; any other index keeps the current type
		/// but still refreshes.
		/// </summary>
		private void OnPageChanged (int index, GameObject target)
		{
				switch (index) {
				case 1:
						currentType=ETABTYPE.Horse;
						break;
				case 2:
						currentType=ETABTYPE.HorseSoul;
						break;
				}
				UpdateValue ();
		}

		/// <summary>
		/// The horse tab always rebuilds from the local horseList. The soul tab requests
		/// checkHorseSoul only once, guarded by initedSoul; later visits reuse horseSoulList,
		/// including the edits made by compound.
		/// </summary>
		private void UpdateValue ()
		{
				if (currentType == ETABTYPE.Horse) {
						currentItems = horseList.ConvertAll(h => HorsePackageItem.transHorse(h));
						InitValue ();
				} else {
						if (initedSoul) {
								currentItems = horseSoulList.ConvertAll(h => HorsePackageItem.transHorseSoul(h));
								InitValue ();
						} else {
								var req = new ServerAccept ();
								SingletonBehaviour<HttpWrapper>.instance.HttpRequest ("checkHorseSoul", req, (CheckHorseSoulResp resp) => {
										initedSoul = true;
										horseSoulList = resp.horseSouls;
										currentItems = resp.horseSouls.ConvertAll(h => HorsePackageItem.transHorseSoul(h));
										InitValue ();
								}, null);
						}
				}
		}

		bool initedSoul = false;

		/// <summary>
		/// Acts only on a soul row with count &gt;= needCount. On status 0 it writes the server's
		/// updated soul into the local entry with the same name, drops that entry when its count
		/// reaches 0, adds the new horse to horseList and refreshes the soul tab.
		/// </summary>
		private void OncompoundClick (GameObject sender)
		{
				if (!currentItem.isHorse && currentItem.count >= currentItem.needCount) {
						var req = new HorseCompoundReq ();
						req.horseName = currentItem.horseName;
						SingletonBehaviour<HttpWrapper>.instance.HttpRequest ("horseCompound", req, (HorseCompoundResp resp) => {
								if (resp.status == 0) {
										SingletonBehaviour<FloatView>.instance.Show (Localization.instance.Get ("horsepackage_compoundsuccess"), 2, 0.5f);
										var originItem = horseSoulList.Find (h => h.horseName == req.horseName);
										if (originItem != null) {
												originItem.CopyFrom (resp.horseSoul);
												if (originItem.count == 0) {
														horseSoulList.Remove (originItem);
												}
										}
										horseList.Add (resp.horse);
										UpdateValue ();
								}
						}, null);
				}
		}
		/// <summary>
		/// Acts only on horse rows. Wu jiang names are read before the request and passed to the
		/// popup. On status 0 it removes the horse by id, refreshes the tab and shows the returned
		/// fodders as rewards. The popup's callback stores it in viewObj so the next OnItemClick
		/// can hide it.
		/// </summary>
		private void OndecomposeClick (GameObject sender)
		{
				if (currentItem.isHorse) {
						var req = new HorseDecomposeReq ();
						req.horseId = currentItem.horseId;
			var allWuJiangNames=SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
						SingletonBehaviour<HttpWrapper>.instance.HttpRequest ("horseDecompose", req, (HorseDecomposeResp resp) => {
								if (resp.status == 0) {
										SingletonBehaviour<FloatView>.instance.Show (Localization.instance.Get ("horsepackage_decomposesuccess"), 2, 0.5f);
										var originItem = horseList.Find (h => h.horseId == req.horseId);
										if (originItem != null) {
												horseList.Remove (originItem);
										}
										UpdateValue ();
										var rewards=resp.addFodders.ConvertAll(f => new RewardItem{itemName=f.fodderName,count=f.count});
										ReceivedItemView.ShowReceivedItemView(gameObject, viewObj, rewards, allWuJiangNames, (o)=>{viewObj=o;}, true);
								}
						}, null);
				}
		}
}
