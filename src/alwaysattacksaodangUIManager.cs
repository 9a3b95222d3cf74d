/*
 * Result window for a sweep run. It shows each hero's gains, the silver earned and the reward
 * items. InitOther wires the list components once. DoInitShow stores the response and the names of
 * the player's current heroes, then fills the window after two content assets are cached. DoShowUI
 * lays the lists out and starts a one-second-delayed coroutine that announces destinies unlocked
 * by newly obtained heroes. DeActive stops that coroutine, and a background click, close or
 * confirm returns back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public sealed class alwaysattacksaodangUIManager : UIManager
{
    UILabel silver;
    public BattleEndItemList itemList;
    public BattleEndPVEWuJiangList wujiangList;

    private AlwaysAttackSaoDangResp resp;

    private List<string> allWuJiangNames = new List<string>();

    protected override string groupName
    {
        get { return "alwaysattacksaodang"; }
    }

    protected override void InitOther()
    {
        ShowWindowAni = true;
        BackWindowAni = true;
        resetTopWindow = true;
        ShowShadow = true;
        // The container's order matters: pars[0] hosts the reward item list and pars[1] the hero
        // list.
        List<GameObject> obj = GetComponent<GameObjectContainer>().pars;

        itemList = obj[0].AddComponent<BattleEndItemList>();
        wujiangList = obj[1].AddComponent<BattleEndPVEWuJiangList>();

        // The first label of the container shows the silver gain.
        silver = GetComponent<UILabelContainer>().labels[0];
    }

    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        // Callers must pass the response at index 0 and the list of hero names at index 1. With
        // `as`, a wrong type gives null instead of throwing here.
        resp = pars[0] as AlwaysAttackSaoDangResp;
        allWuJiangNames = pars[1] as List<string>;

        List<string> assets = new List<string>();
        AddAsset(assets, "ui_win_battleend_itemContent");
        AddAsset(assets, "ui_win_battleend_pvewujiangContent");
        // InitValue and onFinished run only in the callback, after both content assets are cached.
        ObjectCache.instance.CacheAssets(false, groupName, null, () =>
        {
            InitValue(resp);
            onFinished();
        }, assets.ToArray());
    }

    private void InitValue(AlwaysAttackSaoDangResp resp)
    {
        //显示武将
        wujiangList.UpdateList(resp.wuJiangs, 0);
        wujiangList.playFx();

        //显示当前银币数
        silver.text = "+" + resp.silver;


        //显示获得的物品
        itemList.UpdateList(resp.rewardItems,0);

    }

    System.Collections.IEnumerator ShowUnlockedDestinies()
    {
        yield return new WaitForSeconds(1.0f);
        // A reward named "wujiang_x" is kept only if "wujiang_x" was not among the heroes passed
        // in at show time. Duplicate rewards of the same name stay duplicated.
        List<string> wujiangNames = resp.rewardItems.FindAll(r => r.name.StartsWith("wujiang_") && !allWuJiangNames.Contains(r.name)).ConvertAll(r => r.name);
        DestinyHelper.ShowUnlockedDestines(wujiangNames);
    }

    protected override void DoShowUI()
    {
        wujiangList.Reposition();
        itemList.Reposition();
        // The coroutine is started by name because StopCoroutine(string) in DeActive can only stop
        // coroutines started by name.
        StartCoroutine("ShowUnlockedDestinies");

    }

    protected override void DeActive()
    {
        base.DeActive();
        StopCoroutine("ShowUnlockedDestinies");
    }

    private void OnCloseClick(GameObject sender)
    {
        ReturnBack(sender);
    }

    private void OnsureClick(GameObject sender)
    {
        OnCloseClick(sender);
    }

    protected override void DoAfterEnable()
    {
        // Binds a click on the shared background shadow to the close handler while this window is
        // enabled.
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseClick);
    }
}
