/*
 * Inspector-assigned list of UILabel references, read by index in QunXiongDaGuanProp.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class UILabelContainer : MonoBehaviour {
	public List<UILabel> labels;
}
