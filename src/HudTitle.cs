/*
 * Places one HUD title above a world target. BindGameObject recycles any old children, builds the
 * title prefab as a child, attaches the requested HudTitleBase subclass and hides the holder.
 * UpdateValue shows the holder again and repositions it at once. Each frame the target's position,
 * with y replaced by a fixed height, is projected through the game camera into viewport space and
 * then through the UI camera. The title component then decides whether to hide or to move.
 */
using UnityEngine;


/// <summary>
/// Hud title.
/// </summary>
public sealed class HudTitle : MonoBehaviour 
{
	/// <summary>
	/// With no target, CalcPos reports not visible and returns a point far off screen.
	/// </summary>
	private Transform target;

	[HideInInspector]
	public Camera gameCamera;
	[HideInInspector]
	public Camera uiCamera;
	
    public bool disableIfInvisible = true;
    private bool mIsVisible;

	private HudTitleBase title;
	private float height;

	private void RecycleChildren()
	{
		var cache = SingletonBehaviour<ObjectCache>.instance;
		// Iterates backwards so the indices stay valid if recycling detaches a child.
		for(var i=transform.childCount-1; i>=0; i--)
		{
			cache.Recycle(transform.GetChild(i).gameObject);
		}
	}

	public void ClearTitle()
	{
		RecycleChildren();
	}

	public void BindGameObject(Camera targetCamera, Camera hudCamera, string title, object[] pars, 
		float height, System.Type itemType)
	{
		this.gameCamera = targetCamera;
		this.uiCamera = hudCamera;
		RecycleChildren();

		var titleObj = SingletonBehaviour<ObjectCache>.instance.CreateObject(title, true) as GameObject;
		LocalUtils.Utils.MakeRelation(titleObj, gameObject, true);
		titleObj.transform.localPosition = Vector3.zero;
		this.title = (titleObj.GetComponent(itemType) ?? titleObj.AddComponent(itemType))
			as HudTitleBase;

		// The holder stays hidden until UpdateValue activates it.
		gameObject.SetActive(false);
		this.title.BindValue(pars);
		this.height = height;
		this.title.LastTime = Time.realtimeSinceStartup;
	}

	public void UpdateValue(params object[] pars)
	{
		if(!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		title.UpdateValue(pars);
		title.LastTime = Time.realtimeSinceStartup;
		Update();
	}

	private Vector3 CalcPos(out bool isVisible)
	{
		if(target == null)
		{
			isVisible = false;
			return new Vector3(-10000, 0, 0);
		}
		var Pos = target.position;
		// Height is an absolute world y, not an offset from the target.
		Pos.y = height;

        var ViewPos = gameCamera.WorldToViewportPoint(Pos);

        isVisible = (Unity45Updater.OrthoGraphic(gameCamera) || ViewPos.z > 0) &&	/** 身体完全不在可视范围内 */
               (!disableIfInvisible || ViewPos.x > 0 && ViewPos.x < 1 && ViewPos.y > 0 && ViewPos.y < 1); /** 中心点不在可视范围内 */
               
        // mIsVisible is only recorded and does not gate drawing here.
        if (mIsVisible != isVisible)
        {
            SetVisible(isVisible);
        }

		var scale = SingletonBehaviour<ScaleManager>.instance.Scale;

		Pos = uiCamera.ViewportToWorldPoint(ViewPos);

        // Divides by the ScaleManager scale and floors to whole units, for example x = 301.7 at
        // scale 2 gives 150.
        Pos.x = (float)Mathf.FloorToInt(Pos.x / scale);
        Pos.y = (float)Mathf.FloorToInt(Pos.y / scale);
        Pos.z = 0;
        return Pos;
	}

	void Update()
    {
        // Update is also called directly from UpdateValue, so this guard covers both paths.
        if (!title.enabled || !title.gameObject.activeInHierarchy)
            return;

		var isVisible = true;
        var Pos = CalcPos(out isVisible);
		var time = Time.realtimeSinceStartup;

        // The hide check wins, and the position only changes when the title allows it.
        if(title.ShouldHide(Pos, time))
        {
            gameObject.SetActive(false);
        }
        else if(title.ShouldUpdatePos())
        {
        	this.gameObject.transform.localPosition = Pos;
            title.AfterUpdatePos(Pos);
        }
    }

    public Transform Target
    {
    	get{return target;}
    	set{target = value;}
    }

    void SetVisible(bool val)
    {
        mIsVisible = val;
        
    }
}
