/*
 * Lays out its children along the parent scroll view's axis and scales each one by how far its
 * index is from a chosen center child. Two scale rules exist. CalcScale gives a settled layout and
 * is used by the public Reposition. CalcMovingScale is used by RepositionMoving during a drag and
 * blends the center child and one neighbor by the center's distance from the panel center. Both
 * feed the private Reposition, which places the children end to end through DoRePosition and the
 * shared lastSize, then may shift each one across the axis by posDelta per index step. While
 * playing, calls made before Start only set mReposition.
 */
using UnityEngine;
using LocalUtils;

#region
[AddComponentMenu("NGUI/Interaction/MyGrid")]
public sealed class MyUIGrid : UIWidgetContainer
{
    private bool mStarted;
    private bool mReposition;
    private UIPanel mPanel;
    private UIScrollView mDrag;
    private bool mInitDone;
    /// <summary>
    /// Scaled axis size of the last placed child. DoRePosition reads and overwrites it, so every
    /// pass resets it to zero before the first child.
    /// </summary>
    private float lastSize;
    public bool hideInactive = true;
    /// <summary>
    /// Extra gap per child index along the axis. It is also added to the center collider size to
    /// form the size unit used for distance.
    /// </summary>
    public float space = 10;
    /// <summary>
    /// Scale of the center child. startScale applies to its direct neighbors, and each further step
    /// multiplies by scaleRate; with 1 and 0.9, a child three steps away gets 0.9 squared, 0.81.
    /// </summary>
    public float centerScale = 2.0f;
    public float startScale = 1.0f;
    public float scaleRate = 0.9f;
	/// <summary>
	/// Cross-axis offset per index step from the center child. When Utils.IsZero reports it as zero
	/// under tolerance 1, the cross-axis pass is skipped.
	/// </summary>
	public float posDelta = 50;
    
    
    
    /// <summary>
    /// Setting true flags a layout and enables the component so the next Update performs it;
    /// setting false does nothing.
    /// </summary>
    public bool repositionNow
    {
        set
        {
            if (value)
            {
                mReposition = true;
                enabled = true;
            }
        }
    }

    public UIScrollView ScrollView
    {
        get
        {
            // The scroll view is looked up lazily, so this can be read before Start.
            if (!mInitDone) Init();
            return mDrag;
        }
    }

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

    /// <summary>
    /// At most one pending layout runs, then the component disables itself until something such as
    /// repositionNow enables it again.
    /// </summary>
    void Update()
    {
        if (mReposition)
        {
            Reposition();
        }
        enabled = false;
    }

    public static int SortByName(Transform a, Transform b)
    {
        return string.Compare(a.name, b.name);
    }

    /// <summary>
    /// Hidden inactive children return x unchanged. space is multiplied by the child index i, so
    /// they still count toward the gaps. Horizontal example with space 10: child 0 with collider
    /// width 100 at scale 2 gives x 100 at position 100; child 1 at width 100 and scale 1 gives x
    /// 100+(200+100)/2=250 at position 260. The vertical branch subtracts, so children run
    /// downward. Each child needs a BoxCollider.
    /// </summary>
    private float DoRePosition(Transform t, float x, int i, float scale)
    {
        if (!NGUITools.GetActive(t.gameObject) && hideInactive)
        {
            return x;
        }
        float z = t.localPosition.z;
        float s = 0;

        t.localScale = new Vector3(scale, scale, 1);
        if (mDrag.movement == UIScrollView.Movement.Horizontal)
        {
            s = scale * t.GetComponent<BoxCollider>().size.x;
            x += (lastSize + s) / 2;
            t.localPosition = new Vector3(x + space * i, 0, z);
        }
        else
        {
            s = scale * t.GetComponent<BoxCollider>().size.y;
            x -= (lastSize + s) / 2;
            t.localPosition = new Vector3(0, x - space * i, z);
        }
        lastSize = s;
        return x;
    }

