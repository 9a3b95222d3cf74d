/*
 * A checked list of goal day tabs that instantiates "ui_item_goal" rows as GoalItemProp.
 */
using UnityEngine;

public sealed class GoalList : CheckedListBase<int> {
    protected override string PrefabName
    {
        get
        {
            return "ui_item_goal";
        }
    }

    protected override System.Type ItemType
    {
        get
        {
            return typeof(GoalItemProp);
        }
    }

	/// <summary>
	/// Passes the same response to every row. Rows without a GoalItemProp are skipped.
	/// </summary>
	public void LoadHint (GoalTaskResp resp)
	{
		foreach (var item in items) {
			GoalItemProp prop = item.GetComponent<GoalItemProp>();
			if(prop != null) {
				prop.LoadHint (resp);
			}
		}
	}

}
