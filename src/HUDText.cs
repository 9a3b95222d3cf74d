/*
 * Shows floating text items above one target object and paces them so that at most one new item
 * starts every minDt seconds. AddText builds an item from the prefab named in BindGameObject,
 * samples the target's screen position and queues the item. Update moves the head of the queue
 * into the shown list once enough time has passed. It then moves or removes each shown item
 * according to that item's own ShouldHide and UpdatePos. Items are created and recycled through
 * ObjectCache, and the component switches its GameObject on in AddText and off once nothing is
 * shown or waiting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using DebugOption = PlayerHudText.DebugOption;
using Object = UnityEngine.Object;
using LocalUtils;
using UnityEngine;
using ObjType = PlayerHudText.ObjType;
using Debug = UnityEngine.Debug;

/// <summary>
/// Floating text component. Should be created in runtime automatically, no need to manually attach and set up one.
/// </summary>
public sealed class HUDText : MonoBehaviour
{
    /// <summary>
    /// Minimum seconds between two items starting; for example, three AddText calls in one frame
    /// start at about t, t+0.3 and t+0.6.
    /// </summary>
    public const float minDt = 0.3f;

    private Transform target;

    [HideInInspector]
    public Camera gameCamera;

    [HideInInspector]
    public Camera uiCamera;
    public bool disableIfInvisible = true;

    private bool mIsVisible;

    private Vector3 lastPos;
    private int count = 0;
    protected sealed class Entry
    {
        public HudTextItemBase script;
        public object[] pars;
    }

    List<Entry> mList = new System.Collections.Generic.List<Entry>();
    Queue<Entry> waitQueue = new Queue<Entry>();

    void RecycleChildren()
    {
        var objCache = SingletonBehaviour<ObjectCache>.instance;

        for (int i = this.transform.childCount - 1; i >= 0; --i)
        {
            objCache.Recycle(this.transform.GetChild(i).gameObject);
        }
    }

    public void ClearText()
    {
        waitQueue.Clear();
        RecycleChildren();
        mList.Clear();
    }

    public void ClearQueue()
    {
        waitQueue.Clear();
    }

    private string textItemName = "";
    private float height;
    private float TextOffset;

    /// <summary>
    /// Must be called before AddText, because Create returns null while textItemName is empty.
    /// Resetting lastTime to 0 lets the first queued item start on the next Update once Time.time
    /// is at least minDt.
    /// </summary>
    public void BindGameObject(Camera targetCamera, Camera hudCamera, string textName, float height, float textOffset)
    {
        gameCamera = targetCamera;
        uiCamera = hudCamera;

        RecycleChildren();
        waitQueue.Clear();
        mList.Clear();
        textItemName = textName;
        this.height = height;
        TextOffset = textOffset;

        lastTime = 0;
    }

    private Entry Create(Type itemType)
    {
        if (string.IsNullOrEmpty(textItemName))
        {
            return null;
        }

        var ent = new Entry();
        var obj = (GameObject)SingletonBehaviour<ObjectCache>.instance.CreateObject(textItemName, false);
        Utils.MakeRelation(obj, this.gameObject);

        // itemType must derive from HudTextItemBase or the cast throws; a matching component
        // already on the pooled object is reused before a new one is added.
        ent.script = (HudTextItemBase)obj.GetComponent(itemType) ?? (HudTextItemBase)obj.AddComponent(itemType);
        ent.script.owner = this;
        return ent;
    }

    private void Delete(Entry ent)
    {
        mList.Remove(ent);
        SingletonBehaviour<ObjectCache>.instance.Recycle(ent.script.gameObject);
    }

    public void AddText(object[] pars, Type itemType)
    {
        if (!this.enabled)
        {
            return;
        }

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        bool isVisible;
        // The start position is sampled only here, so every shown item follows the target's
        // position as of the latest AddText, not as of each frame.
        startPos = CalcPos(out isVisible);

        var ent = Create(itemType);
        if (ent == null)
        {
            return;
        }
        ent.script.gameObject.transform.localPosition = new Vector3(0f, TextOffset, 0f);
        ent.pars = pars;
        waitQueue.Enqueue(ent);
    }

    float lastTime = 0f;
    Vector3 startPos;

    void Update()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        float currentTime = Time.time;
        if (waitQueue.Count > 0)
        {
            var ent = waitQueue.Peek();

            // Only the head of the queue is checked, so at most one item starts per frame and per
            // minDt interval.
            if (currentTime - lastTime >= minDt)
            {
                lastTime = currentTime;
                ent.script.StartTime = currentTime;
                ent.script.Show(ent.pars);
                ent.pars = null;
                mList.Add(ent);
                waitQueue.Dequeue();
            }
        }

        // Process all active units
        for (int i = mList.Count; i > 0; )
        {
            // Walking backwards keeps the indices valid when Delete removes the current entry from
            // mList.
            var ent = mList[--i];

            if (ent.script.ShouldHide(currentTime))
            {
                // When any shown item expires, every item still waiting is dropped as well.
                ClearQueue();
                Delete(ent);
            }
            else
            {
                ent.script.UpdatePos(startPos, TextOffset, currentTime);
            }
        }

        if (gameObject.activeSelf && mList.Count == 0 && waitQueue.Count==0)
        {
            gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        for (int i = mList.Count; i > 0; )
        {
            var ent = mList[--i];
            if (ent.script != null)
            {
                ent.script.enabled = false;
            }
            else
            {
                // An entry whose script compares equal to null (a destroyed Unity object) is
                // removed; all other entries are only disabled and stay in the list.
                mList.RemoveAt(i);
            }
        }

        waitQueue.Clear();
    }

    Vector3 CalcPos(out bool isVisible)
    {
        // Without a target the point (-1, -1, -1) is used; in both cases its y is then replaced by
        // height.
        Vector3 worldPos = (target != null) ? target.position : new Vector3(-1f, -1f, -1f);
        worldPos.y = height;
        worldPos = gameCamera.WorldToViewportPoint(worldPos);

        // Visible when the camera check passes or the point lies in front of the camera, and, if
        // disableIfInvisible is set, only when the point lies strictly inside the 0..1 viewport on
        // both axes.
        isVisible = (Unity45Updater.OrthoGraphic(gameCamera) || worldPos.z > 0f) &&
                    (!disableIfInvisible || (worldPos.x > 0f && worldPos.x < 1f && worldPos.y > 0f && worldPos.y < 1f));

        if (mIsVisible != isVisible) SetVisible(isVisible);

        float scale = SingletonBehaviour<ScaleManager>.instance.Scale;
        worldPos = uiCamera.ViewportToWorldPoint(worldPos);
        // The UI-space point is divided by the ScaleManager scale and floored; for example, x
        // 123.7 with scale 2 gives 61.
        worldPos.x = Mathf.FloorToInt(worldPos.x / scale);
        worldPos.y = Mathf.FloorToInt(worldPos.y / scale);
        worldPos.z = 0f;
        return worldPos;
    }

    public Transform Target
    {
        set { target = value; }
        get { return target; }
    }

    public int activeCnt
    {
        get { return mList.Count; }
    }

    void Start()
    {
        // Target must be assigned before Start runs; otherwise the component logs an error and
        // disables itself, after which AddText does nothing.
        if (target != null)
        {
            SetVisible(false);
        }
        else
        {
            Debug.LogError("Expected to have 'target' set to a valid transform", this);
            enabled = false;
        }
    }

    void SetVisible(bool val)
    {
        // Only shown entries are toggled here; items still in the queue are not.
        mIsVisible = val;

        for (int i = 0, imax = mList.Count; i < imax; ++i)
        {
            var entry = mList[i];
            GameObject go = entry.script.gameObject;
            go.SetActive(val);
        }
    }
}
