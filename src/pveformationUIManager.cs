/*
 * Formation editor for generals (FormationWuJiangEx), built on the generic formation base class.
 * InitOther attaches the general list and five slot components. LoadTemplateValues hands these to
 * the base class's formationWuJiangs and wuJiangList. DoInitShow reads the formation, the fight
 * callback, the filter and an optional check from its parameters. It loads the formation from the
 * server, caches the slot item asset, and only then calls LoadValue and onFinished. With a fight
 * callback, the fight button passes the current members to the caller; without one, it saves the
 * formation and closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class pveformationUIManager : FormationBaseUIManager<FormationWuJiangEx>
{
    public UILabel btnLabel;

    public FormationWuJiangList list;
    public List<FormationWuJiang> formationWuJs;

    protected override string groupName {
        get {
            return "ChangeWuJiang";
        }
    }

    protected override void InitOther ()
    {
        List<UILabel> labels = GetComponent<UILabelContainer> ().labels;
        List<GameObject> pars = GetComponent<GameObjectContainer> ().pars;

        // pars[0] hosts the general list and pars[1] to pars[5] host the five slots, so the prefab
        // needs at least six entries in this order.
        list = pars [0].AddComponent<FormationWuJiangList> ();
        formationWuJs = new List<FormationWuJiang> ();
        formationWuJs.Add(pars [1].AddComponent<FormationWuJiang> ());
        formationWuJs.Add (pars [2].AddComponent<FormationWuJiang> ());
        formationWuJs.Add (pars [3].AddComponent<FormationWuJiang> ());
        formationWuJs.Add (pars [4].AddComponent<FormationWuJiang> ());
        formationWuJs.Add (pars [5].AddComponent<FormationWuJiang> ());

        // Each slot's formationPos is its index, 0 to 4, in the same order as pars[1] to pars[5].
        for (int i = 0; i < formationWuJs.Count; i++) {
            formationWuJs [i].formationPos = i;
        }

        // base.InitOther runs last, after the list and the slots exist.
        base.InitOther ();
    }

    /// <summary>
    /// Rebuilds formationWuJiangs from the five slots in slot order. The list is created on first
    /// use and cleared on later calls, so repeated loads do not add the slots twice.
    /// </summary>
    protected override void LoadTemplateValues ()
    {
        if ( null == formationWuJiangs ) {
            formationWuJiangs = new List<FormationBaseWuJiang<FormationWuJiangEx>> ();
        }
        formationWuJiangs.Clear ();

        for (int i = 0; i < formationWuJs.Count; i++) {
            formationWuJiangs.Add (formationWuJs [i]);
        }

        wuJiangList = list;
    }

    /// <summary>
    /// The lock comparison goes to Sort.By first and the Fight comparison second. bool.CompareTo
    /// puts false before true, so unlocked generals come first. Fight is compared y to x, giving
    /// descending order: unlocked generals with Fight 800 and 1200 sort as 1200, then 800.
    /// </summary>
    protected override void SortWuJiangList (List<FormationWuJiangExt<FormationWuJiangEx>> wuJiangs)
    {
        Func<FormationWuJiangExt<FormationWuJiangEx>, FormationWuJiangExt<FormationWuJiangEx>, int> sortByLock = (x, y) => {
            return (x.isLock).CompareTo ((y.isLock));
        };

        Func<FormationWuJiangExt<FormationWuJiangEx>, FormationWuJiangExt<FormationWuJiangEx>, int> sortByLevel = (x, y) => {
            return (y.wuJiangEx.wuJiang.Fight).CompareTo (x.wuJiangEx.wuJiang.Fight);
        };

        wuJiangs.Sort (Sort<FormationWuJiangExt<FormationWuJiangEx>>.By (sortByLock, sortByLevel));
    }

    /// <summary>
    /// In fight mode, onFight fires only if the formation check passes. It receives a one-element
    /// array holding formationInfo.formationWuJiangs. With no callback, the formation is saved
    /// instead.
    /// </summary>
    protected override void DoFightClick ()
    {
        if (onFight != null) {
            if (CheckHasFormationWujiang ()) {
                onFight (new object[] {formationInfo.formationWuJiangs});
            }
        } else {
            ChangeFormation ();
        }
    }

    /// <summary>
    /// When a check came in pars[4], it decides alone, using the slots' wuJiangName values in slot
    /// order; otherwise the base check applies.
    /// </summary>
    protected override bool CheckHasFormationWujiang ()
    {
        if (formationCheck != null) {
            return formationCheck (WPUtils.ConvertAll1 (formationWuJiangs, wuj => wuj.wuJiangName));
        }

        return base.CheckHasFormationWujiang ();
    }

    /// <summary>
    /// Stays null unless DoInitShow receives at least five parameters.
    /// </summary>
    private Func<List<string>, bool> formationCheck;

    protected override void DoInitShow (object[] pars, Action onFinished)
    {
        // Expected parameters are [0] Formation, [1] fight callback (null selects save mode) and
        // [3] filter for the generals offered. Direct casts throw InvalidCastException on a wrong
        // type.
        Formation formation = (Formation)pars [0];
     
        onFight = (Action<object[]>)pars [1];
        
        Func<WuJiangBase, bool> filter = (Func<WuJiangBase, bool>)pars [3];

        if (pars.Length >= 5) {
            formationCheck = (Func<List<string>, bool>)pars [4];
        }

        // The response is stored first. The "ui_item_formationwujiang" asset is then cached for
        // this group, and LoadValue runs only after that, so onFinished fires once both the data
        // and the asset are ready.
        HttpWrapper.instance.LoadFormation (formation, 
                                            filter,
                                            (FormationResp<FormationWuJiangEx> resp) => {
            formationInfo = resp;

            List<string> resList = new List<string> { "ui_item_formationwujiang"};
            ObjectCache.instance.CacheAssets (false, groupName, null, () => {
                LoadValue (formationInfo);

                if (onFinished != null) {
                    onFinished ();
                }
            }, resList.ToArray ());
        }, null);
    }

    /// <summary>
    /// With a check set, the button is enabled only when exactly 5 generals are placed; otherwise
    /// it needs fightVal &gt; 0. The label colour depends only on fightVal: dark grey (50,50,50)
    /// when positive, light green (172,227,185) when not.
    /// </summary>
    protected override void LoadFightBtn (int fightVal)
    {
        if (formationCheck != null) {
            ButtonHelper.SetButtonEnabledYellowExt (fightBtn, formationInfo.formationWuJiangs.Count == 5);
        } else {
            ButtonHelper.SetButtonEnabledYellowExt (fightBtn, fightVal > 0);
        }

        if ( fightVal > 0) {
            fightBtnLabel.color = new Color (50f / 255f, 50f / 255f, 50f / 255f);
        } else {
            fightBtnLabel.color = new Color (172f / 255f, 227f / 255f, 185f / 255f);
        }
    }

    /// <summary>
    /// Sends the current members to the server. The success and failure callbacks both return to
    /// the UI manager's gameObject, so the window closes either way.
    /// </summary>
    private void ChangeFormation ()
    {
        HttpWrapper.instance
               .ChangeFormation (formationInfo.formationWuJiangs, () => {
                    ReturnBack(UIController.instance.uiManager.gameObject);
               }, ()=>{
                    ReturnBack(UIController.instance.uiManager.gameObject);
               });

    }
}
