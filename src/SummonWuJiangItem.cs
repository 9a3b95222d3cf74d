/*
 * Binds one summon-list entry for a WuJiangBase. Awake takes its widgets from container components
 * by fixed index. DoBindValue then fills the icon, title, stars, head frame and talent icon, and
 * toggles two markers based on ownership and soul count.
 */
using UnityEngine;

public sealed class SummonWuJiangItem : CheckedItemBase<WuJiangBase>
{
    public UISprite icon;
    public UISprite headFrame;	
    public UILabel wuJiangName;
    public GameObject starRoot;
    public UISprite talent;
    public GameObject soul;
    public GameObject hei;

    void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        var pars = GetComponent<GameObjectContainer>().pars;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var containers = GetComponent<OnClickContainer>().onClickWrappers;

        // These indices must match the order of the prefab's container lists; a shifted entry
        // binds the wrong widget.
        onDetailClick = containers[0];
        checkObj = pars[0];

        icon = sprites[0];
        headFrame = sprites[1];
        wuJiangName = labels[0];
        starRoot = pars[1];
        talent = sprites[2];
        soul = pars[2];
        hei = pars[3];
    }

    protected override void DoBindValue (WuJiangBase val)
    {
        AtlasHelper.BindDropSprite(icon, val.name);
        wuJiangName.text = ResTableFullNameWrapper.GetItem("actor", val.name, "title");

        // Owned entries use their own star count, while others fall back to the table's
        // initialstar column; an unowned entry with initialstar 3 gets 3 stars.
        int star;
        if (val.isWuJiang) 
        {
            star = val.star;
        } 
        else
        {
            star = ResTableFullNameWrapper.GetIntItem("actor", val.name, "initialstar");
            
        }
        StarHelper.ShowStar(starRoot, star, wuJiangName.depth, Vector3.zero, new Vector3(10, 0, 0), 13, true, true);
        StarHelper.BindHeadFrame(headFrame, val.breakLevel);
        talent.spriteName = AssetHelper.TalentIcon(val.name);

        if (val.isWuJiang) 
        {
            soul.SetActive(false);
            hei.SetActive(false);
        } 
        else 
        {
            // For unowned entries exactly one marker shows: soul when soulCount is above zero, hei
            // when it is zero.
            soul.SetActive(val.soulCount > 0);
            hei.SetActive(val.soulCount == 0);
        }
    }
}
