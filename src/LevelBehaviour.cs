using System;
using System.Collections;
using System.Collections.Generic;
using LocalUtils.AdditionalMath;
using UnityEngine;

/// <summary>
/// The battle level: holds both camps' soldiers, the level's mode and flags, and answers the
/// soldiers' and the battle screens' questions about the field. Camp A advances along +y (the
/// world's z), camp B along -y; x runs across the road, within plus or minus mapWidth.
/// </summary>
public sealed class LevelBehaviour : SingletonBehaviour<LevelBehaviour>
{
	public enum Mode
	{
		PVE,
		PVP,
		PVE_SHOWSKILL,
		PVE_DEF,
		PVE_WORLDBOSS,
		PVE_LIMIT_WORLDBOSS,
		PVP_TONGTIAN,
		PVE_LIEZHUAN,
		PVE_GUOGUAN,
		PVE_ALLWAYSATTACK,
		PVE_ZhanDouMeiRi,
		PVE_TEST,
		PVE_SIEGE,
		ALONE_INSTANCE
	}

	/// <summary>
	/// The soldiers picked out during a cast (Type.A the caster, the others its targets) and the
	/// slow motion that goes with a close-up.
	/// </summary>
	public sealed class Highlight
	{
		public enum Type
		{
			A,
			B,
			Parter4
		}

		private Dictionary<Soldier, Type> marked = new Dictionary<Soldier, Type>();
		private float scale = 0.2f;

		public float Scale
		{
			get { return scale; }
		}

		public bool IsMarked(Soldier soldier, Type type)
		{
			Type t;
			return marked.TryGetValue(soldier, out t) && t == type;
		}

		public void A(Soldier soldier, Type type)
		{
			marked[soldier] = type;
		}

		public void DoHighlight(Soldier soldier, Type type)
		{
			A(soldier, type);
		}

		/// <summary>
		/// Ends the casters' marks (Type.A), keeping the others.
		/// </summary>
		public void A()
		{
			List<Soldier> casters = new List<Soldier>();
			foreach (KeyValuePair<Soldier, Type> kv in marked)
			{
				if (kv.Value == Type.A)
				{
					casters.Add(kv.Key);
				}
			}
			casters.ForEach(s => marked.Remove(s));
		}

		public void Clear()
		{
			marked.Clear();
		}

		public void SlowOne()
		{
			Time.timeScale = scale;
		}

		public void B()
		{
			Time.timeScale = 1f;
		}
	}

	public Mode mode;
	public Highlight highlight = new Highlight();
	public XSRandom random = new XSRandom(DateTime.Now.Ticks);
	public Soldier LastSlow;
	/// <summary>
	/// The unit the enemy goes for in PVE_DEF.
	/// </summary>
	public Soldier defended;
	public int levelID;
	public float mapWidth = 10f;
	public int SpecPhase;
	public int CommonDevice;
	public bool isReplay;
	public bool IsNewPVE;
	/// <summary>
	/// True while the battle runs (from DoStartBattle to its end).
	/// </summary>
	public bool N;
	/// <summary>
	/// Every unit fights by itself (no hand control).
	/// </summary>
	public bool H;
	public bool G;
	public bool I;
	public bool DA;
	public float bax;
	public float bay;
	public float baz;

	private string url;
	private object request;
	private Dictionary<Soldier.CampType, List<Soldier>> soldiers = new Dictionary<Soldier.CampType, List<Soldier>>();
	private Dictionary<Soldier.CampType, List<Soldier>> heroes = new Dictionary<Soldier.CampType, List<Soldier>>();
	private Dictionary<Soldier.CampType, List<WarriorData>> warData = new Dictionary<Soldier.CampType, List<WarriorData>>();

	protected override void Awake()
	{
		base.Awake();
		foreach (Soldier.CampType camp in new Soldier.CampType[] { Soldier.CampType.A, Soldier.CampType.B })
		{
			soldiers[camp] = new List<Soldier>();
			heroes[camp] = new List<Soldier>();
			warData[camp] = new List<WarriorData>();
		}
	}

