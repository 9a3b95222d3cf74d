// Stand-in for the game's server: forging a general's exclusive weapon (the forge takes its four ores and a while, or
// gold to finish at once) and passing one general's growth to another (inheriting).
using System;
using System.Collections.Generic;
using System.Linq;

public sealed partial class GameServer
{
	const int maxForgeLevel = 5, forgeTotalTime = 10000, fastForgeGoldPerMinute = 10, requireQuenchingExp = 1000;
	static readonly string[] forgeOres = { "item_duanzao_1", "item_duanzao_2", "item_duanzao_3", "item_duanzao_4" };

	sealed partial class Player
	{
		public readonly Dictionary<string, int> forgeLevels = new Dictionary<string, int>();
		public readonly Dictionary<string, DateTime> forgeEnds = new Dictionary<string, DateTime>();
	}

	// weaponState: 0 ready to forge, 1 forging, 2 forged and waiting to be taken, 3 at the top level.
	static ExclusiveWeapon ExclusiveWeaponOf(Player me, WuJiangBase wj)
	{
		me.forgeLevels.TryGetValue(wj.name, out int level);
		var weapon = new ExclusiveWeapon { weaponName = wj.weapon, wuJiangName = wj.name, forgeLevel = level, breakLevel = wj.weaponBreakLevel,
			weaponState = level >= maxForgeLevel ? 3 : 0 };
		if (me.forgeEnds.TryGetValue(wj.name, out DateTime end))
		{
			weapon.forgeRestTime = Math.Max(0, (long)(end - DateTime.UtcNow).TotalMilliseconds);
			weapon.weaponState = weapon.forgeRestTime > 0 ? 1 : 2;
		}
		weapon.exclusiveAttributes.Add(new ExclusiveAttributeItem { attributeName = ExclusiveAttributeItemType.Hurt, formerAttribute = 15 * level,
			laterAttribute = 15 * (level + 1) });
		weapon.exclusiveAttributes.Add(new ExclusiveAttributeItem { attributeName = ExclusiveAttributeItemType.Life, formerAttribute = 60 * level,
			laterAttribute = 60 * (level + 1) });
		return weapon;
	}

	[Cmd("ExclusiveForge")]
	ExclusiveForgeResp ExclusiveForge(ServerAccept req)
	{
		Player me = Me;
		var resp = new ExclusiveForgeResp { limitNum = 10, maxForgeLevel = maxForgeLevel, requireQuenchingExp = requireQuenchingExp, forgeTotalTime = forgeTotalTime };
		resp.exclusiveWeapons.AddRange(me.wuJiangs.Where(w => w.isWuJiang).Select(w => ExclusiveWeaponOf(me, w)));
		resp.quenchingMaterials.Add(new QuenchingMaterialItem { itemId = "item_tongyongcailiao1", expAddition = 100, cost = 100 });
		for (int level = 0; level < maxForgeLevel; level++)
		{
			var mats = new ForgeMaterialItem { forgeLevel = level, goldConsume = fastForgeGoldPerMinute };
			mats.itemsInfo.AddRange(forgeOres.Select(ore => new ForgeMaterialItemInfo { itemId = ore, requireNum = level + 1 }));
			resp.forgeMaterials.Add(mats);
		}
		return resp;
	}

	// Starts the forge, spending the ores of the weapon's level.
	[Cmd("Forge")]
	ForgeResp Forge(ForgeReq req)
	{
		Player me = Me;
		WuJiangBase wj = OwnedWuJiang(me, req.wuJiangName);
		ExclusiveWeapon weapon = ExclusiveWeaponOf(me, wj);
		List<PackageItemInfo> ores = forgeOres.Select(ore => me.items.FirstOrDefault(i => i.itemId == ore)).ToList();
		var resp = new ForgeResp { tips = "e_tips_materialLack", packageItemInfo = new List<PackageItemInfo>() };
		if (weapon.weaponState != 0)
			resp.tips = "e_tips_forgeBusy";
		else if (ores.All(i => i != null && i.count > weapon.forgeLevel))
		{
			ores.ForEach(i => i.count -= weapon.forgeLevel + 1);
			resp.packageItemInfo.AddRange(ores);
			me.forgeEnds[wj.name] = DateTime.UtcNow.AddMilliseconds(forgeTotalTime);
			resp.tips = "e_tips_startForge";
			resp.success = true;
		}
		resp.weapon = ExclusiveWeaponOf(me, wj);
		return resp;
	}

