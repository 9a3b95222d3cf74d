/*
 * Loads "destiny" table rows into Destiny objects and indexes them by each hero name the rows
 * list. The index is built lazily, on the first read of Dic, by calling GetDestiny for every id in
 * the table. GetDestinies can filter the results down to destinies whose heroes are all owned,
 * going by HttpWrapper.GetWuJiang. ShowUnlockedDestines and getFight build on that filtered lookup
 * to open the unlock window and to scale a fight value.
 */
using System;
using System.Collections.Generic;

public sealed class DestinyTbl
{
	public const string tblName = "destiny";
	public const string id 		= "id";
	public const string name 	= "name";
	public const string wujiang1	= "wujiang1";
	public const string wujiang2	= "wujiang2";
	public const string wujiang3	= "wujiang3";
	public const string wujiang4	= "wujiang4";
	public const string wujiang5	= "wujiang5";
	public const string hurt	= "hurt";
	public const string life 	= "life";
	public const string crit 	= "crit";
	public const string fight	= "fight";
}

public sealed class Destiny
{
	public int 		id;
	public List< string >	wuJiangs;
	public int 			hurt;
	public int 			life;
	public int 			crit;
	public string       name;
    public int          fight;

    public Destiny()
	{
		wuJiangs = new List< string >();	
	}
}

public sealed class DestinyHelper
{	
	/// <summary>
	/// Null until the first read of Dic fills it; after that it is never rebuilt.
	/// </summary>
	private static Dictionary< string, List< Destiny > > dic;

	private static Dictionary< string, List< Destiny > > Dic
	{
		get
		{
			if( dic == null)
			{
				dic = new Dictionary< string, List< Destiny> >();
				IResTable tbl = ResTableContainer.Get(DestinyTbl.tblName);
				var ids = tbl.GetCol(DestinyTbl.id);
				foreach(var idString in ids)
				{
					var d = GetDestiny(Convert.ToInt32(idString));
					foreach(var wuJiang in d.wuJiangs)
					{
						if(string.IsNullOrEmpty(wuJiang))
							continue;

						if(dic.ContainsKey(wuJiang))
						{
							// Contains compares references, so this only skips the same Destiny
							// instance, for example when one row names a hero twice.
							if(!dic[wuJiang].Contains(d))
							{
								dic[wuJiang].Add(d);
							}
						}
						else
						{
							dic.Add(wuJiang, new List< Destiny>{d});
						}
					}
				}
			}

			return dic;
		}

	}

    /// <summary>
    /// When nothing is filtered, this returns the cached list itself, so changes a caller makes to
    /// it reach later lookups. A name with no entry gets a fresh empty list.
    /// </summary>
    public static List<Destiny> GetDestinies(string wuJiangName, bool allCollected = false)
	{
		if(Dic.ContainsKey(wuJiangName))
		{
			var destinies = Dic[wuJiangName];
		    if (allCollected)
		    {
                // Keeps only the destinies whose every listed hero is owned, and FindAll returns a
                // new list.
                return destinies.FindAll(d=>d.wuJiangs.TrueForAll(w=>
				{
					var wuJiang = HttpWrapper.instance.GetWuJiang(w);
					return wuJiang != null && wuJiang.isWuJiang;
				}));
		    }
            return destinies;
		}

		return new List<Destiny>();
	}

	public static Destiny GetDestiny(int id)
	{
		Destiny ret = new Destiny();

		IResTable tbl = ResTableContainer.Get(DestinyTbl.tblName);
		string[] datas = tbl.GetRow(id.ToString(),
			new string[]{
										 DestinyTbl.wujiang1,
										 DestinyTbl.wujiang2,
										 DestinyTbl.wujiang3,
										 DestinyTbl.wujiang4,
										 DestinyTbl.wujiang5,
										 DestinyTbl.hurt,
										 DestinyTbl.life,
										 DestinyTbl.crit,
                                         DestinyTbl.name, 
                                         DestinyTbl.fight,
										 });
		// Indexes 0 to 4 of datas are the five hero columns; empty cells are skipped, so wuJiangs
		// holds between 0 and 5 names.
		for(int i = 0; i < 5; i++)
		{
			if(!string.IsNullOrEmpty(datas[i]))
				ret.wuJiangs.Add(datas[i]);
		}

		ret.id 		= id;
		// Indexes 5 to 9 follow the order of the column array; an empty numeric cell becomes 0,
		// and non-numeric text throws inside Convert.
		ret.hurt 	= string.IsNullOrEmpty(datas[5]) ? 0 : Convert.ToInt32(datas[5]);
		ret.life 	= string.IsNullOrEmpty(datas[6]) ? 0 : Convert.ToInt32(datas[6]);
		ret.crit	= string.IsNullOrEmpty(datas[7]) ? 0 : Convert.ToInt32(datas[7]);
	    ret.name    = datas[8];
        ret.fight = string.IsNullOrEmpty(datas[9]) ? 0 : Convert.ToInt32(datas[9]);

		return ret;
	}
	
	public static void ShowUnlockedDestines(List<string> wuJiangs)
	{
		//获取本次解锁的缘分
        if(wuJiangs == null || wuJiangs.Count == 0)
            return;

		var destines = GetUnlockedDestinies(wuJiangs);
		if(destines.Count > 0)
		{
			UIController.instance.ShowWindow(UIController.instance.uiManager.gameObject,
					UIPage.ui_win_destinyunlock.ToString(),
					new object[]{
						destines,
					},
					true, null);
		}
	}
	
	private static List<Destiny> GetUnlockedDestinies(List<string> wuJiangs)
	{
		var destinies = new List<Destiny>();
		// Collects the fully owned destinies of every given hero, and the id check stops a destiny
		// shared by several of those heroes from being added more than once.
		foreach(var wuJiang in wuJiangs)
		{
			var dests = GetDestinies(wuJiang, true);
			//这里实际是找到可能解锁的缘分
			dests.ForEach((d)=>{
				//unlocked的缘分会被多个武将重复索引到
				if(!destinies.Exists((Destiny destiny)=>{return destiny.id == d.id;}))
				{
					destinies.Add(d);
				}
			});
		}
		return destinies;
	}
    
    /// <summary>
    /// Adds the fight percentages of the owned destinies and of every legion tech to a base of 100.
    /// For example, oldFight 1000 with destinies at 5 and 10 and techs totalling 5 gives 1000 × 120
    /// / 100 = 1200.
    /// </summary>
    public static int getFight(string wuJiang, int oldFight)
    {
		var destinies = GetDestinies(wuJiang, true);
		float ratio = 0;
		for(int i=0; i<destinies.Count; ++i) {
			ratio += destinies[i].fight;
		}
		var infos = HttpWrapper.instance.checkLegionTechInfos();
		for(int i=0; i<infos.Length; ++i) {
			ratio += LegionTechTbl.getAddFight(infos[i].type, infos[i].level);
		}
        return (int)Math.Round(oldFight * (100 + ratio) / 100);
    }
}
