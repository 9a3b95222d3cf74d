/*
 * Checkable legion rows. LegionItem takes five labels, a detail click and two objects by container
 * index, then fills them from a Legion. It recolors every label when its check state changes.
 * LegionList supplies the prefab name and this item type to CheckedListBase.
 */
using System;
using UnityEngine;
using LocalUtils;

public sealed class LegionItem : CheckedItemBase<Legion>
{
    private UILabel legionId;   
    private UILabel legionName;
    private UILabel level;
    private UILabel member;
    private UILabel cheifName;
    private GameObject isApplied;
    
    private void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        legionId = labels[0];
        legionName = labels[1];
        level = labels[2];
        member = labels[3];
        cheifName = labels[4];
        
        var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;
        onDetailClick = onClickWrappers[0];
        
        var gameObjects = GetComponent<GameObjectContainer>().pars;
        isApplied = gameObjects[0];
        // Object 0 shows whether the player has already applied, and object 1 is assigned to
        // checkObj.
        checkObj = gameObjects[1];
    }

    protected override void DoBindValue(Legion val)
    {
        legionId.text = val.id.ToString();
        legionName.text = val.name;
        level.text = val.level.ToString();
        // NGUI color markup draws the current count in one color and "/max" in another, so 12 of
        // 30 members renders as 12/30.
        member.text = "[f3a843]" + val.member + "[-][c0ecad]/" + val.maxMember + "[-]";
        cheifName.text = val.cheifName;
        
        isApplied.SetActive(val.isApplied);
    }

    protected override void afterCheck(bool isChecked)
    {
        // Checked rows use one fixed color for all five labels and unchecked rows use another. Any
        // label added to this row must be set in both branches.
        if (isChecked)
        {
            legionId.color = new Color(0.91764706f, 0.9490196f, 0.26666668f);
            legionName.color = new Color(0.91764706f, 0.9490196f, 0.26666668f);
            level.color = new Color(0.91764706f, 0.9490196f, 0.26666668f);
            member.color = new Color(0.91764706f, 0.9490196f, 0.26666668f);
            cheifName.color = new Color(0.91764706f, 0.9490196f, 0.26666668f);
        }
        else
        {
            legionId.color = new Color(0.76862746f, 0.91764706f, 0.6862745f);
            legionName.color = new Color(0.76862746f, 0.91764706f, 0.6862745f);
            level.color = new Color(0.76862746f, 0.91764706f, 0.6862745f);
            member.color = new Color(0.76862746f, 0.91764706f, 0.6862745f);
            cheifName.color = new Color(0.76862746f, 0.91764706f, 0.6862745f);
        }
    }
}

public sealed class LegionList : CheckedListBase<Legion>
{
    protected override string PrefabName
    {
        get
        {
            return "ui_item_legion";
        }
    }

    protected override Type ItemType
    {
        get
        {
            return typeof(LegionItem);
        }
    }
}
