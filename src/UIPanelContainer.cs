/*
 * Inspector-assigned list of UIPanel references for other scripts to fetch.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class UIPanelContainer : MonoBehaviour {
	public List<UIPanel> panels;
}
