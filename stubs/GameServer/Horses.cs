// Stand-in for the game's server: horses. A general rides one horse of the stall; fodder levels it up to the cap of
// its break level, horses of its own name break it past the cap, and refining (a marrow stone or gold a roll)
// re-rolls its four aptitudes. The horse bag compounds horse souls into horses and decomposes horses into fodder.
using System;
using System.Collections.Generic;
using System.Linq;

public sealed partial class GameServer
{
	const int horseMaxLevel = 15, horseLevelsPerBreak = 5, horseConciseMoney = 20;
	const string horseConciseStone = "item_horse_xisui";
	static readonly Dictionary<string, int> fodderExp = new Dictionary<string, int> { { "item_fodder_1", 50 }, { "item_fodder_2", 100 } };

	sealed partial class Player
	{
		// Every horse the player owns; riders maps a ridden horse's id to its general, the rest stand in the stall.
		public readonly List<HorseDetailPB> horses = new List<HorseDetailPB> { NewHorse(1, "horse_1"), NewHorse(2, "horse_2"), NewHorse(3, "horse_2") };
		public readonly Dictionary<int, string> riders = new Dictionary<int, string>();
		public readonly List<Fodder> fodders = new List<Fodder> { NewFodder("item_fodder_1", 4), NewFodder("item_fodder_2", 1) };
		public readonly List<HorseSoul> horseSouls = new List<HorseSoul> { NewHorseSoul("horse_1", 25), NewHorseSoul("horse_2", 6) };
	}

	static Fodder NewFodder(string name, int count)
	{
		int.TryParse(TableValue("item", name, "color"), out int star);
		return new Fodder { fodderName = name, star = star, count = count };
	}

	// A horse's star is its colour in the horse table; the souls it takes to compound one go by the star.
	static int HorseStar(string name)
	{
		int.TryParse(TableValue("horse", name, "color"), out int star);
		return star;
	}

	static HorseSoul NewHorseSoul(string name, int count)
	{
		return new HorseSoul { horseName = name, count = count, needCount = 5 * HorseStar(name) };
	}

	static HorseDetailPB NewHorse(int id, string name)
	{
		int star = HorseStar(name);
		return Grow(new HorseDetailPB { id = id, horseName = name, star = star, level = 1, lifeAptitude = 5 * star, phyHurtAptitude = 5 * star,
			magHurtAptitude = 5 * star, critAptitude = 5 * star });
	}

	static int HorseCap(HorseDetailPB h)
	{
		return Math.Min(horseLevelsPerBreak * (h.breakLevel + 1), horseMaxLevel);
	}

	// Levels the horse up while its exp covers the next level, up to its cap, and works out the values that follow.
	static HorseDetailPB Grow(HorseDetailPB h)
	{
		while (h.curExp >= 50 * h.level && h.level < HorseCap(h))
			h.curExp -= 50 * h.level++;
		h.nextExp = 50 * h.level;
		h.lifeMaxAptitude = h.phyHurtMaxAptitude = h.magHurtMaxAptitude = h.critMaxAptitude = 10 * h.star;
		h.life = 10 * h.lifeAptitude * h.level;
		h.phyHurt = h.phyHurtAptitude * h.level;
		h.magHurt = h.magHurtAptitude * h.level;
		h.crit = h.critAptitude * h.level / 10;
		h.canBreakup = h.level >= HorseCap(h) && h.level < horseMaxLevel;
		h.breakMaterialItem = h.horseName;
		h.breakMaterialCount = h.breakLevel + 1;
		return h;
	}

	static HorseBase BaseOf(HorseDetailPB h)
	{
		return new HorseBase { horseId = h.id, horseName = h.horseName, star = h.star, level = h.level, isAwake = h.isAwake };
	}

	static IEnumerable<HorseDetailPB> Stall(Player me)
	{
		return me.horses.Where(h => !me.riders.ContainsKey(h.id));
	}

	static HorseDetailPB Ridden(Player me, string wuJiang)
	{
		return me.horses.FirstOrDefault(h => me.riders.TryGetValue(h.id, out string rider) && rider == wuJiang);
	}

	// The general's detail carries the horse it rides, whose life, attack and crit add to its own.
	void Ride(Player me, WuJiangBase wj, WuJiang d)
	{
		HorseDetailPB h = Ridden(me, wj.name);
		if (h == null)
			return;
		d.horse = h;
		Strengthen(d.detail, h.life, h.phyHurt + h.magHurt, 0, h.crit, 0);
	}

	static void Strengthen(WuJiangAttrDetail a, int life, int hurt, int defense, int crit, int dodge)
	{
		a.life += life;
		a.hurt += hurt;
		a.normalDefense += defense;
		a.magicDefense += defense;
		a.crit += crit;
		a.dodge += dodge;
		a.fight = a.life / 4 + a.hurt * 2 + a.normalDefense + a.magicDefense;
	}

