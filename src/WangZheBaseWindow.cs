/*
 * Drives a window of three formation slots, where the player can swap two formations' positions or
 * open the formation editor for one of them. Awake attaches a WangZheOneFormation to each of three
 * child objects. BindValue then sorts the formations by name, binds each one to a slot and gives
 * each slot a flag derived from the player's rank. Clicks come back through OnFormationClick,
 * which either swaps names in swap mode or opens the editor, whose result arrives in
 * onFormationChecked. Both paths set FormationChanged and call the refresh callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public sealed class WangZheBaseWindow : MonoBehaviour
{
    /// <summary>
    /// Name of the formation being edited; onFormationChecked uses it to find that formation again.
    /// </summary>
    private string changingIndex = "";
    public UISprite formationBtnSprite;//阵容按钮sprite
    private List<Formation> oneFormations;
    public List<WangZheOneFormation> formations;
    public OnClickWrapper onChangeFormation;
    private List<WuJiangBase> list;
    private bool isChanging = false;
    private int selectCount = 0;
    private Action onRefresh;
    private bool changed = false;
    public bool FormationChanged
    {
        get { return changed; }
    }

    void Awake()
    {
        UISpriteContainer sc = GetComponent<UISpriteContainer>();
        // Assumes pars has at least three entries; the order of pars sets the slot order.
        List<GameObject> ls = GetComponent<GameObjectContainer>().pars;
        OnClickContainer occ = GetComponent<OnClickContainer>();
        if (sc != null)
        {
            formationBtnSprite = sc.sprites[0];
        }
        formations = new List<WangZheOneFormation>()
        {
            ls[0].AddComponent<WangZheOneFormation>(),
            ls[1].AddComponent<WangZheOneFormation>(),
            ls[2].AddComponent<WangZheOneFormation>(),
        };
        if (occ != null)
        {
            onChangeFormation = occ.onClickWrappers[0];
        }
    }
    /// <summary>
    /// 副本编程用
    /// </summary>
    /// <param name="oneFormations">阵型ms</param>
    /// <param name="list">列表</param>
    public void BindValue(List<Formation> oneFormations, List<WuJiangBase> list, Action onRefresh, int rank = -1, bool basicFight = false)
    {
        this.oneFormations = oneFormations;
        this.list = list;
        this.onRefresh = onRefresh;
        if (onChangeFormation != null)
        {
            onChangeFormation.onClick = DoOnChangeFormationClick;
        }
        Func<Formation, Formation, int> t_CompareByName = delegate(Formation x, Formation y)
        {
            return x.name.CompareTo(y.name);
        };
        // Names act as the order key: after sorting, formation i goes into slot i, and
        // OnFormationClick exchanges two formations' positions by swapping their names.
        this.oneFormations.Sort(Sort<Formation>.By(t_CompareByName));
        if (formationBtnSprite != null)
        {
            formationBtnSprite.spriteName = "ui_com_icon_jiaohuanduiwu1";
        }
        Action<Formation, WangZheOneFormation> action = OnFormationClick;
        // Example ranks: 1 gives 3, 10 gives 2, 120 gives 1, and -1 or any rank above 300 gives 0.
        int lockNum = 0;
        if (rank == 1)// 第一名都是锁
        {
            lockNum = 3;
        }
        else if (rank >= 2 && rank <= 50)
        {
            lockNum = 2;
        }
        else if (rank >= 51 && rank <= 300)
        {
            lockNum = 1;
        }
        // oneFormations needs at least as many entries as there are slots.
        for (int i = 0; i < formations.Count; i++)
        {
            FormationEx fEx = new FormationEx();
            fEx.formation = oneFormations[i];
            fEx.wuJiangs = this.list;
            // The flag is true for the first 3 - lockNum slots. With lockNum 2, slot 0 gets 2 <=
            // 2, which is true, and slots 1 and 2 get false; lockNum 0 makes every flag true and
            // lockNum 3 makes every flag false.
            formations[i].BindValue(fEx, action, lockNum <= 2 - i, basicFight);
        }
    }

    /// <summary>
    /// Toggles swap mode and resets the selection count either way; leaving the mode also clears
    /// every check mark. The button sprite shows which mode is active.
    /// </summary>
    void DoOnChangeFormationClick(GameObject sender)
    {
        selectCount = 0;
        if (isChanging)
        {//交换阵型结束
            for (int i = 0; i < formations.Count; i++)
            {
                formations[i].IsChanging = false;
                formations[i].IsChecked = false;
            }
            isChanging = false;
            formationBtnSprite.spriteName = "ui_com_icon_jiaohuanduiwu1";
        }
        else
        {//交换阵型
            for (int i = 0; i < formations.Count; i++)
            {
                formations[i].IsChanging = true;
            }
            isChanging = true;
            formationBtnSprite.spriteName = "ui_com_icon_jiaohuanduiwu2";

        }
    } 
    /// <summary>
    /// 计算战力
    /// </summary>
    /// <param name="formation"></param>
    /// <returns></returns>
    private int formationFight(Formation formation)
    {
        // Returns 0 until BindValue has supplied the general list.
        if (list != null)
        {
            FormationEx fEx = new FormationEx();
            fEx.formation = formation;
            fEx.wuJiangs = list;
            return fEx.formationFight();
        }
        return 0;
    }

    /// <summary>
    /// 阵型选择回调
    /// </summary>
    /// <param name="obj"></param>
    void onFormationChecked(object[] obj)
    {
        changed = true;
        Formation formation = null;
        // Finds the edited formation by name, so changingIndex must match one of the bound
        // formations.
        for (int i = 0; i < oneFormations.Count; i++)
        {
            if (oneFormations[i].name.Equals(changingIndex))
            {
                formation = oneFormations[i];
                break;
            }
        }
        // obj[0] is the list of names chosen in the editor, and it replaces the formation's list
        // outright.
        formation.wuJiangs = (List<string>)obj[0];
        if (onRefresh != null)
        {
            onRefresh();
        }
        // Closes the editor by returning to the current UI manager's object; once back, asks that
        // manager to recompute if it is a wangzheUIManager.
        SingletonBehaviour<UIController>.instance
            .ReturnBack(SingletonBehaviour<UIController>.instance.uiManager.gameObject, () =>
            {
                wangzheUIManager t_wUIMng = SingletonBehaviour<UIController>.instance.uiManager as wangzheUIManager;
                if (t_wUIMng != null)
                {
                    t_wUIMng.ChangeFormation();
                }
            });
    }

    private void OnFormationClick(Formation formation, WangZheOneFormation formationScript)
    {
        Localization language = Localization.instance;
        
        if (isChanging)
        {
            // In swap mode, the first click marks a slot; the second click swaps names with the
            // marked slot's formation and then leaves swap mode.
            if (selectCount == 0)
            {
                formationScript.IsChecked = true;
                selectCount++;
            }
            else
            {
                Formation otherFormation = null;
                for (int i = 0; i < formations.Count; i++)
                {
                    if (formations[i].IsChecked)
                    {
                        otherFormation = formations[i].Formation;
                        break;
                    }
                }
                string index = otherFormation.name;
                otherFormation.name = formation.name;
                formation.name = index;

                for (int i = 0; i < formations.Count; i++)
                {
                    formations[i].IsChanging = false;
                    formations[i].IsChecked = false;
                }
                selectCount = 0;
                isChanging = false;
                changed = true;
                if (onRefresh != null)
                {
                    onRefresh();
                }
                // 计算阵容力相关
                wangzheUIManager t_wUIMng = SingletonBehaviour<UIController>.instance.uiManager as wangzheUIManager;
                if (t_wUIMng != null)
                {
                    t_wUIMng.ChangeFormation();
                }
            }
        }
        else
        {
            changingIndex = formation.name;

            // The editor may offer only generals whose isWuJiang is true and who are not placed in
            // another formation; generals already in this formation stay selectable.
            Func<WuJiangBase, bool> canSelectWuJiang = delegate(WuJiangBase wuj)
            {
                for (int i = 0; i < oneFormations.Count; i++)
                {
                    if (!formation.name.Equals(oneFormations[i].name) && oneFormations[i].IsBattled(wuj.name))
                    {
                        return false;
                    }
                }
                return wuj.isWuJiang;
            };

            Action<object[]> action = onFormationChecked;
            // Opens the editor with the formation, the result callback, the localized "sure" label
            // and the selection filter.
            SingletonBehaviour<UIController>.instance.ShowWindow(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_pveformation", new object[] { formation, action, language.Get("sure"), canSelectWuJiang, }, true, null);
        }
    }
}
