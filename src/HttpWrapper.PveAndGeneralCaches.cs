/*
 * Keeps client-side caches of PVE stage progress and of hero, item, potion, shop, legion-tech and
 * forge data, and wraps the server calls that refresh them. The nested cache classes hold the
 * data. Their Update methods merge incoming server objects by a key such as id, name, type or
 * itemId: they copy into a cached instance when one exists and append otherwise, and they return
 * the cached object. The outer request methods build a request, call HttpRequest with an endpoint
 * name, and write the response into the caches or player fields before invoking the caller's
 * callback, so the callback sees updated state. Some lookups, such as GuoGuanFormation and a
 * loaded SendExclusiveForgeReq, answer from cached data without a request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ProtoBuf;
using Pathfinding.Serialization.JsonFx;
using System.Security;

public sealed partial class HttpWrapper : SingletonBehaviour<HttpWrapper>
{
	#region cacheInfo
	//PVE
	private sealed class PVECache
	{
		/// <summary>
		/// Clear resets these two to 0; nothing else in this class reads or writes them.
		/// </summary>
		public int currentDaGuanIndex;
		public int currentXiaoGuanIndex;
		/// <summary>
		/// Summary entries are looked up by position: UpdateDaGuanIndex reads the entry for stage
		/// id N at index N-1, so this list must be filled in id order starting at 1.
		/// </summary>
		public List<DaGuanIndex> daGuans;
		/// <summary>
		/// Loaded stage details, searched linearly by info.id. A stage stays absent here until its
		/// detail has been fetched.
		/// </summary>
		public List<DaGuanDetail> daGuanDetails;
	
		public PVECache()
		{
			daGuans = new List<DaGuanIndex>();
			daGuanDetails = new List<DaGuanDetail>();
		}

        /// <summary>
        /// Empties the lists in place, so the list instances survive a reset.
        /// </summary>
        public void Clear()
        {
            currentDaGuanIndex = 0;
            currentXiaoGuanIndex = 0;
            daGuans.Clear();
            daGuanDetails.Clear();
        }
		
		/// <summary>
		/// Linear scan that returns the first detail whose info.id matches, or null when that stage
		/// is not cached.
		/// </summary>
		private DaGuanDetail FindDaGuanDetail(int daGuanID)
		{
			for (int i = 0; i < daGuanDetails.Count; i++)
			{
				if (daGuanDetails[i].info.id == daGuanID)
					return daGuanDetails[i];
			}

			return null;
		}
		
		/// <summary>
		/// Precondition: daGuans already holds an entry at index info.id - 1, so id 4 reads
		/// daGuans[3]. Only the lock, pass and box fields are written onto that entry.
		/// </summary>
		private void UpdateDaGuanIndex(DaGuanInfo info)
		{
			DaGuanIndex index = daGuans[info.id - 1];
			index.locked = info.locked;
			index.pass = info.pass;
			index.boxStatus = info.boxStatus;
			index.boxStatusList = info.boxStatusList;
		}
		
		/// <summary>
		/// The stage summary is always refreshed first. The detailed info is merged only when that
		/// stage's detail is cached; otherwise the method returns null even though the summary
		/// changed.
		/// </summary>
		public DaGuanInfo UpdateDaGuanDetailInfo(DaGuanInfo info)
		{
			this.UpdateDaGuanIndex(info);
			DaGuanDetail detail = FindDaGuanDetail(info.id);
			if (detail != null)
			{
				detail.info.CopyFrom(info);
				return detail.info;
			}
			
			return null;
		}

		/// <summary>
		/// Merges by info.id. An existing detail is overwritten in place and returned, so holders
		/// of the old reference see the new data. A stage with no cached detail is added, and the
		/// passed object becomes the cached one.
		/// </summary>
		public DaGuanDetail UpdateDaGuanDetail(DaGuanDetail detail)
		{
			this.UpdateDaGuanIndex(detail.info);
			
			DaGuanDetail existDetail = FindDaGuanDetail(detail.info.id);
			if (existDetail != null)
			{
				existDetail.CopyFrom(detail);
				return existDetail;
			}
			
			daGuanDetails.Add(detail);
			return detail;
		}

		/// <summary>
		/// When nothing is cached yet, the details are appended as given and skip the id merge, so
		/// duplicate ids in the input stay duplicated and no summary entry is touched. Later
		/// batches go through UpdateDaGuanDetail, which also refreshes daGuans.
		/// </summary>
		public void UpdateDaGuanDetails(List<DaGuanDetail> details)
		{
			if (daGuanDetails.Count == 0)
			{
				for (int i = 0; i < details.Count; i++)
				{
					daGuanDetails.Add(details[i]);
				}
			}
			else
			{
				for (int i = 0; i < details.Count; i++)
				{
					this.UpdateDaGuanDetail(details[i]);
				}
			}
		}
		
		/// <summary>
		/// xiaoGuans is indexed by id - 1, so xiaoGuan.id must be 1-based and within the list; a
		/// sub-stage with id 2 overwrites xiaoGuans[1]. Returns null when the parent stage's detail
		/// is not cached.
		/// </summary>
		public XiaoGuan UpdateXiaoGuan(XiaoGuan xiaoGuan)
		{
			DaGuanDetail detail = FindDaGuanDetail(xiaoGuan.daguanID);
			if (detail != null)
			{
				detail.xiaoGuans[xiaoGuan.id - 1].CopyFrom(xiaoGuan);
				return detail.xiaoGuans[xiaoGuan.id - 1];
			}
			
			return null;
		}
		
		/// <summary>
		/// ToArray builds a new array on every read, so callers can reorder or resize the result
		/// without changing the cached list.
		/// </summary>
		public DaGuanIndex[] DaGuans
		{
			get
			{
				return daGuans.ToArray();
			}
		}

		public DaGuanDetail GetDaGuanDetail(int daGuanID)
		{
			return FindDaGuanDetail(daGuanID);
		}
		
		/// <summary>
		/// Accepts only ids 1 to 10 and maps them to positions 0 to 9: id 10 reads xiaoGuans[9],
		/// and id 11 returns null. The parent stage must be cached.
		/// </summary>
		public XiaoGuan GetXiaoGuan(int daGuanID, int xiaoGuanID)
		{
			DaGuanDetail detail = FindDaGuanDetail(daGuanID);
			if (detail != null)
			{
				if (xiaoGuanID < 1 || xiaoGuanID > 10)
					return null;

				return detail.xiaoGuans[xiaoGuanID - 1];
			}
			
			return null;
		}
	}

	//WuJiang
	private sealed partial class WuJiangCache
	{
		/// <summary>
		/// Summary hero list, matched by name through linear search. Detail objects live separately
		/// in wuJiangDetails under the same name.
		/// </summary>
		public List<WuJiangBase> wuJiangs;
		/// <summary>
		/// Keyed by each item's wuJiang field.
		/// </summary>
		public Dictionary<string, LieZhuanItem> liezhuanItems;
		public Dictionary<string, WuJiang> wuJiangDetails;
		public Formation formation;
		public List<YaoShuiItem> yaoshuis;
		public List<YaoShuiItem> wuJiangKillItems;
		/// <summary>
		/// UpdatePackageItem keeps entries with count 0 or less out of this list, but the first
		/// bulk fill in UpdatePackageItems adds items without that check.
		/// </summary>
		public List<PackageItemInfo> packageItems;
		/// <summary>
		/// Holds one entry per reserarchType. UpdateStoreItem needs the matching entry to be
		/// present already.
		/// </summary>
		public List<StoreResp> storeResps;
		public List<StoreRefreshItem> storeRefreshItems;
		public List<StoreRefreshItem> storeInitItems;
		public int lastYaoShuiID;
        public List<LegionTechInfo> legionInfos;
        public ExclusiveForgeResp exclusiveForgeInfo;
	
		public WuJiangCache()
		{
			wuJiangs = new List<WuJiangBase>();
			liezhuanItems = new Dictionary<string, LieZhuanItem>();
			wuJiangDetails = new Dictionary<string, WuJiang>();
			formation = new Formation();
			yaoshuis = new List<YaoShuiItem>();
			wuJiangKillItems = new List<YaoShuiItem>();
			packageItems = new List<PackageItemInfo>();
			storeResps = new List<StoreResp>();
            legionInfos = new List<LegionTechInfo>();
            exclusiveForgeInfo = new ExclusiveForgeResp();
		}

        /// <summary>
        /// Empties containers in place. formation and exclusiveForgeInfo keep their instances; only
        /// their inner lists are cleared.
        /// </summary>
        public void Clear()
        {
            wuJiangs.Clear();
            liezhuanItems.Clear();
            wuJiangDetails.Clear();
            formation.wuJiangs.Clear();
            yaoshuis.Clear();
            wuJiangKillItems.Clear();
            packageItems.Clear();
            storeResps.Clear();
            legionInfos.Clear();
            exclusiveForgeInfo.exclusiveWeapons.Clear();
            exclusiveForgeInfo.quenchingMaterials.Clear();
            exclusiveForgeInfo.forgeMaterials.Clear();
        }
		
		/// <summary>
		/// Orders heroes in place. With battledFirst, heroes in the formation come first and keep
		/// formation order among themselves. For two heroes outside the formation, or without
		/// battledFirst, entries with isWuJiang come first, then higher star, then higher Fight.
		/// Example: stars 5 and 3 give sort = 2, so the 5-star hero goes first; equal stars with
		/// Fight 1200 and 900 return -300, so 1200 goes first.
		/// </summary>
		public void Sort(bool battledFirst)
		{
			wuJiangs.Sort((WuJiangBase wuJ1, WuJiangBase wuJ2) =>
			{
				if (battledFirst)
				{
					int w1IndexOf = formation.IsBattled(wuJ1.name) ? 1 : 0;
					int w2IndexOf = formation.IsBattled(wuJ2.name) ? 1 : 0;
					if (w1IndexOf != w2IndexOf)
					{
						// Negated so that a battled hero (1) sorts before a hero that is not
						// battled (0).
						return -(w1IndexOf - w2IndexOf);
					}
					else if (w1IndexOf == w2IndexOf && w1IndexOf == 1)
					{
						// Both heroes are battled here, so the difference of their formation
						// positions keeps formation order; positions 0 and 2 return -2.
						int idx1 = formation.wuJiangs.IndexOf(wuJ1.name);
						int idx2 = formation.wuJiangs.IndexOf(wuJ2.name);
						return idx1 - idx2;
					}
				}
				
				if (wuJ1.isWuJiang && !wuJ2.isWuJiang)
					return -1;
				else if (!wuJ1.isWuJiang && wuJ2.isWuJiang)
					return 1;
				
				int sort = wuJ1.star - wuJ2.star;
				if (sort == 0)
					return -(wuJ1.Fight - wuJ2.Fight);
				
				return sort > 0 ? -1 : 1;
			});
		}
        /// <summary>
        /// Returns the live list, so changes made through it alter the cache. checkLegionTechInfo
        /// below returns a snapshot array instead.
        /// </summary>
        public List<LegionTechInfo> checkLegionTechInfoList()
        {
            return legionInfos;
        }
        public LegionTechInfo[] checkLegionTechInfo()
        {
            return legionInfos.ToArray();
        }

        /// <summary>
        /// Linear search by type that returns the first match or null.
        /// </summary>
        private LegionTechInfo findLegionTechInfo(string type)
        {
           
            for (int i = 0; i < legionInfos.Count; i++)
            {
                if (legionInfos[i].type == type)
                {
                    return legionInfos[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Upsert by type: a new type stores the passed object itself, and a known type is
        /// overwritten in place.
        /// </summary>
        public void updateLegionTechInfo(LegionTechInfo info)
        {
            LegionTechInfo findfo = findLegionTechInfo(info.type);
            if (findfo == null)
            {
                legionInfos.Add(info);
                return ;
            }


            findfo.CopyFrom(info);
        }

        /// <summary>
        /// The same upsert by type, built from raw values. A fresh LegionTechInfo is created when
        /// the type is not yet present.
        /// </summary>
        public void updateLegionTechInfo(string type,int level, double addVal)
        {
            LegionTechInfo info = findLegionTechInfo(type);
            if (info == null)
            {
                info = new LegionTechInfo();
                info.CopyFrom(type,level,addVal);
                legionInfos.Add(info);
                return;
            }

            info.CopyFrom(type, level, addVal);
        }

        public void updateLegionTechInfos(List<LegionTechInfo> infos)
        {
            for (int i = 0; i < infos.Count; i++)
            {
                updateLegionTechInfo(infos[i]);
            }
        }

        /// <summary>
        /// Returns a new list of the matching cached heroes; the hero objects themselves are not
        /// copied.
        /// </summary>
        public List<WuJiangBase> FindWuJiangs(Func<WuJiangBase, bool> cond)
		{
			return wuJiangs.FindAll((WuJiangBase obj) =>
			{
				return cond(obj);
			});
		}
		
		/// <summary>
		/// Case-sensitive match on name through string.Equals. Returns the first match or null.
		/// </summary>
		public WuJiangBase FindWuJiangInfo(string name)
		{
            for (int i = 0; i < wuJiangs.Count; i++)
            {
                if (wuJiangs[i].name.Equals(name))
                {
                    return wuJiangs[i];
                }
            }
            
            return null;
		}
		
		/// <summary>
		/// Upsert by name: copies into the cached hero when one is found, otherwise stores the
		/// argument itself. Returns whichever instance is now in the cache.
		/// </summary>
		private WuJiangBase DoUpdateWuJiangInfo(WuJiangBase info)
		{
			if (info == null)
				return null;
			
			WuJiangBase findInfo = FindWuJiangInfo(info.name);
			if (findInfo != null)
			{
				findInfo.CopyFrom(info);
			}
			else
			{
				this.wuJiangs.Add(info);
				findInfo = info;
			}
			
			return findInfo;
		}
		
		public WuJiangBase UpdateWuJiangInfo(WuJiangBase info)
		{
			if (info == null)
				return null;
			
			WuJiangBase detail = DoUpdateWuJiangInfo(info);
			return detail;
		}
		
		/// <summary>
		/// The first fill appends every entry without the name check, so duplicate names in that
		/// first batch are kept. Later batches merge by name. Returns the live cache list.
		/// </summary>
		public List<WuJiangBase> UpdateWuJiangs(List<WuJiangBase> infos)
		{
			if (this.wuJiangs.Count == 0)
			{
				for (int i = 0; i < infos.Count; i++)
				{
					this.wuJiangs.Add(infos[i]);
				}
			}
			else
			{
				for (int i = 0; i < infos.Count; i++)
				{
					DoUpdateWuJiangInfo(infos[i]);
				}
			}
			
			return this.wuJiangs;
		}
		
		/// <summary>
		/// Keeps the summary list and the detail dictionary consistent. The summary hero is updated
		/// from the detail, or a new WuJiangBase is built from it, and then the detail is merged
		/// into wuJiangDetails by name. Returns the cached detail instance, which is the argument
		/// itself on first insert.
		/// </summary>
		private WuJiang doUpdateWuJiangDetail(WuJiang detail)
		{
			WuJiangBase info = FindWuJiangInfo(detail.name);
			if (info != null)
				info.CopyFrom(detail);
			else
			{
				info = new WuJiangBase();
				info.CopyFrom(detail);
				this.wuJiangs.Add(info);
			}
			
			if (this.wuJiangDetails.ContainsKey(detail.name))
			{
				WuJiang finfo = this.wuJiangDetails[detail.name];
				finfo.CopyFrom(detail);
				return finfo;
			}
			
			this.wuJiangDetails.Add(detail.name, detail);
			return detail;
		}
		
		public WuJiang UpdateWuJiangDetail(WuJiang detail)
		{
			WuJiang finfo = doUpdateWuJiangDetail(detail);
			return finfo;
		}
		
		public void UpdateWuJiangDetails(List<WuJiang> details)
		{
			for (int i = 0; i < details.Count; i++)
			{
				doUpdateWuJiangDetail(details[i]);
			}
		}
		
		public WuJiang FindWuJiangDetail(string name)
		{
			if (this.wuJiangDetails.ContainsKey(name))
			{
				return this.wuJiangDetails[name];
			}
			
			return null;
		}
		
		/// <summary>
		/// Changes only a hero whose detail is cached. The summary list is not touched, and unknown
		/// names are ignored.
		/// </summary>
		public void UpdateWuJiangKillNum(string wuJiangName, int killNum)
		{
			WuJiang wu = FindWuJiangDetail(wuJiangName);
			if (wu != null)
			{
				wu.killNum = killNum;
			}
		}
		
		/// <summary>
		/// Upsert keyed by item.wuJiang. A known entry is overwritten in place and returned.
		/// </summary>
		public LieZhuanItem UpdateLieZhuanItem(LieZhuanItem item)
		{
			if (this.liezhuanItems.ContainsKey(item.wuJiang))
			{
				LieZhuanItem fitem = this.liezhuanItems[item.wuJiang];
				fitem.CopyFrom(item);
				return fitem;
			}
			
			this.liezhuanItems.Add(item.wuJiang, item);
			return item;
		}
		
		public void UpdateLieZhuanItems(List<LieZhuanItem> items)
		{
			for (int i = 0; i < items.Count; i++)
			{
				this.UpdateLieZhuanItem(items[i]);
			}
		}
		
		public LieZhuanItem FindLieZhuanItem(string name)
		{
			if (this.liezhuanItems.ContainsKey(name))
			{
				return this.liezhuanItems[name];
			}
			
			return null;
		}
		
		/// <summary>
		/// Returns null when no LieZhuanItem is cached under name; otherwise returns that item's
		/// FindXiaoGuan result.
		/// </summary>
		public LieZhuanXiaoGuan FindLieZhuanXiaoGuan(string name, int xiaoGuanId)
		{
			LieZhuanItem item = this.FindLieZhuanItem(name);
			if (item != null)
			{
				return item.FindXiaoGuan(xiaoGuanId);
			}
			
			return null;
		}
		
		/// <summary>
		/// Updates only a sub-stage already present under its wuJiang and xiaoguanId. Unknown ones
		/// are not added, and the method returns null.
		/// </summary>
		public LieZhuanXiaoGuan UpdateLieZhuanXiaoGuan(LieZhuanXiaoGuan xiaoGuan)
		{
			LieZhuanXiaoGuan finded = this.FindLieZhuanXiaoGuan(xiaoGuan.wuJiang, xiaoGuan.xiaoguanId);
			if (finded != null)
			{
				finded.CopyFrom(xiaoGuan);
				return finded;
			}
			
			return null;
		}
		
		/// <summary>
		/// Copies into the single formation instance the cache owns, so Sort and any other reader
		/// holding it see the new line-up.
		/// </summary>
		public Formation UpdateFormation(Formation battleFormation)
		{
			formation.CopyFrom(battleFormation);
			return formation;
		}
		
		private YaoShuiItem FindYaoShui(int id)
		{
			for (int i = 0; i < this.yaoshuis.Count; i++)
			{
				if (this.yaoshuis[i].id == id)
				{
					return this.yaoshuis[i];
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Upsert by id, following the same pattern as the hero list.
		/// </summary>
		public YaoShuiItem UpdateYaoShui(YaoShuiItem yaoShui)
		{
			YaoShuiItem existed = FindYaoShui(yaoShui.id);
			if (existed != null)
			{
				existed.CopyFrom(yaoShui);
				return existed;
			}
			
			this.yaoshuis.Add(yaoShui);
			return yaoShui;
		}
		
		/// <summary>
		/// Works like UpdateWuJiangs: the first batch is appended as given, and later batches merge
		/// by id.
		/// </summary>
		public List<YaoShuiItem> UpdateYaoShuis(List<YaoShuiItem> vals)
		{
			if (this.yaoshuis.Count == 0)
			{
				for (int i = 0; i < vals.Count; i++)
				{
					this.yaoshuis.Add(vals[i]);
				}
			}
			else
			{
				for (int i = 0; i < vals.Count; i++)
				{
					UpdateYaoShui(vals[i]);
				}
			}
			
			return this.yaoshuis;
		}
		
		/// <summary>
		/// Replaces the list reference only with a non-empty list; null or empty input keeps the
		/// previous items. The passed list itself becomes the cache.
		/// </summary>
		public List<YaoShuiItem> UpdateWuJiangKillItems(List<YaoShuiItem> vals)
		{
			if (vals != null && vals.Count > 0)
			{
				wuJiangKillItems = vals;
			}
			
			return wuJiangKillItems;
		}
		
		public PackageItemInfo FindPackageItem(string itemName)
		{
			for (int i = 0; i < this.packageItems.Count; i++)
			{
				if (this.packageItems[i].itemId.Equals(itemName))
				{
					return this.packageItems[i];
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// A count of 0 or less means the item is gone: any cached entry with that itemId is
		/// removed and null is returned, so count 0 for a stored item deletes it. Any other count
		/// is an upsert by itemId.
		/// </summary>
		public PackageItemInfo UpdatePackageItem(PackageItemInfo item)
		{
			if (item == null)
				return null;
			
			if (item.count <= 0)
			{
				PackageItemInfo finded = FindPackageItem(item.itemId);
				if (finded != null)
					packageItems.Remove(finded);
				
				return null;
			}
			
			PackageItemInfo existed = FindPackageItem(item.itemId);
			if (existed != null)
			{
				existed.CopyFrom(item);
				return existed;
			}
			
			packageItems.Add(item);
			return item;
		}
		
		/// <summary>
		/// Null or empty input leaves the cache untouched. The first fill appends as given. Later
		/// batches go through UpdatePackageItem, which also removes items whose count has dropped
		/// to 0 or below.
		/// </summary>
		public List<PackageItemInfo> UpdatePackageItems(List<PackageItemInfo> infos)
		{
			if (infos == null || infos.Count == 0)
				return this.packageItems;
			
			if (this.packageItems.Count == 0)
			{
				for (int i = 0; i < infos.Count; i++)
				{
					this.packageItems.Add(infos[i]);
				}
			}
			else
			{
				for (int i = 0; i < infos.Count; i++)
				{
					this.UpdatePackageItem(infos[i]);
				}
			}
			
			return this.packageItems;
		}
		
		public StoreItem UpdateStoreItem(StoreItem item)
		{
			// Shops are matched by research type, and items inside a shop are matched by id.
			StoreResp resp = this.storeResps.Find((StoreResp sr) => { return sr.reserarchType == item.researchType; });
			
			// resp is the shop found above. An item id new to that shop is appended, and a known
			// one is updated in place.
			StoreItem exist = resp.items.Find((StoreItem si) => { return si.id == item.id; });
			if (exist == null)
			{
				resp.items.Add(item);
				return item;
			}
			else
			{
				exist.CopyFrom(item);
				return exist;
			}
		}
		
		/// <summary>
		/// Upsert keyed by reserarchType.
		/// </summary>
		public void UpdateStoreResp(StoreResp val)
		{
			StoreResp resp = this.storeResps.Find((StoreResp sr) => { return sr.reserarchType == val.reserarchType; });
			if (resp != null)
			{
				resp.CopyFrom(val);
			}
			else
			{
				this.storeResps.Add(val);
			}
		}
		
		/// <summary>
		/// Stores the passed list reference directly.
		/// </summary>
		public void UpdateStoreRefreshItems(List<StoreRefreshItem> items)
		{
			this.storeRefreshItems = items;
		}

        /// <summary>
        /// Sorts the incoming weapons, then replaces the whole forge object. References obtained
        /// earlier from GetExclusiveForgeInfo keep pointing at the old object.
        /// </summary>
        public void UpdateExclusiveForgeInfo(ExclusiveForgeResp info)
        {
            HttpWrapper.SortExclusiveWeapon(info.exclusiveWeapons);
            exclusiveForgeInfo = info;
        }

        /// <summary>
        /// Updates only a weapon already listed under the same wuJiangName; an unknown weapon is
        /// not added, and null is ignored.
        /// </summary>
        public void UpdateExclusiveWeapon(ExclusiveWeapon weapon)
        {
            if (weapon == null)
                return;

            ExclusiveWeapon win = exclusiveForgeInfo.exclusiveWeapons.Find(wu => { return wu.wuJiangName.Equals(weapon.wuJiangName); });
            if (win != null)
            {
                win.CopyFrom(weapon);
            }
        }
	}
	#endregion

	/// <summary>
	/// Built entirely from cached data with no server call, and onFinished runs synchronously.
	/// Candidates are cached heroes with isWuJiang set and a level of at least
	/// info.minWuJiangLevel, where info is the field that GuoGuanBattleEnd refreshes.
	/// </summary>
	public void GuoGuanFormation(Action<FormationResp<TongTianWuJiangEx>> onFinished, Action onError)
	{
		FormationResp<TongTianWuJiangEx> resp = new FormationResp<TongTianWuJiangEx>();
		List<WuJiangBase> allWuJiangs = this.wuJCache.FindWuJiangs((WuJiangBase wuj) => { return wuj.isWuJiang && wuj.level >= info.minWuJiangLevel; });
		for (int i = 0; i < allWuJiangs.Count; i++)
		{
			TongTianWuJiangEx item = new TongTianWuJiangEx();
			item.wuJiang = allWuJiangs[i];
			item.isDead = info.isDead(allWuJiangs[i].name);
			resp.wuJiangs.Add(item);
		}
		
		// Living heroes come first and dead ones last. Within each group, higher star comes first,
		// then higher level. Example: two living 4-star heroes at levels 60 and 55 return -5, so
		// level 60 goes first.
		resp.wuJiangs.Sort((TongTianWuJiangEx x, TongTianWuJiangEx y) =>
		{
			if (x.isDead && !y.isDead)
				return 1;
			else if (!x.isDead && y.isDead)
				return -1;
			
			int sort = -(x.wuJiang.star - y.wuJiang.star);
			if (sort == 0)
				sort = -(x.wuJiang.level - y.wuJiang.level);
			
			return sort;
		});
	
		// Copies the stored formation names in their stored order, dropping any hero that info
		// reports as dead.
		for (int i = 0; i < this.guoGuanFormation.Count; i++)
		{
			if (!info.isDead(guoGuanFormation[i]))
				resp.formationWuJiangs.Add(guoGuanFormation[i]);
		}
	
		if (onFinished != null)
			onFinished(resp);
	}
	
	/// <summary>
	/// The returned info replaces the field that GuoGuanFormation reads, so a later formation
	/// request uses the server's updated state.
	/// </summary>
	public void GuoGuanBattleEnd(GuoGuanBattleEndReq req, Action<GuoGuanBattleEndResp> onFinished)
	{
		this.HttpRequest<GuoGuanBattleEndReq, GuoGuanBattleEndResp>("GuoGuanBattleEnd", req, 
		(GuoGuanBattleEndResp val) =>
		{
			info = val.info;
			if (onFinished != null)
				onFinished(val);
		}, null);
	}
	
	/// <summary>
	/// Returns the cached instance that LoadLimitBossResp and LimitBossBattleEnd copy into, so a
	/// held reference stays current.
	/// </summary>
	public LimitBossResp GetLimitBossResp()
	{
		return this.limitBossResp;
	}
	
	/// <summary>
	/// Copies into the existing limitBossResp instead of replacing it, which keeps references from
	/// GetLimitBossResp valid.
	/// </summary>
	public void LoadLimitBossResp(Action<LimitBossResp> onFinished, Action onError)
	{
		ServerAccept req = new ServerAccept();
		this.HttpRequest<ServerAccept, LimitBossResp>("LoadLimitBossResp", req, 
		(LimitBossResp val) =>
		{
			this.limitBossResp.CopyFrom(val);
			if (onFinished != null)
				onFinished(val);
		}, onError, true, true, true, false);
	}
	
	public void LimitBossBattleEnd(int hurt, Action<LimitBossBattleEndResp> onFinished, Action onError)
	{
		LimitBossBattleEndReq req = new LimitBossBattleEndReq();
		req.hurt = hurt;
		this.HttpRequest<LimitBossBattleEndReq, LimitBossBattleEndResp>("LimitBossBattleEnd", req, 
		(LimitBossBattleEndResp val) =>
		{
			// Player and item changes are applied through AssetChange before the boss state is
			// copied and the caller is notified.
			AssetChange(val.playerInfo, val.infos, val.packageItems);
			this.limitBossResp.CopyFrom(val.limitBossResp);
			if (onFinished != null)
				onFinished(val);
		}, onError);
	}

	/// <summary>
	/// No cache is touched; the response goes straight to onFinished.
	/// </summary>
	public void GetLimitBossRank(int count, Action<SingleRankResp> onFinished, Action onError)
	{
		SingleRankReq req = new SingleRankReq ();
		req.count = count;
		
		this.HttpRequest<SingleRankReq, SingleRankResp> ("GetLimitBossRank", req, onFinished, onError, true, true, true, true);
	}

    /// <summary>
    /// Only player info is refreshed from the response before the callback runs.
    /// </summary>
    public void LegionBossBattleEnd(int legionId, string bossId, int totalHurt, Action<LegionBossBattleEndResp> onFinished, Action onError)
    {
        LegionBossBattleEndReq req = new LegionBossBattleEndReq();
        req.legionId = legionId;
        req.hurt = totalHurt;
        req.bossId = bossId;
        this.HttpRequest<LegionBossBattleEndReq, LegionBossBattleEndResp>("LegionBossBattleEnd", req,
        (LegionBossBattleEndResp val) =>
        {
            playerInfo.CopyFrom(val.playerInfo);
            if (onFinished != null)
                onFinished(val);
        }, onError);
    }

    public void LegionResearch(int researchType,string techType, Action<LegionResearchResp> onFinished, Action onError)
    {
        LegionResearchReq req = new LegionResearchReq();
        req.researchType = researchType;
        req.techType = techType;

        this.HttpRequest<LegionResearchReq, LegionResearchResp>("LegionResearch", req, 
        (LegionResearchResp val) =>
        {
            playerInfo.CopyFrom(val.playerInfo);
            if (onFinished != null)
                onFinished(val);
        }, onError);
    }

    /// <summary>
    /// Sends one request: a LegionResearchReq wrapped together with a repeat count in techcount.
    /// </summary>
    public void LegionResearchten(int researchType, string techType, int count, Action<ListLegionResearchResp> onFinished, Action onError)
    {
        LegionResearchtenReq req = new LegionResearchtenReq();
        LegionResearchReq legreq = new LegionResearchReq();
        legreq.researchType = researchType;
        legreq.techType = techType;
        req.techcount = count;
        req.req = legreq;

        this.HttpRequest<LegionResearchtenReq, ListLegionResearchResp>("LegionResearchten", req, 
        (ListLegionResearchResp val) =>
        {
            playerInfo.CopyFrom(val.playerInfo);
            if (onFinished != null)
                onFinished(val);
        }, onError);
    }

    /// <summary>
    /// On success, UpdateWuJiangDetail refreshes the hero's detail and summary, then player info is
    /// copied, and only then does the callback run.
    /// </summary>
    public void BookTechResearch(string wujiangName, string techType, int researchType, Action<BookTechResearchResp> onFinished, Action onError)
    {
        BookTechResearchReq req = new BookTechResearchReq();
        req.reserarchType = researchType;
        req.techType = techType;
        req.wuJiangName = wujiangName;
        this.HttpRequest<BookTechResearchReq, BookTechResearchResp>("BookTechResearch", req,
        (BookTechResearchResp val) =>
        {
            wuJCache.UpdateWuJiangDetail(val.wuJiang);
            playerInfo.CopyFrom(val.playerInfo);
            if (onFinished != null)
                onFinished(val);
        }, onError);
    }

    /// <summary>
    /// Works like BookTechResearch but adds a count. The hero and player state go into the caches,
    /// and the caller receives only val.results.
    /// </summary>
    public void BookTechResearchTen(string wujiangName,string techType,int researchType, int count,Action<List<BookTechResearchResult>> onFinished, Action onError)
    {
        BookTechResearchTenReq req = new BookTechResearchTenReq();
        BookTechResearchReq resreq = new BookTechResearchReq();
        resreq.reserarchType = researchType;
        resreq.techType = techType;
        resreq.wuJiangName = wujiangName;
        req.req = resreq;
        req.count = count;
        this.HttpRequest<BookTechResearchTenReq, BookTechResearchTenResp>("BookTechResearchTen", req,
        (BookTechResearchTenResp val) =>
        {
            wuJCache.UpdateWuJiangDetail(val.wuJiang);
            playerInfo.CopyFrom(val.playerInfo);
            if (onFinished != null)
                onFinished(val.results);
        }, onError);
    }

    /// <summary>
    /// Passes the response through unchanged; no cache is updated and no error callback is
    /// supplied.
    /// </summary>
    public void InitBigMillionaire(Action<DiceResp> OnFinished)
    {
        ServerAccept req = new ServerAccept();
        this.HttpRequest<ServerAccept, DiceResp>("InitDice", req, 
            (DiceResp val)=>{
                if(OnFinished != null)
                    OnFinished(val);
        }, null);
    }

    public void BoxRewardBigMillionaire(int count,Action<RewardDiceResp> OnFinished)
    {
        ServerAccept req = new ServerAccept();
        this.HttpRequest<ServerAccept, RewardDiceResp>("RewardDiceLap", req, 
            (RewardDiceResp val) =>
            {
                if(OnFinished != null)
                    OnFinished(val);
        }, null); 
    }

    public void startThrowBigMillionaire(Action<StartDiceResp> OnFinished)
    {
        ServerAccept req = new ServerAccept();
        this.HttpRequest<ServerAccept,StartDiceResp>("StartDice", req, 
            (StartDiceResp val)=>
            {
                if(OnFinished != null)
                    OnFinished(val);
        }, null);
    }

    /// <summary>
    /// The player id is sent in accStr, and the response is passed through without caching.
    /// </summary>
    public void checkBuyGift(Action<CheckBuyGiftResp> onFinished)
    {
        ServerAccept req = new ServerAccept();
        req.accStr = playerInfo.playerId;
        this.HttpRequest<ServerAccept, CheckBuyGiftResp>("checkBuyGift", req, (resp) => { if (null != onFinished) onFinished(resp); }, null);
    }

    /// <summary>
    /// The response body is discarded; onFinished only signals completion.
    /// </summary>
    public void doBuyGift(Action onFinished)
    {
        ServerAccept req = new ServerAccept();
        req.accStr = playerInfo.playerId;
        this.HttpRequest<ServerAccept, ServerAccept>("DoBuyGift", req, (resp) => { if (null != onFinished) onFinished(); }, null);
    }

    #region 神兵锻造
    /// <summary>
    /// Returns the current forge object. UpdateExclusiveForgeInfo may later replace it with a
    /// different instance.
    /// </summary>
    public ExclusiveForgeResp GetExclusiveForgeInfo()
    {
        return wuJCache.exclusiveForgeInfo;
    }

    public int GetForgeTotalTime()
    {
        return wuJCache.exclusiveForgeInfo.forgeTotalTime;
    }

    public int GetQequireQuenchingExp()
    {
        return wuJCache.exclusiveForgeInfo.requireQuenchingExp;
    }

    public int GetLimitNum()
    {
        return wuJCache.exclusiveForgeInfo.limitNum;
    }

    public int GetMaxForgeLevel()
    {
        return wuJCache.exclusiveForgeInfo.maxForgeLevel;
    }

    /// <summary>
    /// Re-sorts the cached list in place on every call, then returns that same list rather than a
    /// copy.
    /// </summary>
    public List<ExclusiveWeapon> GetExclusiveWeaponList()
    {
        SortExclusiveWeapon(wuJCache.exclusiveForgeInfo.exclusiveWeapons);
        
        return wuJCache.exclusiveForgeInfo.exclusiveWeapons;   
    }

    public ExclusiveWeapon GetExclusiveWeapon(string wuJiangName)
    {
        return wuJCache.exclusiveForgeInfo.exclusiveWeapons.Find(delegate(ExclusiveWeapon w)
        {
            return w.wuJiangName.Equals(wuJiangName);
        }); 
    }

    /// <summary>
    /// Requires a weapon cached under that name, because GetExclusiveWeapon returns null otherwise.
    /// </summary>
    public long GetForgeRestTime(string wuJiangName)
    {
        return GetExclusiveWeapon(wuJiangName).forgeRestTime;
    }

    public List<QuenchingMaterialItem> GetQuenchingMaterialItemList()
    {
        return wuJCache.exclusiveForgeInfo.quenchingMaterials;
    }
    
    /// <summary>
    /// Returns the gold cost of the first forgeMaterials entry whose forgeLevel matches, or 0 when
    /// no entry matches.
    /// </summary>
    public int GetFastForgeCost(int forgeLevel)
    {
        int cost = 0;
        for (int i = 0; i < wuJCache.exclusiveForgeInfo.forgeMaterials.Count; i++)
        {
            if (forgeLevel == wuJCache.exclusiveForgeInfo.forgeMaterials[i].forgeLevel)
            {
                cost = wuJCache.exclusiveForgeInfo.forgeMaterials[i].goldConsume;
                break;
            }
        }

        return cost;
    }

    /// <summary>
    /// Returns the matching entry's own itemsInfo list, not a copy. When no level matches, a new
    /// empty list is returned.
    /// </summary>
    public List<ForgeMaterialItemInfo> GetForgeMaterialItemInfos(int forgeLevel)
    {
        List<ForgeMaterialItemInfo> result = new List<ForgeMaterialItemInfo>();
        for (int i = 0; i < wuJCache.exclusiveForgeInfo.forgeMaterials.Count; i++)
        {
            if (forgeLevel == wuJCache.exclusiveForgeInfo.forgeMaterials[i].forgeLevel)
            {
                result = wuJCache.exclusiveForgeInfo.forgeMaterials[i].itemsInfo;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Once any weapons are cached, the cached forge data is re-sorted and returned synchronously
    /// with no request. Only an empty weapon list triggers the ExclusiveForge call, and its
    /// response replaces the cached forge object.
    /// </summary>
    public void SendExclusiveForgeReq(Action<ExclusiveForgeResp> onFinished)
    {
        if (wuJCache.exclusiveForgeInfo.exclusiveWeapons.Count != 0)
        {
            SortExclusiveWeapon(wuJCache.exclusiveForgeInfo.exclusiveWeapons);
            
            if (onFinished != null)
                onFinished(wuJCache.exclusiveForgeInfo);
            return;
        }
        ServerAccept req = new ServerAccept();
        this.HttpRequest<ServerAccept, ExclusiveForgeResp>("ExclusiveForge", req, 
        (ExclusiveForgeResp val) =>
        {
            wuJCache.UpdateExclusiveForgeInfo(val);
            if(onFinished != null)
            {
                onFinished(val);
            }
        }, null);
    }

    /// <summary>
    /// Sorts descending by weaponState, then descending by forgeLevel. Example: states 2 and 1 put
    /// state 2 first; equal states with levels 5 and 3 put level 5 first; equal state and level
    /// return 0.
    /// </summary>
    private static void SortExclusiveWeapon(List<ExclusiveWeapon> weapons)
    {
        weapons.Sort(delegate(ExclusiveWeapon left, ExclusiveWeapon right)
        {
            if (left.weaponState < right.weaponState) return 1;
            if (left.weaponState > right.weaponState) return -1;
            if (left.weaponState == right.weaponState)
            {
                if (left.forgeLevel < right.forgeLevel) return 1;
                if (left.forgeLevel > right.forgeLevel) return -1;
                if (left.forgeLevel == right.forgeLevel) return 0;
            }
            return 0;
        });    
    }

    /// <summary>
    /// Package changes are merged first, through UpdatePackageItems, which removes items at count 0
    /// or below; the weapon is updated after that. The caller receives only the tips string.
    /// </summary>
    public void SendForgeReq(string wuJiangName, Action<string> onFinished)
    {
        ForgeReq req = new ForgeReq();
        req.wuJiangName = wuJiangName;
        this.HttpRequest<ForgeReq,ForgeResp>("Forge",req
            ,(ForgeResp val)=>
             {
                    wuJCache.UpdatePackageItems(val.packageItemInfo);
                    wuJCache.UpdateExclusiveWeapon(val.weapon);
                    if(onFinished != null)
                {
                    onFinished(val.tips);
                }
            }, null);
    }

    /// <summary>
    /// Refreshes player info, the weapon and the hero summary; UpdateWuJiangInfo ignores a null
    /// val.wuJ.
    /// </summary>
    public void SendFastForgeReq(string wuJiangName,Action<string> onFinished)
    {
        FastForgeReq req = new FastForgeReq();
        req.wuJiangName = wuJiangName;
        this.HttpRequest<FastForgeReq, FastForgeResp>("FastForge", req, 
            (FastForgeResp val)=>
            {
                playerInfo.CopyFrom(val.playerInfo);
                wuJCache.UpdateExclusiveWeapon(val.weapon);
                wuJCache.UpdateWuJiangInfo(val.wuJ);
                if(onFinished != null)
                {
                    onFinished(val.tips);
                }
            }, null);
    }

    /// <summary>
    /// Updates the weapon and the hero summary, then passes only the tips string on.
    /// </summary>
    public void SendForgeCompleteReq(string wuJiangName, Action<string> onFinished)
    {
        ForgeCompleteReq req = new ForgeCompleteReq();
        req.wuJiangName = wuJiangName;
        this.HttpRequest<ForgeCompleteReq, ForgeCompleteResp>("ForgeComplete", req, 
        (ForgeCompleteResp val) =>
        {
            wuJCache.UpdateExclusiveWeapon(val.weapon);
            wuJCache.UpdateWuJiangInfo(val.wuJ);
            if(onFinished != null)
            {
                onFinished(val.tips);
            }
        }, null);
    }
    #endregion

    /// <summary>
    /// The callback receives only the response's success flag. The rest of the response is not
    /// passed on.
    /// </summary>
    public void SendInheritReq(string leftWuJiangName,string rightWuJiangName,Action<bool> onFinished)
    {
        WuJiangInheritReq req = new WuJiangInheritReq();
        req.leftWuJiangName = leftWuJiangName;
        req.rightWuJiangName = rightWuJiangName;
        this.HttpRequest<WuJiangInheritReq, WuJiangInheritResp>("WuJiangInherit", req,
        (WuJiangInheritResp val) =>
        {
            // Both heroes' caches are updated only when the server reports success.
            if (val.success)
            {
                wuJCache.UpdateWuJiangDetail(val.leftWuJiang);
                wuJCache.UpdateWuJiangDetail(val.rightWuJiang);
            }
            if(onFinished != null)
            {
                onFinished(val.success);
            }
        }, null);
    }

	/// <summary>
	/// Unreceived rewards sort before received ones, and within the same state a lower needFight
	/// comes first. Example: an unreceived item at 500 precedes an unreceived item at 800, and both
	/// precede a received item at 100.
	/// </summary>
	private static int CompareFightRewardItem(FightRewardItem x, FightRewardItem y)
	{
		if (!x.received.Equals(y.received))
		{
			return x.received ? 1:-1;
		}
		
		return x.needFight.CompareTo(y.needFight);
	}
}
