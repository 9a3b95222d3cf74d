/*
 * Extends the formation slot for exploration. Awake also takes the lock marker from GameObject
 * slot 1. After the base binding, a slot whose marker is active gets the localized "explorelocked"
 * title.
 */
using System;
using UnityEngine;


public sealed class ExploreFormationWuJiang : FormationBaseWuJiang<FormationWuJiangEx>{   
    public GameObject isLocked;

    protected override void Awake() {
        base.Awake();

        var pars = GetComponent<GameObjectContainer>().pars;
        isLocked = pars[1];
    }

    public override void BindValue(FormationWuJiangEx data, Action<FormationWuJiangEx, int> onClickEvent) 
    {
        base.BindValue(data, onClickEvent);

        if(isLocked.activeSelf)
        {
            title.text = Localization.instance.Get("explorelocked");
        }
    }
}
