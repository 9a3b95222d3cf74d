// Stand-in for the game's server: the first general of a new player, picked in the prologue before the nickname.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public sealed partial class GameServer
{
	// The recruitable generals that the player does not have yet, the first three of them.
	static IEnumerable<string> FirstWuJiangs(Player me)
	{
		return recruitPool.Where(n => !me.wuJiangs.Any(w => w.name == n && w.isWuJiang)).Take(3);
	}

	// The name parts of one of the game's own word lists (Resources/language beside the assembly), one a line.
	static string[] NameParts(string file)
	{
		return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "language", file)).Split('\n').Select(s => s.Trim()).Where(s => s != "").ToArray();
	}

	// The generals offered, armed as the game's startAni table arms them, and a nickname joined from a part of each word
	// list, as the nickname window joins them, that no player of the zone has.
	[Cmd("getPlayerFirstWujiangList")]
	FirstWuJiangList GetPlayerFirstWujiangList(ServerAccept req)
	{
		Player me = Me;
		var resp = new FirstWuJiangList { wujiangs = FirstWuJiangs(me).Select(NewGeneral).Select(w => new WujiangInfo { name = w.name,
			weaponHandType = w.weaponHandType, weaponName = w.weapon, assistWeaponName = w.assistWeapon }).ToList() };
		List<string> free = NameParts("name1.txt").SelectMany(a => NameParts("name2.txt").Select(b => a + b)).Where(n => Find(n) == null).ToList();
		resp.nickName = free.Count > 0 ? free[random.Next(free.Count)] : "";
		return resp;
	}

	// One of the generals offered becomes the new player's (in the place of its soul stones, if it had them), and the player's
	// head is that general's, kept by the general's name as the game reads a head; "1" when done, "0" for any other pick.
	[Cmd("confirmFirstWujiang")]
	ServerAccept ConfirmFirstWujiang(ServerAccept2 req)
	{
		Player me = Me;
		if (me.info.nickName != "" || !FirstWuJiangs(me).Contains(req.accStr1))
			return new ServerAccept { accStr = "0" };
		WuJiangBase wj = NewGeneral(req.accStr1);
		int at = me.wuJiangs.FindIndex(w => w.name == req.accStr1);
		if (at < 0)
			me.wuJiangs.Add(wj);
		else
		{
			wj.soulCount = me.wuJiangs[at].soulCount;
			me.wuJiangs[at] = wj;
		}
		me.info.headTexture = req.accStr1;
		return new ServerAccept { accStr = "1" };
	}
}
