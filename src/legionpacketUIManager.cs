/*
 * Popup for a legion red packet: sender, gold, picked count, total gold and a list of who took how
 * much. DoInitShow fills the labels from pars right away. It then caches the log row asset, and
 * only after that runs onFinished and builds the rows.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class legionpacketUIManager : UIManager
{
    private UILabel nickName;
    private UILabel gold;
    private UILabel count;
    private UILabel totalGold;
    private legionpacketlogList logList;
    
    protected override void InitOther()
    {
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        nickName = labels[0];
        gold = labels[1];
        count = labels[2];
        totalGold = labels[3];
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        // The log list component is added at runtime to the first container object.
        logList = pars[0].AddComponent<legionpacketlogList>();
        ShowShadow = true;
        ShowWindowAni = true;
    }

    protected override string groupName
    {
        get { return "legionPacket"; }
    }

    protected override void DoAfterEnable()
    {
        Shadow.instance.BindBackgroundClickAction(OnCloseClick);
    }

    
    /// <summary>
    /// pars: 0 sender name, 1 gold, 2 and 3 ints for the pickedPacket template, 4 the log list, 5
    /// total gold as int; a wrong type throws on the casts.
    /// </summary>
    protected override void DoInitShow(object[] pars, System.Action onFinished)
    {
        Localization loc = Localization.instance;
        nickName.text = string.Format(loc.Get("packagesender"), pars[0].ToString());
        gold.text = pars[1].ToString();
        count.text = string.Format(loc.Get("pickedPacket"), (int)pars[2], (int)pars[3]);
        List<LegionPacketLog> logs = (List<LegionPacketLog>)pars[4];

        totalGold.text = string.Format(loc.Get("LegionPacketTotalGold"), (int)pars[5]);

        ObjectCache objCache = ObjectCache.instance;
        // Caches the ui_item_legionpacketlog asset, which legionpacketlogList names as its prefab,
        // before the list is filled; onFinished runs before the rows are built.
        objCache.CacheAssets(false, groupName, null, () =>
        {
            if (onFinished != null)
            {
                onFinished();
            }

            logList.UpdateList(logs, 0);

            // Lays the list out again after the rows are replaced.
            logList.Reposition();
        }, "ui_item_legionpacketlog");
    }
    

    private void OnCloseClick(GameObject sender)
    {
        ReturnBack(gameObject);
    }

    private void OnSureBtnClick(GameObject sender)
    {
        ReturnBack(gameObject);
    }
}
