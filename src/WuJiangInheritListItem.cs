/*
 * Binds one hero to an inherit-list row, filling the same widgets the same way as the detail row.
 * Here the check marker follows an integer SelectedState: any value except -1 shows it, and every
 * bind resets it to -1. Awake must run before binding, because all widget fields start null.
 */
using System;
using UnityEngine;

public sealed class WuJiangInheritListItem : ListItemBase<WuJiangBase>
{
    private UISprite icon;
    private UISprite headFrame;
    private UILabel wuJiangName;
    private UILabel level;
    private GameObject starRoot;
    private UISprite talent;
    private GameObject hint;
    private UI3DFX fx;
    private GameObject yishangzhen;
    private GameObject checkObj;

    /// <summary>
    /// Only -1 is tested, so any other value, such as 0 or 1, counts as selected.
    /// </summary>
    private int _selectedState;
    public int SelectedState
    {
        get { return _selectedState; }
        set 
        {
            _selectedState = value;
            CheckIsShowSelectedObj();
        }
    }

    /// <summary>
    /// The indices must match the prefab's container order. checkObj has to be assigned before
    /// SelectedState is set, or ShowSelectedObj calls SetActive on null.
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

    void CheckIsShowSelectedObj()
    {
        ShowSelectedObj(SelectedState != -1);
    }

    void ShowSelectedObj(bool isTrue)
    {
        checkObj.SetActive(isTrue);
    }

    protected override void DoBindValue(WuJiangBase val)
    {
        // Resetting first makes a reused row drop the previous hero's selection and hide checkObj.
        SelectedState = -1;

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

            icon.color = new Color(128f / 255.0f, 128f / 255.0f, 128f / 255.0f);
            headFrame.color = new Color(128f / 255.0f, 128f / 255.0f, 128f / 255.0f);
            talent.color = new Color(128f / 255.0f, 128f / 255.0f, 128f / 255.0f);
        }

        StarHelper.ShowStar(starRoot, val.star, wuJiangName.depth, Vector3.zero, new Vector3(10, 0, 0), 13, true, true);
        talent.spriteName = AssetHelper.TalentIcon(val.name);
        hint.SetActive(val.Hint);

        StarHelper.BindHeadFrame(headFrame, val.breakLevel, true);

        // The marker shows when the hero's name appears in the current battle formation's wuJiangs
        // list.
        yishangzhen.SetActive(SingletonBehaviour<HttpWrapper>.instance.BattleFormation.wuJiangs.Exists(w => w.Equals(val.name)));
    }
}
