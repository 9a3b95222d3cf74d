/*
 * Shows one Fodder entry as a list row. Awake takes the detail click wrapper, icon, frame and
 * three labels from the container components by index. DoBindValue looks the fodder's name up in
 * the "item" table to set icon, name and description, draws the frame from its star value and
 * prints its count.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class HorseFodderItem : ListItemBase<Fodder>
{
    private UISprite icon;

    private UISprite frame;

    private UILabel chName;

    private UILabel desp;

    private UILabel count;

    private void Awake()
    {
        List<OnClickWrapper> onClickWrappers = base.GetComponent<OnClickContainer>().onClickWrappers;
        this.onDetailClick = onClickWrappers[0];
        List<UISprite> sprites = base.GetComponent<UISpriteContainer>().sprites;
        this.icon = sprites[0];
        this.frame = sprites[1];
        List<UILabel> labels = base.GetComponent<UILabelContainer>().labels;
        this.count = labels[0];
        this.chName = labels[1];
        this.desp = labels[2];
    }

    protected override void DoBindValue(Fodder val)
    {
        IResTable resTable = ResTableContainer.Get("item");
        // The row holds name, atlasName, logo and desc1 in that order, matching the indexes used
        // below.
        string[] row = resTable.GetRow(val.fodderName, new string[]
        {
            "name",
            "atlasName",
            "logo",
            "desc1"
        });
        AtlasHelper.BindSprite(this.icon, row[1], row[2], true);
        StarHelper.BindItemFrame(this.frame, val.star, true);
        this.chName.text = row[0];
        this.desp.text = row[3];
        this.count.text = val.count.ToString();
    }
}
