/*
 * Runs the end screen of a pass-through battle. DoInitShow stores the battle info, builds an end
 * request from the formation and the enemy state, and sends it. When the server answers, LoadValue
 * passes the win flag to the base end screen. On a win, LoadValue also plays fireworks and fills
 * up to four drop slots.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class GuoGuanBattleEndUIManager : BattleEndManager
{
	public List<GuoGuanRewardItem> drops;
	/// <summary>
	/// The four drop slots come from pars[1] through pars[4], so the container needs at least five
	/// entries.
	/// </summary>
	protected override void InitOther ()
	{
		base.InitOther();

		var pars = GetComponent<GameObjectContainer>().pars;
		drops = new List<GuoGuanRewardItem>(){pars[1].AddComponent<GuoGuanRewardItem>(),
			pars[2].AddComponent<GuoGuanRewardItem>(), pars[3].AddComponent<GuoGuanRewardItem>(), pars[4].AddComponent<GuoGuanRewardItem>()};

	}
	
	protected override Vector3 FromPos {
		get {
			return new Vector3(50,60,0);
		}
	}

	#region private
	/// <summary>
	/// Only a loss marks units as dead, and then every unit in the sent formation counts. A win
	/// adds nothing. info.info must be a GuoGuanBattleReq, or the cast throws.
	/// </summary>
	private void GetWuJiangInfos(BattleEndInfo info,List<string> deadWuJs){
		var req = (GuoGuanBattleReq)info.info;
		if(info.isWin)
			return;

		for(int i=0; i<req.wuJiangs.Count; ++i){
			deadWuJs.Add(req.wuJiangs[i]);
		}
	}

	/// <summary>
	/// Returns the stage whose GuanQia equals info.current, or null when there is none.
	/// </summary>
	private GuoGuanGuanQiaInfo checkCurrentGuanQia(GuoGuanInfo info){
		for(int i=0; i<info.guanQias.Count; ++i){
			if(info.guanQias[i].GuanQia == info.current)
				return info.guanQias[i];
		}
		return null;
	}

	/// <summary>
	/// The list is filled inside the CheckGuoGuanInfo callback, so it holds enemies only once that
	/// callback has run. DoInitShow sends the end request as soon as this method returns.
	/// </summary>
	private void GetEnemies(BattleEndInfo info,List<GuoGuanEnemy> enemies){
		SingletonBehaviour<HttpWrapper>.instance.CheckGuoGuanInfo ((GuoGuanInfo resp) => {
			GuoGuanGuanQiaInfo guoguan = checkCurrentGuanQia(resp);
			if(guoguan!=null){
				for(int i=0; i<guoguan.enemies.Count; ++i){
					EnemyInfoOnBattleEnd enemyInfo = null;
					for(int n=0; n<info.enemyInfo.Count; ++n){
						if(guoguan.enemies[i].name == info.enemyInfo[n].name){
							enemyInfo = info.enemyInfo[n];
							break;
						}
					}
					GuoGuanEnemy enemy = new GuoGuanEnemy();
					enemy.name = guoguan.enemies[i].name;
					// An enemy with no matching name in the battle results counts as dead, as does
					// one that is not alive. Only a living enemy gets blood loss and anger,
					// truncated to int.
					enemy.isDead = enemyInfo == null || !enemyInfo.alive;
					if(!enemy.isDead){
						enemy.bloodLoss = (int)enemyInfo.bloodLoss;
						enemy.anger = (int)enemyInfo.lq;
					}
					enemies.Add(enemy);
				}
			}
			
		});
	}

	/// <summary>
	/// The response passed to the base class carries only isWin.
	/// </summary>
	private void LoadValue(GuoGuanBattleEndResp battleResp,System.Action onFinished)
	{
		battleEndRespInfo = new BattleEndResp();
		battleEndRespInfo.isWin = battleResp.isWin;
		LoadBattleEndValue(battleEndRespInfo,onFinished);
		
		if (battleResp.isWin)
		{
			PlayYanHuaFx();
			// With two drops, slots 0 and 1 are shown and slots 2 and 3 are hidden. On a loss, the
			// slots are left as they were.
			for(int i=0; i<drops.Count; ++i){
				if(i < battleResp.drops.Count){
					drops[i].gameObject.SetActive(true);
					drops[i].BindValue(battleResp.drops[i]);
				}else{
					drops[i].gameObject.SetActive(false);
				}
			}
		}
		
	}
	#endregion
	
	#region override
	protected override void DoInitShow(object[] pars, System.Action onFinished)
	{
		// pars[0] must be a BattleEndInfo and pars[1] a List<HurtRecord>.
		info = (BattleEndInfo)pars[0];
		hurtRecords = (List<HurtRecord>)pars[1];

		GuoGuanBattleEndReq req = new GuoGuanBattleEndReq();
		req.isWin = info.isWin;
		GetWuJiangInfos(info,req.deadWuJs);
		GetEnemies(info,req.enemies);
		SingletonBehaviour<HttpWrapper>.instance.GuoGuanBattleEnd(req, (resp) => {LoadValue(resp,onFinished);});
	}
	#endregion
}
