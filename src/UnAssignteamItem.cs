/*
 * Binds one unassigned team formation into a list entry. It shows the team's power, a localized
 * name built from the first character's title, that character's head and frame, and a grey
 * background when pos is not 0. Awake resolves the widgets by their positions in the prefab's
 * container lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 未安排军团武将列表条目
/// </summary>
internal sealed class UnAssignteamItem : ListItemBase<UnAssignTeamFormation>
{
    public UILabel fight;
    public UILabel teamName;
    public UISprite head;
    public UISprite frame;
    public UISprite backGround;
    private void Awake()
    {
        // Index order follows the prefab: labels[0] is the name and labels[1] the power, and
        // sprites 0 to 2 are head, frame and background.
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
        List<OnClickWrapper> onescripName = GetComponent<OnClickContainer>().onClickWrappers;
        fight = labels[1];
        teamName = labels[0];
        head = sprites[0];
        frame = sprites[1];
        backGround = sprites[2];
        onDetailClick = onescripName[0];
    }

    protected override void DoBindValue(UnAssignTeamFormation val)
    {
        Localization local = Localization.instance;
        fight.text = val.teamFight.ToString();
        // Name, head and frame all come from wujiangs[0], so the formation needs at least one
        // character.
        string job = ResTableFullNameWrapper.GetItem("actor", val.wujiangs[0].name, "title");
        teamName.text = string.Format(local.Get("legionwar_teamName"), job);
        AtlasHelper.BindDropSprite(head, val.wujiangs[0].name, true);
        StarHelper.BindHeadFrame(frame, val.wujiangs[0].breakLevel, true);
        // A pos not equal to 0 tints each channel to 188/255, about 0.74. A pos of 0 restores
        // white, which also clears a tint left by a previous binding.
        if(!val.pos.Equals(0))
        {
            backGround.color = new Color(188.0f/255, 188.0f/255, 188.0f/255);
        }
        else
        {
            backGround.color = new Color(1, 1, 1);
        }

    }
}
