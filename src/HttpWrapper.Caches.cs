/*
 * Caches game-server responses for the client so screens can read and patch state without another
 * request, with one nested cache class per feature area. Each response slot follows one pattern:
 * the first value received is stored by reference, and later values are merged into that same
 * object with CopyFrom, so any code still holding the cached object sees the new data. Item-level
 * updates look up an entry by its key inside an already cached response, then copy into it or
 * append to it; they dereference that response, so the whole response must be cached before any
 * single item is updated. Most caches pre-build their root objects in the constructor and empty
 * lists in Clear, and the first-pay gift and the VIP level 1 entry are kept in step with each
 * other.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProtoTest;


public sealed partial class HttpWrapper : SingletonBehaviour<HttpWrapper>
{
	/// <summary>
	/// Holds every payment and activity gift response in one place; Clear nulls most slots and
	/// empties the two lists so the next response starts a fresh object.
	/// </summary>
	class PayCache{	
		public List<GiftItem> gifts;	
		public PayGiftResp payGiftResp;
		public BuySilver buySilver;
		public BuyResp buyPower;
		public MonthCardResp monthCard;
		public LifeTimeCardResp lifeTimeCard;
		public FirstPayGiftResp firstPayGift;
		public VIPGiftResp vipGiftResp;
		public VIPLevelGiftResp vipLevelGiftResp;
		public List<GrowthFundResp> growthFundResps;	
		public LevelGiftResp levelGiftResp;
		public LoginGiftResp loginGiftResp;
		public LookForGiftResp lookForGiftResp;
		public PayDayGiftResp payDayGiftResp;
		public OnlineGiftResp onlineGiftResp;
		public CaiShenResp caiShenResp;
		public JuBaoPenResp juBaoPenResp;
		public FightRewardResp fightRewardResp;
		public DailyPayGiftResp dailyPayGiftResp;
		public SpendGoldGiftResp spendgoldGiftResp;
		public HuntSoulGiftResp huntSoulGiftResp;
		public PayCache()
		{
			gifts = new List<GiftItem>();
			growthFundResps = new List<GrowthFundResp>();
		}
		public void Clear()
		{
			gifts.Clear();
			payGiftResp = null;
			buySilver = null;
			buyPower = null;
			monthCard = null;
			lifeTimeCard = null;
			firstPayGift = null;
			vipGiftResp = null;
			growthFundResps.Clear();
			levelGiftResp = null;
			loginGiftResp = null;
			lookForGiftResp = null;
			payDayGiftResp = null;
			onlineGiftResp = null;
			caiShenResp = null;
			juBaoPenResp = null;
			fightRewardResp = null;
			dailyPayGiftResp = null;
			spendgoldGiftResp = null;
			huntSoulGiftResp = null;
		}

		/// <summary>
		/// Linear scan by id that returns the first match or null; the gift list stays small, so no
		/// index is kept.
		/// </summary>
		private GiftItem FindGiftItem(int id)
		{
			for (int i = 0; i < gifts.Count; i ++) {
				if(gifts[i].id == id){
					return gifts[i];
				}
			}
			return null;
		}
		/// <summary>
		/// Merges by id, so a gift already on screen keeps its object identity; a null item is
		/// ignored rather than added.
		/// </summary>
		public void UpdateGift(GiftItem item)
		{
			if(item == null){
				return;
			}

			GiftItem gift = FindGiftItem(item.id);
			if(gift != null){
				gift.CopyFrom(item);
			}else{
				gifts.Add(item);
			}
		}
		public List<GiftItem> UpdateGifts(List<GiftItem> items)
		{
			//每次经过游戏都会更新一部分活动，以前如果已经有数据缓存，则不更新缓存
			//这会导致活动永久是过期数据，现在合入更新，则能保证会更新每一项数据
			if(this.gifts.Count == 0)
			{
				// When nothing is cached yet the incoming items are stored by reference, so later
				// merges modify those same objects.
				for(int i = 0; i < items.Count; i ++) {
					gifts.Add(items[i]);
				}
			}
			else
			{
				for(int i = 0; i < items.Count; i++)
				{
					this.UpdateGift(items[i]);
				}
			}
			// Returns the live cached list, not a copy.
			return gifts;
		}
		/// <summary>
		/// Reads payGiftResp without a null check, so UpdatePayGiftResp must have run first.
		/// </summary>
		private HuoDongGift FindPayGift(int id)
		{
			for (int i = 0; i < payGiftResp.huoDongGifts.Count; i ++) {
				if(payGiftResp.huoDongGifts[i].id == id){
					return payGiftResp.huoDongGifts[i];
				}
			}
			return null;
		}
		/// <summary>
		/// Returns the cached instance: the existing object after CopyFrom, or the added item when
		/// the id is new.
		/// </summary>
		public HuoDongGift UpdatePayGift(HuoDongGift item)
		{
			HuoDongGift gift = FindPayGift(item.id);
			if(gift != null){
				gift.CopyFrom(item);
				return gift;
			}else{
				payGiftResp.huoDongGifts.Add(item);

				return item;
			}
		}
		/// <summary>
		/// First call keeps the argument itself; later calls copy into it so earlier references
		/// stay current.
		/// </summary>
		public PayGiftResp UpdatePayGiftResp(PayGiftResp val)
		{
			if(payGiftResp == null){
				payGiftResp = val;
			}else{
				payGiftResp.CopyFrom(val);
			}
			return payGiftResp;
		}
		private HuoDongGift FindLookForGift(int id)
		{
			for (int i = 0; i < lookForGiftResp.huoDongGifts.Count; i ++) {
				if(lookForGiftResp.huoDongGifts[i].id == id){
					return lookForGiftResp.huoDongGifts[i];
				}
			}
			return null;
		}
		/// <summary>
		/// Same find-then-copy-or-append rule as UpdatePayGift, applied to the look-for gift list.
		/// </summary>
		public HuoDongGift UpdateLookForGift(HuoDongGift item)
		{
			HuoDongGift gift = FindLookForGift(item.id);
			if(gift != null){
				gift.CopyFrom(item);
				return gift;
			}else{
				lookForGiftResp.huoDongGifts.Add(item);
				return item;
			}
		}
		public LookForGiftResp UpdateLookForGiftResp(LookForGiftResp val)
		{
			if (lookForGiftResp == null) {
				lookForGiftResp = val;
			} else {
				lookForGiftResp.CopyFrom(val);
			}
			return lookForGiftResp;
		}
		/// <summary>
		/// Pushes one shared progress count into every look-for gift. Example: count 5 with
		/// needCount 3 and status 0 sets status to 1, while needCount 8 leaves status 0; any
		/// nonzero status is never changed here.
		/// </summary>
		public void UpdateLookForCount(int goldLookForCount)
		{
			if (lookForGiftResp == null) {
				return;
			}

			foreach (HuoDongGift item in lookForGiftResp.huoDongGifts) {
				item.count = goldLookForCount;
				if (goldLookForCount >= item.needCount && item.ReceivedStatus == 0)
					item.ReceivedStatus = 1;
			}
		}

		private HuoDongGift FindHuntSoulGift(int id)
		{
			for (int i = 0; i < huntSoulGiftResp.huoDongGifts.Count; i ++) {
				if(huntSoulGiftResp.huoDongGifts[i].id == id){
					return huntSoulGiftResp.huoDongGifts[i];
				}
			}
			return null;
		}
		/// <summary>
		/// Same merge rule for the hunt-soul gift list; huntSoulGiftResp must already be cached.
		/// </summary>
		public HuoDongGift UpdateHuntSoulGift(HuoDongGift item)
		{
			HuoDongGift gift = FindHuntSoulGift(item.id);
			if(gift != null){
				gift.CopyFrom(item);
				return gift;
			}else{
				huntSoulGiftResp.huoDongGifts.Add(item);
				return item;
			}
		}
		public HuntSoulGiftResp UpdateHuntSoulGiftResp(HuntSoulGiftResp val)
		{
			if (huntSoulGiftResp == null) {
				huntSoulGiftResp = val;
			} else {
				huntSoulGiftResp.CopyFrom(val);
			}
			return huntSoulGiftResp;
		}
		/// <summary>
		/// Same progress rule as UpdateLookForCount: count 5 against needCount 3 moves status 0 to
		/// 1, and a status that is already nonzero stays as it is.
		/// </summary>
		public void UpdateHuntSoulCount(int goldHuntSoulCount)
		{
			if (huntSoulGiftResp == null) {
				return;
			}
			
			foreach (HuoDongGift item in huntSoulGiftResp.huoDongGifts) {
				item.count = goldHuntSoulCount;
				if (goldHuntSoulCount >= item.needCount && item.ReceivedStatus == 0)
					item.ReceivedStatus = 1;
			}
		}

		private HuoDongGift FindPayDayGift(int id)
		{
			for (int i = 0; i < payDayGiftResp.huoDongGifts.Count; i ++) {
				if(payDayGiftResp.huoDongGifts[i].id == id){
					return payDayGiftResp.huoDongGifts[i];
				}
			}
			return null;
		}
		/// <summary>
		/// Merges one pay-day gift by id; payDayGiftResp must already be cached.
		/// </summary>
		public HuoDongGift UpdatePayDayGift(HuoDongGift item)
		{
			HuoDongGift gift = FindPayDayGift(item.id);
			if(gift != null){
				gift.CopyFrom(item);
				return gift;
			}else{
				payDayGiftResp.huoDongGifts.Add(item);
				return item;
			}
		}
		/// <summary>
		/// Copies into the existing totalGift object instead of replacing it, so it needs a cached
		/// payDayGiftResp whose totalGift is set.
		/// </summary>
		public void UpdatePayDayTotalGift(HuoDongGift item){
			payDayGiftResp.totalGift.CopyFrom(item);
		}

		public PayDayGiftResp UpdatePayDayGiftResp(PayDayGiftResp val)
		{
			if (payDayGiftResp == null) {
				payDayGiftResp = val;
			} else {
				payDayGiftResp.CopyFrom(val);
			}
			return payDayGiftResp;
		}
		public OnlineGiftResp UpdateOnlineGiftResp(OnlineGiftResp val)
		{
			if (onlineGiftResp == null) {
				onlineGiftResp = val;
			} else {
				onlineGiftResp.CopyFrom(val);
			}
			return onlineGiftResp;
		}
		public CaiShenResp UpdateCaiShenResp(CaiShenResp val)
		{
			if (caiShenResp == null) {
				caiShenResp = val;
			} else {
				caiShenResp.CopyFrom(val);
			}
			return caiShenResp;
		}
		public JuBaoPenResp UpdateJuBaoPenResp(JuBaoPenResp val)
		{
			if (juBaoPenResp == null) {
				juBaoPenResp = val;
			} else {
				juBaoPenResp.CopyFrom(val);
			}
			return juBaoPenResp;
		}

		public BuySilver GetBuySilver()
		{
			return buySilver;
		}
		public BuyResp GetBuyPower()
		{
			return buyPower;
		}
		public BuySilver UpdateBuySilver(BuySilver val)
		{
			if(buySilver == null)
			{
				buySilver = val;
			}else{
				buySilver.CopyFrom(val);
			}
			return buySilver;
		}
		public BuyResp UpdateBuyPower(BuyResp val)
		{
			if(buyPower == null)
			{
				buyPower = val;
			}else{
				buyPower.CopyFrom(val);
			}
			return buyPower;
		}

		public MonthCardResp GetMonthCard()
		{
			return monthCard;
		}

		public LifeTimeCardResp getLifeTimeCard()
		{
			return lifeTimeCard;
		}

		public MonthCardResp UpdateMonthCard(MonthCardResp val)
		{
			if(monthCard == null)
			{
				monthCard = val;
			}else{
				monthCard.CopyFrom(val);
			}
			return monthCard;
		}

		public LifeTimeCardResp UpdateLifeTimeCard(LifeTimeCardResp val) {
			if(lifeTimeCard == null) {
				lifeTimeCard = val;
			} else {
				lifeTimeCard.CopyFrom(val);
			}
			return lifeTimeCard;
		}

		public FirstPayGiftResp GetFirstPayGift()
		{
			return firstPayGift;
		}
		/// <summary>
		/// Only the merge path syncs the VIP list: it copies the new received status onto the VIP
		/// level 1 entry. That path reads vipLevelGiftResp directly, so the VIP level response must
		/// be cached before a second first-pay update arrives.
		/// </summary>
		public FirstPayGiftResp UpdateFirstPayGift(FirstPayGiftResp val)
		{
			if (firstPayGift == null) {
				firstPayGift = val;
			} else {
				firstPayGift.CopyFrom(val);
				VIPLevelGiftItem item = vipLevelGiftResp.items.Find((VIPLevelGiftItem i) => { return i.vipLevel == 1;});
				if (item != null) {
					item.status = val.ReceivedStatus;
				}
			}
			return firstPayGift;
		}
		public VIPGiftResp GetVIPGiftResp()
		{
			return vipGiftResp;
		}
		public VIPGiftResp UpdateVIPGiftResp(VIPGiftResp val)
		{
			if (vipGiftResp == null) {
				vipGiftResp = val;
			} else {
				vipGiftResp.CopyFrom(val);
			}
			return vipGiftResp;
		}
		public VIPLevelGiftResp UpdateVIPLevelGiftResp(VIPLevelGiftResp val)
		{
			if (vipLevelGiftResp == null) {
				vipLevelGiftResp = val;
			} else {
				vipLevelGiftResp.CopyFrom(val);
			}
			return vipLevelGiftResp;
		}
		/// <summary>
		/// Matches entries by vipLevel rather than by id. A null item is ignored.
		/// </summary>
		public void UpdateVIPLevelGiftItem(VIPLevelGiftItem val)
		{
			if (val == null)
				return;

			VIPLevelGiftItem item = vipLevelGiftResp.items.Find((VIPLevelGiftItem i) => { return i.vipLevel == val.vipLevel;});
			if (item != null) {
				// Only an entry that already exists feeds its status back to firstPayGift; a newly
				// appended level 1 item does not, so the two stay linked from both sides only
				// after the first merge.
				item.CopyFrom(val);

				// 更新首冲奖励状态
				if (item.vipLevel == 1)
					firstPayGift.ReceivedStatus = item.status;
			} else {
				vipLevelGiftResp.items.Add(val);
			}
		}

		/// <summary>
		/// Compares ids with string Equals on each cached entry, so an entry with a null id would
		/// throw here.
		/// </summary>
		public GrowthFundResp FindGrowthFundResp(string id)
		{
			return growthFundResps.Find((resp) => { return resp.id.Equals(id); });
		}
		/// <summary>
		/// Appends an unknown fund; for a known id it copies into the existing object.
		/// </summary>
		public void UpdateGrowthFund(GrowthFundResp val)
		{
			GrowthFundResp resp = FindGrowthFundResp(val.id);
			if(resp == null){
				growthFundResps.Add(val);
			}else{
				resp.CopyFrom(val);
			}
		}
		public void UpdateGrowthFunds(List<GrowthFundResp> resps)
		{
			// On an empty cache the caller's list object itself becomes the cache, so later merges
			// and Clear also change that list.
			if (growthFundResps.Count == 0) {
				growthFundResps = resps;
			} else {
				for (int i = 0; i < resps.Count; i++) {
					UpdateGrowthFund(resps[i]);
				}
			}
		}

		public LevelGiftResp UpdateLevelGiftResp(LevelGiftResp val)
		{
			if(levelGiftResp == null)
			{
				levelGiftResp = val;
			}else{
				levelGiftResp.CopyFrom(val);
			}
			return levelGiftResp;
		}
		/// <summary>
		/// Level gift entries are keyed by level; levelGiftResp must be cached before this call.
		/// </summary>
		public void UpdateLevelGiftItem(LevelGiftItem val)
		{
			if (val == null)
				return;

			LevelGiftItem item = levelGiftResp.items.Find((LevelGiftItem i) => { return i.level == val.level;});
			if (item != null) {
				item.CopyFrom(val);
			} else {
				levelGiftResp.items.Add(val);
			}
		}
		public LoginGiftResp UpdateLoginGiftResp(LoginGiftResp val)
		{
			if(loginGiftResp == null)
			{
				loginGiftResp = val;
			}else{
				loginGiftResp.CopyFrom(val);
			}
			return loginGiftResp;
		}
		/// <summary>
		/// Login gift entries are keyed by day number; loginGiftResp must be cached before this
		/// call.
		/// </summary>
		public void UpdateLoginGiftItem(LoginGiftItem val)
		{
			if (val == null)
				return;
			
			LoginGiftItem item = loginGiftResp.items.Find((LoginGiftItem i) => { return i.day == val.day;});
			if (item != null) {
				item.CopyFrom(val);
			} else {
				loginGiftResp.items.Add(val);
			}
		}
		public FightRewardResp UpdateFightRewardResp(FightRewardResp val)
		{
			if(fightRewardResp == null)
			{
				fightRewardResp = val;
			}else{
				fightRewardResp.CopyFrom(val);
			}
			return fightRewardResp;
		}
		/// <summary>
		/// Fight reward entries are keyed by their needFight threshold, so two rewards with the
		/// same threshold collapse into one.
		/// </summary>
		public void UpdateFightRewardItem(FightRewardItem val)
		{
			if (val == null)
				return;
			
			FightRewardItem item = fightRewardResp.items.Find((FightRewardItem i) => { return i.needFight == val.needFight;});
			if (item != null) {
				item.CopyFrom(val);
			} else {
				fightRewardResp.items.Add(val);
			}
		}
		private HuoDongGift FindDailyPayGift(int id)
		{
			for (int i = 0; i < dailyPayGiftResp.huoDongGifts.Count; i ++) {
				if(dailyPayGiftResp.huoDongGifts[i].id == id){
					return dailyPayGiftResp.huoDongGifts[i];
				}
			}
			return null;
		}
		/// <summary>
		/// Merges one daily-pay gift by id; dailyPayGiftResp must be cached first.
		/// </summary>
		public HuoDongGift UpdateDailyPayGift(HuoDongGift item)
		{
			HuoDongGift gift = FindDailyPayGift(item.id);
			if(gift != null){
				gift.CopyFrom(item);
				return gift;
			}else{
				dailyPayGiftResp.huoDongGifts.Add(item);
				return item;
			}
		}

		/// <summary>
		/// A null response is skipped and the current cache is returned unchanged, unlike most
		/// other response updaters here.
		/// </summary>
		public DailyPayGiftResp UpdateDailyPayGiftResp(DailyPayGiftResp val)
		{
			if (val != null) {
				if (dailyPayGiftResp == null) {
					dailyPayGiftResp = val;
				} else {
					dailyPayGiftResp.CopyFrom(val);
				}
			}
			return dailyPayGiftResp;
		}

		private HuoDongGift FindSpendGoldGift(int id)
		{
			for (int i = 0; i < spendgoldGiftResp.huoDongGifts.Count; i ++) {
				if(spendgoldGiftResp.huoDongGifts[i].id == id){
					return spendgoldGiftResp.huoDongGifts[i];
				}
			}
			return null;
		}
		public HuoDongGift UpdateSpendGoldGift(HuoDongGift item)
		{
			HuoDongGift gift = FindSpendGoldGift(item.id);
			if(gift != null){
				gift.CopyFrom(item);
				return gift;
			}else{
				spendgoldGiftResp.huoDongGifts.Add(item);
				return item;
			}
		}
		
		/// <summary>
		/// Same null skip as the daily-pay updater, applied to the spend-gold gift response.
		/// </summary>
		public SpendGoldGiftResp UpdateSpendGoldGiftResp(SpendGoldGiftResp val)
		{
			if (val != null) {
				if (spendgoldGiftResp == null) {
					spendgoldGiftResp = val;
				} else {
					spendgoldGiftResp.CopyFrom(val);
				}
			}
			return spendgoldGiftResp;
		}
	}

	/// <summary>
	/// Keeps one mail container for the session; readMail is a plain flag that Clear leaves
	/// untouched.
	/// </summary>
	class MailCache{	
		public PlayerMailInfo mailInfo;
		public bool readMail;
		public MailCache(){
			mailInfo = new PlayerMailInfo();
		}
		/// <summary>
		/// Empties the mail list but keeps the mailInfo object, so references to it stay valid.
		/// </summary>
		public void Clear(){
			mailInfo.mails.Clear();
		}
		/// <summary>
		/// A null predicate selects every mail. The result is a new array, so callers can iterate
		/// it while the cache changes.
		/// </summary>
		public PlayerMailDetail[] FindMails(Func<PlayerMailDetail, bool> isMailInclude){
			List<PlayerMailDetail> includedMails = new List<PlayerMailDetail>();
			for (int i = 0; i < mailInfo.mails.Count; i++) {
				if((isMailInclude == null || isMailInclude(mailInfo.mails[i]))){
					includedMails.Add(mailInfo.mails[i]);
				}
			}
			return includedMails.ToArray();
		}

		/// <summary>
		/// A mail is identified by its id together with isPersonal, so a personal mail and another
		/// mail can share an id without colliding.
		/// </summary>
		private PlayerMailDetail FindMail( bool isPersonal ,long id )
		{
			for (int i = 0; i < mailInfo.mails.Count; i ++) {
				if(mailInfo.mails[i].isPersonal == isPersonal && mailInfo.mails[i].id == id){
					return mailInfo.mails[i];
				}
			}
			return null;
		}
		public PlayerMailDetail UpdateMail( PlayerMailDetail mail )
		{
			// This local name hides the field, which is why the add below goes through
			// this.mailInfo.
			PlayerMailDetail mailInfo = FindMail(mail.isPersonal,mail.id);
			if(mailInfo == null){
				this.mailInfo.mails.Add(mail);

				return mail;
			}else{
				mailInfo.CopyFrom(mail);

				return mailInfo;
			}
		}
		/// <summary>
		/// Merges mails one by one; mails absent from the incoming list are kept.
		/// </summary>
		public void UpdateMails(List<PlayerMailDetail> mails)
		{
			for (int i = 0; i < mails.Count; i++) {
				UpdateMail(mails[i]);
			}
		}
	}
	
	/// <summary>
	/// The constructor starts from an empty SignInitResp so field-level updates have an object to
	/// write into.
	/// </summary>
	class SignCache
	{
		public SignInitResp signInitResp;
		public SignCache()
		{
			signInitResp = new SignInitResp();
		}
		public void Clear()
		{
			signInitResp = null;
		}
		/// <summary>
		/// Applies the result of one sign-in: the month total, the status of the matching day and
		/// the cumulative reward.
		/// </summary>
		public void UpdateSignInitResp(int day, SignResp signResp)
		{
			signInitResp.monthSignTotal = signResp.monthSignTotal;
			UpdateSignReward(day, signResp.signStatus);
			UpdateTotalSignReward(signResp.totalSignReward);
		}
		private void UpdateSignReward(int day, int signStatus)
		{
			// Updates every reward whose day matches; when no reward matches the day, nothing
			// changes.
			foreach (SignReward tmp in signInitResp.signRewards) {
				if(day == tmp.day)
					tmp.signStatus = signStatus;
			}
		}
		public void UpdateTotalSignReward(TotalSignReward totalSignReward)
		{
			// Copies into the existing totalSignReward, so the cached response must already
			// contain one.
			signInitResp.totalSignReward.CopyFrom(totalSignReward);
		}
		public SignInitResp UpdateSignInitResp(SignInitResp resp)
		{
			if (signInitResp == null) {
				signInitResp = resp;
			} else {
				signInitResp.CopyFrom(resp);
			}
			return signInitResp;
		}
	}
	
	class PVPCache{
		public PVPInfo pvpInfo;
		public List<RewardRecord> rewards;
		/// <summary>
		/// pvpInfo is created here once and only ever copied into, so it is never null.
		/// </summary>
		public PVPCache()
		{
			pvpInfo = new PVPInfo();
			rewards = new List<RewardRecord>();
		}
		public void Clear(){
			rewards.Clear();
		}
		public PVPInfo UpdatePvpInfo(PVPInfo info)
		{
			pvpInfo.CopyFrom(info);
			return pvpInfo;
		}
		/// <summary>
		/// A null formation is ignored; the first one is stored by reference and later ones merge
		/// into it.
		/// </summary>
		public void UpdateFormation( Formation formation )
		{
			if(formation == null)
			{
				return;
			}

			if(pvpInfo.formation == null)
			{
				pvpInfo.formation = formation;
			}else{
				pvpInfo.formation.CopyFrom(formation);
			}
		}
		/// <summary>
		/// Replaces the whole record list instead of merging, so the cache always mirrors the
		/// latest server list.
		/// </summary>
		public void AddRewardRecords(List<RewardRecord> rewards)
		{
			this.rewards.Clear();
			for (int i = 0; i < rewards.Count; i++) {
				this.rewards.Add(rewards[i]);
			}
		}
	}
	
	/// <summary>
	/// bloodWuJiangs indexes generals by name, separately from the list inside alwaysAttackInfo.
	/// </summary>
	class AlwaysAttackCache {
		public AlwaysAttackInfo alwaysAttackInfo;
		public List<AlwaysAttackDaGuanItem> daGuans;
		public Dictionary<string, AlwaysAttackWuJiang> bloodWuJiangs;

		public AlwaysAttackCache(){
			alwaysAttackInfo = new AlwaysAttackInfo();
			daGuans = new List<AlwaysAttackDaGuanItem>();
			bloodWuJiangs = new Dictionary<string, AlwaysAttackWuJiang>();
		}

		public void Clear(){
			daGuans.Clear();
			bloodWuJiangs.Clear();
		}

		/// <summary>
		/// Clears both the name index and the info's own general list, while Clear leaves the info
		/// untouched.
		/// </summary>
		public void ClearWuJiangs(){
			bloodWuJiangs.Clear();
			alwaysAttackInfo.wuJiangs.Clear();
		}

		public AlwaysAttackInfo UpdateAlwaysAttackInfo(AlwaysAttackInfo info){
			alwaysAttackInfo.CopyFrom(info);
			return alwaysAttackInfo;
		}

		/// <summary>
		/// Replaces the stage list wholesale, in the same way as the reward-record setters.
		/// </summary>
		public void AddDaGuans(List<AlwaysAttackDaGuanItem> daGuans){
			this.daGuans.Clear();
			for (int i = 0; i < daGuans.Count; i++) {
				this.daGuans.Add(daGuans[i]);
			}
		}

		/// <summary>
		/// Keyed by name, so a later general with the same name merges into the first object rather
		/// than being added.
		/// </summary>
		public AlwaysAttackWuJiang UpdateAlwaysAttackWuJiang(AlwaysAttackWuJiang wuJiang){
			if (bloodWuJiangs.ContainsKey(wuJiang.name)) {
				AlwaysAttackWuJiang bloodWuJiang = bloodWuJiangs[wuJiang.name];
				bloodWuJiang.CopyFrom(wuJiang);
				return bloodWuJiang;
			} else {
				bloodWuJiangs.Add(wuJiang.name, wuJiang);
				return wuJiang;
			}
		}

		public void UpdateAlwaysAttackWuJiangs(List<AlwaysAttackWuJiang> wuJiangs){
			for (int i = 0; i < wuJiangs.Count; i++) {
				UpdateAlwaysAttackWuJiang(wuJiangs[i]);
			}
		}
	}
	
	class TaskCache {
		public List<TaskContent> taskContents;
		public TaskCache(){
			taskContents = new List<TaskContent>();
		}

		public void Clear(){
			taskContents.Clear();
		}

		/// <summary>
		/// Linear search by taskId; an unknown task is appended and returned.
		/// </summary>
		public TaskContent UpdateTaskContent(TaskContent content){
			for (int i = 0; i < taskContents.Count; i++) {
				if (taskContents[i].taskId.Equals(content.taskId)) {
					taskContents [i].CopyFrom (content);
					return taskContents[i] ;
				}
			}
			taskContents.Add(content);
			return content;
		}

		/// <summary>
		/// Replaces all cached tasks with the given list in its order.
		/// </summary>
		public void AddTaskContents(List<TaskContent> contents){
			taskContents.Clear();
			for (int i = 0; i < contents.Count; i++) {
				taskContents.Add(contents[i]);
			}
		}
	}

	class HengSaoCache {
		public HengSaoInitPB initPb;
		public HengSaoCache() {
			initPb = new HengSaoInitPB();
		}

		public void Clear(){
		}

		public void UpdateAll(HengSaoInitPB pb) {
			initPb.CopyFrom(pb);
		}

		/// <summary>
		/// Stage id 1 selects changbanpo and any other id selects qixingguan. Example: ids 2, 0 and
		/// 7 all update qixingguan.info.
		/// </summary>
		public void UpdateDaGuanInfo(HengSaoDaGuanInfo daGuan) {
			if (daGuan.id == 1) {
				initPb.changbanpo.info.CopyFrom(daGuan);
			} else {
				initPb.qixingguan.info.CopyFrom(daGuan);
			}
		}

		/// <summary>
		/// Chooses the stage list by daguanId with the same rule as above, then updates the first
		/// entry with a matching id; an unknown id changes nothing.
		/// </summary>
		public void UpdateXiaoGuanInfo(HengSaoXiaoGuanInfo xiaoGuan) {
			if (xiaoGuan.daguanId == 1) {
				foreach (HengSaoXiaoGuanInfo item in initPb.changbanpo.xiaoguans) {
					if (item.id == xiaoGuan.id) {
						item.CopyFrom(xiaoGuan);
						break;
					}
				}
			} else  {
				foreach (HengSaoXiaoGuanInfo item in initPb.qixingguan.xiaoguans) {
					if (item.id == xiaoGuan.id) {
						item.CopyFrom(xiaoGuan);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Uses the same id 1 versus any other id split as the updaters, so it never returns null
		/// once initPb holds both stages.
		/// </summary>
		public HengSaoDaGuanInfo FindDaGuanInfo(int daguanID) {
			if (daguanID == 1) {
				return initPb.changbanpo.info;
			} else {
				return initPb.qixingguan.info;
			}
		}

		/// <summary>
		/// Returns null when the chosen stage has no entry with that id.
		/// </summary>
		public HengSaoXiaoGuanInfo FindXiaoGuanInfo(int daguanID, int xiaoguanID) {
			if (daguanID == 1) {
				foreach (HengSaoXiaoGuanInfo item in initPb.changbanpo.xiaoguans) {
					if (item.id == xiaoguanID) {
						return item;
					}
				}
			} else {
				foreach (HengSaoXiaoGuanInfo item in initPb.qixingguan.xiaoguans) {
					if (item.id == xiaoguanID) {
						return item;
					}
				}
			}

			return null;
		}
	}

	class QunXiongCache {
		public QunXiongInitPB initPb;
		public QunXiongCache() {
			initPb = new QunXiongInitPB();
		}

		public void Clear(){
		}

		/// <summary>
		/// Merges the full snapshot into the object built in the constructor.
		/// </summary>
		public void UpdateAll(QunXiongInitPB pb) {
			initPb.CopyFrom(pb);
		}

		/// <summary>
		/// Looks the stage up through initPb.FindDaGuanAll; when no stage matches, the update is
		/// dropped.
		/// </summary>
		public void UpdateDaGuanInfo(QunXiongDaGuanInfo daGuan) {
			QunXiongDaGuanAll item = initPb.FindDaGuanAll(daGuan.id);
			if (item != null) {
				item.info.CopyFrom(daGuan);
			}
		}

		/// <summary>
		/// Finds the entry by stage id and entry id through initPb; a miss drops the update.
		/// </summary>
		public void UpdateXiaoGuanInfo(QunXiongXiaoGuanInfo xiaoGuan) {
			QunXiongXiaoGuanInfo item = initPb.FindXiaoGuan(xiaoGuan.daguanId, xiaoGuan.id);
			if (item != null) {
				item.CopyFrom(xiaoGuan);
			}
		}

		/// <summary>
		/// Returns null for an unknown stage instead of falling back to a default.
		/// </summary>
		public QunXiongDaGuanInfo FindDaGuanInfo(int daguanID) {
			QunXiongDaGuanAll item = initPb.FindDaGuanAll(daguanID);
			if (item != null) {
				return item.info;
			} else  {
				return null;
			}
		}

		public QunXiongXiaoGuanInfo FindXiaoGuanInfo(int daguanID, int xiaoguanID) {
			return initPb.FindXiaoGuan(daguanID, xiaoguanID);
		}
	}
	
	/// <summary>
	/// Caches one response object that is merged in place, plus a reward-record list that is
	/// replaced wholesale.
	/// </summary>
	class MoWangCache {
		public MoWangResp resp;
		public List<RewardRecord> rewards;
		public MoWangCache(){
			resp = new MoWangResp();
			rewards = new List<RewardRecord>();
		}
		public void Clear(){
			rewards.Clear();
		}
		public void UpdateMoWangResp(MoWangResp val) {
			resp.CopyFrom(val);
		}
		public void AddRewardRecords(List<RewardRecord> rewards)
		{
			this.rewards.Clear();
			for (int i = 0; i < rewards.Count; i++) {
				this.rewards.Add(rewards[i]);
			}
		}
	}
	
	/// <summary>
	/// Same shape as the MoWang cache: one response merged in place and a reward list replaced on
	/// each set.
	/// </summary>
	class XianRenCache {
		public XianRenResp resp;
		public List<RewardRecord> rewards;
		public XianRenCache(){
			resp = new XianRenResp();
			rewards = new List<RewardRecord>();
		}
		public void Clear(){
			rewards.Clear();
		}
		public void UpdateXianRenResp(XianRenResp val) {
			resp.CopyFrom(val);
		}
		public void AddRewardRecords(List<RewardRecord> rewards)
		{
			this.rewards.Clear();
			for (int i = 0; i < rewards.Count; i++) {
				this.rewards.Add(rewards[i]);
			}
		}
	}
	
	partial class FightSoulCache {
		public List<FightSoulItem> soulItems;
		public FightSoulCache(){
			soulItems = new List<FightSoulItem>();
		}

		/// <summary>
		/// Counts only items whose type is not Shaking. Example: three items with one Shaking gives
		/// 2, and an empty list gives 0.
		/// </summary>
		public int size(){
			int s = 0;
			for (int i = 0; i < soulItems.Count; i++) {
				if(soulItems[i].type != FightSoulType.Shaking){
					s++;
				}
			}
			return s;
		}
	}

}
