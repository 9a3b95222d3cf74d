// Stand-in for the game's server: fight souls. Souls wait in the soul bag (the player's fightSouls, where the exp
// souls stack) until a general wears them in one of five slots, which open at the player levels sysInfo announces.
// A worn soul grows by eating other souls or exp souls: its level follows the zhanhun table and its value the
// zhanhunadd table, in the column of its star's colour, and the value adds to the general's attack (metal), life
// (wood), defence (water), crit (fire) or dodge (earth).
using System;
using System.Collections.Generic;
using System.Linq;

public sealed partial class GameServer
{
	const int fightSoulMaxLevel = 10, maxFightSoulNum = 50;
	static readonly int[] fightSoulSlotLevels = { 1, 1, 5, 10, 15 };
	static readonly string[] soulColours = { "white", "green", "blue", "purple", "orange" };

	sealed partial class Player
	{
		// The souls each general wears, and the exp each soul holds toward its next level.
		public readonly Dictionary<string, List<FightSoul>> wornSouls = new Dictionary<string, List<FightSoul>>();
		public readonly Dictionary<int, int> soulExp = new Dictionary<int, int>();
		public int soulSerial;
	}

	static void SoulLimits(SysInfo sys)
	{
		sys.fightSoul0Level = fightSoulSlotLevels[0];
		sys.fightSoul1Level = fightSoulSlotLevels[1];
		sys.fightSoul2Level = fightSoulSlotLevels[2];
		sys.fightSoul3Level = fightSoulSlotLevels[3];
		sys.fightSoul4Level = fightSoulSlotLevels[4];
		sys.fightSoulMaxLevel = fightSoulMaxLevel;
		sys.maxFightSoulNum = maxFightSoulNum;
	}

	// A new soul for the bag: its value and the exp it gives when eaten (totalExp) come from the fightsoul table.
	static FightSoulItem NewSoul(Player me, int type, int star, int count = 1)
	{
		string key = type + "_" + star;
		int.TryParse(TableValue("fightsoul", key, "eatAddVal"), out int exp);
		float.TryParse(TableValue("fightsoul", key, "addVal"), out float val);
		return new FightSoulItem { id = ++me.soulSerial, type = type, star = star, level = 1, totalExp = exp, addVal = val, count = count };
	}

	static string Colour(FightSoulItem soul)
	{
		return soulColours[Math.Max(0, Math.Min(soul.star, soulColours.Length) - 1)];
	}

	static int NeedExp(FightSoulItem soul)
	{
		int.TryParse(TableValue("zhanhun", soul.level.ToString(), Colour(soul)), out int need);
		return need;
	}

	// The soul takes in exp, levelling up as the zhanhun table says; true if it levelled up.
	static bool Absorb(Player me, FightSoulItem soul, int exp)
	{
		int before = soul.level, held;
		me.soulExp.TryGetValue(soul.id, out held);
		held += exp;
		while (soul.level < fightSoulMaxLevel && held >= NeedExp(soul))
		{
			held -= NeedExp(soul);
			soul.level++;
		}
		me.soulExp[soul.id] = held;
		soul.totalExp += exp;
		float.TryParse(TableValue("zhanhunadd", soul.type + "_" + soul.level, Colour(soul)), out soul.addVal);
		return soul.level > before;
	}

	List<FightSoul> Worn(Player me, string wuJiang)
	{
		List<FightSoul> worn;
		if (!me.wornSouls.TryGetValue(wuJiang, out worn))
			me.wornSouls[wuJiang] = worn = new List<FightSoul>();
		return worn;
	}

