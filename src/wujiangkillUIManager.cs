/*
 * Window for a general's kill levels. It shows the kill title, a list of kill levels, and the stat
 * bonuses of the selected level against the current one. It also shows a kill-progress slider and
 * three item slots. DoInitShow caches the "ui_item_wujiangkill" asset before LoadValue binds the
 * list and picks the next level, and every DoEnable runs UpdateValue to refresh the title, the
 * selected level and the items. Using an item sends a request; on status 0 or 4 the use is
 * reported, the window refreshes and the caller's callback runs, with status 4 also playing an
 * effect.
 */
using UnityEngine;
using System;

public sealed class wujiangkillUIManager : UIManager
{
    public WuJiangKillList killList;
    public UISprite title;
    public UILabel killTitle;
    public GameObject titleObj;
    public UILabel addVal;
    public UILabel needNum;
    public UILabel killNum;
    public UILabel nextAddVal;
    public UISlider slider;
    public System.Collections.Generic.List<WuJiangKillItemProp> props;
    public System.Collections.Generic.List<UISprite> arrows;

    private WuJiang wuJiang;
    /// <summary>
    /// Taken from pars[1] and called after a successful item use, so the caller can refresh the
    /// general.
    /// </summary>
    private System.Action updateWuJiang;

    protected override void InitOther()
    {
        this.ShowWindowAni = true;
        this.BackWindowAni = true;
        this.ShowShadow = true;

        var pars = this.GetComponent<GameObjectContainer>().pars;
        var labels = this.GetComponent<UILabelContainer>().labels;
        var sliders = this.GetComponent<UISliderContainer>().sliders;
        var sprites = this.GetComponent<UISpriteContainer>().sprites;
        killList = pars[0].AddComponent<WuJiangKillList>();
        titleObj = pars[1];
        title = sprites[0];

        addVal = labels[0];

        needNum = labels[1];
        killNum = labels[2];
        nextAddVal = labels[3];
        killTitle = labels[4];
        slider = sliders[0];
        this.props = new System.Collections.Generic.List<WuJiangKillItemProp>();
        this.props.Add(pars[2].AddComponent<WuJiangKillItemProp>());
        this.props.Add(pars[3].AddComponent<WuJiangKillItemProp>());
        this.props.Add(pars[4].AddComponent<WuJiangKillItemProp>());

        // GetRange(1, 4) takes sprites 1 to 4, so at most four stat rows get an arrow.
        this.arrows = sprites.GetRange(1, 4);

        killList.OnDetailClick = OnKillItemClick;
    }

    protected override string groupName
    {
        get
        {
            return "wujiangkill";
        }
    }

