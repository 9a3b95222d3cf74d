/*
 * Turns the centering script's state into enter, leave, drag and click callbacks for a scrolling
 * grid. Awake connects the script's drag and click hooks to this component. Update polls the
 * centered object each frame. When it differs from the remembered item, Update fires leave for the
 * old item and enter for the new one, then repositions the grid around it and recenters. Every
 * callback field is optional and is skipped when unassigned.
 */
using System;
using UnityEngine;
using LocalUtils;
public sealed class OnCenterItemChanged : MonoBehaviour
{
    private GameObject mCenterItem;
    public MyUIGrid grid;
    public MyUICenterOnChild centerChildScript;
    public UIPanel ScrollPanel;
    public Action<GameObject> onLeaveCenter;
    public Action<GameObject> onEnterCenter;
    public Action<GameObject> onStartDrag;
    public Action onEndDrag;
    public Action<GameObject> onClickCenter;
    
    
    public OnCenterItemChanged()
    {
    }
    
    private void Awake()
    {
        // Awake needs centerChildScript assigned beforehand, and it replaces any hooks that script
        // already had.
        this.centerChildScript.onDragFinished = new Action(this.OnDragFinished);
        this.centerChildScript.onDragStart = new Action(this.OnDragStart);
        this.centerChildScript.onClickCenter = new Action<GameObject>(this.OnClickCenter);
    }

    private void OnClickCenter(GameObject obj)
    {
		if (this.onClickCenter != null)
        {
            this.onClickCenter(obj);
        }
    }

    protected void DoLeaveCenter(GameObject mCenterItem)
    {
		if (this.onLeaveCenter != null)
        {
            this.onLeaveCenter(mCenterItem);
        }
    }

    protected void DoEnterCenter(GameObject mCenterItem)
    {
		if (this.onEnterCenter != null)
        {
            this.onEnterCenter(mCenterItem);
        }
    }

    protected void DoStartDrag()
    {
		if (this.onStartDrag != null)
        {
            this.onStartDrag(this.centerChildScript.centeredObject);
        }
    }

    protected void DoEndDrag()
    {
		if (this.onEndDrag != null)
        {
            this.onEndDrag();
        }
    }

    private void OnDragFinished()
    {
		this.DoEndDrag();
		// A drag that ends on the same item leaves Update seeing no change, so enter is fired
		// again here and the grid is snapped back onto that item.
		if (this.centerChildScript.centeredObject == this.mCenterItem)
		{
			if (this.mCenterItem != null)
			{
				this.DoEnterCenter(this.mCenterItem);
			}
			this.grid.Reposition(this.mCenterItem, false);
			if (this.mCenterItem != null)
			{
				this.centerChildScript.CenterOn(this.mCenterItem.transform);
			}
		}
    }

    private void OnEnable()
    {
        // Cleared so that the first Update after enabling treats the current centered object as
        // new and fires only enter.
        this.mCenterItem = null;
    }
    
    private void Update()
    {
        if (this.centerChildScript.centeredObject != this.mCenterItem)
        {
            if (this.mCenterItem != null)
            {
                this.DoLeaveCenter(this.mCenterItem);
            }
            this.mCenterItem = this.centerChildScript.centeredObject;
            if (this.mCenterItem != null)
            {
                this.DoEnterCenter(this.mCenterItem);
            }
			this.grid.Reposition(this.mCenterItem, false);
            this.centerChildScript.CenterOn(this.mCenterItem.transform);
        }
    }
    

    private void OnDragStart()
    {
        this.DoStartDrag();
    }
}
