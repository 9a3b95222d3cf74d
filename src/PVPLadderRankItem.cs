/*
 * Ladder list row that binds a RankPlayerInfo to its widgets. Awake takes the widgets from
 * container components by index, so the prefab's container order must match these indices.
 * DoBindValue shows a rank sprite and a special colour for the top ranks and a plain number on a
 * background for the rest.
 */
using UnityEngine;

public sealed class PVPLadderRankItem : ListItemBase<RankPlayerInfo>
{
    #region Field

    public UISprite icon;

    public UISprite rankBack;
    public UILabel rank;
    public UILabel playerName;
    public UILabel level;

    #endregion

    #region Function

    private void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;

        // onDetailClick comes from the base list item; it takes the first click wrapper.
        onDetailClick = onClickWrappers[0];

        icon = sprites[0];
        rankBack = sprites[1];
        rank = labels[0];
        playerName = labels[1];
        level = labels[2];
    }

    protected override void DoBindValue(RankPlayerInfo val)
    {
        // White by default; ranks 1, 2 and 3 get their own colour for the NGUI colour tags below.
        var color = "ffffff";
        // Ranks of 0 or below also take this branch but keep white.
        if (val.rank <= 3)
        {
            if (val.rank == 1) color = "f36243";
            else if (val.rank == 2) color = "f44392";
            else if (val.rank == 3) color = "43fab9";
            rank.text = string.Empty;
            rankBack.gameObject.SetActive(false);
            icon.gameObject.SetActive(true);
            // For rank 2 this picks sprite ui_com_paiming2; MakePixelPerfect then sizes it to the
            // sprite.
            icon.spriteName = "ui_com_paiming" + val.rank;
            icon.MakePixelPerfect();
        }
        else
        {
            rank.text = val.rank.ToString();
            rankBack.gameObject.SetActive(true);
            icon.gameObject.SetActive(false);
        }
        // Wraps the text in an NGUI colour tag, e.g. rank 1 gives [f36243]name[-].
        playerName.text = string.Format("[{0}]{1}[-]", color, val.playerBaseInfo.playerName);
        level.text = string.Format("[{0}]{1}[-]", color, StarHelper.LevelFormat(val.playerBaseInfo.level));
    }

    #endregion
}
