/*
 * Clicking this item re-lays the parent MyUIGrid around it and has the parent MyUICenterOnChild
 * center on it. With no MyUICenterOnChild it springs a clipped parent panel to this item instead.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Center Scroll View on Click")]
public sealed class MyUICenterOnClick : MonoBehaviour
{
    UIPanel mPanel;
    MyUICenterOnChild mCenter;
    MyUIGrid grid;
    
    void Start()
    {
        mCenter = NGUITools.FindInParents<MyUICenterOnChild>(gameObject);
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        grid = NGUITools.FindInParents<MyUIGrid>(gameObject);
    }

    public void DoClick()
    {
        OnClick();
    }

    void OnClick()
    {
		if(mCenter != null){
		    if (mCenter.enabled)
		    {
		        // The previously centered object is read before the move, so a click on the item
		        // already centered can be told apart from one that changes the center.
		        GameObject cur = mCenter.centeredObject;
                // rebound is false, so the scroll view is not clamped to its bounds before
                // CenterOn moves it.
                grid.Reposition(this.transform.gameObject, false);
		        mCenter.CenterOn(transform);
                if (this.transform.gameObject == cur)
		        {
		            mCenter.OnClickCenter(cur);
                }
			}
      	}
		else if (mPanel != null && mPanel.clipping != UIDrawCall.Clipping.None)
			SpringPanel.Begin(mPanel.cachedGameObject, mPanel.cachedTransform.InverseTransformPoint(transform.position),6f);
	}
}
