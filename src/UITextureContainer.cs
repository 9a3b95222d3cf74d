/*
 * Inspector-assigned list of UITexture references for other scripts to fetch.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class UITextureContainer : MonoBehaviour {
	public List<UITexture> textures;
}
