/*
 * Holds a public list of UIPageTable references that can be edited in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class UIPageTableContainer : MonoBehaviour {

	public List<UIPageTable> pageTables;
}