	// The forged weapon rises a level; its values count in the general's from then on.
	void ForgeDone(Player me, WuJiangBase wj)
	{
		me.forgeEnds.Remove(wj.name);
		me.forgeLevels.TryGetValue(wj.name, out int level);
		me.forgeLevels[wj.name] = level + 1;
		Detail(me, wj);
	}

	// Finishes a running forge for gold, each minute left at its price.
	[Cmd("FastForge")]
	FastForgeResp FastForge(FastForgeReq req)
	{
		Player me = Me;
		WuJiangBase wj = OwnedWuJiang(me, req.wuJiangName);
		ExclusiveWeapon weapon = ExclusiveWeaponOf(me, wj);
		int cost = (int)((weapon.forgeRestTime / 1000 + 59) / 60) * fastForgeGoldPerMinute;
		var resp = new FastForgeResp { tips = "e_tips_goldLack", playerInfo = me.info };
		if (weapon.weaponState != 1 && weapon.weaponState != 2)
			resp.tips = "e_tips_notForging";
		else if (me.info.gold >= cost)
		{
			me.info.gold -= cost;
			ForgeDone(me, wj);
			resp.tips = "e_tips_forgeSuccess";
			resp.success = true;
		}
		resp.weapon = ExclusiveWeaponOf(me, wj);
		resp.wuJ = wj;
		return resp;
	}

	[Cmd("ForgeComplete")]
	ForgeCompleteResp ForgeComplete(ForgeCompleteReq req)
	{
		Player me = Me;
		WuJiangBase wj = OwnedWuJiang(me, req.wuJiangName);
		var resp = new ForgeCompleteResp { tips = "e_tips_notForged" };
		if (ExclusiveWeaponOf(me, wj).weaponState == 2)
		{
			ForgeDone(me, wj);
			resp.tips = "e_tips_forgeSuccess";
			resp.success = true;
		}
		resp.weapon = ExclusiveWeaponOf(me, wj);
		resp.wuJ = wj;
		return resp;
	}

	// The left general's level, exp, equipment and skills pass to the right one; the left starts over from level 1.
	[Cmd("WuJiangInherit")]
	WuJiangInheritResp WuJiangInherit(WuJiangInheritReq req)
	{
		Player me = Me;
		WuJiangBase left = OwnedWuJiang(me, req.leftWuJiangName), right = OwnedWuJiang(me, req.rightWuJiangName);
		var resp = new WuJiangInheritResp();
		if (left != right && !me.forgeEnds.ContainsKey(left.name) && !me.forgeEnds.ContainsKey(right.name))
		{
			me.wuJiangExp.TryGetValue(left.name, out int exp);
			me.wuJiangExp[right.name] = exp;
			me.wuJiangExp[left.name] = 0;
			var fresh = new WuJiangBase { level = 1, skill0Level = 1, skill1Level = 1, skill2Level = 1 };
			foreach (string field in new[] { "level", "weaponLevel", "armLevel", "accLevel", "weaponBreakLevel", "armBreakLevel", "accBreakLevel",
				"breakLevel", "skill0Level", "skill1Level", "skill2Level" })
			{
				var f = typeof(WuJiangBase).GetField(field);
				f.SetValue(right, f.GetValue(left));
				f.SetValue(left, f.GetValue(fresh));
			}
			resp.success = true;
		}
		resp.leftWuJiang = Detail(me, left);
		resp.rightWuJiang = Detail(me, right);
		return resp;
	}
}
