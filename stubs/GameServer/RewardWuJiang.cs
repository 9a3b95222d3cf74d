// Stand-in for the game's server: the reward general (the window that the daily task "rewardwujiang" opens). For a
// set number of days from the player's first login day one general's soul stones are given, once a day.
using System;
using System.Linq;

public sealed partial class GameServer
{
	sealed partial class Player
	{
		public DateTime rewardWuJiangTaken;
	}

	// The general, the days it is given on and its soul stones a day.
	const string rewardWuJiang = "wujiang_guanyu";
	const int rewardWuJiangDays = 7, rewardWuJiangSouls = 5;

	// The days left of the reward, today counted.
	int RewardWuJiangDaysLeft(Player me)
	{
		DateTime first = me.loginDays.Count > 0 ? me.loginDays.Min() : PlayerNow.Date;
		return Math.Max(0, rewardWuJiangDays - (PlayerNow.Date - first).Days);
	}

	int RewardWuJiangStatus(Player me)
	{
		if (RewardWuJiangDaysLeft(me) == 0)
			return (int)ERewardWuJiangStatus.FINISHED;
		return (int)(me.rewardWuJiangTaken == PlayerNow.Date ? ERewardWuJiangStatus.TODAY_RECEIVED : ERewardWuJiangStatus.TODAY_CANRECEIVE);
	}

	[Cmd("InitRewardWuJiang")]
	RewardWuJiangInitResp InitRewardWuJiang(ServerAccept req)
	{
		Player me = Me;
		return new RewardWuJiangInitResp { rewardWuJiangStatus = RewardWuJiangStatus(me), soulName = "soul_" + rewardWuJiang,
			totalDay = rewardWuJiangDays, dailyCount = rewardWuJiangSouls, validity = RewardWuJiangDaysLeft(me) };
	}

	// Today's soul stones, once a day; any other claim is answered unsuccessful, with the status.
	[Cmd("RewardWuJiang")]
	RewardWuJiangResp RewardWuJiang(ServerAccept req)
	{
		Player me = Me;
		WuJiangBase wj = me.wuJiangs.First(w => w.name == rewardWuJiang);
		var resp = new RewardWuJiangResp { rewardWuJiangStatus = RewardWuJiangStatus(me), info = wj };
		if (resp.rewardWuJiangStatus != (int)ERewardWuJiangStatus.TODAY_CANRECEIVE)
			return resp;
		me.rewardWuJiangTaken = PlayerNow.Date;
		wj.soulCount += rewardWuJiangSouls;
		Done(me, "rewardwujiang", 1);
		resp.success = true;
		resp.rewardWuJiangStatus = (int)ERewardWuJiangStatus.TODAY_RECEIVED;
		return resp;
	}
}
