/*
 * Keeps per-mode game data up to date in memory and drives its timers. The nested caches hold
 * server responses and merge new ones into the objects they already hold, mostly through CopyFrom,
 * so references taken earlier stay current. DoRequest runs one HTTP call at a time, using the
 * shared isRequiring flag, and folds any task contents into taskCache before handing the payload
 * on. DoUpdate is a long-running coroutine. Once per whole elapsed second it counts down the
 * caches' timers in milliseconds, regenerates power counters and advances ServerTime. When
 * refreshTime runs out or a restart is pending, it reloads data through the isInited and reStart
 * flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed partial class HttpWrapper : SingletonBehaviour<HttpWrapper>
{
	private sealed partial class FightSoulCache
	{
		/// <summary>
		/// Sorts the stored soulItems list in place, so later reads of the list see this order too,
		/// then returns a new array holding the same item references.
		/// </summary>
		public FightSoulItem[] getFightSoulItems()
		{
			// Ranks type 6 ahead of every other type and treats any two other types as equal. For
			// example, types 6 and 3 give -1, while types 3 and 5 give 0.
			Func<FightSoulItem, FightSoulItem, int> cmpByType = delegate(FightSoulItem x, FightSoulItem y)
			{
				if (x.type == 6 && y.type == 6)
				{
					return 0;
				}
				if (x.type == 6)
				{
					return -1;
				}
				if (y.type == 6)
				{
					return 1;
				}
				return 0;
			};
			// The star, level and exp comparers are ascending: a star 2 item compares below a star
			// 5 item.
			Func<FightSoulItem, FightSoulItem, int> cmpByStar = delegate(FightSoulItem x, FightSoulItem y)
			{
				return x.star.CompareTo(y.star);
			};
			Func<FightSoulItem, FightSoulItem, int> cmpByLevel = delegate(FightSoulItem x, FightSoulItem y)
			{
				return x.level.CompareTo(y.level);
			};
			Func<FightSoulItem, FightSoulItem, int> cmpByExp = delegate(FightSoulItem x, FightSoulItem y)
			{
				return x.totalExp.CompareTo(y.totalExp);
			};
			// The four comparers go to Sort.By in this order, and it builds the IComparer the list
			// sort uses.
			this.soulItems.Sort((IComparer<FightSoulItem>)Sort<FightSoulItem>.By(new Func<FightSoulItem, FightSoulItem, int>[]
			{
				cmpByType,
				cmpByStar,
				cmpByLevel,
				cmpByExp
			}));
			return this.soulItems.ToArray();
		}

		/// <summary>
		/// Linear search that returns the first item with a matching id, or null when none matches.
		/// </summary>
		public FightSoulItem findFightSoul(int id)
		{
			for (int i = 0; i < this.soulItems.Count; i++)
			{
				if (this.soulItems[i].id == id)
				{
					return this.soulItems[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Scans from the end and removes only the last item with this id, then stops, so an
		/// earlier item with the same id stays in the list.
		/// </summary>
		public void removeFightSoul(int id)
		{
			for (int i = this.soulItems.Count - 1; i >= 0; i--)
			{
				if (this.soulItems[i].id == id)
				{
					this.soulItems.RemoveAt(i);
					break;
				}
			}
		}

		public void clear()
		{
			this.soulItems.Clear();
		}

		/// <summary>
		/// A null item is ignored. An item whose id is already cached is copied into the held
		/// object rather than replacing it, so callers holding that object see the change.
		/// Otherwise the item is appended.
		/// </summary>
		public void UpdateFightSoul(FightSoulItem soulItem)
		{
			if (soulItem == null)
			{
				return;
			}
			FightSoulItem fightSoulItem = this.findFightSoul(soulItem.id);
			if (fightSoulItem == null)
			{
				this.soulItems.Add(soulItem);
			}
			else
			{
				fightSoulItem.CopyFrom(soulItem);
			}
		}

		/// <summary>
		/// An empty cache takes the whole list as given, duplicates included, without per-id
		/// matching. A non-empty cache merges item by item through UpdateFightSoul. A null list
		/// makes AddRange throw.
		/// </summary>
		public void UpdateFightSouls(List<FightSoulItem> soulItems)
		{
			if (this.soulItems.Count == 0)
			{
				this.soulItems.AddRange(soulItems);
				return;
			}
			for (int i = 0; i < soulItems.Count; i++)
			{
				this.UpdateFightSoul(soulItems[i]);
			}
		}
	}

	/// <summary>
	/// resp is one long-lived object filled through CopyFrom, while huSongItems is swapped for
	/// whatever list the init response carries.
	/// </summary>
	private sealed class HuBaoCache
	{
		public HuBaoResp resp;

		public List<HuSongItem> huSongItems;

		public HuBaoCache()
		{
			this.resp = new HuBaoResp();
			this.huSongItems = new List<HuSongItem>();
		}

		/// <summary>
		/// Empties only huSongItems; resp keeps its items and counters, which DoUpdate goes on
		/// counting down.
		/// </summary>
		public void Clear()
		{
			this.huSongItems.Clear();
		}

		/// <summary>
		/// resp is copied first, then huSongItems takes val.items by reference, so the cache and
		/// val share that list afterwards.
		/// </summary>
		public void UpdateInitHuBaoResp(InitHuBaoResp val)
		{
			this.UpdateHuBaoResp(val.resp);
			this.huSongItems = val.items;
		}

		public void UpdateHuBaoResp(HuBaoResp val)
		{
			this.resp.CopyFrom(val);
		}

		/// <summary>
		/// Matches on pos. An existing slot is updated in place, and an unknown pos is appended as
		/// a new item.
		/// </summary>
		public void UpdateHuBaoItem(HuBaoItem val)
		{
			HuBaoItem huBaoItem = this.resp.items.Find((HuBaoItem i) => i.pos == val.pos);
			if (huBaoItem != null)
			{
				huBaoItem.CopyFrom(val);
			}
			else
			{
				this.resp.items.Add(val);
			}
		}
	}

	private sealed class ExploreCache
	{
		public InitExploreResp resp;

		public ExploreCache()
		{
			this.resp = new InitExploreResp();
		}

		/// <summary>
		/// Unlike the other updates here, this replaces the resp reference with val itself, so
		/// objects taken from the old resp no longer belong to the cache.
		/// </summary>
		public void UpdateInitExploreResp(InitExploreResp val)
		{
			this.resp = val;
		}

		/// <summary>
		/// Takes only the level id and the daily and weekly wu jiang fields, leaving the rest of
		/// resp, including the timers, as they were.
		/// </summary>
		public void UpdateInitExploreResp(ChangeExploreLevelIdResp val)
		{
			this.resp.dailyWuJiangs = val.dailyWuJiangs;
			this.resp.weeklyWuJiang = val.weeklyWuJiang;
			this.resp.levelId = val.levelId;
		}

		/// <summary>
		/// Copies into the nested resp.resp, which holds the leaveTime and nextFreeTime that
		/// DoUpdate counts down.
		/// </summary>
		public void UpdateExploreResp(ExploreResp val)
		{
			this.resp.resp.CopyFrom(val);
		}
	}

	private sealed class RouletteCache
	{
		public RouletteResp resp;

		public List<RewardRecord> rewards;

		public RouletteCache()
		{
			this.resp = new RouletteResp();
			this.rewards = new List<RewardRecord>();
		}

		public void UpdateRouletteResp(RouletteResp val)
		{
			this.resp.CopyFrom(val);
		}

		/// <summary>
		/// Matches a reward tier by needCount. A tier that isn't already in resp.rewards is
		/// dropped, not added.
		/// </summary>
		public void UpdateRewardItem(BoxRewardItem val)
		{
			BoxRewardItem boxRewardItem = this.resp.rewards.Find((BoxRewardItem r) => r.needCount == val.needCount);
			if (boxRewardItem != null)
			{
				boxRewardItem.CopyFrom(val);
			}
		}
	}

	private sealed class BigMillionaireCache
	{
		public DiceResp resp;

		public List<RewardRecord> rewards;

		public BigMillionaireCache()
		{
			this.resp = new DiceResp();
			this.rewards = new List<RewardRecord>();
		}

		public void UpdateBigMillionaireResp(DiceResp val)
		{
			this.resp.CopyFrom(val);
		}

		/// <summary>
		/// Always overwrites the single lap reward, whatever val.needCount holds.
		/// </summary>
		public void UpdateRewardItem(BoxRewardItem val)
		{
			BoxRewardItem lapRewardItem = this.resp.lapRewardItem;
			lapRewardItem.CopyFrom(val);
		}
	}

	private sealed class LimitWuJiangCache
	{
		public LimitWuJiangResp resp;

		public List<RewardRecord> rewards;

		public LimitWuJiangCache()
		{
			this.resp = new LimitWuJiangResp();
			this.rewards = new List<RewardRecord>();
		}

		public void UpdateLimitWuJiangResp(LimitWuJiangResp val)
		{
			this.resp.CopyFrom(val);
		}

		/// <summary>
		/// Matches a tier by needCount, as the roulette cache does, and ignores unknown tiers.
		/// </summary>
		public void UpdateRewardItem(BoxRewardItem val)
		{
			BoxRewardItem boxRewardItem = this.resp.rewards.Find((BoxRewardItem r) => r.needCount == val.needCount);
			if (boxRewardItem != null)
			{
				boxRewardItem.CopyFrom(val);
			}
		}
	}

	private sealed class TongTianCache
	{
		public TongTianInfo info;

		public List<TongTianFloorItem> floorItems;

		public TongTianCache()
		{
			this.info = new TongTianInfo();
			this.floorItems = new List<TongTianFloorItem>();
		}

		public void UpdateTongTianInfo(TongTianInfo info)
		{
			this.info.CopyFrom(info);
		}

		public TongTianFloorItem findFloor(int floorId)
		{
			for (int i = 0; i < this.floorItems.Count; i++)
			{
				if (this.floorItems[i].floorId == floorId)
				{
					return this.floorItems[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the instance the cache now holds: the passed floor when its floorId is new,
		/// otherwise the existing floor after copying into it.
		/// </summary>
		public TongTianFloorItem UpdateFloorItem(TongTianFloorItem floor)
		{
			TongTianFloorItem tongTianFloorItem = this.findFloor(floor.floorId);
			if (tongTianFloorItem == null)
			{
				this.floorItems.Add(floor);
				return floor;
			}
			tongTianFloorItem.CopyFrom(floor);
			return tongTianFloorItem;
		}

		/// <summary>
		/// Follows the same merge rule as UpdateFightSouls: a bulk add when the cache is empty,
		/// otherwise a per-floor upsert by floorId.
		/// </summary>
		public void UpdateFloorItems(List<TongTianFloorItem> floors)
		{
			if (this.floorItems.Count == 0)
			{
				this.floorItems.AddRange(floors);
				return;
			}
			for (int i = 0; i < floors.Count; i++)
			{
				this.UpdateFloorItem(floors[i]);
			}
		}

		/// <summary>
		/// Empties the info's wu jiang list and all floors; the other fields of info keep their
		/// values.
		/// </summary>
		public void clear()
		{
			this.info.wuJiangs.Clear();
			this.floorItems.Clear();
		}

		/// <summary>
		/// Keeps the floors but clears the info's wu jiang list and sets isDead to false for every
		/// wu jiang on every floor.
		/// </summary>
		public void clearBattleInfo()
		{
			this.info.wuJiangs.Clear();
			for (int i = 0; i < this.floorItems.Count; i++)
			{
				TongTianFloorItem tongTianFloorItem = this.floorItems[i];
				for (int j = 0; j < tongTianFloorItem.wuJiangs.Count; j++)
				{
					tongTianFloorItem.wuJiangs[j].isDead = false;
				}
			}
		}
	}

	private sealed class WangZheCache
	{
		public WangZhePB wangZheInfo;

		public WangZheCache()
		{
			this.wangZheInfo = new WangZhePB();
		}

		public void UpdateInfo(WangZhePB info)
		{
			this.wangZheInfo.CopyFrom(info);
		}

		/// <summary>
		/// The overloads differ in scope: the WangZhePB overload copies the whole record, and this
		/// one copies only its info part.
		/// </summary>
		public void UpdateInfo(WangZheInfo info)
		{
			this.wangZheInfo.info.CopyFrom(info);
		}

		public void UpdateRank(int rank)
		{
			this.wangZheInfo.info.rank = rank;
		}

		public void UpdateFormation(List<Formation> formations)
		{
			this.wangZheInfo.CopyFormation(formations);
		}
	}

	/// <summary>
	/// Coroutine that waits frame by frame while another request holds isRequiring, then claims the
	/// flag and sends. The flag is released inside the callback before onFinished runs, so a
	/// request started from onFinished does not wait on itself.
	/// </summary>
	private IEnumerator DoRequest<ReqT, RespT>(bool showLoading, string url, ReqT req, bool er, bool dr, bool retry, Action<RespT> onFinished, Action onError)
	{
		if (showLoading)
		{
			// The collider is shown only while waiting for the previous request. It is hidden
			// before sending, and HttpBehaviour receives showLoading for its own display.
			SingletonBehaviour<Loading>.instance.ShowCollider();
		}
		while (this.isRequiring)
		{
			yield return null;
		}
		if (showLoading)
		{
			SingletonBehaviour<Loading>.instance.HideCollider();
		}
		this.isRequiring = true;
		SingletonBehaviour<HttpBehaviour>.instance.Request<ReqT, ObjPackage<RespT>>(url, req, delegate(string error, ObjPackage<RespT> resp)
		{
			this.isRequiring = false;
			if (error == null)
			{
				// A finished task with no contents clears the task cache, while one with contents
				// adds them. This happens before onFinished, so the handler already sees the
				// updated tasks.
				if (resp.finishTask)
				{
					if (resp.taskContents == null)
					{
						this.taskCache.taskContents.Clear();
					}
					else
					{
						this.taskCache.AddTaskContents(resp.taskContents);
					}
				}
				onFinished(resp.obj);
			}
			else if (error != "942" && showLoading)
			{
				// Reached only when showLoading is set and the error string is not "942". In every
				// other error case, neither onFinished nor onError is called from here.
				this.ShowError(error, onError, false);
			}
		}, er, dr, showLoading, retry, true, false);
	}

	/// <summary>
	/// startTime is reset to the current real time, so the first pass counts from the moment the
	/// coroutine starts.
	/// </summary>
	private IEnumerator DoUpdate()
	{
		float elapsed = this.startTime;
		int elapsedSecond = 0;
		this.startTime = Time.realtimeSinceStartup;
		while (true)
		{
			// This is the loop's only yield. Both branches at the bottom clear isInited whenever
			// they fire, so a pass that reaches them is followed by a pass that waits a frame
			// here.
			if (!this.reStart || !this.isInited)
			{
				yield return null;
			}
			elapsed = Time.realtimeSinceStartup;
			// Only whole seconds are counted. With startTime 10.0 and a real time of 12.7,
			// elapsedSecond is 2, every millisecond timer drops by 2000, and startTime moves to
			// 12.0 so the 0.7 carries into the next tick.
			elapsedSecond = Mathf.FloorToInt(elapsed - this.startTime);
			if (elapsedSecond > 0)
			{
				// The check is >= 0, so a timer at exactly 0 still sets the flag. For example,
				// 1500 minus 2000 gives -500 and isFree becomes true, after which the negative
				// value is left alone.
				if (this.lookForInit.nextFreeTime >= 0L)
				{
					this.lookForInit.nextFreeTime -= elapsedSecond * 1000;
					if (this.lookForInit.nextFreeTime <= 0L)
					{
						this.lookForInit.isFree = true;
					}
				}
				if (this.lookForInit.nextSilverFreeTime >= 0L)
				{
					this.lookForInit.nextSilverFreeTime -= elapsedSecond * 1000;
					if (this.lookForInit.nextSilverFreeTime <= 0L)
					{
						this.lookForInit.isSilverFree = true;
					}
				}
				// Only entries with endTime above zero tick. Each entry writes the same shared id,
				// type and timesup fields, so when several cross zero in one tick, the last one in
				// the list wins.
				foreach (FreePowerTime freeTime in this.freePowerInit.times)
				{
					if (freeTime.endTime > 0L)
					{
						if (freeTime.startTime > 0L)
						{
							freeTime.startTime -= elapsedSecond * 1000;
							if (freeTime.startTime <= 0L && !freeTime.received)
							{
								this.freePowerInit.id = freeTime.id;
								this.freePowerInit.freePowerType = freeTime.freePowerType;
								this.freePowerInit.timesup = true;
							}
						}
						if (freeTime.endTime > 0L)
						{
							freeTime.endTime -= elapsedSecond * 1000;
							if (freeTime.endTime <= 0L)
							{
								this.freePowerInit.timesup = false;
							}
						}
					}
				}
				// Each gift response below follows this pattern: reaching startTime sets timesup
				// to true, and reaching endTime sets it to false. The endTime check is >= 0, so a
				// value of exactly 0 is pushed negative once and clears timesup.
				if (this.payCache.payGiftResp != null)
				{
					if (this.payCache.payGiftResp.startTime > 0L)
					{
						this.payCache.payGiftResp.startTime -= elapsedSecond * 1000;
						if (this.payCache.payGiftResp.startTime <= 0L)
						{
							this.payCache.payGiftResp.timesup = true;
						}
					}
					if (this.payCache.payGiftResp.endTime >= 0L)
					{
						this.payCache.payGiftResp.endTime -= elapsedSecond * 1000;
						if (this.payCache.payGiftResp.endTime <= 0L)
						{
							this.payCache.payGiftResp.timesup = false;
						}
					}
				}
				if (this.payCache.lookForGiftResp != null)
				{
					if (this.payCache.lookForGiftResp.startTime > 0L)
					{
						this.payCache.lookForGiftResp.startTime -= elapsedSecond * 1000;
						if (this.payCache.lookForGiftResp.startTime <= 0L)
						{
							this.payCache.lookForGiftResp.timesup = true;
						}
					}
					if (this.payCache.lookForGiftResp.endTime >= 0L)
					{
						this.payCache.lookForGiftResp.endTime -= elapsedSecond * 1000;
						if (this.payCache.lookForGiftResp.endTime <= 0L)
						{
							this.payCache.lookForGiftResp.timesup = false;
						}
					}
				}
				if (this.payCache.huntSoulGiftResp != null)
				{
					if (this.payCache.huntSoulGiftResp.startTime > 0L)
					{
						this.payCache.huntSoulGiftResp.startTime -= elapsedSecond * 1000;
						if (this.payCache.huntSoulGiftResp.startTime <= 0L)
						{
							this.payCache.huntSoulGiftResp.timesup = true;
						}
					}
					if (this.payCache.huntSoulGiftResp.endTime >= 0L)
					{
						this.payCache.huntSoulGiftResp.endTime -= elapsedSecond * 1000;
						if (this.payCache.huntSoulGiftResp.endTime <= 0L)
						{
							this.payCache.huntSoulGiftResp.timesup = false;
						}
					}
				}
				if (this.payCache.payDayGiftResp != null)
				{
					if (this.payCache.payDayGiftResp.startTime > 0L)
					{
						this.payCache.payDayGiftResp.startTime -= elapsedSecond * 1000;
						if (this.payCache.payDayGiftResp.startTime <= 0L)
						{
							this.payCache.payDayGiftResp.timesup = true;
						}
					}
					if (this.payCache.payDayGiftResp.endTime >= 0L)
					{
						this.payCache.payDayGiftResp.endTime -= elapsedSecond * 1000;
						if (this.payCache.payDayGiftResp.endTime <= 0L)
						{
							this.payCache.payDayGiftResp.timesup = false;
						}
					}
				}
				if (this.payCache.dailyPayGiftResp != null)
				{
					if (this.payCache.dailyPayGiftResp.startTime > 0L)
					{
						this.payCache.dailyPayGiftResp.startTime -= elapsedSecond * 1000;
						if (this.payCache.dailyPayGiftResp.startTime <= 0L)
						{
							this.payCache.dailyPayGiftResp.timesup = true;
						}
					}
					if (this.payCache.dailyPayGiftResp.endTime >= 0L)
					{
						this.payCache.dailyPayGiftResp.endTime -= elapsedSecond * 1000;
						if (this.payCache.dailyPayGiftResp.endTime <= 0L)
						{
							this.payCache.dailyPayGiftResp.timesup = false;
						}
					}
				}
				if (this.wuJCache.exclusiveForgeInfo.exclusiveWeapons.Count > 0)
				{
					foreach (ExclusiveWeapon weapon in this.wuJCache.exclusiveForgeInfo.exclusiveWeapons)
					{
						// Only weapons in state 1 count down. At zero the remaining time is
						// clamped to 0 and the state moves to 2, so the weapon stops ticking.
						if (weapon.weaponState == 1)
						{
							weapon.forgeRestTime -= elapsedSecond * 1000;
							if (weapon.forgeRestTime <= 0L)
							{
								weapon.forgeRestTime = 0L;
								weapon.weaponState = 2;
							}
						}
					}
				}
				if (this.payCache.spendgoldGiftResp != null)
				{
					if (this.payCache.spendgoldGiftResp.startTime > 0L)
					{
						this.payCache.spendgoldGiftResp.startTime -= elapsedSecond * 1000;
						if (this.payCache.spendgoldGiftResp.startTime <= 0L)
						{
							this.payCache.spendgoldGiftResp.timesup = true;
						}
					}
					if (this.payCache.spendgoldGiftResp.endTime >= 0L)
					{
						this.payCache.spendgoldGiftResp.endTime -= elapsedSecond * 1000;
						if (this.payCache.spendgoldGiftResp.endTime <= 0L)
						{
							this.payCache.spendgoldGiftResp.timesup = false;
						}
					}
				}
				if (this.payCache.caiShenResp != null)
				{
					if (this.payCache.caiShenResp.startTime > 0L)
					{
						this.payCache.caiShenResp.startTime -= elapsedSecond * 1000;
						if (this.payCache.caiShenResp.startTime <= 0L)
						{
							this.payCache.caiShenResp.timesup = true;
						}
					}
					if (this.payCache.caiShenResp.endTime >= 0L)
					{
						this.payCache.caiShenResp.endTime -= elapsedSecond * 1000;
						if (this.payCache.caiShenResp.endTime <= 0L)
						{
							this.payCache.caiShenResp.timesup = false;
						}
					}
				}
				if (this.payCache.juBaoPenResp != null)
				{
					if (this.payCache.juBaoPenResp.startTime > 0L)
					{
						this.payCache.juBaoPenResp.startTime -= elapsedSecond * 1000;
						if (this.payCache.juBaoPenResp.startTime <= 0L)
						{
							this.payCache.juBaoPenResp.timesup = true;
						}
					}
					if (this.payCache.juBaoPenResp.endTime >= 0L)
					{
						this.payCache.juBaoPenResp.endTime -= elapsedSecond * 1000;
						if (this.payCache.juBaoPenResp.endTime <= 0L)
						{
							this.payCache.juBaoPenResp.timesup = false;
						}
					}
				}
				// There are two windows, each with start and end. Both starts set timesup to true
				// and both ends clear it. All checks here are > 0, and checkOutTime counts down
				// without touching any flag.
				if (this.moWangCache.resp != null)
				{
					if (this.moWangCache.resp.startTime > 0L)
					{
						this.moWangCache.resp.startTime -= elapsedSecond * 1000;
						if (this.moWangCache.resp.startTime <= 0L)
						{
							this.moWangCache.resp.timesup = true;
						}
					}
					if (this.moWangCache.resp.endTime > 0L)
					{
						this.moWangCache.resp.endTime -= elapsedSecond * 1000;
						if (this.moWangCache.resp.endTime <= 0L)
						{
							this.moWangCache.resp.timesup = false;
						}
					}
					if (this.moWangCache.resp.secondStartTime > 0L)
					{
						this.moWangCache.resp.secondStartTime -= elapsedSecond * 1000;
						if (this.moWangCache.resp.secondStartTime <= 0L)
						{
							this.moWangCache.resp.timesup = true;
						}
					}
					if (this.moWangCache.resp.secondEndTime > 0L)
					{
						this.moWangCache.resp.secondEndTime -= elapsedSecond * 1000;
						if (this.moWangCache.resp.secondEndTime <= 0L)
						{
							this.moWangCache.resp.timesup = false;
						}
					}
					if (this.moWangCache.resp.checkOutTime > 0L)
					{
						this.moWangCache.resp.checkOutTime -= elapsedSecond * 1000;
					}
				}
				if (this.xianRenCache.resp != null && this.xianRenCache.resp.startTime > 0L)
				{
					this.xianRenCache.resp.startTime -= elapsedSecond * 1000;
					if (this.xianRenCache.resp.startTime <= 0L)
					{
						this.xianRenCache.resp.timesup = true;
					}
				}
				if (this.xianRenCache.resp != null && this.xianRenCache.resp.endTime > 0L)
				{
					this.xianRenCache.resp.endTime -= elapsedSecond * 1000;
					if (this.xianRenCache.resp.endTime <= 0L)
					{
						this.xianRenCache.resp.timesup = false;
					}
				}
				// Escort items with status 1 lose leaveTime and switch to status 2 once it reaches
				// zero.
				if (this.huBaoCache.resp != null && this.huBaoCache.resp.items.Count > 0)
				{
					foreach (HuBaoItem huBaoItem in this.huBaoCache.resp.items)
					{
						if (huBaoItem.status == 1)
						{
							huBaoItem.leaveTime -= elapsedSecond * 1000;
							if (huBaoItem.leaveTime <= 0L)
							{
								huBaoItem.status = 2;
							}
						}
					}
				}
				// The explore's time left and its next free visit count down as the escort's do.
				if (this.exploreCache.resp.resp.leaveTime > 0L)
				{
					this.exploreCache.resp.resp.leaveTime -= elapsedSecond * 1000;
				}
				if (this.exploreCache.resp.resp.nextFreeTime > 0L)
				{
					this.exploreCache.resp.resp.nextFreeTime -= elapsedSecond * 1000;
				}
				// While power is below its max, the timer counts down. Once it is at or below
				// 1000, it resets to reconvertime and adds one point. For example, 2500 minus 3000
				// gives -500, and the next tick adds the point. Only one point is added per tick,
				// however many seconds passed.
				if (this.playerInfo.power < this.playerInfo.maxPower)
				{
					if (this.nextPowerTime > 1000L)
					{
						this.nextPowerTime -= elapsedSecond * 1000;
					}
					else
					{
						this.nextPowerTime = HttpWrapper.reconvertime;
						this.playerInfo.power++;
					}
				}
				else
				{
					this.nextPowerTime = HttpWrapper.reconvertime;
				}
				// Rob power regenerates with the same scheme, using robrecovertime; at max the
				// timer is held at its full period.
				if (this.huBaoCache.resp.robPower < this.huBaoCache.resp.maxRobPower)
				{
					if (this.nextRobPowerTime > 1000L)
					{
						this.nextRobPowerTime -= elapsedSecond * 1000;
					}
					else
					{
						this.nextRobPowerTime = HttpWrapper.robrecovertime;
						this.huBaoCache.resp.robPower++;
					}
				}
				else
				{
					this.nextRobPowerTime = HttpWrapper.robrecovertime;
				}
				// This timer runs in seconds: it subtracts elapsedSecond without scaling and
				// resets to the player's skillNumRecoverTime.
				if (this.playerInfo.skillNum < this.playerInfo.maxSkillNum)
				{
					if (this.nextSkillNumTime > 1L)
					{
						this.nextSkillNumTime -= elapsedSecond;
					}
					else
					{
						this.nextSkillNumTime = this.playerInfo.skillNumRecoverTime;
						this.playerInfo.skillNum++;
					}
				}
				else
				{
					this.nextSkillNumTime = this.playerInfo.skillNumRecoverTime;
				}
				// Store refresh times only count down to any value at or below zero; they are
				// never clamped or reset here.
				foreach (StoreRefreshItem storeTime in this.wuJCache.storeRefreshItems)
				{
					if (storeTime.time > 0L)
					{
						storeTime.time -= elapsedSecond * 1000;
					}
				}
				if (this.pvpCache.pvpInfo != null && this.pvpCache.pvpInfo.nextFightTime > 0L)
				{
					this.pvpCache.pvpInfo.nextFightTime -= elapsedSecond * 1000;
				}
				if (this.wangZheCache.wangZheInfo != null && this.wangZheCache.wangZheInfo.info != null && this.wangZheCache.wangZheInfo.info.nextFightTime > 0L)
				{
					this.wangZheCache.wangZheInfo.info.nextFightTime -= elapsedSecond * 1000;
				}
				if (this.payCache.onlineGiftResp != null && this.payCache.onlineGiftResp.nextTime > 0L)
				{
					this.payCache.onlineGiftResp.nextTime -= elapsedSecond * 1000;
				}
				// Roulette timers tick only while the activity is shown, so they stay frozen while
				// it is hidden. The limited wu jiang timer below works the same way.
				if (this.ShowRouletteActivity && this.rouletteCache.resp != null)
				{
					if (this.rouletteCache.resp.nextFreeTime > 0L)
					{
						this.rouletteCache.resp.nextFreeTime -= elapsedSecond * 1000;
					}
					if (this.rouletteCache.resp.autoRefreshTime > 0L)
					{
						this.rouletteCache.resp.autoRefreshTime -= elapsedSecond * 1000;
					}
				}
				if (this.ShowLimitWuJiangActivity && this.limitWuJiangCache.resp != null && this.limitWuJiangCache.resp.nextFreeTime > 0L)
				{
					this.limitWuJiangCache.resp.nextFreeTime -= elapsedSecond * 1000;
				}
				if (this.secretStoreStartTime > 0L)
				{
					this.secretStoreStartTime -= elapsedSecond * 1000;
				}
				if (this.secretStoreEndTime > 0L)
				{
					this.secretStoreEndTime -= elapsedSecond * 1000;
				}
				// Checks the boss response once for null, then counts down both its own window and
				// every entry in times.
				if (this.limitBossResp != null)
				{
					if (this.limitBossResp.startTime > 0L)
					{
						this.limitBossResp.startTime -= elapsedSecond * 1000;
					}
					if (this.limitBossResp.endTime > 0L)
					{
						this.limitBossResp.endTime -= elapsedSecond * 1000;
					}
					foreach (LimitBossTime limitBossTime in this.limitBossResp.times)
					{
						if (limitBossTime.startTime > 0L)
						{
							limitBossTime.startTime -= elapsedSecond * 1000;
						}
						if (limitBossTime.endTime > 0L)
						{
							limitBossTime.endTime -= elapsedSecond * 1000;
						}
					}
				}
				// Server time and the mail day time advance by the same milliseconds. startTime
				// moves by whole seconds only, which keeps the leftover fraction.
				this.ServerTime += elapsedSecond * 1000;
				this.mailCache.mailInfo.dayTime += elapsedSecond * 1000;
				this.startTime += elapsedSecond;
				// refreshTime is in seconds, the time sync's period (RefreshTime waits it), so like
				// the skill counter it subtracts elapsedSecond unscaled. When it drops below zero
				// while inited, no time sync came in time and the block below reloads the main data.
				this.refreshTime -= elapsedSecond;
			}
			// The reload runs at most once per expiry, because isInited is cleared first. This
			// callback does not set it back, so neither branch fires again until something else
			// does.
			if (this.refreshTime < 0L && this.isInited)
			{
				this.isInited = false;
				mainUIManager.ShowContinueRewardFlag = true;
				this.DoLoadMain(delegate(MainPBResponse resp)
				{
					if (this.isEnteredGame)
					{
						SingletonBehaviour<UIController>.instance.tranverseEachWindow(delegate(UIManager man)
						{
							man.AfterReloadValue();
						});
					}
				}, null);
			}
			else if (this.reStart && this.isInited)
			{
				this.isInited = false;
				this.LoadTime(delegate
				{
					if (this.isEnteredGame)
					{
						// reStart clears only when refreshTime is non-negative. If it stays
						// negative, the next pass finds isInited true with refreshTime below zero
						// and takes the full reload branch instead.
						if (this.refreshTime >= 0L)
						{
							this.reStart = false;
						}
						this.isInited = true;
						// Windows refresh only after a completed restart while the loaded scene is
						// named "Game".
						if (!this.reStart && Application.loadedLevelName == "Game")
						{
							SingletonBehaviour<UIController>.instance.tranverseEachWindow(delegate(UIManager man)
							{
								man.AfterReloadValue();
							});
						}
					}
				});
			}
		}
	}
}
