/*
 * Binds one WuJiangBase entry into a selectable list cell. Awake takes its widgets from the
 * container components by fixed index. DoBindValue then fills them: icon, title name, a level
 * shown only for entries flagged isWuJiang, stars, a head frame from breakLevel, and a talent
 * icon.
 */
using System.Collections.Generic;
using UnityEngine;
using LocalUtils;

public sealed class LieZhuanWuJiangItem : CheckedItemBase<WuJiangBase>
{
    public UISprite icon;
    public UISprite headFrame;
    public UILabel wuJiangName;
    public UILabel level;
    public GameObject starRoot;
	public UISprite talent;

    void Awake()
    {
        // The indexes must match the order the prefab's containers hold: sprites 0 icon, 1 frame,
        // 2 talent; labels 0 name, 1 level; objects 0 check marker, 1 star root.
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
        List<GameObject> gameObjects = GetComponent<GameObjectContainer>().pars;
        List<OnClickWrapper> onClicks = GetComponent<OnClickContainer>().onClickWrappers;

        onDetailClick = onClicks[0];
        checkObj = gameObjects[0];
        icon = sprites[0];
        headFrame = sprites[1];
        wuJiangName = labels[0];
        level = labels[1];
        starRoot = gameObjects[1];
		talent = sprites[2];
    }

    protected override void DoBindValue(WuJiangBase val)
    {
        AtlasHelper.BindDropSprite(icon, val.name, true);
		wuJiangName.text = ResTableFullNameWrapper.GetItem ("actor", val.name, "title");

		if (val.isWuJiang)
		{
			level.gameObject.SetActive(true);
			level.text = val.level.ToString();
		}
		else
		{
			level.gameObject.SetActive(false);
		}
        // Stars are drawn at the name label's depth, so they layer with the label.
        StarHelper.ShowStar(starRoot, val.star, wuJiangName.depth, Vector3.zero, new Vector3(10f, 0f, 0f), 13, true, true);
        StarHelper.BindHeadFrame(headFrame, val.breakLevel, true);
		
		talent.spriteName = AssetHelper.TalentIcon(val.name);
    }
}
