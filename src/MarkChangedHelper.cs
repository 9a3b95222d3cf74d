using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// UIDelegate 各钩子的实现 (InitScene 绑定): 作用于 NGUI 的 widget 与 panel.
/// </summary>
public static class MarkChangedHelper
{
	/// <summary>
	/// Gap left between the top panel of a window and the window opened above it: the shadow sits
	/// at offset - 2 and the top bar at offset - 1, both still above the window below.
	/// </summary>
	private const int DepthStep = 10;

	public static void MarkChanged(GameObject go)
	{
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true))
		{
			w.MarkAsChanged();
		}
	}

	public static void MarkPanelChanged(GameObject go)
	{
		UIPanel panel = NGUITools.FindInParents<UIPanel>(go);
		MarkChanged(panel != null ? panel.gameObject : go);
	}

	public static void Invalidate(GameObject go)
	{
		CreatePanel(go);
		MarkPanelChanged(go);
	}

	public static void CreatePanel(GameObject go)
	{
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true))
		{
			w.CreatePanel();
		}
	}

	/// <summary>
	/// Re-enables the panels and widgets that are enabled, so each widget drops its old panel,
	/// finds the one it is under now and is drawn anew.
	/// </summary>
	public static void Reshow(GameObject go)
	{
		foreach (UIPanel p in go.GetComponentsInChildren<UIPanel>(true))
		{
			if (p.enabled)
			{
				p.enabled = false;
				p.enabled = true;
			}
		}
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true))
		{
			if (w.enabled)
			{
				Relink(w);
			}
		}
	}

	/// <summary>
	/// After go moved under another parent: its widgets attach to the panel they are under now.
	/// </summary>
	public static void ResetAnchor(GameObject go)
	{
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true))
		{
			if (w.enabled && w.panel != NGUITools.FindInParents<UIPanel>(w.gameObject))
			{
				Relink(w);
			}
		}
	}

	private static void Relink(UIWidget w)
	{
		w.enabled = false;
		w.enabled = true;
		w.CreatePanel();
		w.MarkAsChanged();
	}

	public static void Update(GameObject go)
	{
		CreatePanel(go);
		ResetAnchor(go);
	}

	public static void LateUpdate(GameObject go)
	{
		MarkChanged(go);
	}

	public static void RebuildMesh()
	{
		foreach (Object o in Object.FindObjectsOfType(typeof(UIWidget)))
		{
			((UIWidget)o).MarkAsChanged();
		}
	}

	/// <summary>
	/// A free depth above every panel under go (active or not).
	/// </summary>
	public static int CalcDepthOffset(GameObject go)
	{
		int max = 0;
		foreach (UIPanel p in go.GetComponentsInChildren<UIPanel>(true))
		{
			max = Mathf.Max(max, p.depth);
		}
		return max + DepthStep;
	}

	/// <summary>
	/// Sets each panel under window to its own depth in the prefab plus depthOffset; a recycled
	/// window shown again at another offset does not add up offsets.
	/// </summary>
	public static void ResetPanelDepth(GameObject window, int depthOffset)
	{
		foreach (UIPanel p in window.GetComponentsInChildren<UIPanel>(true))
		{
			StrongBox<int> baseDepth;
			if (!baseDepths.TryGetValue(p, out baseDepth))
			{
				baseDepth = new StrongBox<int>(p.depth);
				baseDepths.Add(p, baseDepth);
			}
			p.depth = baseDepth.Value + depthOffset;
		}
	}

	private static readonly ConditionalWeakTable<UIPanel, StrongBox<int>> baseDepths = new ConditionalWeakTable<UIPanel, StrongBox<int>>();
}
