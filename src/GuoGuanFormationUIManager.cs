/*
 * Reads a fight callback and a back level from the caller's parameters, fetches formation data
 * through GuoGuanFormation, caches one item asset into this manager's group, and only then loads
 * the response and calls onFinished.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class GuoGuanFormationUIManager : tongtianformationUIManager
{
    public GuoGuanFormationUIManager() { }

    protected override void DoInitShow(object[] pars, System.Action onFinished)
    {
        onFight = (System.Action<object[]>)pars[0];
        backLevel = (int)pars[1];
        // Zero or negative back levels are raised to 1, so 0 becomes 1 and 2 stays 2.
        if (backLevel <= 0)
        {
            backLevel = 1;
        }
        
        SingletonBehaviour<HttpWrapper>.instance.GuoGuanFormation(resp=>{

            formationInfo = resp;
            List<string> resources = new List<string>();
            resources.Add("ui_item_tongtianformationwujiang");
            
            SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, this.groupName, null, delegate{
                
                this.LoadValue(resp);
                onFinished();
                
            }, resources.ToArray());
        }, null);
    }
}
