/*
 * Item cell that shows one Attachement: Awake gets its widgets from container components by fixed
 * index, and BindValue fills icon, frame, marker, count, name and description from the
 * attachment's ItemId and ItemNum.
 */
using System;
using UnityEngine;
using ProtoTest;

public sealed class AttachementProp : ItemBase
{
    public UISprite icon;
    public UISprite spItemFrame;
    public UILabel count;
    public GameObject soul;

    protected override void Awake()
    {
        base.Awake();
        var labels = GetComponent<UILabelContainer>().labels;
        var pars = GetComponent<GameObjectContainer>().pars;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        // Indices follow the order of entries in each container, so reordering the prefab's lists
        // breaks these bindings.
        icon = sprites[0];
        spItemFrame = sprites[1];
        count = labels[2];
        soul = pars[0];
    }

    public void BindValue(Attachement attach)
    {
        AtlasHelper.BindDropSprite(icon, attach.ItemId);

        var star = DropHelper.DropColor(attach.ItemId);
        // Soul items show the soul marker and a head frame with value 0; "chip_" items also show
        // the marker but keep the item frame coloured by DropColor.
        if (attach.ItemId.StartsWith("soul_"))
        {
            soul.SetActive(true);
            StarHelper.BindHeadFrame(spItemFrame, 0);
        }
        else
        {
            soul.SetActive(attach.ItemId.StartsWith("chip_"));
            StarHelper.BindItemFrame(spItemFrame, star);
        }

        // Produces text such as "x3" for an ItemNum of 3.
        count.text = "x" + attach.ItemNum;
        lbName.text = DropHelper.DropTitle(attach.ItemId);
        lbDesc.text = DropHelper.DropDescription(attach.ItemId);
    }
}
