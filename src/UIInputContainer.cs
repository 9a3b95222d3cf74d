/*
 * Inspector-assigned list of UIInput references for other scripts to fetch.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class UIInputContainer : MonoBehaviour {
	public List<UIInput> inputs;
}
