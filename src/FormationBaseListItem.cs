/*
 * Renders one candidate row in a formation list. Awake maps widgets from the attached containers
 * by index, and DoBindValue either fills the row from the bound general or blanks it when the name
 * is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class FormationBaseListItem<T> : ListItemBase<FormationWuJiangExt<T>> where T : FormationWuJiangEx
{
    public UISprite icon;
    public UISprite spItemFrame;
    public UILabel level;
    public GameObject star;
    public UILabel title;
    public UISprite talent;
    public GameObject cover;
    public GameObject selected;

    protected virtual void Awake()
    {
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        List<OnClickWrapper> onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;
        // Indices must match the prefab's container order. onDetailClick is the inherited click
        // hook.
        onDetailClick = onClickWrappers[0];
        icon = sprites[0];
        spItemFrame = sprites[1];
        level = labels[0];
        star = pars[0];
        title = labels[1];
        talent = sprites[2];
        cover = pars[1];
        selected = pars[2];
    }

    protected override void DoBindValue(FormationWuJiangExt<T> val)
    {
        // An empty or null name marks a vacant row. The wuJiang object itself must still be
        // non-null, because its name is read.
        if (!string.IsNullOrEmpty(val.wuJiangEx.wuJiang.name))
        {
            spItemFrame.gameObject.SetActive(true);
            icon.gameObject.SetActive(true);
            talent.gameObject.SetActive(true);
            level.text = val.wuJiangEx.wuJiang.level.ToString();
            StarHelper.ShowStar(star, val.wuJiangEx.wuJiang.star, title.depth, Vector3.zero, new Vector3(10, 0, 0), 13);
            title.text = ResTableFullNameWrapper.GetItem("actor", val.wuJiangEx.wuJiang.name, "title");
            AtlasHelper.BindDropSprite(icon, val.wuJiangEx.wuJiang.name);
            StarHelper.BindHeadFrame(spItemFrame, val.wuJiangEx.wuJiang.breakLevel);
            talent.spriteName = AssetHelper.TalentIcon(val.wuJiangEx.wuJiang.name);
            // The cover shows for locked or selected rows, but the marker shows only when
            // selected. For example, a locked, unselected row has the cover on and the marker off.
            cover.SetActive(val.isLock || val.isSelected);
            selected.SetActive(val.isSelected);
        }
        else
        {
            // Every widget set in the filled branch is reset here, so nothing from an earlier
            // binding stays visible.
            StarHelper.ClearStar(star);
            spItemFrame.gameObject.SetActive(false);
            icon.gameObject.SetActive(false);
            talent.gameObject.SetActive(false);
            level.text = string.Empty;
            title.text = string.Empty;
            cover.SetActive(false);
            selected.SetActive(false);
        }
    }
}
