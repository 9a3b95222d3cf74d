/*
 * One opponent row in a PVP selection list. Awake wires widgets from container components by
 * index, and BindValue fills the labels, toggles the VIP and army widgets and hooks the click. A
 * click keeps selection exclusive: it checks this row, unchecks every other child of the same
 * parent, plays or stops each effect, then reports the chosen player once through
 * onOpponentSelect. The Checked setter changes only this row and leaves siblings alone.
 */
using System;
using UnityEngine;

public sealed class PVPOponentItem : MonoBehaviour
{
    #region Field

    public UILabel playerName;
    public UILabel level;
    public UILabel rank;
    public UILabel fight;

    public GameObject checkedObj;
    public OnClickWrapper onClickWrapper;

    public UISprite vipIcon;
    public UISprite vipLevelIcon;

    public GameObject armyObj;
    public UILabel armyName;

    public UI3DFX fx;

    /// <summary>
    /// Called with the bound PlayerBaseInfo when this row is selected; OnOpponentSelect reads and
    /// writes this same field.
    /// </summary>
    public Action<PlayerBaseInfo> onOpponentSelect;

    private PlayerBaseInfo data;

    #endregion

    #region Properties

    public Action<PlayerBaseInfo> OnOpponentSelect
    {
        get { return onOpponentSelect; }
        set { onOpponentSelect = value; }
    }

    /// <summary>
    /// Null until BindValue has run.
    /// </summary>
    public PlayerBaseInfo Info
    {
        get { return data; }
    }

    public bool Checked
    {
        get { return checkedObj.activeSelf; }
        // True shows the mark, starts fx if idle and fires onOpponentSelect even when already
        // checked; false hides the mark and stops fx.
        set
        {
            checkedObj.SetActive(value);
            if (value)
            {
                if (!fx.IsPlaying)
                {
                    fx.Play();
                }
            }
            else
            {
                fx.Stop();
            }
            if (value && onOpponentSelect != null)
            {
                onOpponentSelect(data);
            }
        }
    }

    #endregion

    #region Function

    private void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        var gameObjects = GetComponent<GameObjectContainer>().pars;
        var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;
        var sprites = GetComponent<UISpriteContainer>().sprites;

        // Indices must match the prefab's container order; label 4 and game object 1 are the army
        // widgets.
        playerName = labels[0];
        level = labels[1];
        rank = labels[2];
        fight = labels[3];
        checkedObj = gameObjects[0];
        onClickWrapper = onClickWrappers[0];

        vipIcon = sprites[0];
        vipLevelIcon = sprites[1];

        armyObj = gameObjects[1];
        armyName = labels[4];

        fx = GetComponent<UI3DFxContainer>().ui3dFx[0];
    }

    private void OnDetail(GameObject sender)
    {
        // Skips when no callback is set or this row is already checked, so a repeated click does
        // not fire again.
        if (onOpponentSelect != null && !Checked)
        {
            var parent = transform.parent;
            // Visits every sibling including itself; each sibling needs a PVPOponentItem, or
            // GetComponent below yields null and the next line throws.
            for (int i = 0; i < parent.childCount; i++)
            {
                var child = parent.GetChild(i);
                if (child.gameObject == gameObject)
                {
                    // Sets checkedObj directly, not Checked, so the callback fires only once,
                    // after the loop.
                    checkedObj.SetActive(true);
                    if (!fx.IsPlaying)
                    {
                        fx.Play();
                    }
                }
                else
                {
                    var item = child.GetComponent<PVPOponentItem>();
                    item.checkedObj.SetActive(false);
                    item.fx.Stop();
                }
            }
            onOpponentSelect(data);
        }
    }

    public void BindValue(RankPlayerInfo info)
    {
        data = info.playerBaseInfo;
        // Clicks reach OnDetail only after the first bind.
        onClickWrapper.onClick = OnDetail;
        playerName.text = info.playerBaseInfo.playerName;
        level.text = StarHelper.LevelFormat(info.playerBaseInfo.level);
        rank.text = info.rank.ToString();
        fight.text = info.playerBaseInfo.fight.ToString();

        // vipLevel 3 picks sprite ui_com_vip_wenzi3; zero or below hides both VIP sprites.
        if (info.playerBaseInfo.vipLevel > 0)
        {
            vipIcon.gameObject.SetActive(true);
            vipLevelIcon.gameObject.SetActive(true);
            vipLevelIcon.spriteName = "ui_com_vip_wenzi" + info.playerBaseInfo.vipLevel;
            vipLevelIcon.MakePixelPerfect();
        }
        else
        {
            vipIcon.gameObject.SetActive(false);
            vipLevelIcon.gameObject.SetActive(false);
        }

        // A null or empty army name hides the whole army group.
        if (!string.IsNullOrEmpty(info.playerBaseInfo.armyName))
        {
            armyObj.SetActive(true);
            armyName.text = info.playerBaseInfo.armyName;
        }
        else
        {
            armyObj.SetActive(false);
        }
    }

    #endregion
}
