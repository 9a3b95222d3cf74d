/*
 * Shows floating HUD text tied to a target. Show stores an anchor (the target Soldier's position,
 * or BattleCamera.instance.B when there is no Soldier), activates the object and lets subclasses
 * fill content. UpdatePos then places it each frame from a start position plus a subclass offset
 * over elapsed time. ShouldHide reports when the subclass asks to hide or the anchor has moved.
 */
using UnityEngine;
using LocalUtils;

public class HudTextItemBase : MonoBehaviour
{

    private float startTime = 0f;
    private Vector3 startPos;
    private Vector3 cameraPos;
    private Soldier soldier;
    private bool isFirst = true;

    public HUDText owner { get; set; }

    public float StartTime
    {
        set { startTime = value; }
        get { return startTime; }
    }

    public void Show(object[] pars)
    {
        if (owner == null || owner.Target == null)
        {
            return;
        };

        soldier = owner.Target.gameObject.GetComponent<Soldier>();
        isFirst = true;

        if (soldier == null)
        {
            cameraPos = BattleCamera.instance.B;
        }
        else
        {
            Vector2 pos = soldier.Position;
            cameraPos = new Vector3(pos.x, pos.y, 0f);
        }

        Utils.SetActive(gameObject, true);
        DoShow(pars);
        RefreshFont();
    }

    public virtual void RefreshFont()
    {
    }

    public void UpdatePos(Vector3 pos, float textOffset, float time)
    {
        // startPos is taken only on the first call after Show, UpdateValue or ShouldHide, since
        // each of these resets isFirst; later calls ignore pos.
        if (isFirst)
        {
            startPos = pos;
        }

        // With startPos (0,1,0), textOffset 0.5 and 0.2s elapsed, the result is (0,1.5,0) plus
        // DoCalcOffset(0.2).
        Vector3 newPos = startPos + new Vector3(0f, textOffset, 0f) + DoCalcOffset(time - startTime);
        transform.localPosition = newPos;
        DoUpdateOthers(time - startTime);
        isFirst = false;
    }

    protected virtual void DoUpdateOthers(float time)
    {

    }

    protected virtual Vector3 DoCalcOffset(float time)
    {
        return Vector3.zero;
    }

    protected virtual bool isShouldHide(float time)
    {
        return false;
    }

    public bool ShouldHide(float time)
    {
        if (owner == null || owner.Target == null)
        {
            return true;
        }

        soldier = owner.Target.gameObject.GetComponent<Soldier>();
        isFirst = true;

        Vector3 changedPos;
        if (soldier == null)
        {
            changedPos = BattleCamera.instance.B;
        }
        else
        {
            Vector2 pos = soldier.Position;
            changedPos = new Vector3(pos.x, pos.y, 0f);
        }

        // The anchor is re-read and compared through Utils.Equals with 2f against the one stored
        // by Show.
        return isShouldHide(time - startTime) || !Utils.Equals(changedPos, cameraPos, 2f);
    }

    public void Hide()
    {
        Utils.SetActive(gameObject, false);
    }

    public void UpdateValue(object[] pars)
    {
        // Refreshes content only; the object is not reactivated and the anchor is kept.
        isFirst = true;
        DoShow(pars);
    }

    protected virtual void DoShow(object[] pars)
    {

    }

    public int depth
    {
        set
        {
            SetDepth(value);
        }
    }

    protected virtual void SetDepth(int val)
    {
    }
}
