// Stand-in for the game's server: its in-memory accounts and players (one player per account and zone); each
// job's file adds the fields it keeps on a player in a part of its own.
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoTest;

public sealed partial class GameServer
{
	sealed class Account
	{
		public string name;
		public byte[] pwd;
		public string udid;
		public int uid;
		public bool anon;
		public readonly Dictionary<string, Player> players = new Dictionary<string, Player>();

		public string PlayerId { get { return uid + "," + uid; } }
	}

	sealed partial class Player
	{
		public readonly PlayerInfo info;
		public readonly List<WuJiangBase> wuJiangs = new List<WuJiangBase>();
		public readonly List<PackageItemInfo> items = new List<PackageItemInfo> { new PackageItemInfo { itemId = "item_xiaohao_jingyan_1", itemType = 1, count = 10, price = 20 } };
		public readonly Dictionary<string, int> wuJiangExp = new Dictionary<string, int>();
		public readonly List<FightSoulItem> fightSouls = new List<FightSoulItem>();
		public readonly List<string> friends = new List<string>();
		public readonly List<string> applies = new List<string>();
		public readonly List<string> powerFrom = new List<string>();
		public readonly List<string> blocked = new List<string>();
		public DateTime signedDay;
		public int signCount;
		public readonly Dictionary<string, bool> orders = new Dictionary<string, bool>();
		public readonly HashSet<int> bought = new HashSet<int>();
		public readonly Dictionary<int, int> stars = new Dictionary<int, int>();
		public readonly HashSet<string> rewarded = new HashSet<string>();
		public int silverBuys, powerBuys;
		public readonly List<PlayerMailDetail> mails = new List<PlayerMailDetail> { WelcomeMail() };
		public GuideListPB guides;
		public Formation formation = Fill(new Formation { name = "" });
		public DateTime powerAt;

		public Player(string playerId)
		{
			info = Fill(new PlayerInfo { playerId = playerId, nickName = "", Level = 1, NextExp = 100, gold = 100, silver = 10000,
				power = 60, maxPower = 60, nextVipNeedMoney = 10, skillNum = maxSkillNum, maxSkillNum = maxSkillNum, resetSkillNumMoney = 20 });
			foreach (string name in new[] { "wujiang_zhangfei", "wujiang_sunjian" })
			{
				wuJiangs.Add(NewGeneral(name));
				formation.wuJiangs.Add(name);
			}
			wuJiangs.AddRange(summonable.Select(Unsummoned));
			items.Add(new PackageItemInfo { itemId = "item_xiaohao_xiaolaba", itemType = 1, count = 5, price = 1 });
			fightSouls.Add(NewSoul(this, FightSoulType.FightSoulType_Exp, 1, 5));
			items.Add(new PackageItemInfo { itemId = killItemKinds[0].name, itemType = 1, count = 2, price = 1 });
			items.Add(new PackageItemInfo { itemId = "book_" + bookTechTypes[0], itemType = 1, count = 1, price = 1 });
			items.AddRange(forgeOres.Select(ore => new PackageItemInfo { itemId = ore, itemType = 1, count = 1, price = 1 }));
		}
	}

	readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
	Account current;
	string currentZone;

	Account NewAccount(string name, byte[] pwd)
	{
		var acc = new Account { name = name, pwd = pwd, uid = 10000 + accounts.Count };
		accounts[name] = acc;
		return acc;
	}

	// Experience, with a level up (stamina refilled) each time it reaches the next level's need.
	static void AddExp(Player me, int exp)
	{
		me.info.Exp += exp;
		while (me.info.Exp >= me.info.NextExp)
		{
			me.info.Exp -= me.info.NextExp;
			me.info.Level++;
			me.info.NextExp = 100 * me.info.Level;
			me.info.power = System.Math.Max(me.info.power, me.info.maxPower);
		}
	}

	static readonly TimeSpan powerTime = TimeSpan.FromMilliseconds(HttpWrapper.reconvertime);

	// Stamina comes back one every recovery time of the player's clock since it was last spent, up to its maximum.
	void RecoverPower(Player me)
	{
		while (me.info.power < me.info.maxPower && PlayerNow - me.powerAt >= powerTime)
		{
			me.info.power++;
			me.powerAt += powerTime;
		}
		if (me.info.power >= me.info.maxPower)
			me.powerAt = PlayerNow;
	}

	Account LoggedIn()
	{
		if (current == null)
			Reject("NotLogin");
		return current;
	}

	string Zone { get { return requestZone ?? currentZone ?? ""; } }

	// The player of the logged-in account in the zone the request went to (or the chosen zone), its stamina come back.
	Player Me
	{
		get
		{
			Player p;
			if (!LoggedIn().players.TryGetValue(Zone, out p))
				Reject("NoRole");
			RecoverPower(p);
			return p;
		}
	}

	// The players of the request's zone that have a nickname.
	IEnumerable<Player> ZonePlayers
	{
		get { return accounts.Values.Where(a => a.players.ContainsKey(Zone)).Select(a => a.players[Zone]).Where(p => p.info.nickName != ""); }
	}

	Player Find(string nickOrId)
	{
		return ZonePlayers.FirstOrDefault(p => p.info.nickName == nickOrId || p.info.playerId == nickOrId);
	}
}
