/*
 * Runs the TongTian battle-end screen. DoInitShow turns the finished battle into a
 * TongTianBattleEndReq, listing each own and guard wujiang with a dead flag, and sends it.
 * LoadValue then fills the shared battle-end display and, on a win, the wujiang list and up to
 * three reward slots. OnFightClick opens the detail window with DoFormationFight as its fight
 * action, which returns to the main UI and starts the next level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class tongtianbattleendUIManager : BattleEndManager 
{
	public BattleEndWuJiangList wujiangList ;
	public List<TongTianBattleendDropItemProp> drops;

	protected override void InitOther ()
	{
        base.InitOther();

        var pars = GetComponent<GameObjectContainer>().pars;

		// Object 1 holds the wujiang list and objects 2 to 4 hold the reward slots; three slots
		// cap the rewards shown.
		wujiangList = pars [ 1 ].AddComponent<BattleEndWuJiangList>();

		drops = new List<TongTianBattleendDropItemProp>
		{
			pars [ 2 ].AddComponent<TongTianBattleendDropItemProp>(),
			pars [ 3 ].AddComponent<TongTianBattleendDropItemProp>(),
			pars [ 4 ].AddComponent<TongTianBattleendDropItemProp>(),
		};
	}

	protected override Vector3 FromPos 
	{
		get { return new Vector3(50, 60, 0); }
	}

    void AddResultWuJiang(List<string> wuJiangNames, List<string> activeWuJiangs, List<TongTianResultWuJiang> wuJiangs)
    {
        // Builds one result per non-empty name: alive if the name is in activeWuJiangs, dead
        // otherwise. For names [A, "", B] with alive [B], A is dead and B is alive; a duplicated
        // name yields one result per occurrence.
        foreach(var wuJiangName in wuJiangNames)
        {
            if (string.IsNullOrEmpty(wuJiangName))
                continue;

            var resultWuJiang = new TongTianResultWuJiang();
            resultWuJiang.name = wuJiangName;

            string findWuJiangName = null;
            for(int i = 0 ; i < activeWuJiangs.Count ; i++)
            {
                if(activeWuJiangs[i].Equals(wuJiangName))
                {
                    findWuJiangName = activeWuJiangs[i];
                    break;
                }
            }

            if (findWuJiangName == null)
            {
                resultWuJiang.isDead = true;
            }
            else
            {
                resultWuJiang.isDead = false;
            }

            wuJiangs.Add(resultWuJiang);
        }
    }

    void GetWuJiangInfos(BattleEndInfo info, List<TongTianResultWuJiang> wuJiangs)
    {
        // info.info must be a TongTianBattleReq; the cast throws otherwise.
        var req = (TongTianBattleReq)info.info;
        var activeWuJiangs = new List<string>();
        foreach(var wj in info.playerInfo)
        {
            if (wj.alive)
                activeWuJiangs.Add(wj.name);
        }

        AddResultWuJiang(req.wuJiangs, activeWuJiangs, wuJiangs);
    }

    void GetEnemies(BattleEndInfo info, List<TongTianResultWuJiang> enemies)
    {
        var tongTianInfo = SingletonBehaviour<HttpWrapper>.instance.GetTongTianInfo();
        // Guards come from the floor HttpWrapper reports as current and are matched against
        // enemies still alive in info.enemyInfo.
        var floorItem = SingletonBehaviour<HttpWrapper>.instance.GetTongTianFloorItem(tongTianInfo.currentFloor);

        var activeWuJiangs = WPUtils.ConvertAll1<EnemyInfoOnBattleEnd, string>(info.enemyInfo.FindAll(enemy => enemy.alive), enemy => enemy.name);

        AddResultWuJiang(WPUtils.ConvertAll1<TongTianGuardWuJiang, string>(floorItem.wuJiangs, wuJ => wuJ.wuJiangName), activeWuJiangs, enemies);
    }

    void LoadValue(TongTianBattleEndRespEx battleResp, Action onFinished)
    {

        // The base display loads for every result; the rest runs only on a win.
        battleEndRespInfo = GetBattleEndResp(battleResp.resp.isWin, battleResp.info.formation.wuJiangs);
        base.LoadBattleEndValue(battleEndRespInfo, onFinished);		

        if (battleResp.resp.isWin)
        {
            PlayYanHuaFx();

            wujiangList.UpdateList (battleEndRespInfo.wuJiangs, 0);
            wujiangList.Reposition ();

            // Slot i shows reward i: with 2 rewards, slots 0 and 1 show and slot 2 hides, and
            // rewards beyond the third are never shown.
            for (int i = 0 ; i < drops.Count ; i++) 
            {
				if (i < battleResp.resp.rewardItems.Count) 
				{
					drops[i].gameObject.SetActive(true);
					drops[i].BindValue(battleResp.resp.rewardItems[i]);
				} 
				else 
				{
					drops[i].gameObject.SetActive(false);
				}                
            }
        } 
    }

	protected override void DoInitShow (object[] pars, Action onFinished)
	{
        // pars[0] must be the BattleEndInfo and pars[1] the hurt record list.
        info = (BattleEndInfo)pars[0];
        hurtRecords = (List <HurtRecord>)pars[1];

        var req = new TongTianBattleEndReq();
        req.isWin = info.isWin;
        GetWuJiangInfos(info, req.wuJiangs);
        GetEnemies(info, req.enemies);

        // onFinished is reached only through LoadValue, once the reply arrives.
        SingletonBehaviour<HttpWrapper>.instance.TongTianBattleEnd(req, 
            delegate(TongTianBattleEndRespEx resp)
            {
                LoadValue(resp, onFinished);
            }
        , null);
	}

    void DoFight(object[] obj)
    {
        var req = new TongTianBattleReq();
        // obj[0] carries the formation's name list, as the detail window passes it.
        req.wuJiangs = (List <string>)obj[0];

        SingletonBehaviour<HttpWrapper>.instance.StartLevel
            <TongTianBattleReq>("TongTianBattle", req);
    }

    void DoFormationFight(object[] obj)
    {
        SingletonBehaviour<BattleLoading>.instance.ResetShow(delegate
        {
            // If this screen was destroyed during the loading reset, the fight is dropped and the
            // loading screen is hidden instead.
            if ((this != null) && (gameObject != null))
            {
                ReturnBack(SingletonBehaviour<UIController>.instance.uiManager.gameObject, 4 , delegate
                {
                    DoFight(obj);
                });
            }
            else
            {
                if (SingletonBehaviour<BattleLoading>.instance != null)
                    SingletonBehaviour<BattleLoading>.instance.Hide();
            }
        });
    }

    void OnFightClick(GameObject sender)
    {
        Action<object[]> onFight = DoFormationFight;

        // The detail window calls onFight with the formation's names when its challenge button is
        // pressed.
        ShowWindow (gameObject, "ui_win_tongtiandetail", new object[] { onFight , 1}, true);
    }
}