    private delegate float CalcScaleEvent(int i, int centerPos, int count, float dis, float size);
    /// <summary>
    /// With no center child (centerPos -1), every child gets 1. Otherwise the center child shrinks
    /// linearly from centerScale at dis 0 toward startScale at |dis| equal to size. The first child
    /// pushed past +1, or the last past -1, stays at full centerScale. The neighbor on the side the
    /// center moved grows by the same amount. Example with startScale 1, centerScale 2, size 110,
    /// dis 55: the center and the neighbor both get 1.5.
    /// </summary>
    private float CalcMovingScale(int i, int centerPos, int count, float dis, float size)
    {
        if (centerPos < 0)
        {
            return 1.0f;
        }
        float scale = 1.0f;
        if (i == centerPos)
        {
            if (centerPos == 0 && dis > 1 || centerPos == count - 1 && dis < -1)
            {
                scale = centerScale;
            }
            else
            {
                scale = startScale + (centerScale - startScale) * (size - Mathf.Abs(dis)) / size;
            }
        }
        else if ((dis > 1 && i == centerPos - 1) || (dis < -1 && i == centerPos + 1))
        {
            scale = startScale + (centerScale - startScale) * Mathf.Abs(dis) / size;
        }
        else
        {
            scale = startScale * Mathf.Pow(scaleRate, Mathf.Abs(i - centerPos) - 1);
        }
        return scale;
    }

    /// <summary>
    /// Settled rule: dis and size are ignored, and no center child gives 1 for all.
    /// </summary>
    private float CalcScale(int i, int centerPos, int count, float dis, float size)
    {
        float scale = 1.0f;
        if (centerPos < 0)
        {
            scale = 1.0f;
        }
        else if (i == centerPos)
        {
            scale = centerScale;
        }
        else
        {
            scale = startScale * Mathf.Pow(scaleRate, Mathf.Abs(i - centerPos) - 1);
        }
        return scale;
    }

	Vector3 CalcPanelCenter ()
	{
		// Corners 0 and 2 are opposite corners, so their midpoint is the panel's world center.
		Vector3[] corners = mDrag.panel.worldCorners;
		Vector3 center = (corners[2] + corners[0]) * 0.5f;
		return center;
	}

    private void MarkChanged(GameObject mCenterItem)
    {
        // Every widget under the item is marked changed so its geometry is rebuilt after its
        // transform and scale change.
        UIWidget[] widgets = mCenterItem.GetComponentsInChildren<UIWidget>();
        foreach (UIWidget widget in widgets)
        {
            widget.MarkAsChanged();
        }
    }

