/*
 * Inspector-assigned list of UIButton references for other scripts to fetch.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class UIButtonContainer : MonoBehaviour {
	public List<UIButton> buttons;
}