	// The general's detail carries the souls it wears, their exp, and their values added to its own.
	void WearSouls(Player me, WuJiangBase wj, WuJiang d)
	{
		foreach (FightSoul s in Worn(me, wj.name).OrderBy(s => s.pos))
		{
			me.soulExp.TryGetValue(s.soulItem.id, out s.curExp);
			s.needExp = s.soulItem.level < fightSoulMaxLevel ? NeedExp(s.soulItem) : 0;
			s.addVal = s.soulItem.addVal;
			d.fightSouls.Add(s);
			int val = (int)s.addVal;
			switch (s.soulItem.type)
			{
			case FightSoulType.FightSoulType_Jin: Strengthen(d.detail, 0, val, 0, 0, 0); break;
			case FightSoulType.FightSoulType_Mu: Strengthen(d.detail, val, 0, 0, 0, 0); break;
			case FightSoulType.FightSoulType_Shui: Strengthen(d.detail, 0, 0, val, 0, 0); break;
			case FightSoulType.FightSoulType_Huo: Strengthen(d.detail, 0, 0, 0, val, 0); break;
			case FightSoulType.FightSoulType_Tu: Strengthen(d.detail, 0, 0, 0, 0, val); break;
			}
		}
	}

	bool SlotOpen(Player me, int pos)
	{
		return pos >= 0 && pos < fightSoulSlotLevels.Length && me.info.Level >= fightSoulSlotLevels[pos];
	}

	// Puts the soul a slot holds back into the bag.
	static void TakeOff(Player me, List<FightSoul> worn, int pos)
	{
		FightSoul old = worn.FirstOrDefault(w => w.pos == pos);
		if (old == null)
			return;
		worn.Remove(old);
		me.fightSouls.Add(old.soulItem);
	}

	// A soul of the bag goes into an open slot (the one there back to the bag), if the general wears no other of its type.
	[Cmd("EquipFightSoul")]
	EquipFightSoulResp EquipFightSoul(EquipFightSoulReq req)
	{
		Player me = Me;
		WuJiangBase wj = OwnedWuJiang(me, req.wuJiang);
		List<FightSoul> worn = Worn(me, wj.name);
		FightSoulItem soul = me.fightSouls.FirstOrDefault(s => s.id == req.soulId && s.type != FightSoulType.FightSoulType_Exp);
		var resp = new EquipFightSoulResp { success = soul != null && SlotOpen(me, req.pos) && !worn.Any(w => w.pos != req.pos && w.soulItem.type == soul.type) };
		if (resp.success)
		{
			TakeOff(me, worn, req.pos);
			me.fightSouls.Remove(soul);
			worn.Add(new FightSoul { pos = req.pos, soulItem = soul });
		}
		resp.wuJiang = Detail(me, wj);
		resp.soulItems.AddRange(me.fightSouls);
		return resp;
	}

	[Cmd("UnloadFightSoul")]
	EquipFightSoulResp UnloadFightSoul(UnloadFightSoulReq req)
	{
		Player me = Me;
		WuJiangBase wj = OwnedWuJiang(me, req.wuJiang);
		List<FightSoul> worn = Worn(me, wj.name);
		var resp = new EquipFightSoulResp { success = worn.Any(w => w.pos == req.pos) && me.fightSouls.Count < maxFightSoulNum };
		if (resp.success)
			TakeOff(me, worn, req.pos);
		resp.wuJiang = Detail(me, wj);
		resp.soulItems.AddRange(me.fightSouls);
		return resp;
	}

	// Every open empty slot takes the best soul of the bag of a type the general does not wear yet.
	[Cmd("EquipFightSoulOne")]
	EquipFightSoulOneResp EquipFightSoulOne(EquipFightSoulOneReq req)
	{
		Player me = Me;
		WuJiangBase wj = OwnedWuJiang(me, req.wuJiang);
		List<FightSoul> worn = Worn(me, wj.name);
		var resp = new EquipFightSoulOneResp();
		for (int pos = 0; pos < fightSoulSlotLevels.Length; pos++)
		{
			FightSoulItem best = me.fightSouls.Where(s => s.type != FightSoulType.FightSoulType_Exp && worn.All(w => w.soulItem.type != s.type))
				.OrderByDescending(s => s.star).ThenByDescending(s => s.level).ThenByDescending(s => s.totalExp).FirstOrDefault();
			if (best == null || !SlotOpen(me, pos) || worn.Any(w => w.pos == pos))
				continue;
			me.fightSouls.Remove(best);
			worn.Add(new FightSoul { pos = pos, soulItem = best });
			resp.removedSoulIds.Add(best.id);
		}
		resp.success = resp.removedSoulIds.Count > 0;
		resp.wuJiang = Detail(me, wj);
		return resp;
	}

