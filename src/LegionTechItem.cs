/*
 * Shows one legion tech in a checkable row. The icon, frame, upgrade icon and name are looked up
 * from LegionTechTbl by tech type, followed by the level and a lock icon.
 */
using UnityEngine;
using Utils = LocalUtils.Utils;

public sealed class LegionTechItem : CheckedItemBase<LegionTech>
{
    public UISprite icon;
    public UISprite frame;
    public UISprite upIcon;
    public UILabel techName;
    public UILabel level;
    public GameObject lockIcon;

    /// <summary>
    /// Must be set before binding, since DoBindValue compares it with the tech's needLegionLevel;
    /// LegionTechList sets it for each row.
    /// </summary>
    public int LegionLevel { get; set; }

    private void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var onClicks = GetComponent<OnClickContainer>().onClickWrappers;
        var pars = GetComponent<GameObjectContainer>().pars;
        checkObj = pars[0];
        onDetailClick = onClicks[0];
        icon = sprites[0];
        frame = sprites[1];
        upIcon = sprites[2];
        techName = labels[0];
        level = labels[1];
        lockIcon = pars[1];
    }

    protected override void DoBindValue(LegionTech val)
    {
        LegionTechTbl.BindIcon(icon, val.techType);
        StarHelper.BindItemFrame(frame, LegionTechTbl.getFrame(val.techType), true);
        upIcon.spriteName = LegionTechTbl.getUpIcon(val.techType);
        techName.text = LegionTechTbl.getTechName(val.techType);
        // A level of 0 or below shows blank, while level 3 shows "3".
        level.text = val.level <= 0 ? string.Empty : val.level.ToString();
        // The lock shows when the legion is below the requirement: legion level 2 with
        // needLegionLevel 3 is locked.
        lockIcon.gameObject.SetActive(this.LegionLevel < val.needLegionLevel);
    }
}
