/*
 * Shows a wuJiang card. Awake collects the level and title labels, the icon, frame and talent
 * sprites, and the star root by container index. Either BindValue overload then fills them with
 * level, stars, localized name, portrait, break-level frame and talent icon.
 */
using UnityEngine;

public sealed class LegionWarTeamProp : MonoBehaviour
{
    public UILabel level, title;
    public UISprite icon,spItemFrame;
    public GameObject star;
    public UISprite talent;
    void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites= GetComponent<UISpriteContainer>().sprites;
        var pars = GetComponent<GameObjectContainer>().pars;
        level = labels[0];
        title=labels[1];
        icon = sprites[0];
        spItemFrame = sprites[1];
        star = pars[0];
        talent=sprites[2];
    }

    public void BindValue(LegionWarWuJiangBase val)
    {
        level.text = val.level.ToString();
        // Stars are drawn at the title label's depth; the two overloads differ only in the numeric
        // arguments they pass to ShowStar.
        StarHelper.ShowStar(star, val.star, title.depth, Vector3.zero, new Vector3(10f, 0, 0),13,true,true);
        title.text = ResTableFullNameWrapper.GetItem("actor",val.name, "title");
        AtlasHelper.BindDropSprite(icon, val.name, false);
        StarHelper.BindHeadFrame(spItemFrame, val.breakLevel, false);
        talent.spriteName =AssetHelper.TalentIcon(val.name);
    }

    /// <summary>
    /// Draws the same way as the LegionWarWuJiangBase overload, but reads from a WuJiangBase.
    /// </summary>
    public void BindValue(WuJiangBase val)
    {
        level.text = val.level.ToString();
        StarHelper.ShowStar(star, val.star, title.depth, Vector3.zero, new Vector3(7f, 0, 0),9,true,true);
        title.text = ResTableFullNameWrapper.GetItem("actor",val.name, "title");
        AtlasHelper.BindDropSprite(icon, val.name, false);
        StarHelper.BindHeadFrame(spItemFrame, val.breakLevel, false);
        talent.spriteName = AssetHelper.TalentIcon(val.name);
    }
}
