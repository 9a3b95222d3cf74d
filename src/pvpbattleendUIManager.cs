/*
 * Battle-end screen for several PVP-style fights, choosing its layout by how many parameters
 * DoInitShow receives. InitOther first binds the serialized containers to fields by index.
 * DoInitShow may then call the server, after which LoadBattleEndValue builds the result through
 * the base BattleEndManager and, on a win, fills the hero list. Two parameters mean a ranked PVP
 * fight or another fight, three add a score change, and any other count is read as a four-part
 * WangZhe result. The sure and stretch click handlers close the rank panel again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LocalUtils;

public sealed class pvpbattleendUIManager : BattleEndManager 
{
    public BattleEndWuJiangList wujiangList;
    public GameObject highestObj;
    public UILabel highest;
	public UILabel current;
	public UILabel gold;
	public UILabel upval;
    public GameObject scoreObj;
    public GameObject arrow;
    public UILabel scoreChange;   
    private GameObject winHurtInfoObj;
    private GameObject loseHurtInfoObj;    
    private int winCount;
    private int loseCount;
    private string oppId;

	protected override void InitOther()
	{
		base.InitOther();
		
		// Containers are read by fixed index (pars 1 to 6, labels 0 to 4), so the prefab's
		// container order must match these indexes.
		var pars = GetComponent<GameObjectContainer>().pars;
        var labels = GetComponent<UILabelContainer>().labels;
        // The hero list component is added at runtime to pars[1] rather than found on it.
        wujiangList = pars[1].AddComponent<BattleEndWuJiangList>();
        highestObj = pars[2];
        highest = labels[0];
        current = labels[1];
        gold = labels[2];
        upval = labels[3];        
        winHurtInfoObj = pars[3];
        loseHurtInfoObj = pars[4];
        scoreObj = pars[5];
        arrow = pars[6];
        scoreChange = labels[4];
    }
    	
	/// <summary>
	/// Overrides the base property with a fixed vector.
	/// </summary>
	protected override UnityEngine.Vector3 FromPos
	{
		get
		{
			return new Vector3(0, 50, 0);
		}
	}

    /// <summary>
    /// Flattens the heroes of every WangZhe formation into one list, in formation order; duplicate
    /// names are kept.
    /// </summary>
    List<string> GetWangZheWuJiangNames()
    {
        var names = new List<string>();

        var formations = SingletonBehaviour<HttpWrapper>.instance.GetWangZheInfo().formations;
        foreach (var i in formations)
        {
            names.AddRange(i.wuJiangs);
        }
        return names;
    }

    void LoadBattleEndValue(bool isWin, List<string> wuJiangNames, Action onFinished)
    {
        // Stores the built response in the inherited battleEndRespInfo before handing it to the
        // base loader.
        battleEndRespInfo = GetBattleEndResp(isWin, wuJiangNames);

        base.LoadBattleEndValue(battleEndRespInfo, onFinished);
        // The win check reads the built response, not the isWin argument.
        if (battleEndRespInfo.isWin)
        {
            PlayYanHuaFx();
            wujiangList.UpdateList(battleEndRespInfo.wuJiangs, 0);
            wujiangList.Reposition();
        }
    }

    protected override void DoInitShow(object[] pars, Action onFinished)
    {     
        // The rank and score panels start hidden; only the branches below turn them on.
        highestObj.SetActive(false);
        scoreObj.SetActive(false);
        if(pars.Length == 2)
        {
            info = (BattleEndInfo)pars[0];
            hurtRecords = (List<HurtRecord>)pars[1];
            // Hero names come from the own-side entries of the first hurt record, so hurtRecords
            // must hold at least one record.
            var wuJiangNames = WPUtils.ConvertAll1<HurtRecordItem, string>(hurtRecords[0].myHurts, h => h.wuJiangName);
            if(info.info is StartPVPReq)
            {
                var pvp = (StartPVPReq)info.info;
                // The rank panel is filled only inside this server callback, after the result has
                // loaded.
                SingletonBehaviour<HttpWrapper>.instance.PVPBattleEnd(pvp.oppId, pvp.oppName, info.isWin, hurtRecords[0], resp =>
                {
                    this.LoadBattleEndValue(resp.battleEnd.resp.isWin, wuJiangNames, onFinished);
                    // The rank panel appears only when the reply carries a rank mail and the
                    // player's level is at least SysInfo.otherLevel.
                    if (resp.rankMail != null && SingletonBehaviour<HttpWrapper>.instance.SysInfo.otherLevel <= SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level)
			        {
				        var assetNames = new string[]{"sound_gongxi_jjc"};                
				        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, "BattleEnd", null, () =>
				        {                        
					        SingletonBehaviour<AudioManager>.instance.PlayUI(assetNames[0]);                        
				        }, assetNames);
				        highestObj.SetActive(true);
				        highest.text = resp.oldRank.ToString();
				        current.text = resp.newRank.ToString();
				        gold.text = "x" + resp.rewardGold;
				        // Shows the positions climbed: an old rank of 120 and a new rank of 95
				        // show 25.
				        upval.text = (resp.oldRank - resp.newRank).ToString();
			        }
                }, null);
            }
            else
            {
                // Non-PVP fights load with an empty hero name list.
                LoadBattleEndValue(info.isWin, new List<string>(), onFinished);                  
            }            
        }
        else if (pars.Length == 3)
        {
            info = (BattleEndInfo)pars[0];
            hurtRecords = (List<HurtRecord>)pars[1];
            int score = (int)pars[2];
            // Hides the win hurt object on a win and the lose hurt object on a loss.
            if (info.isWin)
            {
                winHurtInfoObj.SetActive(false);
            }
            else
            {
                loseHurtInfoObj.SetActive(false);
            }

            LoadBattleEndValue(info.isWin, new List<string>(), onFinished);

            // A zero score hides the panel. A positive score turns the arrow to 90 degrees and
            // shows the value; a negative score turns it to -90 and shows the magnitude, so -15
            // shows 15.
            if(score != 0)
            {
                scoreObj.SetActive(true);
                // The panel sits at the origin on a win and 268 units up on a loss.
                scoreObj.transform.localPosition = info.isWin ? Vector3.zero : new Vector3(0, 268, 0);
                if(score > 0)
                {
                    arrow.transform.localRotation = Quaternion.Euler(0, 0, 90);
                    scoreChange.text = score.ToString();
                }
                else
                {
                    arrow.transform.localRotation = Quaternion.Euler(0, 0, -90);
                    scoreChange.text = (-score).ToString();
                }
            }
            else
            {
                scoreObj.SetActive(false);
            }            
        }
        else
        {
            // Any other parameter count is read as opponent id, win count, lose count and hurt
            // records, in that order.
            oppId = (string)pars[0];
            winCount = (int)pars[1];
            loseCount = (int)pars[2];
            hurtRecords = (List<HurtRecord>)pars[3];
            SingletonBehaviour<HttpWrapper>.instance.WangZheBattleEnd(oppId, winCount, loseCount, hurtRecords, resp=>
            {                
                // Hero names for this result come from the WangZhe formations, not from the hurt
                // records.
                var names = GetWangZheWuJiangNames();
                LoadBattleEndValue(resp.isWin, names, onFinished);
            }, null);
        }
    }

    void OnSureBtnClick(GameObject  sender)
    {
        highestObj.SetActive(false);
    }
	
	/// <summary>
	/// Does the same as the sure button by delegating to it.
	/// </summary>
	void OnhighestStretchClick(GameObject sender)
	{
		OnSureBtnClick(sender);
	}
}
