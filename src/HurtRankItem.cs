/*
 * Draws one damage ranking row. The top three show a medal sprite in a rank-specific colour, other
 * ranks show a numbered label on a background, and the name and points use the same colour through
 * NGUI colour tags.
 */
using UnityEngine;

public sealed class HurtRankItem : ListItemBase<RankPlayerInfo>
{
    public UISprite icon;
    public UISprite rankBack;
    public UILabel rank;
    public UILabel playerName;
    public UILabel point;

    private void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var onClicks = GetComponent<OnClickContainer>().onClickWrappers;
        onDetailClick = onClicks[0];
        icon = sprites[0];
        rankBack = sprites[1];
        rank = labels[0];
        playerName = labels[1];
        point = labels[2];
    }

    protected override void DoBindValue(RankPlayerInfo val)
    {
        string _color = "c0e3ad";
        // Ranks up to 3 take the medal path, including 0 or negative ranks, which keep the default
        // colour and name a sprite such as ui_com_paiming0.
        if (val.rank <= 3)
        {
            if (val.rank == 1)
                _color = "ffcd00";
            else if (val.rank == 2)
                _color = "e964f9";
            else if (val.rank == 3)
                _color = "00ff00";

            rank.text = string.Empty;
            rankBack.gameObject.SetActive(false);
            icon.gameObject.SetActive(true);
            // Example: rank 2 gives sprite ui_com_paiming2 and colour e964f9.
            icon.spriteName = "ui_com_paiming" + val.rank;
            icon.MakePixelPerfect();
        }
        else
        {
            rank.text = string.Format("[{0}]{1}[-]", _color, val.rank);
            rankBack.gameObject.SetActive(true);
            icon.gameObject.SetActive(false);
        }
        playerName.text = string.Format("[{0}]{1}[-]", _color, val.playerBaseInfo.playerName);
        point.text = string.Format("[{0}]{1}[-]", _color, val.val);
    }
}
