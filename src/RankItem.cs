/*
 * Row widget for one ranked player. Awake pulls its labels, sprites, click wrapper and effect by
 * index from container components, and DoBindValue fills them from a RankPlayerInfo. Ranks of 3 or
 * less show a numbered sprite on the alternate background, while other ranks show the number as
 * text. The head picture depends on the headTexture string. The value label uses ValStrFormat,
 * which RankList sets before binding.
 */
using System;
using UnityEngine;

public sealed class RankItem : ListItemBase<RankPlayerInfo>
{
    public UISprite background;
    public UISprite background2;
    public UISprite head;
    public UISprite frame;
    public UILabel rank;
    public UILabel playerName;
    public UILabel level;
    public UILabel valLb;
    public UISprite rankBack;

    public UI3DFX fx;

    /// <summary>
    /// Composite format applied to val.val. For example, "{0}" with val 1200 gives "1200". A null
    /// or empty format leaves the value label blank.
    /// </summary>
    public string ValStrFormat { get; set; }

    Color rankColor1 = new Color(1, 0.2f, 0.2f);
    Color rankColor2 = new Color(0.94509804f, 0, 1);
    Color rankColor3 = new Color(0.2f, 0.9019608f, 1);
    Color rankColorOther = new Color(1f, 0.8980392f, 0.6784314f);

    void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var clicks = GetComponent<OnClickContainer>().onClickWrappers;
        var fxs = GetComponent<UI3DFxContainer>().ui3dFx;

        onDetailClick = clicks[0];
        background = sprites[0];
        background2 = sprites[3];
        head = sprites[1];
        frame = sprites[4];
        rank = labels[0];
        playerName = labels[1];
        level = labels[2];
        valLb = labels[3];
        rankBack = sprites[2];
        fx = fxs[0];
    }

    protected override void DoBindValue(RankPlayerInfo val)
    {
        playerName.color = rankColorOther;

        // For rank 2, for example, the sprite name becomes "ui_com_paiming2". The text label is
        // hidden and background2 replaces background.
        if (val.rank <= 3)
        {
            rankBack.spriteName = "ui_com_paiming" + val.rank;
            rankBack.MakePixelPerfect();

            rank.gameObject.SetActive(false);
            rankBack.gameObject.SetActive(true);

            background2.gameObject.SetActive(true);
            background.gameObject.SetActive(false);
        }
        else
        {
            background2.gameObject.SetActive(false);
            background.gameObject.SetActive(true);

            rankBack.gameObject.SetActive(false);
            rank.gameObject.SetActive(true);

            rank.color = rankColorOther;
        }

        // There are three cases. An empty headTexture uses a fixed default head sprite. A
        // "ui_skill_" prefix uses the skill atlas with an item frame. Any other value goes through
        // DropHelper.DropIconKey into the head atlas with a head frame.
        if (string.IsNullOrEmpty(val.playerBaseInfo.headTexture))
        {
            AtlasHelper.BindSprite(head, "atlas_head", "ui_head_npc54");

            frame.width = 105;
            frame.height = 78;
            head.width = 103;
            head.height = 68;
        }
        else if (val.playerBaseInfo.headTexture.StartsWith("ui_skill_"))
        {
            AtlasHelper.BindSprite(head, "atlas_skill", val.playerBaseInfo.headTexture);
            StarHelper.BindItemFrame(frame, 5);

            frame.width = 75;
            frame.height = 75;
            head.width = 70;
            head.height = 70;
            frame.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        }
        else
        {
            AtlasHelper.BindSprite(head, "atlas_head", DropHelper.DropIconKey(val.playerBaseInfo.headTexture));
            StarHelper.BindHeadFrame(frame, 0);

            frame.width = 105;
            frame.height = 78;
            head.width = 103;
            head.height = 68;
            frame.gameObject.transform.localPosition = new Vector3(0, -4, 0);
        }

        // The rank text is written even when the label is hidden for the top three.
        rank.text = val.rank.ToString();
        playerName.text = val.playerBaseInfo.playerName;
        level.text = StarHelper.LevelFormat(val.playerBaseInfo.level);

        if (!string.IsNullOrEmpty(ValStrFormat))
            valLb.text = string.Format(ValStrFormat, val.val);
        else
            valLb.text = string.Empty;
    }
}
