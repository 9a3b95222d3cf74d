/*
 * Inspector-assigned list of UIGrid references for other scripts to fetch.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class UIGridContainer : MonoBehaviour {
	public List<UIGrid> grids;
}
