/*
 * Renders one HorseItemVal as a list row. Awake takes the click wrapper, icon, frame, level and
 * name labels and a check marker from container components by index. DoBindValue blanks the row
 * when no horse is attached. Otherwise it fills the icon and name from the "horse" table, takes
 * the frame and name colour from the star value, and sets the level text and check marker from the
 * horse and the item.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class HorseItem : ListItemBase<HorseItemVal>
{
    private UISprite icon;

    private UISprite frame;

    private UILabel horseName;

    private UILabel level;

    private GameObject checkObj;

    private void Awake()
    {
        List<OnClickWrapper> onClickWrappers = base.GetComponent<OnClickContainer>().onClickWrappers;
        this.onBtnClick = onClickWrappers[0];
        List<UISprite> sprites = base.GetComponent<UISpriteContainer>().sprites;
        this.icon = sprites[0];
        this.frame = sprites[1];
        List<UILabel> labels = base.GetComponent<UILabelContainer>().labels;
        this.level = labels[0];
        this.horseName = labels[1];
        List<GameObject> pars = base.GetComponent<GameObjectContainer>().pars;
        this.checkObj = pars[0];
    }

    protected override void DoBindValue(HorseItemVal val)
    {
        // This matches the empty HorseItemVal from HorseList.CreateEmptyItem. The frame gets star
        // -1, the labels are emptied and the marker is hidden.
        if (val.horse == null)
        {
            StarHelper.BindItemFrame(this.frame, -1, false);
            this.level.text = string.Empty;
            this.horseName.text = string.Empty;
            this.checkObj.SetActive(false);
        }
        else
        {
            IResTable resTable = ResTableContainer.Get("horse");
            string[] row = resTable.GetRow(val.horse.horseName, new string[]
            {
                "horseChName",
                "atlasName",
                "icon"
            });
            AtlasHelper.BindSprite(this.icon, row[1], row[2], false);
            StarHelper.BindItemFrame(this.frame, val.horse.star, false);
            this.level.text = val.horse.level.ToString();
            // The colour string goes inside square brackets to open an NGUI colour tag, and "[-]"
            // closes it, so only the name is tinted. An awakened horse gets the localized
            // "horseAwake" prefix inside the same tag.
            string text = StarHelper.LabelColor(val.horse.star);
            if (val.horse.isAwake)
            {
                this.horseName.text = string.Concat(new string[]
                {
                    "[",
                    text,
                    "]",
                    Localization.instance.Get("horseAwake"),
                    row[0],
                    "[-]"
                });
            }
            else
            {
                this.horseName.text = string.Concat(new string[]
                {
                    "[",
                    text,
                    "]",
                    row[0],
                    "[-]"
                });
            }
            this.checkObj.SetActive(val.isChecked);
        }
    }
}
