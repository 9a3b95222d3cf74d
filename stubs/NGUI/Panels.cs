// Stand-in for the NGUI UI kit: panels and layout (UIPanel, UIScrollView, UIDragScrollView, SpringPanel,
// UIWidgetContainer, UIGrid). A panel's clip region is kept in its local space as NGUI keeps it
// (baseClipRegion centre/size moved by clipOffset); scrolling moves the panel and shifts clipOffset back,
// then calls the scroll view's onMove. A drag moves the scroll view a step a frame, as a finger does.
using UnityEngine;

public class UIPanel : UIRect
{
	public enum RenderQueue { Automatic, StartAt, Explicit }

	public RenderQueue renderQueue = RenderQueue.Automatic;
	public int startingRenderQueue = 3000;
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector4 baseClipRegion = Vector4.zero;
	public Vector2 clipOffset = Vector2.zero;
	[SerializeField] protected int mDepth;
	[SerializeField] protected float mAlpha = 1f;

	public int depth { get { return mDepth; } set { mDepth = value; } }
	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	// Centre (x, y) and size (z, w) of the visible area in the panel's local space.
	public Vector4 finalClipRegion
	{
		get
		{
			Vector2 size = GetViewSize();
			return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, size.x, size.y);
		}
	}

	public Vector2 GetViewSize()
	{
		if (clipping != UIDrawCall.Clipping.None) return new Vector2(baseClipRegion.z, baseClipRegion.w);
		return new Vector2(Screen.width, Screen.height);
	}

	public Vector3[] worldCorners
	{
		get
		{
			Vector4 r = finalClipRegion;
			float x0 = r.x - r.z * 0.5f, y0 = r.y - r.w * 0.5f, x1 = x0 + r.z, y1 = y0 + r.w;
			Transform t = cachedTransform;
			return new Vector3[] { t.TransformPoint(x0, y0, 0f), t.TransformPoint(x0, y1, 0f), t.TransformPoint(x1, y1, 0f), t.TransformPoint(x1, y0, 0f) };
		}
	}

	bool Overlaps(Vector3 min, Vector3 max, float margin)
	{
		if (clipping == UIDrawCall.Clipping.None) return true;
		Vector4 r = finalClipRegion;
		float hx = r.z * 0.5f + margin, hy = r.w * 0.5f + margin;
		return max.x >= r.x - hx && min.x <= r.x + hx && max.y >= r.y - hy && min.y <= r.y + hy;
	}

	public bool IsVisible(Vector3 worldPos, float margin)
	{
		Vector3 p = cachedTransform.InverseTransformPoint(worldPos);
		return Overlaps(p, p, margin);
	}

	public bool IsVisible(UIWidget w, float margin)
	{
		Vector3 min, max;
		LocalBounds(w.cachedTransform, out min, out max);
		return Overlaps(min, max, margin);
	}

	// Bounds, in this panel's local space, of the widgets under root (root's position when there are none).
	public bool LocalBounds(Transform root, out Vector3 min, out Vector3 max)
	{
		min = max = cachedTransform.InverseTransformPoint(root.position);
		bool any = false;
		foreach (UIWidget w in root.GetComponentsInChildren<UIWidget>())
		{
			foreach (Vector3 c in w.worldCorners)
			{
				Vector3 p = cachedTransform.InverseTransformPoint(c);
				if (!any) { min = max = p; any = true; }
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
			}
		}
		return any;
	}

	public Vector3 CalculateConstrainOffset(Vector3 min, Vector3 max)
	{
		Vector4 r = finalClipRegion;
		float minAx = r.x - r.z * 0.5f, maxAx = r.x + r.z * 0.5f, minAy = r.y - r.w * 0.5f, maxAy = r.y + r.w * 0.5f;
		float dx = (max.x - min.x) - r.z, dy = (max.y - min.y) - r.w;
		if (dx > 0f) { minAx -= dx; maxAx += dx; }
		if (dy > 0f) { minAy -= dy; maxAy += dy; }
		Vector3 offset = Vector3.zero;
		if (min.x < minAx) offset.x += minAx - min.x;
		if (max.x > maxAx) offset.x -= max.x - maxAx;
		if (min.y < minAy) offset.y += minAy - min.y;
		if (max.y > maxAy) offset.y -= max.y - maxAy;
		return offset;
	}

	public bool ConstrainTargetToBounds(Transform target, bool immediate)
	{
		Vector3 min, max;
		if (!LocalBounds(target, out min, out max)) return false;
		Vector3 offset = CalculateConstrainOffset(min, max);
		if (offset.sqrMagnitude <= 0f) return false;
		target.localPosition += offset;
		return true;
	}

	public static UIPanel Find(Transform trans, bool createIfMissing, int layer)
	{
		Transform t = trans;
		for (; t != null; t = t.parent)
		{
			UIPanel p = t.GetComponent<UIPanel>();
			if (p != null) return p;
			if (t.parent == null) break;
		}
		if (!createIfMissing || t == null) return null;
		UIPanel panel = t.gameObject.AddComponent<UIPanel>();
		NGUITools.SetLayer(t.gameObject, layer);
		return panel;
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public Vector2 relativePositionOnReset = Vector2.zero;
	public bool disableDragIfFits;
	public OnDragNotification onDrag;
	public OnDragNotification onMove;
	UIPanel mPanel;
	Vector2 mDragLeft;

	public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }
	bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
	bool canMoveVertically { get { return movement != Movement.Horizontal; } }

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		Vector2 co = panel.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		panel.clipOffset = co;
		if (onMove != null) onMove();
	}

	public void ResetPosition()
	{
		if (NGUITools.GetActive(this))
		{
			SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y);
		}
	}

	// x and y from 0 to 1: where the visible area sits over the content, left to right and top to bottom.
	public void SetDragAmount(float x, float y)
	{
		Vector3 min, max;
		if (panel == null || !panel.LocalBounds(transform, out min, out max) || min.x == max.x || min.y == max.y) return;
		Vector4 clip = panel.finalClipRegion;
		float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
		float ox = Mathf.Lerp(min.x + hx, max.x - hx, x);
		float oy = Mathf.Lerp(max.y - hy, min.y + hy, y);
		MoveRelative(new Vector3(canMoveHorizontally ? clip.x - ox : 0f, canMoveVertically ? clip.y - oy : 0f, 0f));
	}

	public void UpdateScrollbars(bool recalculateBounds) { }

	// A finger's drag by delta (UICamera hands it on): the view follows the finger along its movement, at most
	// 20 pixels a frame (onDrag, then onMove, each frame), and springs back within its bounds when let go.
	public void Drag(Vector2 delta)
	{
		mDragLeft = new Vector2(canMoveHorizontally ? delta.x : 0f, canMoveVertically ? delta.y : 0f);
	}

	void Update()
	{
		if (mDragLeft == Vector2.zero) return;
		Vector2 step = Vector2.ClampMagnitude(mDragLeft, 20f);
		mDragLeft -= step;
		if (onDrag != null) onDrag();
		MoveRelative(step);
		if (mDragLeft == Vector2.zero) RestrictWithinBounds(false);
	}

	public bool RestrictWithinBounds(bool instant)
	{
		Vector3 min, max;
		if (panel == null || !panel.LocalBounds(transform, out min, out max)) return false;
		Vector3 constraint = panel.CalculateConstrainOffset(min, max);
		if (!canMoveHorizontally) constraint.x = 0f;
		if (!canMoveVertically) constraint.y = 0f;
		if (constraint.sqrMagnitude <= 1f) return false;
		if (instant) MoveRelative(constraint);
		else SpringPanel.Begin(panel.gameObject, transform.localPosition + constraint, 13f);
		return true;
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

// Moves a panel toward a target local position over frames, keeping its clip region in place.
public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		UIScrollView sv = GetComponent<UIScrollView>();
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * Time.deltaTime));
		if ((after - target).sqrMagnitude < 0.01f) { after = target; enabled = false; }
		if (sv != null) sv.MoveRelative(after - before);
		else transform.localPosition = after;
	}
}

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public bool sortByPos;
	bool mStarted, mReposition, mInitDone;
	UIPanel mPanel;
	UIScrollView mDrag;

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }
	public UIPanel Panel { get { if (!mInitDone) Init(); return mPanel; } }
	public UIScrollView ScrollView { get { if (!mInitDone) Init(); return mDrag; } }

	void Init()
	{
		mInitDone = true;
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		mDrag = NGUITools.FindInParents<UIScrollView>(gameObject);
	}

	void Start()
	{
		if (!mInitDone) Init();
		mStarted = true;
		Reposition();
		enabled = false;
	}

	void Update()
	{
		if (mReposition) Reposition();
		enabled = false;
	}

	// Places the active children on a grid: along the arrangement axis first, maxPerLine to a line
	// (0: one line), x to the right and y downward from the grid's origin.
	public void Reposition()
	{
		if (Application.isPlaying && !mStarted)
		{
			mReposition = true;
			return;
		}
		if (!mInitDone) Init();
		mReposition = false;
		Transform myTrans = transform;
		int x = 0, y = 0;
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!NGUITools.GetActive(t.gameObject) && hideInactive) continue;
			float depth = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ?
				new Vector3(cellWidth * x, -cellHeight * y, depth) :
				new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
		if (mDrag != null)
		{
			mDrag.UpdateScrollbars(true);
			mDrag.RestrictWithinBounds(true);
		}
		else if (mPanel != null) mPanel.ConstrainTargetToBounds(myTrans, true);
	}
}
