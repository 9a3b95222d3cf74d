/*
 * Renders one legion-war team as a checkable list entry. Awake pulls its widgets out of the
 * container components by index. BindValue stores a click callback and the team, then DoBindValue
 * draws either the team's first wuJiang or a placeholder. Clicks on the detail wrapper pass the
 * currently bound team to that callback.
 */
using System;
using UnityEngine;

public sealed class LegionWarTeamItem : CheckedItemBase<LegionWarTeam>
{
    public UISprite icon, frame;
    public UILabel title;
    public GameObject allDeadObj;
    Action<LegionWarTeam> clickEvent;
    /// <summary>
    /// Widgets are taken by position from the containers, so the prefab's container order must
    /// match these indices.
    /// </summary>
    void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var pars = GetComponent<GameObjectContainer>().pars;
        var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;
        onDetailClick = onClickWrappers[0];
        checkObj = pars[0];
        icon = sprites[0];
        frame = sprites[1];
        title = labels[0];
        allDeadObj = pars[1];
    }

    public override bool CanClickDetail()
    {
        // Detail clicks are refused whenever the bound team reports AllDead.
        return !Value.AllDead;
    }

    protected override void DoBindValue(LegionWarTeam val)
    {
        if (val.showWuJiang)
        {
            var wuJiang = val.FirstWuJiang;
            AtlasHelper.BindDropSprite(icon, wuJiang.name, true);

            // With an empty or null playerId, the title is the localized team-name template filled
            // with the wuJiang's actor title; otherwise it is the player's nickname.
            if (string.IsNullOrEmpty(val.playerId))
            {
                title.text = string.Format(Localization.instance.Get("legionwar_teamName"), ResTableFullNameWrapper.GetItem("actor", wuJiang.name, "title"));
            }
            else
            {
                title.text = val.nickName;
            }
            StarHelper.BindHeadFrame(frame, wuJiang.breakLevel, true);
            allDeadObj.SetActive(val.AllDead);
        }
        else
        {
            frame.spriteName = "ui_com_wupinbai0";
            allDeadObj.SetActive(false);
            title.text = "???";
        }
    }

    void DoOnClick(GameObject obj)
    {
        if (clickEvent != null)
        {
            clickEvent(Value);
        }
    }

    public void BindValue(LegionWarTeam val, Action<LegionWarTeam> clickEvent)
    {
        onDetailClick.onClick = DoOnClick;
        this.clickEvent = clickEvent;
        Value = val;
        DoBindValue(val);
    }
}
