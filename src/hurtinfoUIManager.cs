/*
 * Window comparing damage per WuJiang for both sides of one or more fights. It receives a list of
 * HurtRecord as its first show parameter and caches assets. It then either binds the single record
 * or shows page tabs whose selection calls OnPageChanged. Both lists share one maximum damage
 * value as their common scale, and each is repositioned and animated when shown or when the page
 * changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class hurtinfoUIManager : UIManager
{
    protected override string groupName
    {
        get { return "hurtinfo"; }
    }
    public HurtInfoList myList, enemyList;
    public UIPageTable pageTable;
    /// <summary>
    /// All records passed in, with curRecord as the one on display; OnPageChanged and the
    /// single-record branch set it.
    /// </summary>
    List<HurtRecord> hurtRecords;
    HurtRecord curRecord;
    public List<UIPageItem> pageItems;

    protected override void InitOther()
    {
        ShowWindowAni = true;
        BackWindowAni = true;
        ShowShadow = true;
        var gameObjs = GetComponent<GameObjectContainer>().pars;
        var pageTables = GetComponent<UIPageTableContainer>().pageTables;
        // Two HurtInfoList components are added at runtime, one per side; IsEnemy tells them
        // apart.
        myList = gameObjs[0].AddComponent<HurtInfoList>();
        enemyList = gameObjs[1].AddComponent<HurtInfoList>();
        pageTable = pageTables[0];
        pageTable.doOnShow = OnPageChanged;
        pageItems = GetComponent<UIPageItemContainer>().pageItems;
        myList.IsEnemy = false;
        enemyList.IsEnemy = true;
    }

    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        // pars[0] must be a List<HurtRecord>, or the cast throws.
        hurtRecords = (List<HurtRecord>)pars[0];
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
        {
            // With one record, the page tabs are hidden and binding happens directly.
            if (hurtRecords.Count == 1)
            {
                pageTable.gameObject.SetActive(false);
                curRecord = hurtRecords[0];
                BindValue();
            }
            else
            {
                // One tab is shown per record up to the number of pageItems. Records beyond that
                // count get no tab, and 3 records with 5 items shows tabs 0 to 2.
                pageTable.gameObject.SetActive(true);
                for (int i = 0; i < pageItems.Count; ++i)
                    pageItems[i].gameObject.SetActive(i < hurtRecords.Count);
                // This branch does not bind directly. OnPageChanged, registered as
                // pageTable.doOnShow, is the shown path that sets curRecord and binds.
                pageItems[0].OnChecked(true);
            }
            onFinished();
        }, "ui_item_hurtinfo");
    }

    private void BindValue()
    {
        // Both sides get the same maximum, so their bars compare on one scale.
        int maxVal = MaxVal(curRecord.myHurts, curRecord.enemyHurts);
        myList.MaxHurt = maxVal;
        myList.UpdateList(curRecord.myHurts, 0);
        enemyList.MaxHurt = maxVal;
        enemyList.UpdateList(curRecord.enemyHurts, 0);
    }

    /// <summary>
    /// Starts at 0 and keeps the largest hurt on either side. My 120 and 80 with enemy 200 gives
    /// 200, empty lists give 0, and negative values never raise it.
    /// </summary>
    private int MaxVal(List<HurtRecordItem> myItems, List<HurtRecordItem> enemyItems)
    {
        int maxVal = 0;
        foreach (HurtRecordItem item in myItems)
        {
            if (item.hurt > maxVal)
                maxVal = item.hurt;
        }
        foreach (HurtRecordItem item in enemyItems)
        {
            if (item.hurt > maxVal)
                maxVal = item.hurt;
        }
        return maxVal;
    }

    /// <summary>
    /// index selects the record directly, so it must be below hurtRecords.Count. Rebinding is
    /// followed by Reposition and StartMove so the new rows lay out and animate.
    /// </summary>
    private void OnPageChanged(int index, GameObject target)
    {
        curRecord = hurtRecords[index];
        BindValue();
        myList.Reposition();
        myList.StartMove();
        enemyList.Reposition();
        enemyList.StartMove();

    }
    protected override void DoShowUI()
    {
        // Layout and animation run after the base show, matching what a page change does.
        base.DoShowUI();
        myList.Reposition();
        myList.StartMove();
        enemyList.Reposition();
        enemyList.StartMove();
    }
    void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(this.gameObject);
    }

    protected override void DoAfterEnable()
    {
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }
}
