/*
 * Drives the HuBao detail popup, where a HuSong item and a guard formation are chosen before
 * starting a HuSong. DoInitShow stores the HuBaoItem and an update callback, loads the HuSong
 * items and selects a default item. LoadValue binds one prop per type, and item clicks rebind all
 * props. The sure button opens the formation window, whose callback OnFormationGuard posts
 * StartHuSong and, on success, returns with the stored update callback.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public sealed class hubaodetailUIManager : UIManager
{
	public List<HuSongItemProp> props;
	private HuBaoItem huBaoItem;
    private HuSongItem currentItem;
    private List<HuSongItem> items;
    private Action updateValue;

    protected override string groupName
    {
        get { return "HuBaoDetail"; }
    }

    protected override void InitOther()
	{
		ShowWindowAni = true;
		BackWindowAni = true;
		ShowShadow = true;
		resetTopWindow = true;

		var pars = base.GetComponent<GameObjectContainer>().pars;
		props = new List<HuSongItemProp>
		{
			pars[0].AddComponent<HuSongItemProp>(),
			pars[1].AddComponent<HuSongItemProp>(),
			pars[2].AddComponent<HuSongItemProp>(),
		};
	}

    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        huBaoItem = pars[0] as HuBaoItem;
        updateValue = pars[1] as Action;
        items = SingletonBehaviour<HttpWrapper>.instance.GetHuSongItems();
        // Defaults to the type 0, grade 2 item. If none exists, currentItem is null and LoadValue
        // throws when it reads currentItem.type for a visible prop.
        currentItem = items.Find(i => i.type == 0 && i.grade == 2);
        LoadValue();
        if (onFinished != null) {
            onFinished();
        }
    }

    private void LoadValue()
    {
        // The number of grade-2 items decides how many of the three props are shown. With two such
        // items, props 0 and 1 are bound and prop 2 is hidden. Each shown prop i gets every item
        // whose type equals i, plus the selected type.
        List<HuSongItem> tempItems = items.FindAll(h => h.grade == 2);
        for (int i = 0; i < props.Count; i++) {
            if (i < tempItems.Count)
            {
                props[i].gameObject.SetActive(true);
                props[i].BindValue(items.FindAll(h => h.type == i), currentItem.type, new Action<HuSongItem>(OnItemClick));
            }
            else
            {
                props[i].gameObject.SetActive(false);
            }
        }
    }

    private void OnItemClick(HuSongItem item){
        currentItem = item;   
        LoadValue();
    }

    #region 按钮事件
    private void OnSureClick(GameObject sender)
    {
        // The formation window only offers wuJiangs not already assigned to HuBao and whose
        // isWuJiang flag is set.
        Func<WuJiangBase, bool> func = wuJ => (!SingletonBehaviour<HttpWrapper>.instance.HuBaoWuJiangExist(wuJ.name) && wuJ.isWuJiang);
        Action<object[]> action = OnFormationGuard;
        string str = Localization.instance.Get("hubaoshouwei");
        ShowWindow(gameObject, "ui_win_pveformation", new object[] { huBaoItem.formation, action, str, func }, true);
        // currentItem is replaced with the current item of the prop showing the same type, so the
        // later request uses that prop's selection.
        currentItem = props.Find(p => p.CurrentItem.type == currentItem.type).CurrentItem;
    }

    private void OnFormationGuard(object[] obj)
    {
        var formation = (List<string>)obj[0];
        // The request is sent only if the formation passes CheckFormationWuJiang. Type and grade
        // come from currentItem, and pos comes from the HuBaoItem.
        if (CheckStatusHelper.CheckFormationWuJiang(formation)) {
            StartHuSongReq req = new StartHuSongReq();
            req.wuJiangs = formation;
            req.pos = huBaoItem.pos;
            req.type = currentItem.type;
            req.grade = currentItem.grade;
            SingletonBehaviour<HttpWrapper>.instance.StartHuSong(req, delegate(bool success) {
                if (success) {
                    ReturnBack(SingletonBehaviour<UIController>.instance.uiManager.gameObject, 2, updateValue);
                }
            }, null);
        }
    }

    private void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(gameObject);
    }
    #endregion

    protected override void DoAfterEnable()
    {
        // A click on the shared background shadow closes the popup, the same as the close button.
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }
}
