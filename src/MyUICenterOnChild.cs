/*
 * Keeps one child of this object at the centre of the enclosing NGUI scroll view. Init finds the
 * scroll view among the parents and a MyUIGrid on this object, then subscribes OnScrollDrag; every
 * public entry point calls it first. During a drag, each event stores its frame and marks the
 * nearest active child as centred. LateUpdate ends the drag on the first frame without an event
 * and springs that child to the centre.
 */
using System;
using UnityEngine;

/// <summary>
/// 滚动列表居中: 拖动时跟踪离面板中心最近的子项, 松手后把它弹到中心.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Center Scroll View on Child")]
public sealed class MyUICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;

	public Action onDragStart;
	public Action onDragFinished;
	public Action<GameObject> onClickCenter;

	UIScrollView mScrollView;
	MyUIGrid mGrid;
	GameObject mCenteredObject;
	bool mDragging;
	int mLastDragFrame;

	public GameObject centeredObject
	{
		get { return mCenteredObject; }
	}

	void Init()
	{
		// Once a scroll view is found, the search and the subscription are skipped, so
		// OnScrollDrag is added only once. While none is found, every call searches again.
		if (mScrollView != null)
		{
			return;
		}
		mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		mGrid = GetComponent<MyUIGrid>();
		if (mScrollView != null)
		{
			mScrollView.onDrag += OnScrollDrag;
		}
	}

	void OnEnable()
	{
		Init();
	}

	/// <summary>
	/// Centres the nearest child at once, without the spring.
	/// </summary>
	public void InitPosition()
	{
		Init();
		Transform nearest = FindNearest();
		if (nearest == null)
		{
			return;
		}
		if (mGrid != null)
		{
			mGrid.Reposition(nearest.gameObject, false);
		}
		mCenteredObject = nearest.gameObject;
		mScrollView.MoveRelative(-OffsetToCenter(nearest));
	}

	public void Recenter()
	{
		Init();
		Transform nearest = FindNearest();
		if (nearest != null)
		{
			CenterOn(nearest);
		}
	}

	/// <summary>
	/// Springs target to the centre; a child newly centred counts as clicked (onClickCenter).
	/// </summary>
	public void CenterOn(Transform target)
	{
		Init();
		// Computed before the assignment, so the callback fires only for a newly centred child.
		// OnScrollDrag also writes mCenteredObject, so after a drag it fires only if the nearest
		// child changed since the last drag event.
		bool changed = mCenteredObject != target.gameObject;
		mCenteredObject = target.gameObject;
		if (changed)
		{
			OnClickCenter(mCenteredObject);
		}
		if (mScrollView == null)
		{
			return;
		}
		Transform panelTrans = mScrollView.panel.cachedTransform;
		// Spring target is the panel's local position minus the offset. A child 120 units right of
		// centre makes the panel spring to x - 120.
		SpringPanel.Begin(mScrollView.panel.cachedGameObject, panelTrans.localPosition - OffsetToCenter(target), springStrength);
	}

	public void OnClickCenter(GameObject go)
	{
		if (onClickCenter != null)
		{
			onClickCenter(go);
		}
	}

	void OnScrollDrag()
	{
		if (!mDragging)
		{
			mDragging = true;
			if (onDragStart != null)
			{
				onDragStart();
			}
		}
		mLastDragFrame = Time.frameCount;
		Transform nearest = FindNearest();
		if (nearest != null)
		{
			mCenteredObject = nearest.gameObject;
			if (mGrid != null)
			{
				mGrid.RepositionMoving(mCenteredObject);
			}
		}
	}

	/// <summary>
	/// A frame without a drag event ends the drag.
	/// </summary>
	void LateUpdate()
	{
		if (mDragging && Time.frameCount > mLastDragFrame)
		{
			mDragging = false;
			// Recenter runs before onDragFinished, so listeners already see the new centredObject
			// while the spring is still moving.
			Recenter();
			if (onDragFinished != null)
			{
				onDragFinished();
			}
		}
	}

	Vector3 PanelCenter()
	{
		Vector3[] corners = mScrollView.panel.worldCorners;
		return (corners[2] + corners[0]) * 0.5f;
	}

	Transform FindNearest()
	{
		if (mScrollView == null)
		{
			return null;
		}
		Vector3 center = PanelCenter();
		Transform nearest = null;
		float min = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy)
			{
				continue;
			}
			// The squared distance keeps the order without a square root. The strict comparison
			// keeps the earlier child on a tie, and the method returns null when no child is
			// active.
			float d = (t.position - center).sqrMagnitude;
			if (d < min)
			{
				min = d;
				nearest = t;
			}
		}
		return nearest;
	}

	/// <summary>
	/// How far, in the panel's space, target sits from the panel centre along the scroll axis.
	/// </summary>
	Vector3 OffsetToCenter(Transform target)
	{
		Transform panelTrans = mScrollView.panel.cachedTransform;
		Vector3 offset = panelTrans.InverseTransformPoint(target.position) - panelTrans.InverseTransformPoint(PanelCenter());
		if (mScrollView.movement == UIScrollView.Movement.Horizontal)
		{
			// For horizontal movement only x is kept, e.g. (150, 30, 5) becomes (150, 0, 0); any
			// other movement keeps both x and y.
			offset.y = 0f;
		}
		else if (mScrollView.movement == UIScrollView.Movement.Vertical)
		{
			offset.x = 0f;
		}
		offset.z = 0f;
		return offset;
	}
}
