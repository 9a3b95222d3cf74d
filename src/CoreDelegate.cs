/*
 * Static callback slot taking a GameObject and a SceneSoldierAniRec list, null until assigned.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class CoreDelegate
{
	public static Action<GameObject, List<SceneSoldierAniRec>> playSceneSoldierAni;
}
