// Stand-in for the game's server: robot players that fill a zone's lists (arenas, escorts, legions) where it has
// fewer real players than a screen shows. Each is named from the game's nickname word lists, levelled, and fields
// the game's generals in its formation; robots rank below the real players.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public sealed partial class GameServer
{
	readonly Dictionary<string, List<Player>> zoneRobots = new Dictionary<string, List<Player>>();
	static readonly string[] robotGenerals = { "wujiang_zhangfei", "wujiang_sunjian", "wujiang_sunshangxiang" };
	int robotSerial;

	// The zone's real players (nicknamed) first, then as many robots as make up count.
	List<Player> Rivals(int count)
	{
		var list = ZonePlayers.ToList();
		List<Player> robots;
		if (!zoneRobots.TryGetValue(Zone, out robots))
			zoneRobots[Zone] = robots = new List<Player>();
		while (list.Count + robots.Count < count)
			robots.Add(NewRobot(robots.Count));
		list.AddRange(robots.Take(Math.Max(0, count - list.Count)));
		return list;
	}

	// A real player of the zone or one of its robots.
	Player Rival(string nickOrId)
	{
		List<Player> robots;
		return Find(nickOrId) ?? (zoneRobots.TryGetValue(Zone, out robots) ? robots.FirstOrDefault(p => p.info.playerId == nickOrId || p.info.nickName == nickOrId) : null);
	}

	sealed partial class Player
	{
		public bool robot;
	}

	// The n-th robot of a zone: weaker the further down it stands.
	Player NewRobot(int n)
	{
		var robot = new Player((90000 + ++robotSerial).ToString()) { robot = true };
		string[] first = WordList("name1.txt"), second = WordList("name2.txt");
		robot.info.nickName = first[n % first.Length] + second[(n / first.Length + n) % second.Length];
		robot.info.Level = Math.Max(1, 20 - 2 * n);
		robot.wuJiangs.Clear();
		robot.formation.wuJiangs.Clear();
		// It owns all the recruitable generals and fields three of them.
		string[] fielded = Enumerable.Range(0, 3).Select(i => robotGenerals[(n + i) % robotGenerals.Length]).ToArray();
		foreach (string name in fielded.Concat(recruitPool.Except(fielded)))
		{
			WuJiangBase wj = NewGeneral(name);
			wj.level = robot.info.Level;
			wj.fight = Attr(wj, wj.star).fight;
			robot.wuJiangs.Add(wj);
			if (fielded.Contains(name))
				robot.formation.wuJiangs.Add(wj.name);
		}
		return robot;
	}

	static string[] WordList(string file)
	{
		string path = Path.Combine(AppContext.BaseDirectory, "Resources", "language", file);
		string[] words = File.Exists(path) ? File.ReadAllLines(path).Where(l => l.Trim() != "").ToArray() : new string[0];
		return words.Length > 0 ? words : new[] { "Robot" };
	}
}
