/*
 * Holds one entry's value for a selectable item, with Checked mirroring whether checkObj is active
 * and EnableChecked mirroring btn.isEnabled; setting Value calls DoBindValue, which does nothing
 * here.
 */
using UnityEngine;

public sealed class SelectItemBase<T> : MonoBehaviour {

    public OnClickWrapper onChecked;

    public OnClickWrapper OnClick;

    public GameObject checkObj;

    public UIButton btn;

    private T val = default(T);

    public T Value {
        get {
            return val;
        }
        set {
            val = value;
            DoBindValue(val);
        }
    }

    protected void DoBindValue(T val) {
    }

    public bool EnableChecked {
        get {
            return btn.isEnabled;
        }
        set {
            btn.isEnabled = value;
        }
    }

    public bool Checked
    {
        get
        {
            return checkObj.activeSelf;
        }
        set
        {
            checkObj.SetActive(value);
        }
    }
}
