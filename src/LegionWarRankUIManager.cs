/*
 * Opens the legion war rank window. InitOther wires the list and the win label. DoInitShow stores
 * three response objects and caches the row prefab, then fills the list and calls onFinished once
 * caching completes. Clicking the shadow background closes the window.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class LegionWarRankUIManager : UIManager
{
    protected override void InitOther()
    {
        ShowWindowAni = true;
        BackWindowAni = true;
        ShowShadow = true;
        var pars = GetComponent<GameObjectContainer>().pars;
        var labels = GetComponent<UILabelContainer>().labels;
        rankList = pars[0].AddComponent<LegionWarRankList>();
        myRankLbl = labels[0];
    }

    protected override string groupName { get { return "LegionWarRank"; } }

    public LegionWarRankList rankList;
    public UILabel myRankLbl;

    private LegionWarRankResp myResp;
    private LegionInfo myLegionInfo;
    private InitLegionWarResp myLegionInitData;

    protected override void DoInitShow(object[] pars, System.Action onFinished)
    {
        // pars must hold, in order, the rank response, the legion info and the init data. The as
        // cast gives null on a wrong type, and LoadValue dereferences all three.
        myResp = pars[0] as LegionWarRankResp;
        myLegionInfo = pars[1] as LegionInfo;
        myLegionInitData = pars[2] as InitLegionWarResp;
        var load = new List<string>();
        AddAsset(load, "ui_item_legionWarRank");
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
            {
                LoadValue(myResp);
                if (onFinished != null)
                    onFinished();
            }, load.ToArray());
    }

    private void LoadValue(LegionWarRankResp val)
    {
        // The label shows the init data's winCount, not a rank position.
        myRankLbl.text = myLegionInitData.winCount.ToString();
        rankList.myLegionID = myLegionInfo.id;
        rankList.UpdateList(val.items, 0);
        rankList.Reposition();
    }

    private void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(sender);
    }

    protected override void DoAfterEnable()
    {
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }
}