	[Cmd("initHorse")]
	InitHorseResp InitHorse(ServerAccept req)
	{
		Player me = Me;
		var resp = new InitHorseResp { horseConcise = horseConciseStone, conciseMoney = horseConciseMoney, maxLevel = horseMaxLevel };
		resp.fodders.AddRange(me.fodders.Where(f => f.count > 0));
		resp.horses.AddRange(Stall(me).Select(BaseOf));
		return resp;
	}

	// Status 3: no horse ridden, 2: the horse stands at its cap, 1: no such fodder left.
	static int FeedStatus(HorseDetailPB h, IEnumerable<Fodder> fodders)
	{
		return h == null ? 3 : h.level >= HorseCap(h) ? 2 : fodders.Any(f => f != null && f.count > 0) ? 0 : 1;
	}

	// Eats up to count of the fodder while the horse is below its cap; true if it levelled up.
	static bool Feed(HorseDetailPB h, Fodder f, int count)
	{
		int before = h.level;
		for (; count > 0 && f.count > 0 && h.level < HorseCap(h); count--)
		{
			f.count--;
			h.curExp += fodderExp[f.fodderName];
			Grow(h);
		}
		return h.level > before;
	}

	[Cmd("eatFodder")]
	EatFodderResp EatFodder(EatFodderReq req)
	{
		Player me = Me;
		WuJiangBase wj = OwnedWuJiang(me, req.wuJiang);
		HorseDetailPB h = Ridden(me, wj.name);
		Fodder fodder = me.fodders.FirstOrDefault(f => f.fodderName == req.fodderName);
		var resp = new EatFodderResp { status = FeedStatus(h, new[] { fodder }), fodder = fodder ?? NewFodder(req.fodderName, 0) };
		if (resp.status == 0)
			resp.isLevelup = Feed(h, fodder, 1);
		resp.wuJiang = Detail(me, wj);
		return resp;
	}

	// Feeds the fodder in stock, the plainest first, until the horse reaches its cap.
	[Cmd("autoEatFodder")]
	AutoEatFodderResp AutoEatFodder(AutoEatFodderReq req)
	{
		Player me = Me;
		WuJiangBase wj = OwnedWuJiang(me, req.wuJiang);
		HorseDetailPB h = Ridden(me, wj.name);
		var resp = new AutoEatFodderResp { status = FeedStatus(h, me.fodders) };
		if (resp.status == 0)
			foreach (Fodder f in me.fodders.OrderBy(f => f.star))
				resp.isLevelup |= Feed(h, f, f.count);
		resp.fodders.AddRange(me.fodders.Where(f => f.count > 0));
		resp.wuJiang = Detail(me, wj);
		return resp;
	}

	// Status 1: the horse is not in the stall, 2: the general rides one already.
	[Cmd("equipHorse")]
	EquipHorseResp EquipHorse(EquipHorseReq req)
	{
		Player me = Me;
		WuJiangBase wj = OwnedWuJiang(me, req.wuJiang);
		HorseDetailPB h = Stall(me).FirstOrDefault(s => s.id == req.horseId);
		var resp = new EquipHorseResp { status = h == null ? 1 : Ridden(me, wj.name) != null ? 2 : 0 };
		if (resp.status == 0)
			me.riders[h.id] = wj.name;
		resp.wuJiang = Detail(me, wj);
		return resp;
	}

	// Status 1: the horse is not in the stall, 2: the general rides none; the horse taken off goes to the stall.
	[Cmd("changeHorse")]
	ChangeHorseResp ChangeHorse(EquipHorseReq req)
	{
		Player me = Me;
		WuJiangBase wj = OwnedWuJiang(me, req.wuJiang);
		HorseDetailPB h = Stall(me).FirstOrDefault(s => s.id == req.horseId), old = Ridden(me, wj.name);
		var resp = Fill(new ChangeHorseResp { status = h == null ? 1 : old == null ? 2 : 0 });
		if (resp.status == 0)
		{
			me.riders.Remove(old.id);
			me.riders[h.id] = wj.name;
			resp.horse = BaseOf(old);
		}
		resp.wuJiang = Detail(me, wj);
		return resp;
	}

	[Cmd("unloadHorse")]
	UnloadHorseResp UnloadHorse(UnloadHorseReq req)
	{
		Player me = Me;
		WuJiangBase wj = OwnedWuJiang(me, req.wuJiang);
		HorseDetailPB old = Ridden(me, wj.name);
		var resp = Fill(new UnloadHorseResp { status = old == null ? 1 : 0 });
		if (old != null)
		{
			me.riders.Remove(old.id);
			resp.horse = BaseOf(old);
		}
		resp.wuJiang = Detail(me, wj);
		return resp;
	}

