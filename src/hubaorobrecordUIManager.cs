/*
 * Rob record popup. DoInitShow keeps the current HuBaoResp, asks the server for ten records and
 * caches the row prefab; only then does it fill the list and call onFinished. A revenge click
 * checks silver and rob power against that kept response and asks for confirmation with the search
 * cost. It then reports the silver use and runs a search on the record's player, opening the
 * search window on success.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public sealed class hubaorobrecordUIManager : UIManager
{
    public HuBaoRobRecordList recordList;

    private RobRecordResp robRecordResp;
    private HuBaoResp myResp;

    protected override string groupName
    {
        get
        {
            return "RobRecord";
        }
    }

    protected override void InitOther()
    {
        ShowWindowAni = true;
        BackWindowAni = true;
        ShowShadow = true;

        var pars = GetComponent<GameObjectContainer>().pars;
        recordList = pars[0].AddComponent<HuBaoRobRecordList>();
        // Revenge clicks from the rows are routed to OnRevengeClick.
        recordList.OnBtnClick = OnRevengeClick;
    }

    void LoadValue(RobRecordResp resp)
    {
        recordList.UpdateList(resp.robRecords);
    }

    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        myResp = HttpWrapper.instance.GetHuBaoResp();
        HttpWrapper.instance.GetRobRecords(10, (resp)=>
        {
            robRecordResp = resp;
            List<string> assets = new List<string>();
            AddAsset(assets, "ui_item_hubaorobrecord");
            // onFinished waits for both the record request and the prefab caching, so the list is
            // filled before the window is reported ready.
            ObjectCache.instance.CacheAssets(false, groupName, null, () =>
            {
                LoadValue(robRecordResp);
                if(onFinished != null) onFinished();
            }, assets.ToArray());
        }, null);        
    }

    protected override void DoShowUI()
    {
        base.DoShowUI();
        // Repositioning after base.DoShowUI lays out the rows once the window is shown.
        recordList.Reposition();
    }

    private void OnRevengeClick(RobRecord record) 
    { 
        if(TopWindowContent.instance.CheckSilver(myResp.searchMoney) && CheckStatusHelper.CheckRobPower(myResp.robPower))
        {
            var loc = Localization.instance;
            ShowBuyCountAlertView(
                loc.Get("tip"),
                loc.Get("hubaorevengesearch"),
                myResp.searchMoney,
                loc.Get("cancel"), null,
                loc.Get("sure"), () => 
                {
                    var httpWrapper = HttpWrapper.instance;
                    // The silver use is reported before the search answer arrives.
                    GenSDKHelper.instance.useItem(httpWrapper.serverDbName, httpWrapper.serverName, 
                        httpWrapper.PlayerInfo.playerId, httpWrapper.PlayerInfo.nickName, string.Empty,
                        "Silver", string.Empty, myResp.searchMoney);
                    HttpWrapper.instance.HuBaoSearch(record.playerId, resp => 
                    {
                        if (resp.success)
                        {                        
                            // The search window reads 3 as its back level and the record's player
                            // id as the target of later searches.
                            ShowWindow(gameObject, "ui_win_hubaosearch", new object[]{resp, myResp, 3, record.playerId});  
                            TopWindowContent.instance.UpdateValue();
                        }
                        else
                        {
                            FloatView.instance.Show(Localization.instance.Get("hubaosearchfail"));
                        }
                    }, null);
                }, false, "ui_com_yinbi1");
        }        
    }

    private void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(sender, null);
    }
    protected override void DoAfterEnable()
    {
        Shadow.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }
}
