/*
 * Binds one hero (WuJiangBase) to a checkable list row. Awake pulls the row's widgets from
 * container components by fixed index. DoBindValue fills the icon, name, level, stars, talent,
 * hint and formation marker, greying the row and hiding the level when isWuJiang is false. PlayFx
 * plays a break-level effect and then rebinds the head frame. Awake must run before DoBindValue or
 * PlayFx, because every widget field is null until then.
 */
using System;
using UnityEngine;

public sealed class WuJiangDetailWuJiangItem : CheckedItemBase<WuJiangBase>
{
    public UISprite icon;
    public UISprite headFrame;
    public UILabel wuJiangName;
    public UILabel level;
    public GameObject starRoot;
    public UISprite talent;
    public GameObject hint;
    public UI3DFX fx;
    public GameObject yishangzhen;

    /// <summary>
    /// The indices must match the order of the prefab's container lists: gos[0] is the check marker
    /// and gos[3] the formation marker. If the prefab is reordered, these lines wire the wrong
    /// objects.
    /// </summary>
    void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var gos = GetComponent<GameObjectContainer>().pars;
        var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;
        var fxs = GetComponent<UI3DFxContainer>().ui3dFx;

        onDetailClick = onClickWrappers[0];
        checkObj = gos[0];
        
        icon = sprites[0];
        headFrame = sprites[1];
        wuJiangName = labels[0];
        level = labels[1];
        starRoot = gos[1];
        talent = sprites[2];
        hint = gos[2];
        fx = fxs[0];
        yishangzhen = gos[3];
    }

    public void PlayFx()
    {
        // breakLevel picks the effect tier. For example, 9 gives jj_3 and 13 or more gives jj_4.
        // Below 1 no branch matches and fxName stays empty.
        string fxName = string.Empty;

        if (Value.breakLevel >= 13)
            fxName = "fx_ui_touxiang_jj_4";
        else if (Value.breakLevel >= 8)
            fxName = "fx_ui_touxiang_jj_3";
        else if (Value.breakLevel >= 4)
            fxName = "fx_ui_touxiang_jj_2";
        else if (Value.breakLevel >= 1)
            fxName = "fx_ui_touxiang_jj_1";

        // The callback rebinds the head frame from breakLevel as it reads when the callback runs.
        fx.Play(fxName, () =>
        {
            StarHelper.BindHeadFrame(headFrame, Value.breakLevel, true);
        });
    }

    protected override void DoBindValue(WuJiangBase val)
    {
        AtlasHelper.BindDropSprite(icon, val.name, true);
        wuJiangName.text = ResTableFullNameWrapper.GetItem("actor", val.name, "title");

        if (val.isWuJiang)
        {
            level.gameObject.SetActive(true);
            level.text = val.level.ToString();

            icon.color = new Color(1, 1, 1);
            headFrame.color = new Color(1, 1, 1);
            talent.color = new Color(1, 1, 1);
        }
        else
        {
            level.gameObject.SetActive(false);

            // 128/255 is about 0.5, so a hero with isWuJiang false is drawn at half brightness.
            icon.color = new Color(128f / 255.0f, 128f / 255.0f, 128f / 255.0f);
            headFrame.color = new Color(128f / 255.0f, 128f / 255.0f, 128f / 255.0f);
            talent.color = new Color(128f / 255.0f, 128f / 255.0f, 128f / 255.0f);
        }

        StarHelper.ShowStar(starRoot, val.star, wuJiangName.depth, Vector3.zero, new Vector3(10, 0, 0), 13, true, true);
        talent.spriteName = AssetHelper.TalentIcon(val.name);
        hint.SetActive(val.Hint);

        StarHelper.BindHeadFrame(headFrame, val.breakLevel, true);

        yishangzhen.SetActive(SingletonBehaviour<HttpWrapper>.instance.BattleFormation.wuJiangs.Exists(w => w.Equals(val.name)));
    }
}