	public Mode A
	{
		get { return mode; }
	}

	public Mode type
	{
		get { return mode; }
	}

	public bool IsPvp
	{
		get { return mode == Mode.PVP || mode == Mode.PVP_TONGTIAN; }
	}

	public static Soldier.CampType jef(Soldier.CampType camp)
	{
		return camp == Soldier.CampType.A ? Soldier.CampType.B : Soldier.CampType.A;
	}

	/// <summary>
	/// The camp's own soldiers.
	/// </summary>
	public List<Soldier> C(Soldier.CampType camp)
	{
		return soldiers[camp];
	}

	/// <summary>
	/// The soldiers the camp fights.
	/// </summary>
	public List<Soldier> jer(Soldier.CampType camp)
	{
		return soldiers[jef(camp)];
	}

	/// <summary>
	/// The camp's generals (the soldiers with skills).
	/// </summary>
	public List<Soldier> jei(Soldier.CampType camp)
	{
		return heroes[camp];
	}

	public List<Soldier> GetArmySoldiers(Soldier.CampType camp)
	{
		return soldiers[camp];
	}

	public List<Soldier> GetSkillSoldiers(Soldier.CampType camp)
	{
		return heroes[camp];
	}

	public WarriorData[] GetWarDataArray(Soldier.CampType camp)
	{
		return warData[camp].ToArray();
	}

	/// <summary>
	/// The camp's heading.
	/// </summary>
	public Vector2 jej(Soldier.CampType camp)
	{
		return camp == Soldier.CampType.A ? Vector2.up : -Vector2.up;
	}

	public Vector2 GetCampDir(Soldier.CampType camp)
	{
		return jej(camp);
	}

	/// <summary>
	/// The camp's right hand, across its heading.
	/// </summary>
	public Vector2 jes(Soldier.CampType camp)
	{
		return camp == Soldier.CampType.A ? Vector2.right : -Vector2.right;
	}

	/// <summary>
	/// The heading of the camp the soldier with this uid belongs to (camp A when none has it).
	/// </summary>
	public Vector2 GetSide(int uid)
	{
		foreach (KeyValuePair<Soldier.CampType, List<Soldier>> kv in soldiers)
		{
			if (kv.Value.Exists(s => s.uid == uid))
			{
				return jej(kv.Key);
			}
		}
		return jej(Soldier.CampType.A);
	}

	/// <summary>
	/// Whether the camp's floating texts run from left to right.
	/// </summary>
	public bool jex(Soldier.CampType camp)
	{
		return camp == Soldier.CampType.A;
	}

	/// <summary>
	/// How many hit effects to keep warm for the camp: one per soldier.
	/// </summary>
	public int jeg(Soldier.CampType camp)
	{
		return soldiers[camp].Count;
	}

	public bool IsGroupExist(Soldier.CampType camp)
	{
		return heroes[camp].Exists(Soldier.F);
	}

	public bool D(Soldier.CampType camp)
	{
		return IsGroupExist(camp);
	}

	public int GetGroupMemberCount(Soldier.CampType camp)
	{
		return heroes[camp].FindAll(Soldier.F).Count;
	}

	/// <summary>
	/// Whether the camp moves on together: its generals still live and none of them has met
	/// the enemy yet.
	/// </summary>
	public bool E(Soldier.CampType camp)
	{
		return N && IsGroupExist(camp) && !heroes[camp].Exists(s => Soldier.F(s) && Soldier.F(s.bhg));
	}

	/// <summary>
	/// Keeps a position on the road: x within plus or minus mapWidth. True when it moved it.
	/// </summary>
	public bool B(ref Vector2 pos)
	{
		float x = Mathf.Clamp(pos.x, -mapWidth, mapWidth);
		if (x == pos.x)
		{
			return false;
		}
		pos.x = x;
		return true;
	}

