/*
 * Runs a ten-slot formation screen. InitOther attaches a FormationWuJiang to each of pars[1]
 * through pars[10] with positions 0 to 9 before the base initialises, and LoadTemplateValues hands
 * those slots and the wujiang list to the base. DoInitShow reads the formation, fight callback,
 * caption and filter from pars, loads the formation from the server, caches the slot prefab, and
 * then calls LoadValue and onFinished. With a fight callback the fight button passes the chosen
 * wujiang on; without one it saves the formation and leaves.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

public sealed class limitbossformationUIManager : FormationBaseUIManager<FormationWuJiangEx>
{
    public UILabel btnLabel;

	public FormationWuJiangList list;
	public List<FormationWuJiang> formationWuJs;

	protected override int MaxWuJiangCount
	{
		get
		{
			// Ten slots, matching the ten FormationWuJiang components built in InitOther.
			return 10;
		}
	}	

	protected override string groupName
	{
        get { return "ChangeWuJiang"; }
	}
	
	#region override


    protected override void InitOther()
    {  	
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;

        btnLabel = labels[1];
        
        list = pars[0].AddComponent<FormationWuJiangList>();
        
        formationWuJs = new List<FormationWuJiang>();
        formationWuJs.Add(pars[1].AddComponent<FormationWuJiang>());
        formationWuJs.Add(pars[2].AddComponent<FormationWuJiang>());
        formationWuJs.Add(pars[3].AddComponent<FormationWuJiang>());
        formationWuJs.Add(pars[4].AddComponent<FormationWuJiang>());
        formationWuJs.Add(pars[5].AddComponent<FormationWuJiang>());
        formationWuJs.Add(pars[6].AddComponent<FormationWuJiang>());
        formationWuJs.Add(pars[7].AddComponent<FormationWuJiang>());
        formationWuJs.Add(pars[8].AddComponent<FormationWuJiang>());
        formationWuJs.Add(pars[9].AddComponent<FormationWuJiang>());
        formationWuJs.Add(pars[10].AddComponent<FormationWuJiang>());

        // Each slot's position equals its list index, from 0 to 9.
        for (int i = 0; i < formationWuJs.Count; i++)
            formationWuJs[i].formationPos = i;

        base.InitOther();
    }


    protected override void LoadTemplateValues()
    {
        if (formationWuJiangs == null)
			formationWuJiangs = new List<FormationBaseWuJiang<FormationWuJiangEx>>();
        
        // Cleared so that repeated calls never add the slots twice.
        formationWuJiangs.Clear();

        for (int i = 0; i < formationWuJs.Count; i++)
            formationWuJiangs.Add(formationWuJs[i]);
        
        wuJiangList = list;
    }
	

	protected override void SortWuJiangList(List<FormationWuJiangExt<FormationWuJiangEx>> wuJiangs)
	{
		// The first comparison puts wujiang with isLock false before those with true; the second
		// orders by Fight with y before x, which is descending. For example, unlocked 900 and 1200
		// plus locked 1500 give 1200, 900, 1500.
		wuJiangs.Sort(Sort<FormationWuJiangExt<FormationWuJiangEx>>.By((x, y) => x.isLock.CompareTo(y.isLock),
		                                                               (x, y) => y.wuJiangEx.wuJiang.Fight.CompareTo(x.wuJiangEx.wuJiang.Fight)));
	}



	protected override void DoFightClick()
	{
		// With a callback the formation is passed to the caller only if CheckHasFormationWujiang
		// passes; without one the screen acts as a plain formation editor.
		if (onFight != null)
		{
			if (CheckHasFormationWujiang())
				onFight(new object[] { formationInfo.formationWuJiangs });
		}
		else
		{
			ChangeFormation();
		}
    }

    #endregion
	
	protected override void DoInitShow(object[] pars, Action onFinished)
	{
        Formation formation = (Formation)pars[0];
		onFight = (Action<object[]>)pars[1];
        btnLabel.text = (string)pars[2];
        // pars[3] may be null, as it is when the boss lobby opens this screen.
        Func<WuJiangBase, bool> wuJiangBaseFilter = (Func<WuJiangBase, bool>)pars[3];

        SingletonBehaviour<HttpWrapper>.instance.LoadFormation(formation, wuJiangBaseFilter, ((resp) =>
		{
			this.formationInfo = resp;
			List<string> assets = new List<string>() { "ui_item_formationwujiang" };
			SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
			{
				LoadValue(this.formationInfo);

				if (onFinished != null)
                    onFinished();

            }, assets.ToArray());
		}), null);
        
        

	}
	
	
	#region CallBack

	private void ChangeFormation()
	{
		// Success and failure both return to the main UI manager.
		SingletonBehaviour<HttpWrapper>.instance.ChangeFormation(formationInfo.formationWuJiangs, () =>
		{
			ReturnBack(UIController.instance.uiManager.gameObject);
		}, () =>
		{
			ReturnBack(UIController.instance.uiManager.gameObject);
		});
	}

	#endregion
}
