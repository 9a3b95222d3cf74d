/*
 * Renders one guide row: title and detail text looked up in the huodongguide table by id, and a
 * button whose label and sprite follow status. Awake fills the widgets from container components
 * and takes the first OnClickWrapper as the row's click target.
 */
using UnityEngine;



/// <summary> 玩法指引 </summary>
public sealed class HuoDongGuideItemProp : ListItemBase<HuoDongGuideItem>
{
    public UILabel title;
    public UILabel detailed;
    public UILabel btnLable;

    public UISprite sprite;
    #region implemented abstract members of PageBehaviour
    void Awake()
    {
        var lbs = this.GetComponent<UILabelContainer>().labels;
        var clickCon = this.GetComponent<OnClickContainer>().onClickWrappers;
        var sprites = this.GetComponent<UISpriteContainer>().sprites;
        onBtnClick = clickCon[0];

        title = lbs[0];
        detailed = lbs[1];
        btnLable = lbs[2];
        sprite = sprites[0];
    }
    #endregion

    protected override void DoBindValue(HuoDongGuideItem item)
    {
        // The id is turned into the table's row-key string for both lookups.
        var id = item.id;
        var tbl = ResTableContainer.Get(HuoDongGuideTbl.tblName);
        this.title.text        = tbl.Get(id.ToString(), HuoDongGuideTbl.title);
        this.detailed.text     = tbl.Get(id.ToString(), HuoDongGuideTbl.detailed);

        Localization instance = Localization.instance;
        // Status 1 gets the go label and sprite ui_com_anniu12. Status 2 and every other value
        // share ui_com_anniu8 but get different labels.
        if (item.status == 1)
        {
            btnLable.text = instance.Get("dropguide_go");
            sprite.spriteName = "ui_com_anniu12";
        }
        else if (item.status == 2)
        {
            btnLable.text = instance.Get("explorelocked");
            sprite.spriteName = "ui_com_anniu8";
        }
        else
        {
            btnLable.text = instance.Get("caishen_end");
            sprite.spriteName = "ui_com_anniu8";
        }
    }
}
