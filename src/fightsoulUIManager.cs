/*
 * The equip page for fight souls, with five slots, built on WuJiangDetailUIBase. Awake attaches a
 * FightSoulScriptItem to each of five child objects. LoadValue refreshes them through
 * LoadFightSoul, which binds slot i to the soul whose pos equals i, with the unlock level from
 * SysInfo. A slot click either shows a float message or opens the "ui_win_eatsoul" window with
 * DoOnUpdate as its callback. The equip button calls equipFightSoulOne and reloads the page on
 * success.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LocalUtils;

/// <summary>
/// 武将残魂装备页面.
/// </summary>
public sealed class fightsoulUIManager : WuJiangDetailUIBase<fightsoulUIManager>
{
	protected override void Awake()
	{
		base.Awake();
		var onClicks = GetComponent<OnClickContainer>().onClickWrappers;
		var pars = GetComponent<GameObjectContainer>().pars;
		this.fightSoulItems = new List<FightSoulScriptItem>();
		this.fightSoulItems.Add(pars[0].AddComponent<FightSoulScriptItem>());
		this.fightSoulItems.Add(pars[1].AddComponent<FightSoulScriptItem>());
		this.fightSoulItems.Add(pars[2].AddComponent<FightSoulScriptItem>());
		this.fightSoulItems.Add(pars[3].AddComponent<FightSoulScriptItem>());
		this.fightSoulItems.Add(pars[4].AddComponent<FightSoulScriptItem>());
		// Takes click wrapper 1 for the equip button.
		this.onEquipBtnClick = onClicks[1];
	}

    /// <summary>
    /// 显示
    /// </summary>
    /// <param name="parent">界面的父对象.</param>
    /// <param name="obj">界面的脚本对象.</param>
    /// <param name="wuJ">武将信息.</param>
    /// <param name="update">更新.</param>
    public static void Show(GameObject parent, GameObject obj, WuJiang wuJ, Action update, Action<GameObject> cacheObj)
    {
       // The base loads "ui_win_fightsoul". The callback then shows the page for the WuJiang and
       // hands its GameObject to cacheObj, in that order.
       WuJiangDetailUIBase<fightsoulUIManager>.Show(parent, obj, "ui_win_fightsoul", script => {
			script.Show (wuJ, update);
			cacheObj(script.gameObject);
		});
    }

	protected override void Show(WuJiang wuJ, Action update, int subType = -1)
	{
		// The equip handler is hooked before base.Show runs.
		onEquipBtnClick.onClick = OnEquipBtnClick;
		base.Show(wuJ, update);
	}
    
    /// <summary>
    /// Changes the wu jiang.
    /// </summary>
    public static void ChangeWuJiang(GameObject obj, WuJiang wuJ)
    {
        // obj must carry a fightsoulUIManager. Otherwise GetComponent returns null and the next
        // call throws.
        var script = obj.GetComponent<fightsoulUIManager>();
        script.ChangeWuJiang(wuJ);
    }

    /// <summary>
    /// 加载数据
    /// </summary>
    protected override void LoadValue()
    {
        base.LoadValue();
        LoadFightSoul();
    }

	/// <summary>
	/// Reads the wuJiang field kept by the base class. Slot i always gets position i and SysInfo's
	/// fightSoul{i}Level.
	/// </summary>
	private void LoadFightSoul()
	{
        SysInfo sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
		fightSoulItems[0].BindValue(DoFightSoulClick, findFightSoul(wuJiang.fightSouls, 0), 0, sysInfo.fightSoul0Level);
        fightSoulItems[1].BindValue(DoFightSoulClick, findFightSoul(wuJiang.fightSouls, 1), 1, sysInfo.fightSoul1Level);
        fightSoulItems[2].BindValue(DoFightSoulClick, findFightSoul(wuJiang.fightSouls, 2), 2, sysInfo.fightSoul2Level);
        fightSoulItems[3].BindValue(DoFightSoulClick, findFightSoul(wuJiang.fightSouls, 3), 3, sysInfo.fightSoul3Level);
        fightSoulItems[4].BindValue(DoFightSoulClick, findFightSoul(wuJiang.fightSouls, 4), 4, sysInfo.fightSoul4Level);
	}

    /// <summary>
    /// A linear scan that returns the first soul at the given pos, or null when none is there,
    /// which FightSoulScriptItem shows as an empty slot. With souls at pos 0 and 3, slots 1, 2 and
    /// 4 get null.
    /// </summary>
    private FightSoul findFightSoul(List<FightSoul> fightSouls, int pos)
    {
        for (int i = 0; i < fightSouls.Count; i++)
        {
            if (fightSouls[i].pos == pos)
            {
                return fightSouls[i];
            }
        }
        return null;
    }

    private void DoFightSoulClick(FightSoul fightSoul, int pos, int unLockLevel)
    {
        int curLevel = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level;
        // The unlock level comes back from the slot, so a locked slot only shows a message for 2
        // seconds.
        if (curLevel < unLockLevel)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("UnLockLevel"), unLockLevel), 2f, 0.5f);
        }
        else
        {
            Action onUpdate = DoOnUpdate;
            SingletonBehaviour<UIController>.instance.ShowWindow(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_eatsoul", new object[] { wuJiang, pos, onUpdate }, true);
        }
    }

    /// <summary>
    /// Rebinds all five slots before calling the base's onPropUpdate. The eat window and a
    /// successful equip both use this path.
    /// </summary>
    private void DoOnUpdate()
    {
        LoadFightSoul();
        onPropUpdate();
    }

    private void OnEquipBtnClick(GameObject sender)
    {
        // Only success triggers a reload, so a failed request leaves the page unchanged.
        SingletonBehaviour<HttpWrapper>.instance.equipFightSoulOne(wuJiang.name, delegate(bool success) {
            if (success) {
                DoOnUpdate();
            }
        }, null);
    }

	public List<FightSoulScriptItem> fightSoulItems;

	public OnClickWrapper onEquipBtnClick;
}
