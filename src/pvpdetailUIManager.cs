/*
 * PVP opponent screen that fetches opponents from the server and lets the player inspect and
 * challenge them. DoInitShow stores the PVPInfo and requests opponents, then caches assets before
 * LoadValue binds the three PVPOponentItem slots and the challenge button. Selecting a slot routes
 * through OnPlayerDetail to swap the displayed heroes. The change button repeats the request and
 * rebinds, and pvpResp always holds the latest response.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public sealed class pvpdetailUIManager : PVPPlayerDetailBaseUIManager
{
    public List<PVPOponentItem> opponents;
    public UIButton tiaozhanBtn;
    public UISprite fightBtnIcon;
    public UIPanel backgournd;
    private PVPOppResp pvpResp;

    protected override string groupName
    {
        get
        {
            return "PVPOpponent";
        }
    }

    protected override void InitOther()
    {
        base.InitOther();
        var buttons = GetComponent<UIButtonContainer>().buttons;
        var pars = GetComponent<GameObjectContainer>().pars;
        var panels = GetComponent<UIPanelContainer>().panels;

        // Three fixed slots from pars 5 to 7. LoadValue indexes the response by the same
        // positions, so the server list needs at least three entries.
        opponents = new List<PVPOponentItem>()
        {
            pars[5].AddComponent<PVPOponentItem>(),
            pars[6].AddComponent<PVPOponentItem>(),
            pars[7].AddComponent<PVPOponentItem>()
        };

        tiaozhanBtn = buttons[0];
        backgournd = panels[0];
    }

    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        // pars[1] must be a PVPInfo; pars[0] is not read here.
        pvpInfo = (PVPInfo)pars[1];
        var assets = new List<string>();
        CheckAssets(assets);

        SingletonBehaviour<HttpWrapper>.instance.CheckOpponent(3, resp =>
        {
	        pvpResp = resp;
            SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, ()=>
            {
                LoadValue(pvpResp);
				// onFinished may be null, so it is checked before the call.
				if(onFinished != null)
				{
					onFinished();
				}

            }, assets.ToArray());

            // The layer is set as soon as the response arrives, before asset caching finishes.
            LocalUtils.Utils.SetLayer(backgournd.gameObject, LayerManager.After3DUILayer);
        }, null);
    }

    /// <summary>
    /// A reload closes this screen instead of refreshing it.
    /// </summary>
    public override void AfterReloadValue()
    {
		OnCloseBtnClick(this.gameObject);
    }

    protected override void DoShow3D()
    {
        base.DoShow3D();

        // Slot 2 starts checked once the 3D view is shown.
        opponents[2].Checked = true;
    }

    private void LoadValue(PVPOppResp pvpResp)
    {
        fight.text = SingletonBehaviour<HttpWrapper>.instance.GetFormationFight(SingletonBehaviour<HttpWrapper>.instance.PVPBattleFormation).ToString();
        // The challenge button is enabled only while leaveCount is positive; zero or a negative
        // value disables it.
        if (pvpInfo.leaveCount > 0)
        {
            ButtonHelper.SetButtonEnabledOrangeExt(tiaozhanBtn, true);
        }
        else
        {
            ButtonHelper.SetButtonEnabledOrangeExt(tiaozhanBtn, false);
        }

        for (int i = 0; i < opponents.Count; i++)
        {
            opponents[i].BindValue(pvpResp.opponents[i]);            
            // Every slot is unchecked and given the selection handler; callers check a slot again
            // afterwards.
            opponents[i].Checked = false;
            opponents[i].OnOpponentSelect = OnPlayerDetail;
        }
    }
    
    void OnPlayerDetail(PlayerBaseInfo info)
    {
        // The previous opponent's heroes are cleared before the new ones load.
        ClearWuJiangs();
        oppInfo = info;
        LoadWuJiangs(info.wuJiangs);        
    }

    void OnChangeClick(GameObject sender)
    {
        SingletonBehaviour<HttpWrapper>.instance.CheckOpponent(3, resp =>
        {
            pvpResp = resp; 
            LoadValue(pvpResp);            
            // Checks slot 2 again because LoadValue just unchecked every slot.
            opponents[2].Checked = true;
        }, null);           
    }
}