    private void MarkAllChanged()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            MarkChanged(transform.GetChild(i).gameObject);
        }
    }

    private void Reposition(CalcScaleEvent calcScale, bool isFinishedMove, GameObject centerObject, bool rebound)
    {
        // Only while playing and before Start is the layout deferred; editor calls such as the
        // context menu run at once.
        if (Application.isPlaying && !mStarted)
        {
            mReposition = true;
            return;
        }
        if (!mInitDone) Init();
        mReposition = false;


        // Cache the transform
        Transform myTrans = transform;
        // Index of centerObject among the children, or -1 when it is null or not a child. -1 makes
        // both scale rules return 1.
        int i = -1;
        for (int j = 0; j < myTrans.childCount; j++)
        {
            if (myTrans.GetChild(j).gameObject == centerObject)
            {
                i = j;
                break;
            }
        }

        if (mDrag.movement == UIScrollView.Movement.Horizontal)
        {
            float x = 0;
            lastSize = 0;
            float dis = 0;
            float size = 0;

            var panelCenter = CalcPanelCenter();
            // Without a center object, dis and size stay 0. The scale rules never divide by size
            // because i is -1.
            if (centerObject != null)
            {
                // dis is converted from world units into the grid's local units, matching size,
                // which is the collider's local size plus space.
                dis = (centerObject.transform.position.x - panelCenter.x) / myTrans.lossyScale.x;
                size = centerObject.GetComponent<BoxCollider>().size.x + space;
            }
            int cnt = myTrans.childCount;
            for (int j = 0; j < cnt; j++)
            {
                Transform t = myTrans.GetChild(j);
                float scale = calcScale(j, i, cnt, dis, size);
                x = DoRePosition(t, x, j, scale);
            }

            //Start 滚动居中
			if (centerObject != null && !Utils.IsZero(posDelta, 1f)) {
				// h is the center child's unscaled cross-axis size. y is the settled base: for the
				// center child at dis 0, result is -centerScale*h/2, and adding half its scaled
				// height, centerScale*h/2, puts it at 0.
				float h = centerObject.GetComponent<BoxCollider> ().size.y;
				float y = -centerScale * h / 2 + dis * posDelta / size;

				for (int j = 0; j < myTrans.childCount; j++) {
					Transform t = myTrans.GetChild (j);
					float result = 0;
					// While moving, each child's offset follows its actual distance from the panel
					// center in size units, divided by its own lossyScale.x. After the move it
					// steps by index: with posDelta 50, each index step from the center raises
					// result by 50.
					if (!isFinishedMove) {
						result = -centerScale * h / 2 + Mathf.Abs (t.position.x - panelCenter.x) * posDelta / (t.lossyScale.x * size);
					} else {
						result = y + posDelta * Mathf.Abs(j - i);
                           
					}

					// Adding half the child's scaled height means result marks where a height
					// centered on the pivot would begin.
					float delta = t.localScale.y * t.GetComponent<BoxCollider> ().size.y;
					t.localPosition = new Vector3 (t.localPosition.x, result + delta/2, t.localPosition.z);
				}
			}
			//End            
        }
        else
        {
            // Vertical mirror of the branch above: lays out along y and then shifts children along
            // x.
            float y = 0;
            lastSize = 0;
            float dis = 0;
            float size = 0;
            var panelCenter = CalcPanelCenter();
            if (centerObject != null)
            {
                dis = (centerObject.transform.position.y - panelCenter.y) / myTrans.lossyScale.y;
                size = centerObject.GetComponent<BoxCollider>().size.y + space;
            }
            for (int j = 0, cnt = myTrans.childCount; j < cnt; j++)
            {
                Transform t = myTrans.GetChild(j);
                float scale = calcScale(j, i, cnt, dis, size);
                y = DoRePosition(t, y, j, scale);
            }
            //Start 滚动居中
			if (centerObject != null && !Utils.IsZero(posDelta, 1f)) {
				// Here h is the center child's unscaled width, and the offset is applied to x.
				float h = centerObject.GetComponent<BoxCollider> ().size.x;
				float x = -centerScale * h / 2 + dis * posDelta / size;
				for (int j = 0; j < myTrans.childCount; j++) {
					Transform t = myTrans.GetChild (j);
					float result = 0;
					if (!isFinishedMove) {
						result = -centerScale * h / 2 + Mathf.Abs (t.position.y - panelCenter.y) * posDelta / (t.lossyScale.y * size);
					} else {
						result = x + posDelta * Mathf.Abs(j - i);
					}

					float delta = t.localScale.x * t.GetComponent<BoxCollider> ().size.x;
					t.localPosition = new Vector3 (result + delta/2, t.localPosition.y, t.localPosition.z);
				}
			}
			//End
        }
        // Runs after all transforms are final, so the rebuilt widgets use the new scales and
        // positions.
        MarkAllChanged();
        // Re-wrap the content of the scroll view
        if (rebound)
        {
            // When the scroll view exists, its scrollbars are updated and it is clamped back
            // within bounds; only without one is the panel's constraint used.
            if (mDrag != null)
            {
                mDrag.UpdateScrollbars(true);
                mDrag.RestrictWithinBounds(true);
            }
            else if (mPanel != null) mPanel.ConstrainTargetToBounds(myTrans, true);
        }
    }

    /// <summary>
    /// Drag-time layout: uses interpolated scales and distance-based offsets without rebound, so
    /// the scroll position is left alone.
    /// </summary>
    public void RepositionMoving(GameObject centerObject)
    {
        Reposition(CalcMovingScale, false, centerObject, false);
    }
    
    [ContextMenu("Execute")]
    public void Reposition(GameObject centerObject = null, bool rebound = true)
    {
        Reposition(CalcScale, true, centerObject, rebound);
    }

    public delegate void OnReposition();
}
#endregion
