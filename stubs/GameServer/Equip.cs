// Stand-in for the game's server: a general's three pieces of equipment (weapon, armour, charm), levelled with silver
// and broken up to the next tier with the materials of the game's wujiangbreakupmat table.
using System;
using System.Linq;

public sealed partial class GameServer
{
	const int maxEquipLevel = 100, maxEquipStar = 5;
	static readonly string[] equipMatColumns = { "weapon", "arm", "acc" };

	static int EquipLevelMoney(int level) { return 100 * (level + 1); }

	// The general's level that the next tier asks for.
	static int EquipBreakNeedLevel(int breakLevel) { return 5 * breakLevel + 1; }

	static ref int EquipLevel(WuJiangBase wj, int type)
	{
		if (type == 0) return ref wj.weaponLevel;
		if (type == 1) return ref wj.armLevel;
		return ref wj.accLevel;
	}

	static ref int EquipBreakLevel(WuJiangBase wj, int type)
	{
		if (type == 0) return ref wj.weaponBreakLevel;
		if (type == 1) return ref wj.armBreakLevel;
		return ref wj.accBreakLevel;
	}

	// The weapon strikes, the armour guards, the charm keeps alive; each tier counts for two levels.
	static EquipAttrDetail EquipAttr(WuJiangBase wj, int type, int level, int breakLevel)
	{
		int grow = level + 2 * breakLevel;
		var a = Fill(new EquipAttrDetail { level = level, breakLevel = breakLevel, star = breakLevel + 1 });
		if (type == 0)
		{
			a.modelName = wj.weapon;
			a.assistModelName = wj.assistWeapon;
			a.hurt = 10 * grow;
		}
		else if (type == 1)
			a.normalDefense = a.magicDefense = 5 * grow;
		else
			a.life = 50 * grow;
		return a;
	}

	static Equipment EquipOf(WuJiangBase wj, int type)
	{
		int level = EquipLevel(wj, type), breakLevel = EquipBreakLevel(wj, type);
		return new Equipment { name = type == 0 ? wj.weapon : type == 1 ? "equip_cloth" : "equip_accessory", type = type, owner = wj.name,
			detail = EquipAttr(wj, type, level, breakLevel), nextLevelMoney = EquipLevelMoney(level), successRate = 100, extra = wj.weaponHandType };
	}

	// The materials of the next tier, from the row of the general's own tier.
	static UseMaterial EquipMat(WuJiangBase wj, int type, int no)
	{
		string key = wj.name + "_" + Math.Min(Math.Min(wj.weaponBreakLevel, wj.armBreakLevel), wj.accBreakLevel), column = equipMatColumns[type] + "Mat" + no;
		int.TryParse(TableValue("wujiangbreakupmat", key, column + "Count"), out int count);
		return new UseMaterial { name = TableValue("wujiangbreakupmat", key, column), needCount = count };
	}

	static void FillEquips(WuJiang d, WuJiangBase wj)
	{
		d.weapon = EquipOf(wj, 0);
		d.cloth = EquipOf(wj, 1);
		d.accessory = EquipOf(wj, 2);
		d.nextLevelWeapon = EquipAttr(wj, 0, wj.weaponLevel + 1, wj.weaponBreakLevel);
		d.nextLevelCloth = EquipAttr(wj, 1, wj.armLevel + 1, wj.armBreakLevel);
		d.nextLevelAccessory = EquipAttr(wj, 2, wj.accLevel + 1, wj.accBreakLevel);
		d.nextBreakLevelWeapon = EquipAttr(wj, 0, wj.weaponLevel, wj.weaponBreakLevel + 1);
		d.nextBreakupCloth = EquipAttr(wj, 1, wj.armLevel, wj.armBreakLevel + 1);
		d.nextBreakupAcc = EquipAttr(wj, 2, wj.accLevel, wj.accBreakLevel + 1);
		d.weaponMat1 = EquipMat(wj, 0, 1);
		d.weaponMat2 = EquipMat(wj, 0, 2);
		d.clothMat1 = EquipMat(wj, 1, 1);
		d.clothMat2 = EquipMat(wj, 1, 2);
		d.accMat1 = EquipMat(wj, 2, 1);
		d.accMat2 = EquipMat(wj, 2, 2);
		d.nextBreakWeaponLevel = EquipBreakNeedLevel(wj.weaponBreakLevel);
		d.nextBreakClothLevel = EquipBreakNeedLevel(wj.armBreakLevel);
		d.nextBreakAccLevel = EquipBreakNeedLevel(wj.accBreakLevel);
	}