	/// <summary>
	/// A cast by the soldier begins: it takes the close-up.
	/// </summary>
	public void B(Soldier caster)
	{
		highlight.Clear();
	}

	/// <summary>
	/// The soldier's cast has ended.
	/// </summary>
	public void C(Soldier caster)
	{
		highlight.A();
	}

	/// <summary>
	/// Brings in one more soldier of the camp, inactive, for the caller to place.
	/// </summary>
	public Soldier Summon(Soldier.CampType camp, WarriorData data)
	{
		Soldier soldier = Soldier.A(data, camp);
		soldier.B(data);
		soldier.C(data);
		return soldier;
	}

	/// <summary>
	/// The leftmost and rightmost positions of the player's generals (max right, min left).
	/// </summary>
	public bool GetHereosBothSidesPlayerPosX(out Vector2 maxPos, out Vector2 minPos)
	{
		maxPos = minPos = Vector2.zero;
		bool found = false;
		foreach (Soldier s in heroes[Soldier.CampType.HERO])
		{
			if (!Soldier.F(s))
			{
				continue;
			}
			if (!found || s.bdw.x > maxPos.x)
			{
				maxPos = s.bdw;
			}
			if (!found || s.bdw.x < minPos.x)
			{
				minPos = s.bdw;
			}
			found = true;
		}
		return found;
	}

	/// <summary>
	/// The middle of the player's living generals.
	/// </summary>
	public bool GetHereosBothSidesPlayerPosX(out Vector2 pos)
	{
		return GetHereosBothSidesPlayerPosX(Soldier.CampType.HERO, true, false, out pos);
	}

	/// <summary>
	/// The middle of the camp's living generals, or of all its soldiers when generalsOnly is
	/// false; withFallen counts the dead as well.
	/// </summary>
	public bool GetHereosBothSidesPlayerPosX(Soldier.CampType camp, bool generalsOnly, bool withFallen, out Vector2 pos)
	{
		pos = Vector2.zero;
		int n = 0;
		foreach (Soldier s in generalsOnly ? heroes[camp] : soldiers[camp])
		{
			if (withFallen || Soldier.F(s))
			{
				pos += s.bdw;
				n++;
			}
		}
		if (n > 0)
		{
			pos /= n;
		}
		return n > 0;
	}

	/// <summary>
	/// How far the player's front general has come along the road.
	/// </summary>
	public bool GetPlayerPosZ(out float z)
	{
		z = float.MinValue;
		foreach (Soldier s in heroes[Soldier.CampType.HERO])
		{
			if (Soldier.F(s) && s.bdw.y > z)
			{
				z = s.bdw.y;
			}
		}
		return z > float.MinValue;
	}

	/// <summary>
	/// Calls visit for every living soldier of the camp (and of the other camp when
	/// bothCamps), leaving out the generals when skipGenerals.
	/// </summary>
	public void EachSoldierExceptTargetInBox(Soldier.CampType camp, bool bothCamps, bool skipGenerals, Action<Soldier> visit)
	{
		foreach (Soldier.CampType c in bothCamps ? new Soldier.CampType[] { camp, jef(camp) } : new Soldier.CampType[] { camp })
		{
			foreach (Soldier s in soldiers[c].ToArray())
			{
				if (Soldier.F(s) && !(skipGenerals && heroes[c].Contains(s)))
				{
					visit(s);
				}
			}
		}
	}

