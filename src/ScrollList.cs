/*
 * Keeps a small, recycled pool of item objects under an NGUI UIGrid so a long data array can
 * scroll without one object per entry. UpdateList measures the view (CalcRows), sizes the pool to
 * the visible lines plus bufferCount (CalcCount), and picks a start for the requested index
 * (ResetStart). It then binds or reuses grid children through UpdateValue and shifts them with
 * Move. While the scroll view moves, OnDrag uses CheckDirect to keep startShow on the first shown
 * entry, and MoveForward or MoveBack carries a line of items from one end of the pool to the other
 * and rebinds it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ScrollList<T> : MonoBehaviour
{
    /// <summary>
    /// Extra lines kept beyond the visible ones, so an item is already placed and bound before it
    /// scrolls into view.
    /// </summary>
    public const int bufferCount = 2;

    public UIGrid grid;

    /// <summary>
    /// Data index bound to items[0]; items[k] shows dataValues[startIndex + k], which FetchValue
    /// and the move methods rely on.
    /// </summary>
    protected int startIndex;

    /// <summary>
    /// Data index of the first entry taken as showing; CheckDirect shifts it one line at a time,
    /// and the gap startShow - startIndex decides when MoveForward or MoveBack recycles.
    /// </summary>
    private int startShow;

    /// <summary>
    /// Number of pooled item objects, set by CalcCount and never more than the data length.
    /// </summary>
    private int count;

    /// <summary>
    /// Visible lines along the scroll axis, rounded up so a partly shown line counts; set by
    /// CalcRows.
    /// </summary>
    private int cnt;

    /// <summary>
    /// The same measure rounded to nearest; ResetStart compares it with cnt to tell whether the
    /// view ends on a partial line.
    /// </summary>
    private int normalCnt;

    /// <summary>
    /// Pooled items in data order, which after recycling need not match the grid's child order.
    /// </summary>
    protected List<GameObject> items = new List<GameObject>();

    /// <summary>
    /// Result of CheckDirect: Forward when the first shown entry has scrolled out, Back when the
    /// one before it has scrolled in.
    /// </summary>
    public enum DragDirect { Forward, Back, None }

    void Awake()
    {
        
    }

    /// <summary>
    /// UpdateList calls this before any measurement, so at least one UIGrid, active or not, must
    /// sit under this object.
    /// </summary>
    protected virtual void Init()
    {
        grid = this.GetComponentsInChildren<UIGrid>(true)[0];
    }

    /// <summary>
    /// Null until the first UpdateList; Add and Remove return early while it is null.
    /// </summary>
    protected T[] dataValues;

    public T[] Data {
        get {
            return dataValues;
        }
    }

    /// <summary>
    /// Builds a new array from the pool on every read.
    /// </summary>
    public GameObject[] Items
    {
        get
        {
            return items.ToArray();
        }
    }

    /// <summary>
    /// With maxPerLine 0 the grid is one line scrolling along its arrangement; with maxPerLine set,
    /// a Horizontal grid fills rows and scrolls vertically and a Vertical grid fills columns and
    /// scrolls horizontally, hence the swapped axes. Example: view height 500 and cellHeight 120
    /// give 4.17, so cnt = 5 and normalCnt = 4.
    /// </summary>
    int CalcRows()
    {
        cnt = 0;
        normalCnt = 0;
        var panelSize = grid.Panel.GetViewSize();
        if (grid.maxPerLine == 0)
        {
            if (grid.arrangement == UIGrid.Arrangement.Horizontal)
            {
                cnt = Mathf.CeilToInt(panelSize.x / grid.cellWidth);
                normalCnt = Mathf.RoundToInt(panelSize.x / grid.cellWidth);
            }
            else
            {
                cnt = Mathf.CeilToInt(panelSize.y / grid.cellHeight);
                normalCnt = Mathf.RoundToInt(panelSize.y / grid.cellHeight);
            }
        }
        else
        {
            if (grid.arrangement == UIGrid.Arrangement.Horizontal)
            {
                cnt = Mathf.CeilToInt(panelSize.y / grid.cellHeight);
                normalCnt = Mathf.RoundToInt(panelSize.y / grid.cellHeight);
            }
            else
            {
                cnt = Mathf.CeilToInt(panelSize.x / grid.cellWidth);
                normalCnt = Mathf.RoundToInt(panelSize.x / grid.cellWidth);
            }
        }

        return cnt;
    }

    /// <summary>
    /// Reads cnt, so CalcRows must run first. Example: cnt 5 and maxPerLine 3 give (5 + 2) * 3 = 21
    /// objects, but with only 10 entries the pool is 10.
    /// </summary>
    int CalcCount()
    {
        //计算创建数量
        int c;
        if (grid.maxPerLine == 0)
        {
            c = cnt + bufferCount;
        }
        else
        {
            c = (cnt + bufferCount) * grid.maxPerLine;
        }
        var dataLen = dataValues.Length;
        return (dataLen <= c) ? dataLen : c;
    }

    /// <summary>
    /// Hook run at the start of each array rebuild, before dataValues is replaced; subclasses reset
    /// per-list state here.
    /// </summary>
    protected virtual void InitUpdateList()
    {

    }

    /// <summary>
    /// Chooses startIndex and startShow so the requested index shows near the top and returns how
    /// many leading pool items stay hidden for Move to shift out. The pool normally starts two
    /// entries before index, leaving one hidden buffer item above it.
    /// </summary>
    int ResetStart(int index)
    {
        //修正初始位置和摆放索引
        int hideCount = 0;
        var dataLen = dataValues.Length;

        if (dataLen > count && index > 1)
        {
            // When the pool would run past the end it is pinned to the last count entries. Example
            // with 20 entries and count 7: index 10 gives startIndex 8, startShow 9, hideCount 1;
            // index 18 gives startIndex 13, startShow 15, hideCount 2.
            if (index - 2 + count > dataLen)
            {
                //尾部显示剩余不足
                if (dataLen - index <= count - bufferCount)
                {
                    startIndex = dataLen - count;
                    startShow = startIndex + bufferCount;
                    hideCount = bufferCount;
                }
                else {
                    startIndex = dataLen - count;
                    startShow = index - 2;
                    hideCount = startShow - startIndex;
                }
                
            }
            else
            {
                startIndex = index - 2;
                startShow = index - 1;
                hideCount = 1;
            }
        }
        else if (count > dataLen && index > 1)
        {
            startIndex = 0;
            if (index < count - dataLen)
            {
                startShow = index - 1;
            }                
            else {
                startShow = count - dataLen;
            }
            hideCount = startShow - startIndex;
        }
        else
        {
            //设置默认起始和显示点
            startIndex = 0;
            startShow = 0;
        }

        // Multi-column grids snap both indices down to the start of their line so only whole lines
        // are hidden. Example: maxPerLine 3 turns startIndex 8 and startShow 9 into 6 and 9, so
        // hideCount becomes 3.
        if (grid.maxPerLine != 0)
        {
            startIndex = startIndex / grid.maxPerLine * grid.maxPerLine;
            startShow = startShow / grid.maxPerLine * grid.maxPerLine;
            hideCount = startShow - startIndex;
        }

        // Jumping to the last entry while the view ends on a partial line (normalCnt < cnt) hides
        // one more leading item.
        if (index == dataLen - 1 && index > 0 && normalCnt < cnt && Data.Length > normalCnt)
        {
            hideCount += 1;
        }

        return hideCount;
    }

    /// <summary>
    /// Shifts every pooled item back by the hidden amount so the first shown item lands at the grid
    /// origin; multi-column grids move by whole lines, hideCount / maxPerLine. Example: cellWidth
    /// 100 and hideCount 2 on a horizontal line move each item 200 to the left.
    /// </summary>
    void Move(int hideCount)
    {
        for (int i = 0; i < items.Count; i++)
        {
            var pos = items[i].transform.localPosition;
            if (grid.maxPerLine == 0)
            {
                if (grid.arrangement == UIGrid.Arrangement.Horizontal)
                {
                    items[i].transform.localPosition = new Vector3(pos.x - grid.cellWidth * hideCount, pos.y, pos.z);
                }else
                {
                    items[i].transform.localPosition = new Vector3(pos.x, pos.y + grid.cellHeight * hideCount, pos.z);
                }
            }
            else {
                int g = hideCount / grid.maxPerLine;
                if (grid.arrangement == UIGrid.Arrangement.Vertical)
                {
                    items[i].transform.localPosition = new Vector3(pos.x - grid.cellWidth * g, pos.y, pos.z);
                }
                else
                {
                    items[i].transform.localPosition = new Vector3(pos.x, pos.y + grid.cellHeight * g, pos.z);
                }
            }
        }
    }

    /// <summary>
    /// Placeholder used to pad the data when AddEmptyIfNotFull is true; default(T) unless
    /// overridden.
    /// </summary>
    protected virtual T CreateEmptyItem()
    {
        return default(T);
    }

    #region 内部列表
    /// <summary>
    /// Public entry: clamps a negative index to 0, finds the grid and, when AddEmptyIfNotFull is
    /// set, appends CreateEmptyItem values to the caller's own list before rebuilding from it.
    /// </summary>
    public void UpdateList(List<T> vals, int index = 0) {
        if (index < 0)
        {
            index = 0;
        }
        Init();
        // Number of lines that fit, rounded to nearest, along the same axis CalcRows uses.
        int y = 0;
        var panelSize = grid.Panel.GetViewSize();
        if (grid.maxPerLine == 0)
        {

            if (grid.arrangement == UIGrid.Arrangement.Horizontal)
            {
                y = Mathf.RoundToInt(panelSize.x / grid.cellWidth);
            }
            else
            {
                y = Mathf.RoundToInt(panelSize.y / grid.cellHeight);
            }
        }
        else
        {
            if (grid.arrangement == UIGrid.Arrangement.Horizontal)
            {
                y = Mathf.RoundToInt(panelSize.y / grid.cellHeight);
            }
            else
            {
                y = Mathf.RoundToInt(panelSize.x / grid.cellWidth);
            }
        }
        if (this.AddEmptyIfNotFull)
        {
            // Fewer values than a full view are padded to fill it. Example: 4 lines of 3 make 12
            // slots, so 7 values get 5 placeholders.
            var maxItem = y * (grid.maxPerLine != 0 ? grid.maxPerLine : 1);
            if (vals.Count < maxItem)
            {
                var startIndex = vals.Count;
                for (int i = startIndex; i < maxItem; i++)
                {
                    var value = CreateEmptyItem();
                    vals.Add(value);
                }
            }
            else {
                // With at least a full view, only the last line is completed. Example: 14 values
                // with 3 per line leave a remainder of 2, so 1 placeholder is added.
                int lineMaxCount = grid.maxPerLine != 0 ? grid.maxPerLine : 1;
                int gridMod = vals.Count % lineMaxCount;
                if (gridMod != 0)
                {
                    int toAddCount = lineMaxCount - gridMod;
                    for (int i = 0; i < toAddCount; i++)
                    {
                        var value = CreateEmptyItem();
                        vals.Add(value);
                    }
                }
            }
        }
        UpdateList(vals.ToArray(), index);
    }

    /// <summary>
    /// Rebuild path shared with Add and Remove, which call it directly and so skip Init and
    /// padding.
    /// </summary>
    void UpdateList(T[] vals, int index = 0)
    {
        // Lets the grid's own layout skip the hidden leading items.
        grid.hideInactive = true;
        InitUpdateList();

        dataValues = vals;
       
        // Every scroll-view move runs OnDrag, which drives the recycling.
        grid.ScrollView.onMove = OnDrag;

        CalcRows();

        count = CalcCount();
        // Dragging is turned off when the visible lines can hold every entry. Example: cnt 5,
        // maxPerLine 3 and 14 entries give 15 >= 14.
        grid.ScrollView.disableDragIfFits = cnt * (grid.maxPerLine != 0 ? grid.maxPerLine : 1) >= dataValues.Length;
        UpdatePosition(index);
    }

    /// <summary>
    /// Rebinds the pool from the start ResetStart picks: surplus grid children go back to the
    /// cache, items is rebuilt in data order because UpdateValue appends to it, and the first
    /// hideCount entries are bound but left inactive before Move shifts everything.
    /// </summary>
    protected void UpdatePosition(int index)
    {
        int hideCount = ResetStart(index);

        ClearRedundant(count);

        items.Clear();
        int j = 0;
        // Each entry gets slot i - startIndex, from 0 to count - 1, which UpdateValue uses both as
        // the grid child index and as the layout position.
        for (int i = this.startIndex; i < startIndex + count; i++)
        {
            if (j < hideCount)
            {
                j++;
                UpdateValue(dataValues[i], i - this.startIndex, false);
            }
            else
            {
                UpdateValue(dataValues[i], i - this.startIndex, true);
            }
        }
        Move(hideCount);
    }

    /// <summary>
    /// Add and Remove call this only while the object is active in the hierarchy.
    /// </summary>
    public void Reposition() {
        grid.ScrollView.ResetPosition();
        grid.Reposition();
    }

    //清除多余pool数据
    private void ClearRedundant(int count)
    {
        // Works from the last child down, since each child detached with parent = null shifts the
        // indices after it; position and scale are reset before the object goes back to the
        // ObjectCache pool.
        var pool = SingletonBehaviour<ObjectCache>.instance;
        if (grid.transform.childCount > count)
        {
            for (int i = grid.transform.childCount - 1; i >= count; i--)
            {
                var del = grid.transform.GetChild(i);
                del.localPosition = Vector3.zero;
                del.localScale = Vector3.one;
                pool.Recycle(del.gameObject);
                del.parent = null;
            }
        }
    }
    #endregion

    /// <summary>
    /// Prefab name passed to ObjectCache.CreateObject when UpdateValue needs a new item.
    /// </summary>
    protected virtual string PrefabName
    {
        get { return string.Empty; }
    }

    /// <summary>
    /// When true, UpdateList pads the data to fill the view or to complete the last line.
    /// </summary>
    protected virtual bool AddEmptyIfNotFull
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Component type UpdateValue adds to each new item that lacks it.
    /// </summary>
    protected virtual Type ItemType
    {
        get {
            return typeof(MonoBehaviour);
        }
    }

    /// <summary>
    /// Reuses the grid child at slot index if one exists, otherwise takes a new object from
    /// ObjectCache and parents it under the grid; then lays it out, binds val and sets its active
    /// state.
    /// </summary>
    void UpdateValue(T val, int index, bool show)
    {
        grid.hideInactive = true;
        Transform temp = null;

        if (grid.transform.childCount > index)
        {
            temp = grid.transform.GetChild(index);
        }

        if (temp == null)
        {
            //创建对象
            var obj = SingletonBehaviour<ObjectCache>.instance.CreateObject(PrefabName, true) as GameObject;
            Component item = obj.GetComponent(ItemType);
            if (item == null) {
                obj.AddComponent(ItemType);
            }
            obj.SetActive(false);
            obj.transform.parent = grid.transform;
            temp = obj.transform;
        }

        if (grid.maxPerLine == 0)
        {
            if (grid.arrangement == UIGrid.Arrangement.Horizontal)
            {
                temp.localPosition = new Vector3(index * grid.cellWidth, 0, 0);
            }
            else
            {
                temp.localPosition = new Vector3(0, -index * grid.cellHeight, 0);
            }
        }
        else {
            // Multi-column layout centres each line on the origin. Example: maxPerLine 3 and
            // cellWidth 100 put columns at x = -100, 0 and 100, with row r at y = -r * cellHeight.
            var row = index / grid.maxPerLine;
            var col = index % grid.maxPerLine;
            if (grid.arrangement == UIGrid.Arrangement.Horizontal)
            {
                temp.localPosition = new Vector3((-(grid.maxPerLine - 1) * grid.cellWidth) / 2 + col * grid.cellWidth, -row * grid.cellHeight, 0);
            }
            else {
                // In a Vertical grid each line is a column at x = row * cellWidth, its entries
                // going down from (maxPerLine - 1) * cellHeight / 2.
                temp.localPosition = new Vector3(row * grid.cellWidth, ((grid.maxPerLine - 1) * grid.cellHeight) / 2 - col * grid.cellHeight, 0);
            }
        }

        
        temp.localRotation = Quaternion.Euler(Vector3.zero);
        temp.localScale = Vector3.one;

        NGUITools.SetLayer(temp.gameObject, grid.gameObject.layer);
        items.Add(temp.gameObject);
        BindValue(val, temp.gameObject);
        temp.gameObject.SetActive(show);
        MarkChangedHelper.MarkChanged(temp.gameObject);
    }

    protected virtual void BindValue(T val, GameObject obj)
    {

    }

    /// <summary>
    /// Maps a pooled object back to its data through its place in items; an object not in the pool
    /// gives default(T).
    /// </summary>
    protected T FetchValue(GameObject obj) {
        var index = items.IndexOf(obj);
        if (index < 0) return default(T);
        return dataValues[startIndex + index];
    }

    /// <summary>
    /// When the whole data set fits in the pool there is nothing to recycle.
    /// </summary>
    void OnDrag()
    {
        if (dataValues.Length <= count)
        {
            return;
        }

        var direct = CheckDirect();
        if (direct == DragDirect.Forward)
        {
            MoveForward();
        }
        else if (direct == DragDirect.Back)
        {
            MoveBack();
        }
    }

    /// <summary>
    /// Moves startShow by at most one line per call. Back wins if an item lies before startShow and
    /// the one just above it is visible again; otherwise Forward applies if the item at startShow
    /// is no longer visible. Slots are clamped into the pool in single-line mode and range-checked
    /// in multi-column mode.
    /// </summary>
    DragDirect CheckDirect()
    {
        var direct = DragDirect.None;
        if (startShow > startIndex)
        {
            if (grid.maxPerLine == 0)
            {
                int checkShow = startShow - 1 - startIndex;
                if (checkShow < 0)
                {
                    checkShow = 0;
                }
                else if (checkShow >= items.Count)
                {
                    checkShow = items.Count - 1;
                }
                if (IsVisible(items[checkShow]))
                {
                    startShow -= 1;
                    direct = DragDirect.Back;
                }
            }
            else
            {
                int checkShow = startShow - grid.maxPerLine - startIndex;
                if (checkShow >= 0 && checkShow < items.Count)
                {
                    if (IsVisible(items[checkShow]))
                    {
                        startShow -= grid.maxPerLine;
                        direct = DragDirect.Back;
                    }
                }
            }
        }

        if (direct == DragDirect.None)
        {
            if (grid.maxPerLine == 0)
            {
                int checkShow = startShow - startIndex;
                if (checkShow < 0)
                {
                    checkShow = 0;
                }
                else if (checkShow >= items.Count)
                {
                    checkShow = items.Count - 1;
                }
                if (!IsVisible(items[checkShow]))
                {
                    startShow += 1;
                    direct = DragDirect.Forward;
                }
            }
            else
            {
                if (startShow - startIndex < count)
                {
                    if (!IsVisible(items[startShow - startIndex]))
                    {
                        startShow += grid.maxPerLine;
                        direct = DragDirect.Forward;
                    }
                }
            }
        }
        return direct;
    }

    /// <summary>
    /// Recycles from the front once more than one line of pool lies above startShow and data
    /// remains past the pool: items[0] jumps count cells forward, is rebound to
    /// dataValues[startIndex + count] and goes to the end. Example: count 7 and cellWidth 100 move
    /// an item at x = 0 to x = 700.
    /// </summary>
    void MoveForward()
    {
        if (grid.maxPerLine == 0)
        {
            if (startShow - startIndex > 1 && (startIndex + count) < dataValues.Length)
            {
                var item = items[0];
                items.RemoveAt(0);
                var pos = item.transform.localPosition;

                if (grid.arrangement == UIGrid.Arrangement.Horizontal)
                {
                    pos = new Vector3(pos.x + count * grid.cellWidth, pos.y, pos.z);
                }
                else
                {
                    pos = new Vector3(pos.x, pos.y - count * grid.cellHeight, pos.z);
                }
                item.transform.localPosition = pos;
                items.Add(item);
                BindValue(dataValues[startIndex + count], item);
                item.SetActive(true);
                MarkChangedHelper.MarkChanged(item);
                startIndex += 1;
            }
        }
        else {
            if (startShow - startIndex > 1 * grid.maxPerLine && (startIndex + count) < dataValues.Length)
            {
                // Moves a whole line, or only what is left of the data. Example: 23 entries,
                // maxPerLine 3, count 21 and startIndex 0: 0 + 21 + 3 is not below 23, so 2 items
                // move.
                int moveCount = 0;
                if (startIndex + count + grid.maxPerLine < dataValues.Length)
                {
                    moveCount = grid.maxPerLine;
                }
                else {
                    moveCount = dataValues.Length - (startIndex + count);
                }
                // Lines in the pool, the distance each recycled item travels; count 21 with 3 per
                // line gives 7.
                int r = count / grid.maxPerLine;

                for (int i = 0; i < moveCount; i++)
                {
                    var item = items[0];
                    items.RemoveAt(0);
                    var pos = item.transform.localPosition;

                    if (grid.arrangement == UIGrid.Arrangement.Vertical)
                    {
                        pos = new Vector3(pos.x + r * grid.cellWidth, pos.y, pos.z);
                    }
                    else
                    {
                        pos = new Vector3(pos.x, pos.y - r * grid.cellHeight, pos.z);
                    }
                    item.transform.localPosition = pos;
                    items.Add(item);
                    BindValue(dataValues[startIndex + count], item);
                    item.SetActive(true);
                    MarkChangedHelper.MarkChanged(item);
                    startIndex += 1;
                }
            }
        }
    }

    /// <summary>
    /// Mirror of MoveForward: once no pooled item lies above startShow and earlier data exists, the
    /// last item jumps count cells back, is rebound to dataValues[startIndex - 1] and is inserted
    /// at the front.
    /// </summary>
    void MoveBack()
    {
        if (grid.maxPerLine == 0)
        {
            if (startShow - startIndex < 1 && startIndex > 0)
            {
                var item = items[items.Count - 1];
                items.RemoveAt(items.Count - 1);
                var pos = item.transform.localPosition;
                if (grid.arrangement == UIGrid.Arrangement.Horizontal)
                {
                    pos = new Vector3(pos.x - count * grid.cellWidth, pos.y, pos.z);
                }
                else
                {
                    pos = new Vector3(pos.x, pos.y + count * grid.cellHeight, pos.z);
                }
                item.transform.localPosition = pos;
                items.Insert(0, item);
                BindValue(dataValues[startIndex - 1], item);
                item.SetActive(true);
                MarkChangedHelper.MarkChanged(item);
                startIndex -= 1;
            }
        }
        else {
            if (startShow - startIndex < 1 * grid.maxPerLine && startIndex > 0)
            {
                int moveCount = 0;
                // A startIndex off a line boundary moves back only its remainder. Example:
                // startIndex 2 with maxPerLine 3 moves 2 items, back to 0.
                if (startIndex % grid.maxPerLine == 0)
                {
                    moveCount = grid.maxPerLine;
                }
                else {
                    moveCount = startIndex % grid.maxPerLine;
                }
                int r = count / grid.maxPerLine;

                for (int i = 0; i < moveCount; i++)
                {
                    var item = items[items.Count - 1];
                    items.RemoveAt(items.Count - 1);
                    var pos = item.transform.localPosition;
                    if (grid.arrangement == UIGrid.Arrangement.Vertical)
                    {
                        pos = new Vector3(pos.x - r * grid.cellWidth, pos.y, pos.z);
                    }
                    else
                    {
                        pos = new Vector3(pos.x, pos.y + r * grid.cellHeight, pos.z);
                    }
                    item.transform.localPosition = pos;
                    items.Insert(0, item);
                    BindValue(dataValues[startIndex - 1], item);
                    item.SetActive(true);
                    MarkChangedHelper.MarkChanged(item);
                    startIndex -= 1;
                }
            }
        }
    }

    /// <summary>
    /// Activates an inactive object before testing, so a leading item hidden by UpdatePosition
    /// turns active once CheckDirect examines it. The object counts as visible if any of its
    /// widgets, inactive ones included, passes the panel's test.
    /// </summary>
    protected bool IsVisible(GameObject obj)
    {
        if (!obj.activeInHierarchy)
        {
            obj.SetActive(true);
        }
        UIPanel panel = grid.Panel;
        UIWidget[] widgets = obj.GetComponentsInChildren<UIWidget>(true);
        foreach (UIWidget w in widgets)
        {
            if (panel.IsVisible(w, 5f))
            {
                return true;
            }
        }
        return false;
    }

    protected virtual void BeforeRemove(T val)
    {

    }

    /// <summary>
    /// Drops every entry equal to val, not just the first, then rebuilds at startShow, stepped back
    /// one when it now lies past the end; BeforeRemove sees val before the data changes.
    /// </summary>
    public void Remove(T val) {
        if (dataValues == null)
        {
            return;
        }

        BeforeRemove(val);

        List<T> vals = new List<T>();
        for (int i = 0; i < dataValues.Length; i++)
        {
            if (!dataValues[i].Equals(val))
            {
                vals.Add(dataValues[i]);
            }
        }
        dataValues = vals.ToArray();

        if (startShow >= dataValues.Length)
        {
            startShow -= 1;
        }

        UpdateList(dataValues, startShow);
        if (gameObject.activeInHierarchy)
        {
            Reposition();
        }
    }

    /// <summary>
    /// Appends val at the end but rebuilds at index, 0 by default, so the view goes to the top
    /// unless a position is given; AfterAdd runs after the rebuild.
    /// </summary>
    public void Add(T val, int index = 0) {
        if (dataValues == null)
        {
            return;
        }
        List<T> vals = new List<T>();
        for (int i = 0; i < dataValues.Length; i++)
        {
            vals.Add(dataValues[i]);
        }
        vals.Add(val);
        dataValues = vals.ToArray();
        UpdateList(dataValues, index);
        if (gameObject.activeInHierarchy)
        {
            Reposition();
        }
        AfterAdd(val);
    }

    protected virtual void AfterAdd(T val) {
    }
}
