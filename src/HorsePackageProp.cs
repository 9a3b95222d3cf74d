/*
 * Renders one HorsePackageItem in a checkable list. Awake takes the count label, icon, frame, soul
 * marker, check marker and detail click wrapper from container components by index. DoBindValue
 * shows a blank slot with no click handler when horseName is null or empty. Otherwise it binds the
 * icon from the "horse" table and the frame from the star value. It then shows the horse's level,
 * or, when isHorse is false, the soul marker and an "x"-prefixed count such as "x3".
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class HorsePackageProp : CheckedItemBase<HorsePackageItem>
{
    public UILabel count;

    public UISprite icon;

    public UISprite frame;

    public GameObject soul;

    private void Awake()
    {
        List<UILabel> labels = base.GetComponent<UILabelContainer>().labels;
        List<UISprite> sprites = base.GetComponent<UISpriteContainer>().sprites;
        List<GameObject> pars = base.GetComponent<GameObjectContainer>().pars;
        List<OnClickWrapper> onClickWrappers = base.GetComponent<OnClickContainer>().onClickWrappers;
        this.onDetailClick = onClickWrappers[0];
        this.count = labels[0];
        this.icon = sprites[0];
        this.frame = sprites[1];
        this.soul = pars[0];
        this.checkObj = pars[1];
    }

    protected override void DoBindValue(HorsePackageItem item)
    {
        if (string.IsNullOrEmpty(item.horseName))
        {
            // Dropping the handler means clicking a blank slot opens nothing.
            this.onDetailClick.onClick = null;
            this.frame.spriteName = "ui_com_wupinbai2";
            this.icon.spriteName = string.Empty;
            this.count.text = string.Empty;
            this.soul.SetActive(false);
        }
        else
        {
            IResTable resTable = ResTableContainer.Get("horse");
            string[] row = resTable.GetRow(item.horseName, new string[]
            {
                "atlasName",
                "icon"
            });
            AtlasHelper.BindSprite(this.icon, row[0], row[1], false);
            StarHelper.BindItemFrame(this.frame, item.star, false);
            if (item.isHorse)
            {
                this.soul.SetActive(false);
                this.count.text = item.level.ToString();
            }
            else
            {
                this.soul.SetActive(true);
                this.count.text = "x" + item.count;
            }
        }
    }
}