	/// <summary>
	/// Loads both armies' models into the battle group, then builds the level: the mode, seed
	/// and road from info, then both camps' soldiers in rows at their ends of the road, announced
	/// to the battle screen and waiting for DoStartBattle (a PVP
	/// level starts at once).
	/// </summary>
	public void StartSeqLevel(LevelInfo info, bool first)
	{
		List<string> assets = new List<string>();
		foreach (WarriorData w in info.playerWarrior)
		{
			ModelWrapper.PrepareResOfModel(w.warriorName, assets, false);
		}
		foreach (WarriorData w in info.enemyWarrior)
		{
			ModelWrapper.PrepareResOfModel(w.warriorName, assets, false);
		}
		SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, "battle", null, () => BuildLevel(info), assets.ToArray());
	}

	private void BuildLevel(LevelInfo info)
	{
		ClearLevel();
		mode = (Mode)info.mode;
		levelID = info.specId;
		random = new XSRandom(info.randomSeed);
		if (info.map.roadWidth > 0)
		{
			mapWidth = info.map.roadWidth * 0.5f;
		}
		float half = info.map.roadLength > 0 ? info.map.roadLength * 0.5f : 15f;
		Spawn(info.playerWarrior, Soldier.CampType.A, -half);
		Spawn(info.enemyWarrior, Soldier.CampType.B, half);
		Action show = () =>
		{
			foreach (List<Soldier> camp in soldiers.Values)
			{
				camp.ForEach(s => LocalUtils.Utils.SetActive(s.gameObject, true));
			}
			MsgCenterT<int>.instance.Broadcast(ConstantMessages.START_PVE, request);
			// A fight between players has no start dialog: it begins as soon as it shows.
			if (IsPvp)
			{
				DoStartBattle();
			}
		};
		MsgCenterT<int>.instance.Broadcast((int)MessageType.BATTLE_RELOADLVLSWITCH, new object[] { heroes[Soldier.CampType.A].ToArray(), show });
	}

	/// <summary>
	/// Builds a level that starts a fight (not one of a sequence).
	/// </summary>
	public void StartLocalLevel(LevelInfo info)
	{
		StartSeqLevel(info, true);
	}

	private void Spawn(List<WarriorData> army, Soldier.CampType camp, float front)
	{
		Vector2 dir = jej(camp);
		for (int i = 0; i < army.Count; i++)
		{
			Soldier soldier = Summon(camp, army[i]);
			float x = (i % 5 - 2) * 2f;
			float y = front - dir.y * (i / 5) * 2f;
			soldier.A(x, y, dir);
			soldiers[camp].Add(soldier);
			warData[camp].Add(army[i]);
			if (army[i].isWujiang)
			{
				heroes[camp].Add(soldier);
			}
			MsgCenterT<int>.instance.Broadcast((int)MessageType.ADD_FIGHT_WJ, soldier);
		}
	}

	public void DoStartBattle()
	{
		N = true;
		foreach (List<Soldier> camp in soldiers.Values)
		{
			camp.ForEach(s => s.Awaken());
		}
	}

	private void Update()
	{
		if (!N)
		{
			return;
		}
		bool playerLives = soldiers[Soldier.CampType.A].Exists(Soldier.F);
		bool enemyLives = soldiers[Soldier.CampType.B].Exists(Soldier.F);
		if (!playerLives || !enemyLives)
		{
			EndBattle(playerLives);
		}
	}

	/// <summary>
	/// Stops the fight and hands the battle screens its result: who won, and how each side's
	/// units came out of it.
	/// </summary>
	private void EndBattle(bool win)
	{
		N = false;
		BattleEndInfo end = new BattleEndInfo();
		end.url = url;
		end.info = request;
		end.isWin = win;
		end.playerInfo = new List<PlayerInfoOnBattleEnd>();
		end.enemyInfo = new List<EnemyInfoOnBattleEnd>();
		foreach (Soldier s in soldiers[Soldier.CampType.A])
		{
			PlayerInfoOnBattleEnd p = new PlayerInfoOnBattleEnd();
			p.name = s.name;
			p.alive = Soldier.F(s);
			p.bloodLoss = (int)(s.maxBlood - s.currentBlood);
			p.killCnt = s.killCount;
			p.totalDam = s.totalDam;
			end.playerInfo.Add(p);
			if (p.alive)
			{
				end.alivePlayerCnt++;
			}
		}
		foreach (Soldier s in soldiers[Soldier.CampType.B])
		{
			EnemyInfoOnBattleEnd e = new EnemyInfoOnBattleEnd();
			e.name = s.name;
			e.alive = Soldier.F(s);
			e.bloodLoss = s.maxBlood - s.currentBlood;
			e.bloodLossThisRound = (int)e.bloodLoss;
			e.totalDam = s.totalDam;
			e.isWujiang = heroes[Soldier.CampType.B].Contains(s);
			end.enemyInfo.Add(e);
		}
		MsgCenterT<int>.instance.Broadcast((int)MessageType.EVENT_BATTLE_END, end);
	}

	/// <summary>
	/// Asks the server (command url) for the level that request opens and builds it.
	/// </summary>
	public void StartLevel<T>(string url, T request)
	{
		this.url = url;
		this.request = request;
		SingletonBehaviour<HttpWrapper>.instance.HttpRequest<T, LevelInfo>(url, request, StartLocalLevel, null);
	}

	/// <summary>
	/// A level shipped with the game (the first battle and the like), by its id.
	/// </summary>
	public void StartSpecLevel(int id)
	{
		url = null;
		request = id;
		PBLevelInfo pb = GlobalDelegate.loadFirstBattle("firstBattle", false);
		pb.firstLevelInfo.specId = id;
		StartLocalLevel(pb.firstLevelInfo);
	}

	/// <summary>
	/// Plays the dialogue key (with the player's general wuJiang) and waits for it to end.
	/// </summary>
	public IEnumerator PlayStory(string key, string wuJiang, bool redialog)
	{
		bool done = false;
		GlobalDelegate.debate(key, null, () => done = true, wuJiang, redialog);
		while (!done)
		{
			yield return null;
		}
	}

	/// <summary>
	/// The time is up: the player has not won.
	/// </summary>
	public void LocalOnTimeOver()
	{
		if (N)
		{
			EndBattle(false);
		}
	}

	/// <summary>
	/// Takes away every soldier and resets the level state.
	/// </summary>
	public void ClearLevel()
	{
		N = false;
		LastSlow = null;
		defended = null;
		highlight.Clear();
		foreach (List<Soldier> camp in soldiers.Values)
		{
			camp.ForEach(s => s.A());
			camp.Clear();
		}
		foreach (List<Soldier> camp in heroes.Values)
		{
			camp.Clear();
		}
		foreach (List<WarriorData> camp in warData.Values)
		{
			camp.Clear();
		}
	}

	public void Clear()
	{
		ClearLevel();
	}

	/// <summary>
	/// The result shows: the level is cleared and the battle loading screen, if one covers it, hidden.
	/// </summary>
	public void OnResultSceneLoaded()
	{
		ClearLevel();
		SysDelegate.hideBattleLoading();
	}

	/// <summary>
	/// A marching soldier ran into a unit of the other camp: it stops to look for a target.
	/// </summary>
	public void HitFriend(Soldier soldier)
	{
		soldier.B(4);
	}

	/// <summary>
	/// The highest skill grade the general can show (one grade per skill).
	/// </summary>
	public int GetMaxGrade(string wuJiang)
	{
		WarriorData data;
		return WarriorDataDict.GetWarriorDict().TryGetValue(wuJiang, out data) ? Mathf.Max(0, data.allSkills.Count - 1) : 0;
	}

	/// <summary>
	/// Builds the skill show of the general at the grade (skill skillId first).
	/// </summary>
	public void GetGradeProperties(string wuJiang, int skillId, int grade)
	{
		LevelInfo info = GlobalDelegate.loadShowSkillLevel(wuJiang, false);
		info.mode = (int)Mode.PVE_SHOWSKILL;
		StartLocalLevel(info);
		SpecPhase = grade;
	}
}