	// Status 2: the horse cannot break now, 1: the stall horses given are not its break material.
	[Cmd("horseBreakup")]
	HorseBreakupResp HorseBreakup(HorseBreakupReq req)
	{
		Player me = Me;
		WuJiangBase wj = OwnedWuJiang(me, req.wuJiang);
		HorseDetailPB h = Ridden(me, wj.name);
		var materials = Stall(me).Where(s => req.horseIds.Contains(s.id) && s.horseName == h?.breakMaterialItem).ToList();
		var resp = new HorseBreakupResp { status = h == null || !h.canBreakup ? 2 : materials.Count != req.horseIds.Count || materials.Count != h.breakMaterialCount ? 1 : 0 };
		if (resp.status == 0)
		{
			me.horses.RemoveAll(materials.Contains);
			h.breakLevel++;
			Grow(h);
		}
		resp.wuJiang = Detail(me, wj);
		return resp;
	}

	// A roll takes a marrow stone, or gold without one (status 5: neither); each aptitude comes out between the
	// star and its maximum, and a horse whose four aptitudes together reach three quarters of their maximum awakens.
	[Cmd("horseConcise")]
	HorseConciseResp HorseConcise(HorseConciseReq req)
	{
		Player me = Me;
		WuJiangBase wj = OwnedWuJiang(me, req.wuJiang);
		HorseDetailPB h = Ridden(me, wj.name);
		PackageItemInfo stone = me.items.FirstOrDefault(i => i.itemId == horseConciseStone && i.count > 0);
		var resp = new HorseConciseResp { status = h == null ? 1 : stone == null && me.info.gold < horseConciseMoney ? 5 : 0, playerInfo = me.info };
		if (resp.status == 0)
		{
			if (stone != null)
				stone.count--;
			else
				me.info.gold -= horseConciseMoney;
			resp.item = stone;
			h.lifeAptitude = random.Next(h.star, 10 * h.star + 1);
			h.phyHurtAptitude = random.Next(h.star, 10 * h.star + 1);
			h.magHurtAptitude = random.Next(h.star, 10 * h.star + 1);
			h.critAptitude = random.Next(h.star, 10 * h.star + 1);
			h.isAwake |= h.lifeAptitude + h.phyHurtAptitude + h.magHurtAptitude + h.critAptitude >= 30 * h.star;
			Grow(h);
		}
		resp.wuJiang = Detail(me, wj);
		return resp;
	}

	[Cmd("checkHorse")]
	CheckHorseResp CheckHorse(ServerAccept req)
	{
		var resp = new CheckHorseResp();
		resp.horses.AddRange(Stall(Me).Select(BaseOf));
		return resp;
	}

	[Cmd("checkHorseSoul")]
	CheckHorseSoulResp CheckHorseSoul(ServerAccept req)
	{
		var resp = new CheckHorseSoulResp();
		resp.horseSouls.AddRange(Me.horseSouls);
		return resp;
	}

	// Status 1: too few souls of that horse.
	[Cmd("horseCompound")]
	HorseCompoundResp HorseCompound(HorseCompoundReq req)
	{
		Player me = Me;
		HorseSoul souls = me.horseSouls.FirstOrDefault(s => s.horseName == req.horseName);
		var resp = Fill(new HorseCompoundResp { status = souls == null || souls.count < souls.needCount ? 1 : 0 });
		if (resp.status == 0)
		{
			souls.count -= souls.needCount;
			HorseDetailPB h = NewHorse(me.horses.Select(s => s.id).DefaultIfEmpty().Max() + 1, souls.horseName);
			me.horses.Add(h);
			resp.horse = BaseOf(h);
			resp.horseSoul = souls;
			me.horseSouls.RemoveAll(s => s.count == 0);
		}
		return resp;
	}

	// A stall horse comes apart into two of the plainest fodder per star and level; status 1: not in the stall.
	[Cmd("horseDecompose")]
	HorseDecomposeResp HorseDecompose(HorseDecomposeReq req)
	{
		Player me = Me;
		HorseDetailPB h = Stall(me).FirstOrDefault(s => s.id == req.horseId);
		var resp = Fill(new HorseDecomposeResp { status = h == null ? 1 : 0 });
		if (h != null)
		{
			me.horses.Remove(h);
			Fodder got = NewFodder("item_fodder_1", 2 * h.star * h.level), stock = me.fodders.FirstOrDefault(f => f.fodderName == got.fodderName);
			if (stock == null)
				me.fodders.Add(stock = NewFodder(got.fodderName, 0));
			stock.count += got.count;
			resp.addFodders.Add(got);
		}
		resp.fodders.AddRange(me.fodders.Where(f => f.count > 0));
		return resp;
	}
}
