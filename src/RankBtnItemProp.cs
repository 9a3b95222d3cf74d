/*
 * Holds column-name constants for the "rank" resource table and a checkable list item that, given
 * a rank id, fills its title from that table and loads its icon atlas asynchronously. The title
 * color depends on check state.
 */
using UnityEngine;

public sealed class RankBtnTbl
{
    public const string tblName = "rank";

    public const string id = "id";
    public const string title = "title";
    public const string atlas = "atlas";
    public const string icon = "icon";
}

public sealed class RankBtnItemProp : CheckedItemBase<int>
{
    public UISprite icon;
    public UILabel title;

    /// <summary>
    /// Widgets are taken by fixed index from container components on the same GameObject, so the
    /// prefab's container order must match these indices.
    /// </summary>
    void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var clicks = GetComponent<OnClickContainer>().onClickWrappers;

        onDetailClick = clicks[0];
        icon = sprites[0];
        title = labels[0];
    }

    protected override void afterCheck(bool isChecked)
    {
        if (isChecked)
            title.color = new Color(0.91764706f, 0.9490196f, 0.26666668f);
        else
            title.color = new Color(0.2627451f, 0.9490196f, 0.6392157f);
    }

    protected override void DoBindValue(int id)
    {
        var tbl = ResTableContainer.jgv("rank");
        var key = id.ToString();
        title.text = tbl.Get(key, RankBtnTbl.title);

        // The icon lookup runs only once the atlas has loaded. MakePixelPerfect resets the icon
        // size, so the Army override to 80 by 80 must come after it.
        SingletonBehaviour<AtlasManager>.instance.LoadAtlas(tbl.Get(key, RankBtnTbl.atlas), (atlas) =>
            {
                icon.atlas = atlas;
                icon.spriteName = tbl.Get(key, RankBtnTbl.icon);
                icon.MakePixelPerfect();

                if (id == RankType.Army)
                {
                    int len = 80;
                    icon.height = icon.width = len;
                }
            });
    }
}
