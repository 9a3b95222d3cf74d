/*
 * Builds a grid of item objects from a list and keeps one value selected, driving
 * CheckedMyGridListItem components directly. UpdateList rebuilds every child from ObjectCache, and
 * BindValue wires each item's click wrapper and sets its mark from checkedValue. A click on an
 * unchecked item goes through OnDetailClickEvent to SetChecked, which re-marks all items and
 * raises OnDetailClick. The grid and centering component are found in Awake, and the centering is
 * initialized on the first Update after that.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public sealed class CheckedMyGridList<T> : MonoBehaviour
{
    public MyUIGrid grid;
    protected List<GameObject> items = new List<GameObject>();
    protected T[] dataValues;
    protected T checkedValue = default(T);
    protected Action<T> onDetailClick;
    protected MyUICenterOnChild onChild;

    void Awake()
    {
        doInit();
    }

    protected void doInit()
    {
        // Takes the first MyUIGrid and the first MyUICenterOnChild among children, inactive ones
        // included; indexing [0] throws when either is absent, so both must exist.
        grid = GetComponentsInChildren<MyUIGrid>(true)[0];
        onChild = GetComponentsInChildren<MyUICenterOnChild>(true)[0];
    }

    public T CheckedValue
    {
        get { return checkedValue; }
        set { SetChecked(value); }
    }

    public T[] Data
    {
        get { return dataValues; }
    }

    public GameObject[] Items
    {
        // Builds a new array on every read, so callers get a snapshot that does not follow later
        // changes to the list.
        get { return items.ToArray(); }
    }

    protected string PrefabName
    {
        get { return string.Empty; }
    }

    protected bool AddEmptyIfNotFull
    {
        get { return false; }
    }

    protected Type ItemType
    {
        get { return typeof(MonoBehaviour); }
    }

    public Action<T> OnDetailClick
    {
        get { return onDetailClick; }
        set { onDetailClick = value; }
    }

    public void UpdateList(List<T> vals)
    {
        // The old children are destroyed and the items list is cleared, so it holds only the
        // items built by this call.
        for(int i = grid.transform.childCount - 1; i >= 0; i--)
        {
            // Object.Destroy takes effect at the end of the frame, so the old children are still
            // under the grid while this call adds the new ones.
            UnityEngine.Object.Destroy(grid.transform.GetChild(i).gameObject);
        }
        items.Clear();

        dataValues = vals.ToArray();

        for(int i = 0; i < vals.Count; i++)
        {
            GameObject obj = SingletonBehaviour<ObjectCache>.instance.CreateObject(PrefabName, true) as GameObject;

            // Adds the ItemType component only when the object does not already have one.
            Component script = obj.GetComponent(ItemType);
            if(script == null)
            {
                obj.AddComponent(ItemType);
            }
            // The object stays inactive while it is parented, scaled, layered and bound, and it is
            // activated only after BindValue.
            obj.SetActive(false);

            obj.transform.parent = grid.transform;
            Transform tf = obj.transform;
            tf.localRotation = Quaternion.Euler(Vector3.zero);
            tf.localScale = Vector3.one;
            NGUITools.SetLayer(tf.gameObject, grid.gameObject.layer);

            items.Add(tf.gameObject);

            BindValue(vals[i], tf.gameObject);
            tf.gameObject.SetActive(true);

            MarkChangedHelper.MarkChanged(tf.gameObject);
        }
    }

    /// <summary>
    /// Rebinds only the first item whose Value equals val, applying the new data in place without
    /// rebuilding the grid.
    /// </summary>
    public void UpdateValue(T val)
    {
        for(int i = 0; i < Items.Length; i++)
        {
            CheckedMyGridListItem<T> script = LocalUtils.Utils.FindInParents<CheckedMyGridListItem<T>>(Items[i]);
            if(script.Value.Equals(val))
            {
                BindValue(val, Items[i]);
                break;
            }
        }
    }

    private void OnDetailClickEvent(GameObject sender)
    {
        CheckedMyGridListItem<T> item = LocalUtils.Utils.FindInParents<CheckedMyGridListItem<T>>(sender);
        if(item.CanClickDetail())
        {
            DoOnDetailClick(item);
        }
    }

    private void SetChecked(T val)
    {
        if(checkedValue == null || !checkedValue.Equals(val))
        {
            for(int i = 0; i < Items.Length; i++)
            {
                CheckedMyGridListItem<T> script = LocalUtils.Utils.FindInParents<CheckedMyGridListItem<T>>(Items[i]);
                if(script.Value.Equals(val))
                {
                    script.Checked = true;
                }
                else
                {
                    script.Checked = false;
                }
            }

            checkedValue = val;
            if(OnDetailClick != null && checkedValue != null)
            {
                OnDetailClick(checkedValue);
            }
        }
    }

    protected void DoOnDetailClick(CheckedMyGridListItem<T> script)
    {
        if(script is CheckedMyGridListItem<T>)
        {
            CheckedMyGridListItem<T> item = (CheckedMyGridListItem<T>)script;
            if(!item.Checked)
            {
                SetChecked(item.Value);
            }
        }
    }

    private bool isFirst = false;
    /// <summary>
    /// The isFirst flag makes InitPosition run once, on the first Update in which onChild is set.
    /// </summary>
    void Update()
    {
        if(!isFirst && onChild != null)
        {
            isFirst = true;
            onChild.InitPosition();
        }
    }

    protected void BindValue(T val, GameObject obj)
    {
        CheckedMyGridListItem<T> item = obj.GetComponent<CheckedMyGridListItem<T>>();
        // The click handler is wired only when the item found a click wrapper in its own setup;
        // items without one cannot be selected by clicking.
        if(item.onDetailClick != null)
        {
            item.onDetailClick.onClick = OnDetailClickEvent;
        }
        item.Value = val;
        if(val.Equals(checkedValue))
        {
            item.Checked = true;
        }
        else
        {
            item.Checked = false;
        }
    }
}
