using System.Collections.Generic;

using LocalUtils;

using UnityEngine;

#if !UNITY_WEBPLAYER

#endif

public sealed class UI3DFxContainer : MonoBehaviour {
	public List<UI3DFX> ui3dFx;
}