	// Levels of one piece bought with silver while it stays below the general's level; the levels it rose.
	static int LevelupEquip(Player me, WuJiangBase wj, int type, int most, ref int cost)
	{
		int levels = 0;
		ref int level = ref EquipLevel(wj, type);
		for (; levels < most && level < Math.Min(wj.level, maxEquipLevel) && me.info.silver >= EquipLevelMoney(level); levels++)
		{
			me.info.silver -= EquipLevelMoney(level);
			cost += EquipLevelMoney(level);
			level++;
		}
		return levels;
	}

	// status: the levels risen (the client shows equipLevelupStatus_0 when none).
	[Cmd("LevelupEquip")]
	EquipLevelupResp LevelupEquip(EquipLevelupReq req)
	{
		Player me = Me;
		WuJiangBase wj = OwnedWuJiang(me, req.owner);
		int cost = 0;
		int status = req.level == EquipLevel(wj, req.equipType) ? LevelupEquip(me, wj, req.equipType, 1, ref cost) : 0;
		return new EquipLevelupResp { status = status, wuJiang = Detail(me, wj), playerInfo = me.info };
	}

	[Cmd("AutoLevelupEquip")]
	EquipAutoLevelupRespExt AutoLevelupEquip(EquipLevelupReq req)
	{
		Player me = Me;
		WuJiangBase wj = OwnedWuJiang(me, req.owner);
		var resp = new EquipAutoLevelupResp();
		if (req.level == EquipLevel(wj, req.equipType))
			resp.status = resp.leave1Count = LevelupEquip(me, wj, req.equipType, maxEquipLevel, ref resp.costMoney);
		return new EquipAutoLevelupRespExt { resp = resp, wuJiang = Detail(me, wj), playerInfo = me.info };
	}

	// status 0 when any piece rose, 1 when none could.
	[Cmd("AutoLevelupAllEquip")]
	EquipAutoLevelupRespExt AutoLevelupAllEquip(EquipLevelupReq req)
	{
		Player me = Me;
		WuJiangBase wj = OwnedWuJiang(me, req.owner);
		var resp = new EquipAutoLevelupResp();
		for (int type = 0; type < 3; type++)
			resp.leave1Count += LevelupEquip(me, wj, type, maxEquipLevel, ref resp.costMoney);
		resp.status = resp.leave1Count > 0 ? 0 : 1;
		return new EquipAutoLevelupRespExt { resp = resp, wuJiang = Detail(me, wj), playerInfo = me.info };
	}

	// The next tier spends both materials; status 7 when they fall short.
	[Cmd("EquipBreakup")]
	EquipBreakupResp EquipBreakup(EquipBreakupReq req)
	{
		Player me = Me;
		WuJiangBase wj = OwnedWuJiang(me, req.owner);
		UseMaterial[] mats = { EquipMat(wj, req.equipType, 1), EquipMat(wj, req.equipType, 2) };
		PackageItemInfo[] items = mats.Select(m => me.items.FirstOrDefault(i => i.itemId == m.name)).ToArray();
		ref int breakLevel = ref EquipBreakLevel(wj, req.equipType);
		var resp = new EquipBreakupResp { status = (int)Command.WUJIANG_BREAKUP_FRAG_NOT_ENOUGH };
		if (req.breakLevel == breakLevel && breakLevel < maxEquipStar && wj.level >= EquipBreakNeedLevel(breakLevel)
			&& items.Zip(mats, (i, m) => i != null && i.count >= m.needCount).All(ok => ok))
		{
			for (int i = 0; i < mats.Length; i++)
				items[i].count -= mats[i].needCount;
			breakLevel++;
			wj.breakLevel = Math.Min(Math.Min(wj.weaponBreakLevel, wj.armBreakLevel), wj.accBreakLevel);
			resp.status = (int)Command.SUC;
		}
		resp.wuJiang = Detail(me, wj);
		resp.mat1 = items[0] ?? Fill(new PackageItemInfo { itemId = mats[0].name });
		resp.mat2 = items[1] ?? Fill(new PackageItemInfo { itemId = mats[1].name });
		return resp;
	}
}
