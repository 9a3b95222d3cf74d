/*
 * Holds a public list of UIPageItem references that can be edited in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class UIPageItemContainer : MonoBehaviour 
{
	public List<UIPageItem> pageItems;
}
