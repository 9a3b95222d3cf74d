/*
 * Holds the per-binding state of a HUD title: a first-frame flag, a frame counter and a timestamp.
 * Each frame HudTitle calls ShouldHide and then ShouldUpdatePos, and after a move it reports the
 * applied position through AfterUpdatePos. Subclasses override the virtual hooks for timing,
 * update cadence and value binding.
 */
using UnityEngine;

public class HudTitleBase : MonoBehaviour{
    public int updateFrameCount = 2;

    public bool followTarget = false;

    private int count = 0;

    private float lastTime = 0;

    public float LastTime
    {
        get { return lastTime; }
        set { lastTime = value; }
    }

    private bool isFirst = true;

    public void AfterUpdatePos(Vector3 pos)
    {
        targetPos = pos;
    }


    // 检查之前设定的需要刷新的条件，只会在刷新 UI 时使用
    public bool ShouldHide(Vector3 pos, float time)
    {
        // Never hides on the first frame after a bind or update. After that it hides when the
        // subclass time check fires, or when pos differs from the last applied position beyond a
        // tolerance of 10.
        return !isFirst && (isShouldHide(time - lastTime) || !LocalUtils.Utils.Equals(pos, targetPos, 10f));
    }

	protected virtual bool isShouldHide(float time)
	{
		return false;
	}

    private Vector3 targetPos = Vector3.zero;

    public bool ShouldUpdatePos()
    {
        // The first call returns true and clears isFirst. Later calls move the title only with
        // followTarget and on every updateFrameCount-th call, for example every second frame at 2.
        bool res = isFirst || (followTarget && isShouldUpdate());
        isFirst = false;

        return res;
    }

    protected virtual bool isShouldUpdate()
    {
        count++;
        return count % updateFrameCount == 0;
    }

    public void BindValue(params object[] pars)
    {
        isFirst = true;
        count = 0;
        DoBindValue(pars);
    }

    protected virtual void DoBindValue(params object[] pars) { }

    protected virtual void DoUpdateValue(params object[] pars) { }

    public void UpdateValue(params object[] pars)
    {
        isFirst = true;
        DoUpdateValue(pars);
    }
}
