/*
 * Row and list for the legion war per-player situation view. legionwarSituationList tells its list
 * base which prefab and item type to build, and each legionwarSituationItem fills its widgets from
 * one LegionWarRewardItem.
 */
using System;
using UnityEngine;

/// <summary>
/// 军团战-个人战况列表项
/// </summary>
public sealed class legionwarSituationItem : ListItemBase<LegionWarRewardItem>
{
    public UILabel nameLbl;
    public UILabel killCountLbl;
    public UILabel AliveCountLbl;
    public UILabel rewardCountLbl;
    public UISprite icon;            //头像
    public GameObject isEnemyObj;   //是否敌人对象

    private void Awake()
    {
        // Widgets come from container components on the same object by index, so the prefab's
        // order must match: object 0 is the enemy marker, sprite 0 is the head, and labels 0 to 3
        // are name, kills, alive count and rewards.
        var gameObjects = base.GetComponent<GameObjectContainer>().pars;
        var labels = base.GetComponent<UILabelContainer>().labels;
        var sprites = base.GetComponent<UISpriteContainer>().sprites;

        isEnemyObj = gameObjects[0];
        icon = sprites[0];
        nameLbl = labels[0];
        killCountLbl = labels[1];
        AliveCountLbl = labels[2];
        rewardCountLbl = labels[3];
    }

    protected override void DoBindValue(LegionWarRewardItem val)
    {
        // The enemy marker shows only on rows that are not on our team.
        isEnemyObj.SetActive(!val.isOurTeam);
        AtlasHelper.BindDropSprite(icon, val.headTexture, false);
        nameLbl.text = val.nickName;
        killCountLbl.text = val.killCount.ToString();
        AliveCountLbl.text = val.aliveCount.ToString();
        rewardCountLbl.text = val.expectedRewards.ToString();
    }
}

public sealed class legionwarSituationList : ListBase<LegionWarRewardItem>
{
    protected override string PrefabName { get { return "ui_item_legionwarSituation"; } }
    protected override Type ItemType { get { return typeof(legionwarSituationItem); } }
}
