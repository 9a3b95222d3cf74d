/*
 * Window listing legion war fight records. InitOther sets the window animation and shadow flags
 * and adds the list component to the first object in GameObjectContainer.pars. It routes the
 * list's detail clicks to OnRecordClick, which opens the detail window with that record.
 * DoInitShow caches the row prefab for this group before filling and laying out the list, and only
 * then calls onFinished. A click on the shadow background returns back.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The legion war's fight records: one row a fight (both fighters, the result); a row opens its detail.
/// </summary>
public sealed class legionWarBattleRecordUIManager : UIManager
{
    public legionwarBattleRecordList recordList;
    List<LegionWarFightRecord> records;

    protected override string groupName
    {
        get { return "legionWarBattleRecord"; }
    }

    protected override void InitOther()
    {
        ShowWindowAni = true;
        BackWindowAni = true;
        ShowShadow = true;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        recordList = pars[0].AddComponent<legionwarBattleRecordList>();
        recordList.OnDetailClick = OnRecordClick;
    }

    protected override void DoAfterEnable()
    {
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }

    protected override void DoInitShow(object[] pars, System.Action onFinished)
    {
        // pars[0] must be a LegionWarFightRecordResp; any other value makes the as cast give null,
        // and reading records then throws.
        records = (pars[0] as LegionWarFightRecordResp).records;
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null,
                () =>
                {
                    recordList.UpdateList(records, 0);
                    recordList.Reposition();
                    onFinished();
                }
                , "ui_item_legionwarBattleRecord");
    }

    void OnRecordClick(LegionWarFightRecord record)
    {
        ShowWindow(gameObject, "ui_win_LegionwarRecordDetail", new object[] { record });
    }

    private void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(sender, null);
    }
}