	FightSoul WornAt(Player me, string wuJiang, int pos)
	{
		return Worn(me, wuJiang).FirstOrDefault(w => w.pos == pos && w.soulItem.level < fightSoulMaxLevel);
	}

	// The worn soul eats one exp soul of the star asked.
	[Cmd("EatFightSoulExp")]
	EatFightSoulExpResp EatFightSoulExp(EatFightSoulExpReq req)
	{
		Player me = Me;
		WuJiangBase wj = OwnedWuJiang(me, req.wuJiang);
		FightSoul worn = WornAt(me, wj.name, req.pos);
		FightSoulItem exp = me.fightSouls.FirstOrDefault(s => s.type == FightSoulType.FightSoulType_Exp && s.star == req.star && s.count > 0);
		var resp = new EatFightSoulExpResp { success = worn != null && exp != null, item = exp };
		if (resp.success)
		{
			exp.count--;
			resp.isLevelup = Absorb(me, worn.soulItem, exp.totalExp);
			me.fightSouls.RemoveAll(s => s.count <= 0);
		}
		resp.wuJiang = Detail(me, wj);
		return resp;
	}

	// The worn soul eats exp souls of the plainest stack until it levels up or the stack runs out.
	[Cmd("autoEatFightSoulExp")]
	AutoEatFightSoulExpResp AutoEatFightSoulExp(AutoEatFightSoulExpReq req)
	{
		Player me = Me;
		WuJiangBase wj = OwnedWuJiang(me, req.wuJiang);
		FightSoul worn = WornAt(me, wj.name, req.pos);
		FightSoulItem exp = me.fightSouls.Where(s => s.type == FightSoulType.FightSoulType_Exp && s.count > 0).OrderBy(s => s.star).FirstOrDefault();
		var resp = new AutoEatFightSoulExpResp { succeed = worn != null && exp != null, fightSoul = exp };
		if (resp.succeed)
		{
			while (exp.count > 0 && !resp.isMax)
			{
				exp.count--;
				resp.isMax = Absorb(me, worn.soulItem, exp.totalExp);
			}
			resp.exceptSouls.Add(exp);
			me.fightSouls.RemoveAll(s => s.count <= 0);
		}
		resp.wuJiang = Detail(me, wj);
		return resp;
	}

	// The worn soul eats souls of the bag, taking in the exp each gives.
	[Cmd("EatFightSoul")]
	EatFightSoulResp EatFightSoul(EatFightSoulReq req)
	{
		Player me = Me;
		WuJiangBase wj = OwnedWuJiang(me, req.wuJiang);
		FightSoul worn = WornAt(me, wj.name, req.pos);
		var eaten = me.fightSouls.Where(s => req.eatSoulIds.Contains(s.id) && s.type != FightSoulType.FightSoulType_Exp).ToList();
		var resp = new EatFightSoulResp { success = worn != null && eaten.Count > 0 && eaten.Count == req.eatSoulIds.Count };
		if (resp.success)
		{
			resp.isLevelup = Absorb(me, worn.soulItem, eaten.Sum(s => s.totalExp));
			me.fightSouls.RemoveAll(eaten.Contains);
			resp.removedSoulIds.AddRange(eaten.Select(s => s.id));
		}
		resp.wuJiang = Detail(me, wj);
		return resp;
	}
}
