/*
 * Static hook slots that other code fills in, each null until assigned. UIManager.doEnable invokes
 * Reshow without checking, so it must be set before windows are enabled.
 */
using UnityEngine;
using System;

public sealed class UIDelegate
{
	public static Action<GameObject> MarkChanged;
	public static Action<GameObject> CreatePanel;
	public static Action<GameObject> MarkPanelChanged;
	public static Action<GameObject> Invalidate;
	public static Action<GameObject> Update;
	public static Action<GameObject> LateUpdate;
	public static Action<GameObject> ResetAnchor;
	public static Action<GameObject> Reshow;
	public static Action RebuildMesh;
	public static Func<GameObject,int> CalcDepthOffset;
	public static Action<GameObject,int> ResetPanelDepth;
}
