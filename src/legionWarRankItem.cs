/*
 * Shows one row of the legion ranking: Awake takes its widgets by position from the container
 * components on the same object, and DoBindValue fills them from one entry.
 */
using UnityEngine;

/// <summary>
/// 军团战-军团排行列表项
/// </summary>
public sealed class legionWarRankItem : ListItemBase<LegionWarRankItem>
{
    public UILabel rankLbl;
    public UILabel nameLbl;
    public UILabel zoneLbl;
    public UILabel winCountLbl;
    public UISprite icon;
    public GameObject isMineObj;    //是否本军团

    /// <summary>
    /// Each bound entry's legionId is compared with this to show isMineObj, so set it before
    /// binding; a later change leaves rows that are already bound as they were.
    /// </summary>
    public int myLegionID;

    private void Awake()
    {
        var gameObjects = base.GetComponent<GameObjectContainer>().pars;
        var labels = base.GetComponent<UILabelContainer>().labels;
        var sprites = base.GetComponent<UISpriteContainer>().sprites;

        isMineObj = gameObjects[0];
        icon = sprites[0];
        // Fixed indexes: the label container must list the rank, name, zone and win-count labels
        // in that order.
        rankLbl = labels[0];
        nameLbl = labels[1];
        zoneLbl = labels[2];
        winCountLbl = labels[3];
    }

    protected override void DoBindValue(LegionWarRankItem val)
    {
        isMineObj.SetActive(val.legionId == myLegionID);
        icon.spriteName = val.icon;
        rankLbl.text = val.rank.ToString();
        nameLbl.text = val.legionName;
        zoneLbl.text = val.zone;
        winCountLbl.text = val.winCount.ToString();
    }
}
