/*
 * Inspector-assigned list of UISprite references, read by index in QunXiongDaGuanProp.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class UISpriteContainer : MonoBehaviour {
	public List<UISprite> sprites;
}