    protected override void DoInitShow(object[] pars, System.Action onFinished)
    {
        // pars[0] must be the WuJiang and pars[1] an Action. onFinished runs only after caching
        // completes and LoadValue has bound the window.
        wuJiang = (WuJiang)pars[0];
        updateWuJiang = (Action)pars[1];
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
        {
            LoadValue();
            if (onFinished != null)
            {
                onFinished();
            }
        }, "ui_item_wujiangkill");
    }

    protected override void DoEnable()
    {
        base.DoEnable();
        UpdateValue();
    }

    private void LoadValue()
    {
        if (wuJiang.killLevel <= 0)
        {
            titleObj.SetActive(false);
        }
        else
        {
            titleObj.SetActive(true);
            killTitle.text = WuJiangKillTbl.getTitle(wuJiang.killLevel, true);
        }
        killList.wuJiang = wuJiang;
        killList.UpdateList(wuJiang.killDetails);
        // The next kill level is selected by default. When there is none, it falls back to
        // killDetails[0], which needs a non-empty list.
        KillDetail nextDetail = wuJiang.NextKillDetail;
        if (nextDetail != null)
        {
            killList.CheckedValue = nextDetail;
        }
        else
        {
            killList.CheckedValue = wuJiang.killDetails[0];
        }
        // Items are indexed by slot, so the list needs at least as many entries as props, which is
        // three.
        var items = SingletonBehaviour<HttpWrapper>.instance.getWuJiangKillYaoShuiItems();
        for (int i = 0; i < props.Count; i++)
        {
            props[i].BindValue(items[i], OnYaoShuiItemClick, OnAddClick);
        }
    }

    private void UpdateValue()
    {
        if (wuJiang.killLevel <= 0)
        {
            titleObj.SetActive(false);
        }
        else
        {
            titleObj.SetActive(true);
            killTitle.text = WuJiangKillTbl.getTitle(wuJiang.killLevel, true);
        }
        // Reapplies the comparison for the checked level, so its rows reflect a changed current
        // kill level.
        OnKillItemClick(killList.CheckedValue);
        var items = SingletonBehaviour<HttpWrapper>.instance.getWuJiangKillYaoShuiItems();
        for (int i = 0; i < props.Count; i++)
        {
            props[i].BindValue(items[i], OnYaoShuiItemClick, OnAddClick);
        }
    }

    private void OnYaoShuiItemClick(YaoShuiItem yaoshuiItem)
    {
        var loc = Localization.instance;
        SingletonBehaviour<HttpWrapper>.instance.UseWuJiangKillItem(wuJiang.name, yaoshuiItem.id, (status) =>
        {
            // The message key is built from the status; for example, status 2 reads
            // "UseWuJiangKillItemStatus_2". Only statuses 0 and 4 refresh the window, and 4 also
            // plays the effect at the new current level.
            SingletonBehaviour<FloatView>.instance.Show(loc.Get("UseWuJiangKillItemStatus_" + status), 2f, 0.5f);
            if (status == 0 || status == 4)
            {
                var wrapper = SingletonBehaviour<HttpWrapper>.instance;
                SingletonBehaviour<GenSDKHelper>.instance.useItem(wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName, "", string.Format("ZhanHunFu_{0}", yaoshuiItem.id), "");
                this.UpdateValue();
                this.updateWuJiang();
                if (status == 4)
                {
                    killList.playFx(wuJiang.CurKillDetail.level);
                }
            }
        }, null);
    }

    private void OnAddClick(YaoShuiItem yaoshuiItem)
    {
        // Items with an empty name do not open the drop guide. The guide gets a callback that
        // refreshes this window.
        if (String.IsNullOrEmpty(yaoshuiItem.name)) return;
        Action updateCallBack = () => { this.UpdateValue(); };
        ShowWindow(this.gameObject, "ui_win_dropguide", new object[] { yaoshuiItem.name, (int)0, updateCallBack, this.wuJiang.name });
    }

    private void OnKillItemClick(KillDetail detail)
    {
        // With no current kill level, a new KillDetail serves as the baseline for the comparison.
        KillDetail cur = wuJiang.CurKillDetail ?? new KillDetail();
        int index = 0;
        addVal.text = string.Empty;
        nextAddVal.text = string.Empty;
        // When the selected level is at or above the current one, rows with a positive selected
        // value are listed with green arrows. Otherwise, rows with a positive current value are
        // listed with red arrows.
        bool rightAlot = detail.level >= cur.level;
        SetVal(cur.life, detail.life, "life", ref index, rightAlot);
        SetVal(cur.hurt, detail.hurt, "hurt", ref index, rightAlot);
        SetVal(cur.normalDefense, detail.normalDefense, "normalDefense", ref index, rightAlot);
        SetVal(cur.magicDefense, detail.magicDefense, "magicDefense", ref index, rightAlot);
        SetVal(cur.hitRate, detail.hitRate, "hitRate", ref index, rightAlot);
        SetVal(cur.dodge, detail.dodge, "dodge", ref index, rightAlot);
        SetVal(cur.crit, detail.crit, "crit", ref index, rightAlot);
        for (int i = 0; i < arrows.Count; i++)
        {
            arrows[i].color = detail.level >= cur.level ? Color.green : Color.red;
            // Only the first index arrows are shown. Example: 3 rows listed leaves arrows 0 to 2
            // visible and hides arrow 3.
            arrows[i].gameObject.SetActive(i < index);
        }
        needNum.text = detail.killNum.ToString();
        killNum.text = string.Format("{0}/{1}", wuJiang.killNum, detail.killNum);
        // This uses integer division: 25 kills against 10 gives 2, so the slider is set to 1,
        // while 4 against 10 gives the ratio 0.4. A detail.killNum of zero throws
        // DivideByZeroException.
        if (wuJiang.killNum / detail.killNum > 1)
        {
            slider.value = 1.0f;
        }
        else
        {
            slider.value = (float)wuJiang.killNum / (float)detail.killNum;
        }
    }

    private void SetVal(int val, int nextVal, string desp, ref int count, bool rightAlot)
    {
        // Each qualifying stat adds one line to each label and raises count. The left line shows
        // the localized name with the current value, and the right line shows the selected value,
        // using NGUI color codes. Example: with rightAlot true, a current hurt of 0 and a selected
        // hurt of 50 add "hurt +0" and "50".
        if ((rightAlot && nextVal > 0) || (!rightAlot && val > 0))
        {
            count++;
            addVal.text += string.Format("[e1e0b0]{0} +[c4eaaf]{1}\n", Localization.instance.Get(desp), val);
            nextAddVal.text += string.Format("[54ff99]{0}\n", nextVal);
        }
    }

    private void OnCloseBtnClick(GameObject sender)
    {
        this.ReturnBack(sender, null);
    }

    protected override void DoAfterEnable()
    {
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }
}
