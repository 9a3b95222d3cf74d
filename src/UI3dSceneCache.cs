/*
 * A persistent singleton that maps string keys to GameObjects.
 */
using System.Collections.Generic;
using UnityEngine;
 

public sealed class UI3dSceneCache : SingletonBehaviour<UI3dSceneCache>
{
	public Dictionary<string,GameObject> scenes = new Dictionary<string, GameObject>();

}
