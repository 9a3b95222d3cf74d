/*
 * Shows one growth-fund level: a description, an icon, and a frame read from the "growthfund"
 * table row for that level, plus the gold amount. It also shows the claim state. A row is
 * highlighted as claimable only when its status is 1 and the player's level has reached the row's
 * level; otherwise it is dimmed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class GrowthFundProp : ListItemBase<GrowthFundLevelItem>
{
    #region db property
    public UISprite icon;
    public UISprite frame;
    public UILabel count;
    public UILabel desp;
    /// <summary>
    /// 领取状态对象
    /// </summary>
    public GameObject received;

    /// <summary>
    /// checkedObj and hei are always set opposite to each other: a highlight when the row is
    /// claimable, and a dark cover otherwise.
    /// </summary>
    public GameObject checkedObj;
    public GameObject hei;
    #endregion

    #region unity
    //初始化UI
    void Awake()
    {
        // Widgets are taken from the container components by fixed index, so the prefab's child
        // order must match.
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        List<OnClickWrapper> onClicks = GetComponent<OnClickContainer>().onClickWrappers;
        onDetailClick = onClicks[0];
        icon = sprites[0];
        frame = sprites[1];
        count = labels[0];
        desp = labels[1];
        received = pars[0];
        checkedObj = pars[1];
        hei = pars[2];
    }
    #endregion

    #region method
    public void showFx()
    {

    }
    #endregion
    //绑定数据方法
    protected override void DoBindValue(GrowthFundLevelItem val)
    {
        IResTable tableLevel = ResTableContainer.jgv("growthfund");
        // The row key is the level as text. Columns 0, 1 and 2 hold the description, the sprite
        // name, and an integer frame color; a row with fewer columns throws.
        string[] row = tableLevel.GetRowAll(val.level.ToString());
        desp.text = row[0];
        icon.spriteName = row[1];
        StarHelper.BindItemFrame(frame, Convert.ToInt32(row[2]), true);
        count.text = "x" + val.gold;//元宝数量

        count.text = "x" + val.gold;

        // Status 2 shows the received marker.
        received.SetActive(val.status == 2);//领取状态

        // For example, a level-30 row at status 1 with a player at level 28 stays dimmed until the
        // player reaches level 30.
        if (val.status == 1 && SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level >= val.level)
        {
            checkedObj.SetActive(true);
            hei.SetActive(false);
        }
        else
        {
            checkedObj.SetActive(false);
            hei.SetActive(true);
        }
    }
}
