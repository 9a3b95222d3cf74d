/*
 * Base screen for choosing up to MaxWuJiangCount generals for a formation. formationInfo holds the
 * candidates and the ordered list of selected names. Clicking a candidate adds or removes its
 * name, then LoadFormation rebinds the slot widgets from that list and sums their fight, and the
 * clicked row is redrawn. Page tabs filter candidates by posType and rebuild the list. Subclasses
 * must assign wuJiangList, formationWuJiangs and formationInfo, call LoadValue, and fill in the
 * sort and fight hooks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FormationBaseUIManager<T> : UIManager where T : FormationWuJiangEx
{
    protected int backLevel = 1;
    public UILabel fight;
    public UILabel fightBtnLabel;
    public UIButton fightBtn;
    public UI3DFX leftFX;
    public UI3DFX rightFX;
    public UIPageTable pageTable;
    protected List<FormationBaseWuJiang<T>> formationWuJiangs;
    protected FormationBaseList<T> wuJiangList;
    protected FormationResp<T> formationInfo;
    protected Action<object[]> onFight;
    protected FormationTab formationTab;

    protected override void InitOther()
    {
        base.InitOther();
        this.ShowWindowAni = true;
        this.BackWindowAni = true;
        this.ShowShadow = true;
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<UI3DFX> ui3dFx = GetComponent<UI3DFxContainer>().ui3dFx;
        List<UIButton> btns = GetComponent<UIButtonContainer>().buttons;
        List<UIPageTable> tables = GetComponent<UIPageTableContainer>().pageTables;
        fight = labels[0];
        fightBtnLabel = labels[1];
        fightBtn = btns[0];
        leftFX = ui3dFx[0];
        rightFX = ui3dFx[1];
        pageTable = tables[0];
        pageTable.doOnShow = OnPageChanged;
        // LoadTemplateValues runs before the next line dereferences wuJiangList, so an override
        // must have assigned it by then.
        LoadTemplateValues();
        wuJiangList.OnDetailClick = OnWuJiangChecked;
    }

    protected virtual void LoadTemplateValues()
    {

    }

    protected virtual bool isSkipSelect(FormationWuJiangExt<T> wuJiang)
    {
        // By default only locked rows are ignored. Overrides can change this rule.
        return wuJiang.isLock;
    }

    protected virtual int MaxWuJiangCount
    {
        get { return 5; }
    }

    private void OnWuJiangChecked(FormationWuJiangExt<T> wuJiang)
    {
        if (isSkipSelect(wuJiang))
        {
            return;
        }
        // A selected row is removed. Its position in the name list is also its slot index, because
        // LoadFormation binds slot i to name i.
        if (wuJiang.isSelected)
        {
            int pos = formationInfo.formationWuJiangs.FindIndex(f => f.Equals(wuJiang.wuJiangEx.wuJiang.name));
            OnFormationWuJiangChecked(wuJiang.wuJiangEx, pos);
        }
        else
        {
            // With the default limit of 5, a sixth addition shows the formation-full hint and
            // changes nothing.
            if (formationInfo.formationWuJiangs.Count < MaxWuJiangCount)
            {
                formationInfo.formationWuJiangs.Add(wuJiang.wuJiangEx.wuJiang.name);
            }
            else
            {
                FloatView.instance.Show(Localization.instance.Get("formationwujiangfull"));
                return;
            }
            LoadFormation(formationInfo);
            int autoIndex = GetAutoIndex();
            if (autoIndex != -1)
            {
                OnFormationWuJiangChecked(wuJiang.wuJiangEx, autoIndex);
            }
            else
            {
                UpdateWuJiangList(wuJiang.wuJiangEx);
            }
        }
    }

    private int GetAutoIndex()
    {
        // For example, three names with a limit of 5 returns 3, and five names returns -1.
        if (formationInfo.formationWuJiangs.Count < MaxWuJiangCount)
        {
            return formationInfo.formationWuJiangs.Count;
        }
        return -1;
    }

    private bool IsExistUnlockedWuJiang()
    {
        for (int i = 0; i < formationInfo.wuJiangs.Count; i++)
        {
            T wuJiang = formationInfo.wuJiangs[i];
            if (!isBattled(formationInfo, wuJiang) && isOppTab(wuJiang))
            {
                FormationWuJiangExt<T> wuExt = new FormationWuJiangExt<T>() { wuJiangEx = wuJiang };
                if (!isSkipSelect(wuExt))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private void OnFormationWuJiangChecked(T wuJiang, int pos)
    {
        CheckFormationWuJiangDown(pos);
        LoadFormation(formationInfo);
        UpdateWuJiangList(wuJiang);
    }

    private void CheckFormationWuJiangDown(int index)
    {
        
        // Removes the name bound to that slot, so later names shift one slot left on the next
        // LoadFormation.
        formationInfo.formationWuJiangs.Remove(formationWuJiangs[index].wuJiangName);
    }

    private void CheckFormationPos(int index)
    {
        for (int i = 0; i < formationWuJiangs.Count; i++)
        {
            formationWuJiangs[i].isChecked = formationWuJiangs[i].formationPos == index;
        }
    }

    private T FindFormationWuJiang(FormationResp<T> formationInfo, string wuJiangName)
    {
        for (int i = 0; i < formationInfo.wuJiangs.Count; i++)
        {
            if (formationInfo.wuJiangs[i].wuJiang.name.Equals(wuJiangName))
            {
                return formationInfo.wuJiangs[i];
            }
        }
        // A name with no matching candidate yields null. LoadFormation still binds it but leaves
        // it out of the fight total.
        return default(T);
    }

    private void LoadFormation(FormationResp<T> formationInfo)
    {
        // Example with five slots and names [A, B]: slots 0 and 1 are bound with the click
        // callback, slots 2 to 4 are bound empty with no callback, and the label shows A.Fight +
        // B.Fight.
        int totalFight = 0;
        for (int i = 0; i < formationWuJiangs.Count; i++)
        {
            if (i < formationInfo.formationWuJiangs.Count)
            {
                T wuJiang = FindFormationWuJiang(formationInfo, formationInfo.formationWuJiangs[i]);
                formationWuJiangs[i].BindValue(wuJiang, OnFormationWuJiangChecked);
                if (wuJiang != null)
                {
                    totalFight += wuJiang.wuJiang.Fight;
                }
            }
            else
            {
                formationWuJiangs[i].BindValue(default(T), null);
            }
        }
        fight.text = totalFight.ToString();
        LoadFightBtn(totalFight);
    }

    protected virtual void LoadFightBtn(int fightVal)
    {
        // The fight button is enabled only when the total is above zero, and the label colour
        // switches to match.
        ButtonHelper.SetButtonEnabledYellowExt(fightBtn, fightVal > 0, true);
        if (fightVal > 0)
        {
            fightBtnLabel.color = new Color(50.0f / 255.0f, 50.0f / 255.0f, 50.0f / 255.0f);
        } 
        else
        {
            fightBtnLabel.color = new Color(172.0f / 255.0f, 227.0f / 255.0f, 185.0f / 255.0f);
        }
    }

    private bool isBattled(FormationResp<T> formationInfo, T wuJiang)
    {
        return formationInfo.formationWuJiangs.Exists(wuJ => wuJ.Equals(wuJiang.wuJiang.name));
    }

    private bool isOppTab(T wuJiang)
    {
        // All accepts every general, Front takes posType 0 and Back takes posType 1, so any other
        // posType appears only under All.
        if (formationTab == FormationTab.All)
        {
            return true;
        }
        if (formationTab == FormationTab.Front && wuJiang.wuJiang.posType == 0)
        {
            return true;
        }
        if (formationTab == FormationTab.Back && wuJiang.wuJiang.posType == 1)
        {
            return true;
        }
        return false;
    }

    private void LoadWuJiangList(FormationResp<T> formationInfo)
    {
        List<FormationWuJiangExt<T>> wuJiangs = GetWuJiangs(formationInfo);
        wuJiangList.UpdateList(wuJiangs, 0);
        PlayFX();
    }

    private List<FormationWuJiangExt<T>> GetWuJiangs(FormationResp<T> formationInfo)
    {
        List<FormationWuJiangExt<T>> wuJiangs = new List<FormationWuJiangExt<T>>();
        for (int i = 0; i < formationInfo.wuJiangs.Count; i++)
        {
            T wuJiang = formationInfo.wuJiangs[i];
            if (isOppTab(wuJiang))
            {
                // isLock keeps its default here. Selection is worked out from the name list rather
                // than stored per general.
                FormationWuJiangExt<T> wuExt = new FormationWuJiangExt<T>() { wuJiangEx = wuJiang, isSelected = isBattled(formationInfo, wuJiang) };
                wuJiangs.Add(wuExt);
            }
        }
        // The default hook does nothing, which keeps the order of formationInfo.wuJiangs.
        SortWuJiangList(wuJiangs);
        return wuJiangs;
    }

    private void UpdateWuJiangList(T wuJiang)
    {
        foreach (FormationWuJiangExt<T> _wuJiang in wuJiangList.Data)
        {
            // Only the first row with the same name is updated and redrawn, so the whole list is
            // not rebuilt. A null general matches nothing.
            if (wuJiang != null && wuJiang.wuJiang != null && _wuJiang.wuJiangEx.wuJiang.name.Equals(wuJiang.wuJiang.name))
            {
                FormationWuJiangExt<T> wuExt = new FormationWuJiangExt<T>() { wuJiangEx = wuJiang, isSelected = isBattled(formationInfo, wuJiang) };
                _wuJiang.CopyFrom(wuExt);
                wuJiangList.UpdateValue(_wuJiang);
                break;
            }
        }
    }

    private void PlayFX()
    {
        // Both side effects play only when the list holds more than 12 rows, and they are stopped
        // otherwise.
        if (wuJiangList.Data.Length > 12)
        {
            if (!leftFX.IsPlaying)
            {
                leftFX.Play();
            }
            if (!rightFX.IsPlaying)
            {
                rightFX.Play();
            }
        }
        else
        {
            leftFX.Stop();
            rightFX.Stop();
        }
    }

    protected virtual void SortWuJiangList(List<FormationWuJiangExt<T>> wuJiangs)
    {

    }

    protected void LoadValue(FormationResp<T> formationInfo)
    {
		formationTab = FormationTab.All;  // 每次进入都显示全部
        LoadFormation(formationInfo);
        LoadWuJiangList(formationInfo);
    }

    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        // Nothing is loaded asynchronously, so the show continues at once.
        onFinished();
    }

    protected override void DoShowUI()
    {
        base.DoShowUI();
        wuJiangList.Reposition();
        PlayFX();
    }

    protected virtual bool CheckHasFormationWujiang()
    {
        return CheckStatusHelper.CheckFormationWuJiang(WPUtils.ConvertAll1<FormationBaseWuJiang<T>, string>(formationWuJiangs, wuj => wuj.wuJiangName));
    }

    protected virtual void DoFightClick()
    {

    }

    protected void OnFightBtnClick(GameObject sender)
    {
        DoFightClick();
    }

    protected void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(gameObject);
    }

    protected override void DoAfterEnable()
    {
        // Clicking the shadow background closes the screen through ReturnBack.
        Shadow.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }

    private void OnPageChanged(int index, GameObject target)
    {
        // Reselecting the current tab does nothing. Indexes 0, 1 and 2 map to All, Front and Back,
        // and any other index keeps the tab but still reloads the list.
        if (index == (int)formationTab)
        {
            return;
        }
        switch(index)
        {
            case 0:
                formationTab = FormationTab.All;
                break;
            case 1:
                formationTab = FormationTab.Front;
                break;
            case 2:
                formationTab = FormationTab.Back;
                break;
        }
        LoadWuJiangList(formationInfo);
        wuJiangList.Reposition();
    }
}
