/*
 * Describes per-model idle and win animation names with an idle time range, and on Start hands the
 * whole list with this GameObject to CoreDelegate.playSceneSoldierAni.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using LocalUtils;
[Serializable]
public sealed class SceneSoldierAniRec
{
    public string modName;
    public string idleAniName;
    public string winAniName;
    public float minIdleSec;
    public float maxIdleSec;
    
    
    public SceneSoldierAniRec()
    {
    }
}

public sealed class SceneSoldierAni : MonoBehaviour
{
    public List<SceneSoldierAniRec> ssList;
    
    
    public SceneSoldierAni()
    {
    }
    
    private void Start()
    {
		CoreDelegate.playSceneSoldierAni(this.gameObject, this.ssList);
    }
}
