/*
 * Grid item that holds a value and a checked mark for CheckedMyGridList. In Awake it takes the
 * first OnClickWrapper from an OnClickContainer as its click source, and the first object from a
 * GameObjectContainer as its mark, when these are present.
 */
using UnityEngine;

public sealed class CheckedMyGridListItem<T> : MonoBehaviour
{
    protected GameObject checkObj;
    protected T val;
    public OnClickWrapper onDetailClick;

    void Awake()
    {
        doInit();
    }

    protected void doInit()
    {
        OnClickContainer oc = GetComponent<OnClickContainer>();
        if(oc != null && oc.onClickWrappers.Count > 0)
        {
            onDetailClick = oc.onClickWrappers[0];
        }

        GameObjectContainer goc = GetComponent<GameObjectContainer>();
        if(goc != null && goc.pars.Count > 0)
        {
            checkObj = goc.pars[0];
        }
    }

    public bool CanClickDetail()
    {
        return true;
    }

    public T Value
    {
        get { return val; }
        set
        {
            val = value;
            DoBindValue(val);
        }
    }

    /// <summary>
    /// The mark is the active state of checkObj. Without checkObj, Checked reads false and setting
    /// it does nothing, and afterCheck is not called either.
    /// </summary>
    public bool Checked
    {
        get
        {
            if(checkObj == null)
            {
                return false;
            }
            return checkObj.activeSelf;
        }
        set
        {
            if(checkObj != null)
            {
                checkObj.SetActive(value);
                afterCheck(value);
            }
        }
    }

    protected void afterCheck(bool isChecked)
    {

    }

    protected void DoBindValue(T val)
    {

    }
}
