/*
 * A list of goal task rows built from the "ui_item_goaltask" prefab. It pushes its CurrentDay into
 * each row before the base bind runs. It can refresh the reward slots or the time label on every
 * row it holds.
 */
using UnityEngine;
using System;

public sealed class GoalTaskList : ListBase<GoalTaskItem> {
    protected override string PrefabName
    {
        get
        {
            return "ui_item_goaltask";
        }
    }

    protected override Type ItemType
    {
        get
        {
            return typeof(GoalTaskItemProp);
        }
    }

    #region method
    /// <summary>
    /// Copied into each row in BindValue. Changing it affects only rows bound afterward.
    /// </summary>
    public int CurrentDay { get; set; }

    /// <summary>
    /// Calls PlayeFx on each row, which rebinds both reward slots using each row's own stored
    /// CurrentDay.
    /// </summary>
    public void PlayFx()
    {
        foreach (var item in items)
        {
            GoalTaskItemProp prop = item.GetComponent<GoalTaskItemProp>();
            if (prop != null)
            {
                prop.PlayeFx();
            }
        }
    }

    public void UpdateTime (string timeVal ){
        for (int i = 0; i < items.Count; ++i)
        {
            GoalTaskItemProp item = items[i].GetComponent<GoalTaskItemProp>();
            if (item != null)
            {
                // Every row gets the same time text.
                item.time.text = timeVal;
            }
        }
    }

    #endregion

    #region override

    protected override void BindValue(GoalTaskItem val, GameObject obj)
    {
        GoalTaskItemProp item = obj.GetComponent<GoalTaskItemProp>(); ;
        // Set before base.BindValue, because the row's DoBindValue reads CurrentDay during that
        // call.
        item.CurrentDay = CurrentDay;
        base.BindValue(val, obj);
    }
    #endregion
}
