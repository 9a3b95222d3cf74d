/*
 * Shows one general in a formation slot and reports clicks on it. Awake takes its widgets from
 * container components, and BindValue fills them from the bound data or shows an empty slot when
 * the data is null. The isChecked setter starts and stops a selection effect. Clicks go through
 * DoOnClick to the callback passed to the latest BindValue, together with formationPos.
 */
using UnityEngine;
using System;

public class FormationBaseWuJiang<T> : MonoBehaviour where T : FormationWuJiangEx
{
    public UILabel level;
    public UILabel title;
    public UISprite icon;
    public UISprite spItemFrame;
    public GameObject star;

    public UI3DFX checkFx;

    public UISprite talent;

    public OnClickWrapper clickEvent;

    public int formationPos;

    /// <summary>
    /// Null while the slot is empty, and then wuJiangName returns an empty string.
    /// </summary>
    T wuJiang;
    Action<T, int> onClickAction;
    bool check = false;

    /// <summary>
    /// Each widget is taken from its container by index, so the prefab's container order must
    /// match: labels 0 and 1, sprites 0 to 2, and the first object, effect and click wrapper.
    /// Values set in the inspector are replaced here.
    /// </summary>
    protected virtual void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var pars = GetComponent<GameObjectContainer>().pars;
        var ui3dFx = GetComponent<UI3DFxContainer>().ui3dFx;
        var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;
        level = labels[0];
        title = labels[1];
        icon = sprites[0];
        spItemFrame = sprites[1];
        star = pars[0];
        checkFx = ui3dFx[0];
        talent = sprites[2];
        clickEvent = onClickWrappers[0];
    }

    public string wuJiangName
    {
        get
        {
            if (wuJiang == null)
            {
                return string.Empty;
            }
            return wuJiang.wuJiang.name;
        }
    }

    public bool isChecked
    {
        get { return check; }
        // The effect only starts when it is not already playing, so setting true twice does not
        // restart it.
        set
        {
            check = value;
            if (check)
            {
                if (!checkFx.IsPlaying)
                {
                    checkFx.Play();
                }
            }
            else
            {
                checkFx.Stop();
            }
        }
    }

    /// <summary>
    /// For an empty slot the callback gets a null general, but it still gets the slot's
    /// formationPos.
    /// </summary>
    void DoOnClick(GameObject sender)
    {
        if (onClickAction != null)
        {
            onClickAction(wuJiang, formationPos);
        }
    }

    /// <summary>
    /// Rebinding replaces both the stored general and the callback, so only the newest callback
    /// receives clicks.
    /// </summary>
    public virtual void BindValue(T data, Action<T,int> onClickEvent)
    {
        wuJiang = data;
        clickEvent.onClick = DoOnClick;
        onClickAction = onClickEvent;
        // The empty state clears the level and stars, resets the frame sprite and hides the icon
        // and talent sprites. It sets the title to a single space.
        if (data == null)
        {
            level.text = string.Empty;
            StarHelper.ClearStar(star);
            title.text = " ";
            spItemFrame.spriteName = "ui_com_touxiangnew_di";
            spItemFrame.MakePixelPerfect();
            icon.gameObject.SetActive(false);
            talent.gameObject.SetActive(false);
        }
        else
        {
            icon.gameObject.SetActive(true);
            talent.gameObject.SetActive(true);
            level.text = data.wuJiang.level.ToString();
            StarHelper.ShowStar(star, data.wuJiang.star, title.depth, Vector3.zero, new Vector3(10f, 0f, 0f), 13, true, true);
            title.text = ResTableFullNameWrapper.GetItem("actor", data.wuJiang.name, "title");
            AtlasHelper.BindDropSprite(icon, data.wuJiang.name, true);
            StarHelper.BindHeadFrame(spItemFrame, data.wuJiang.breakLevel, true);
            talent.spriteName = AssetHelper.TalentIcon(data.wuJiang.name);
        }
    }

}
