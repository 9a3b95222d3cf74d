/*
 * Inspector-assigned list of UISlider references for other scripts to fetch.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class UISliderContainer : MonoBehaviour {
	public List<UISlider> sliders;
}
