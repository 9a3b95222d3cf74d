/*
 * Runs a stack-style window system for a Unity UI: one current window, held in uiManager and
 * currentWindow, plus a Windows list of WindowRecord entries for earlier windows, oldest first. A
 * forward transition loads the window prefab through the ObjectCache group and finds or adds its
 * UIManager. The window stays on the NoShow layer while InitShow runs, then is parented under this
 * object and moved to its visible layer before a scale animation plays. After the animation,
 * history is pushed and the current-window fields are swapped; a return pops history and either
 * reactivates the recorded window or reloads it. The public transition methods set isShowingWindow
 * and refuse to start while it is set, and input callbacks reach only the current window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LocalUtils;
using LocalUtils.Animations;

public sealed class UIController : SingletonBehaviour<UIController>
{
    /// <summary>
    /// UIManager of the window now shown. The transition methods replace it only at their very end,
    /// after InitShow and the animation, so until then it still refers to the outgoing window.
    /// </summary>
    [HideInInspector]
    public UIManager uiManager;
    /// <summary>
    /// Name of the root window. LoadMain instantiates it, and whenever a transition lands on it the
    /// history list is emptied.
    /// </summary>
    public string MainWindow = string.Empty;
    /// <summary>
    /// History of earlier windows, oldest at index 0 and newest at the end. DoReturnBack pops from
    /// the end. A record can outlive its object; returning to such a record reloads the window from
    /// the cache.
    /// </summary>
    private List<WindowRecord> Windows;
    /// <summary>
    /// The name, depth offset and layer choice of the current window are copied into a new
    /// WindowRecord when a forward transition pushes history.
    /// </summary>
    private string currentWindow = string.Empty;
    /// <summary>
    /// Cache group that every window prefab is loaded into. Recycle clears this whole group when
    /// InitBehaviour reports NeedSaveMem.
    /// </summary>
    private string groupName = "UIWindow";
    /// <summary>
    /// Length in real-time seconds of the open and back scale animations.
    /// </summary>
    private const float ScaleTime = 0.2f;
    private int currentDepthOffset = 0;
    /// <summary>
    /// These layer indices are looked up by name in Awake. LayerMask.NameToLayer gives -1 for a
    /// layer name that the project does not define.
    /// </summary>
    public static int After3DUILayer;
    public static int Before3DUILayer;
    public static int NoShow;
    /// <summary>
    /// Whether the current window sits on the before-3D layer. It is saved into history so that a
    /// returned-to window gets the same layer again.
    /// </summary>
    private bool before3D;
    /// <summary>
    /// Busy flag. The public transition methods return at once while it is set, and their
    /// completion callbacks clear it. On a path where no UIManager is found, the flag stays set.
    /// </summary>
    private bool isShowingWindow;
    public GameObject UIRoot
    {
        get { return gameObject; }
    }

    /// <summary>
    /// Visits the UIManager of each history record whose object is still a child of UIRoot, in list
    /// order, and then visits the current window. A null callback does nothing.
    /// </summary>
    public void tranverseEachWindow(Action<UIManager> tranverse)
    {
        if (tranverse == null) return;
        foreach (var w in Windows)
        {
            Transform t = UIRoot.transform.FindChild(w.windowName);
            if (t != null)
            {
                UIManager ui = t.GetComponent<UIManager>();
                if (ui != null)
                {
                    tranverse(ui);
                }
            }
        }
        if (uiManager != null)
            tranverse(uiManager);
    }

    /// <summary>
    /// This comparison ignores case, whereas onReConnect compares the exact name "ui_win_start".
    /// </summary>
    private bool isStartWindow(string windowName)
    {
        return windowName.ToLower().Equals("ui_win_start");
    }

    /// <summary>
    /// Walks the history newest first and disables, deactivates and recycles each recorded window
    /// still under UIRoot, except the one that owns uiManager. It then empties the list, including
    /// records whose objects were not found.
    /// </summary>
    private void clearWindow()
    {
        for (int i = Windows.Count - 1; i >= 0; i--)
        {
            Transform trans = FindChild(Windows[i].windowName);
            if (trans != null && trans.gameObject != uiManager.gameObject)
            {
                UIManager um = trans.GetComponent<UIManager>();
                um.dodisable();
                um.deactive();
                Recycle(trans.gameObject);
            }
        }
        Windows.Clear();
    }

    /// <summary>
    /// Replaces the root window and drops all history. It returns at once if the current window
    /// already has that object name, and it does not check isShowingWindow before setting it.
    /// </summary>
    public void ResetMain(string mainWindow, bool before3D = false, Action onFinished = null)
    {
        if (uiManager.gameObject.name.Equals(mainWindow)) return;
        isShowingWindow = true;
        MainWindow = mainWindow;
        // The outgoing manager is captured here because LoadMain reassigns uiManager before the
        // callback below runs.
        UIManager tempUIManager = uiManager;
        SysDelegate.showLoading();
        // For the start window, history is torn down before the load begins. For any other main
        // window, it is torn down only after the new window is up.
        if (isStartWindow(mainWindow))
        {
            clearWindow();
        }
        // This callback is reached only if LoadMain finds a UIManager. On that path the old window
        // is recycled, memory is collected, and the loading indicator and busy flag are released.
        LoadMain(before3D, delegate()
        {
            if (!isStartWindow(mainWindow))
            {
                clearWindow();
            }
            if (tempUIManager != null)
            {                
                Recycle(tempUIManager.gameObject);
            }
            DoGC();            
            if (onFinished != null) onFinished();
            SysDelegate.hideLoading();
            isShowingWindow = false;
        });
    }

    private void SetUILayer(GameObject window, bool before3D)
    {
        if (before3D)
            Utils.SetLayer(window, Before3DUILayer);
        else
        {
            Utils.SetLayer(window, After3DUILayer);
        }
    }

    /// <summary>
    /// If the name contains "ui_win_", the first seven characters are dropped (index 6 plus one);
    /// otherwise the name is returned unchanged. For example, "ui_win_bag" gives "bag".
    /// </summary>
    private string ObjectName(GameObject window)
    {
        string fileName = window.name;
        int ui_win = -1;
        if (fileName.Contains("ui_win_"))
        {
            ui_win = 6;
        }

        if (ui_win >= 0)
        {
            return fileName.Substring(ui_win + 1);
        }
        else
        {
            return fileName;
        }
    }

    /// <summary>
    /// Returns the UIManager already on the object, or adds a component whose type name is
    /// ObjectName plus "UIManager", as resolved by CodeHelper; for example, "ui_win_bag" resolves
    /// to "bagUIManager". It returns null when no such type is found, and each caller then logs an
    /// error and frees the window.
    /// </summary>
    private UIManager checkUIManager(GameObject window)
    {
        UIManager uiManager = window.GetComponent<UIManager>();
        if (uiManager == null)
        {
            string uiManagerName = this.ObjectName(window) + "UIManager";
            Type t = SingletonBehaviour<CodeHelper>.instance.GetType(uiManagerName);
            if (t != null)
            {
                uiManager = window.AddComponent(t) as UIManager;
            }
        }
        return uiManager;
    }

    /// <summary>
    /// Loads MainWindow at depth 0 and makes it current, without pushing any history record.
    /// </summary>
    void LoadMain(bool before3D = false, Action onFinished = null)
    {
        UIManager tempMan = uiManager;
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, delegate()
        {
            GameObject window = SingletonBehaviour<ObjectCache>.instance.CreateObject(MainWindow, false) as GameObject;
            UIManager tempUIManager = checkUIManager(window);

            SetUILayer(window, before3D);
            UIDelegate.ResetPanelDepth(window, 0);
            window.SetActive(true);
            UIDelegate.Reshow(window);
            // The window is kept on NoShow while InitShow runs. The SetUILayer call after InitShow
            // moves it back to its visible layer.
            Utils.SetLayer(window, NoShow);

            if (tempUIManager != null)
            {
                tempUIManager.doactive();
                tempUIManager.InitShow(new object[] { }, delegate()
                {
                    // tempMan was captured when LoadMain was called, so it is the window being
                    // replaced, not whatever uiManager refers to by the time InitShow finishes.
                    if (tempMan != null)
                    {
                        tempMan.dodisable();
                        tempMan.deactive();
                        DoGC();
                    }
                    MakeRelation(window, UIRoot);
                    SetUILayer(window, before3D);
                    UIDelegate.ResetAnchor(window);
                    tempUIManager.ShowUI();
                    tempUIManager.doEnable();
                    // A window can ask for the top window to be re-laid for its depth or to be
                    // hidden. resetTopWindow takes precedence, and neither acts unless a top
                    // window exists.
                    if (tempUIManager.resetTopWindow && SysDelegate.hasTopWindow())
                    {
                        SysDelegate.ShowTopWindowContent(before3D, 0);
                    }
                    else if (tempUIManager.hideTopWindow && SysDelegate.hasTopWindow())
                    {
                        SysDelegate.HideTopWindow();
                    }
                    tempUIManager.AfterEnable();
                    tempUIManager.Show3D();
                    // The current-window state changes only here, so onFinished runs only after a
                    // UIManager was found and InitShow completed.
                    uiManager = tempUIManager;
                    currentWindow = MainWindow;
                    currentDepthOffset = 0;
                    this.before3D = before3D; ;
                    if (onFinished != null) onFinished();
                });
            }
            else
            {
                Debug.LogError("no ui manager");
                Utils.Free(window);
            }
        }, MainWindow);
    }

    #region Ccreate MonoBehaviour

    /// <summary>
    /// Layer indices and the history list are set up here, before Start calls LoadMain, which
    /// relies on both.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        After3DUILayer = LayerMask.NameToLayer("UILayer");
        Before3DUILayer = LayerMask.NameToLayer("BeforeUILayer");
        NoShow = LayerMask.NameToLayer("NoShow");
        Windows = new List<WindowRecord>();
        Windows.Clear();
    }

    /// <summary>
    /// Listens for reconnection, then loads the initial main window on the before-3D layer. This
    /// call goes straight to LoadMain, so isShowingWindow is not set.
    /// </summary>
    void Start()
    {
        MsgCenterT<int>.instance.Subscribe((int)MsgDef.MsgType.ReconnectSuccess, onReConnect);
        LoadMain(true);
    }

    /// <summary>
    /// Acts only if the current window is not the start window: it broadcasts reConnect, clears
    /// status, reloads the config into HttpBehaviour and resets the root to "ui_win_start".
    /// </summary>
    void onReConnect(object obj)
    {
        if (!uiManager.gameObject.name.Equals("ui_win_start"))
        {
            MsgCenterT<int>.instance.Broadcast((int)MsgDef.MsgType.reConnect, null);
            SysDelegate.clearStatus();
            Dictionary<string, object> configMap = SingletonBehaviour<ResourceManager>.instance.LoadConfig();
            // Indexing the config dictionary throws KeyNotFoundException if there is no "LoginURL"
            // entry.
            SingletonBehaviour<HttpBehaviour>.instance.F = (String)configMap["LoginURL"];
            ResetMain("ui_win_start", true);
        }
    }

    #endregion end create

    /// <summary>
    /// Assigning transform.parent keeps the world position. The local position, rotation and scale
    /// are therefore reset afterwards, so the window sits at the root's origin with unit scale.
    /// </summary>
    void MakeRelation(GameObject son, GameObject parent)
    {
        son.transform.parent = parent.transform;
        Transform tf = son.transform;
        tf.localPosition = Vector3.zero;
        tf.localRotation = Quaternion.Euler(Vector3.zero);
        tf.localScale = Vector3.one;
    }

    private void DoGC()
    {
        // Releases the ResourceManager's cached references first, then unloads unused Unity
        // assets, then runs a managed collection.
        SingletonBehaviour<ResourceManager>.instance.GarbageCollect(true);
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    private void Recycle(GameObject obj)
    {
        // SetActive(false) hides the object at once, because Unity's Destroy takes effect only at
        // the end of the frame.
        obj.SetActive(false);
        GameObject.Destroy(obj);
        if (SingletonBehaviour<InitBehaviour>.instance.NeedSaveMem)
            SingletonBehaviour<ObjectCache>.instance.ClearGroup(groupName, false);
        SysDelegate.clearAtlas();
    }

    private Transform FindChild(string name)
    {
        return UIRoot.transform.FindChild(name);
    }

    /// <summary>
    /// Skips records whose object is no longer under UIRoot. Callers pass the same array to
    /// RecycleWindows next, so every window is disabled before any of them is destroyed.
    /// </summary>
    private void DisableWindows(WindowRecord[] winRecs)
    {
        for (int i = 0; i < winRecs.Length; i++)
        {
            Transform t = UIRoot.transform.FindChild(winRecs[i].windowName);
            if (t != null)
            {
                UIManager ui = t.GetComponent<UIManager>();
                ui.dodisable();
                ui.deactive();
            }
        }
    }

    private void RecycleWindows(WindowRecord[] winRecs)
    {
        for (int i = 0; i < winRecs.Length; i++)
        {
            Transform t = UIRoot.transform.FindChild(winRecs[i].windowName);
            if (t != null)
            {
                Recycle(t.gameObject);
            }
        }
    }

    /// <summary>
    /// Shrinks the outgoing window from scale 1 to 0.1 with an ease-in-back curve over ScaleTime of
    /// real time, so Time.timeScale does not affect it. The scale is not restored, because the
    /// window is recycled afterwards. onFinished runs whether or not an animation was played.
    /// </summary>
    IEnumerator DoBackAni(GameObject obj, bool hasAni, Action onFinished)
    {
        if (hasAni)
        {
            Transform trans = obj.transform;
            float fromTime, currTime;
            fromTime = currTime = Time.realtimeSinceStartup;
            float newScale;
            // The null check on the Transform stops the loop if the object is destroyed while the
            // animation runs.
            while (currTime - fromTime < ScaleTime && trans != null)
            {
                // The progress fraction grows from 0 to just below 1; for example, 0.1 s after the
                // start it is 0.1 / 0.2 = 0.5.
                newScale = MyTween.EaseInBack(1, 0.1f, (currTime - fromTime) / ScaleTime);
                trans.localScale = new Vector3(newScale, newScale, newScale);
                yield return null;
                currTime = Time.realtimeSinceStartup;
            }
        }
        onFinished();
    }

    /// <summary>
    /// Pops level records and makes the oldest popped one current. For example, with Windows = [A,
    /// B, C], D current and level 2: winsToDestroy = [C], winRec = B, and Windows becomes [A]. B is
    /// shown, C is disabled and recycled, and D shrinks and is then recycled.
    /// </summary>
    private void DoReturnBack(GameObject sender, int level, Action OnBack = null)
    {
        // The sender must belong to the current window, and level must lie between 1 and the
        // history length. Otherwise the history is left untouched and the busy flag is cleared
        // without calling OnBack.
        if (Utils.FindInParents<UIManager>(sender) == uiManager && Windows.Count >= level && level > 0)
        {
            //retrieve back
            WindowRecord[] winsToDestroy = new WindowRecord[level - 1];
            // The intermediate windows are collected newest first, skipping the record being
            // returned to.
            for (int i = 0; i < level - 1; i++)
            {
                winsToDestroy[i] = Windows[Windows.Count - 1 - i];
            }
            WindowRecord winRec = Windows[Windows.Count - level];
            // History is popped before the target window is confirmed to exist or to load.
            for (int i = 0; i < level; i++)
            {
                Windows.RemoveAt(Windows.Count - 1);
            }
            string name = winRec.windowName;
            Transform trans = FindChild(name);
            // The recorded window's object is gone, because a transition recycled it, so it is
            // rebuilt from the cache.
            if (trans == null)
            {
                //create transform
                SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, delegate()
                {
                    GameObject window = SingletonBehaviour<ObjectCache>.instance.CreateObject(name, false) as GameObject;
                    UIManager tempUIManager = checkUIManager(window);

                    // The depth offset saved in the record is reused, so the window returns to its
                    // former stacking position.
                    UIDelegate.ResetPanelDepth(window, winRec.depthOffset);
                    window.SetActive(true);
                    UIDelegate.Reshow(window);
                    Utils.SetLayer(window, NoShow);

                    if (tempUIManager != null)
                    {
                        SysDelegate.showLoading();
                        tempUIManager.doactive();
                        // The window is initialised with an empty parameter array; the parameters
                        // first passed to it are not replayed.
                        tempUIManager.InitShow(new object[] { }, delegate()
                        {
                            uiManager.dodisable();
                            uiManager.deactive();

                            DisableWindows(winsToDestroy);
                            RecycleWindows(winsToDestroy);

                            MakeRelation(window, UIRoot);
                            SetUILayer(window, winRec.before3D);
                            UIDelegate.ResetAnchor(window);
                            tempUIManager.ShowUI();
                            tempUIManager.doEnable();
                            if (tempUIManager.ShowShadow)
                                SysDelegate.showShadow(winRec.before3D, winRec.depthOffset);
                            SysDelegate.hideLoading();
                            SysDelegate.showLoadCollider();
                            // The back animation plays on the outgoing window, which is then
                            // recycled once it finishes.
                            StartCoroutine(DoBackAni(uiManager.gameObject, uiManager.BackWindowAni, delegate()
                            {
                                // The shadow is hidden only if the window being left had one and
                                // the window being returned to does not.
                                if (!tempUIManager.ShowShadow && uiManager.ShowShadow)
                                {
                                    SysDelegate.hideShadow();
                                }

                                if (tempUIManager.resetTopWindow && SysDelegate.hasTopWindow())
                                {
                                    SysDelegate.ShowTopWindowContent(winRec.before3D, winRec.depthOffset);
                                }
                                else if (tempUIManager.hideTopWindow && SysDelegate.hasTopWindow())
                                {
                                    SysDelegate.HideTopWindow();
                                }
                                tempUIManager.AfterEnable();
                                tempUIManager.Show3D();
                                Recycle(uiManager.gameObject);
                                DoGC();

                                // The state switch comes last, so uiManager refers to the outgoing
                                // window throughout the steps above.
                                uiManager = tempUIManager;
                                currentWindow = name;
                                currentDepthOffset = winRec.depthOffset;
                                this.before3D = winRec.before3D;
                                SysDelegate.hideLoadCollider();
                                if (OnBack != null) OnBack();
                            }));
                        });
                    }
                    else
                    {
                        Debug.LogError("no ui manager");
                        Utils.Free(window);
                    }
                }, name);
            }
            else
            {
                // The recorded window still exists here, because it was only disabled or hidden,
                // so no load is needed.
                uiManager.dodisable();
                uiManager.deactive();
                DisableWindows(winsToDestroy);
                RecycleWindows(winsToDestroy);

                // These are the windows that ShowWindowWithOthersHide hid when it pushed this
                // record; they are reactivated and unhidden together with the target.
                if (winRec.backShowWindows.Count > 0)
                {
                    for (int i = 0; i < winRec.backShowWindows.Count; i++)
                    {
                        Transform t1 = FindChild(winRec.backShowWindows[i]);
                        t1.gameObject.SetActive(true);
                        UIManager u1 = t1.GetComponent<UIManager>();
                        u1.doUnhide();
                        UIDelegate.Reshow(u1.gameObject);
                    }
                }
                bool show = false;
                // A target deactivated by ShowWindowWithOthersHide is reactivated and unhidden; a
                // target that is still active, as ShowWindow leaves it, only has doEnable called.
                if (!trans.gameObject.activeSelf)
                {
                    trans.gameObject.SetActive(true);
                    show = true;
                }
                UIManager oldUIManager = trans.GetComponent<UIManager>();
                oldUIManager.doEnable();
                if (show) oldUIManager.doUnhide();

                if (oldUIManager.ShowShadow)
                    SysDelegate.showShadow(winRec.before3D, winRec.depthOffset);
                SysDelegate.hideLoadCollider();
                StartCoroutine(DoBackAni(uiManager.gameObject, uiManager.BackWindowAni, delegate()
                {
                    if (!oldUIManager.ShowShadow && uiManager.ShowShadow)
                    {
                        SysDelegate.hideShadow();
                    }
                    if (oldUIManager.resetTopWindow && SysDelegate.hasTopWindow())
                    {
                        SysDelegate.ShowTopWindowContent(winRec.before3D, winRec.depthOffset);
                    }
                    else if (oldUIManager.hideTopWindow && SysDelegate.hasTopWindow())
                    {
                        SysDelegate.HideTopWindow();
                    }
                    oldUIManager.AfterEnable();
                    oldUIManager.Show3D();
                    Recycle(uiManager.gameObject);
                    DoGC();

                    uiManager = oldUIManager;
                    currentWindow = name;
                    currentDepthOffset = winRec.depthOffset;
                    this.before3D = winRec.before3D;                 
                    SysDelegate.hideLoadCollider();
                    if (OnBack != null) OnBack();
                }));
            }
        }
        else
        {
            Debug.Log("no window to return back or sender has not the same uimanager");
            isShowingWindow = false;
        }
    }

    /// <summary>
    /// Returns the node's local z plus the smallest result among its children, taken recursively,
    /// with 100 as the ceiling for that minimum. A leaf returns its own z. For example, with root z
    /// 0 and leaf children at -2 and 5, the result is 0 + (-2) = -2.
    /// </summary>
    private float CalcZOffset(Transform trans)
    {
        float zoffset = trans.localPosition.z;
        if (trans.childCount > 0)
        {
            float min = 100;
            foreach (Transform t1 in trans)
            {
                float c1 = CalcZOffset(t1);
                if (min > c1)
                {
                    min = c1;
                }
            }
            return zoffset + min;
        }
        else
        {
            return zoffset;
        }
    }

    /// <summary>
    /// Depth offset for a new window, computed by UIDelegate from the current window's object.
    /// </summary>
    public int CalcDepthOffset()
    {
        return UIDelegate.CalcDepthOffset(this.uiManager.gameObject);
    }


    /// <summary>
    /// Keeps the old window's x and y and places z one unit below its CalcZOffset.
    /// </summary>
    private Vector3 CalcWindowPosition(GameObject oldWindow)
    {
        Vector3 oldPos = oldWindow.transform.localPosition;
        return new Vector3(oldPos.x, oldPos.y, CalcZOffset(oldWindow.transform) - 1);
    }

    /// <summary>
    /// Grows the incoming window from scale 0.1 to 1 with an ease-out-back curve over ScaleTime of
    /// real time, then calls onFinished.
    /// </summary>
    IEnumerator DoAni(GameObject obj, bool hasAni, Action onFinished)
    {
        if (hasAni)
        {
            Transform trans = obj.transform;
            float fromTime, currTime;
            fromTime = currTime = Time.realtimeSinceStartup;
            float newScale;
            while (currTime - fromTime < ScaleTime)
            {
                newScale = MyTween.EaseOutBack(0.1f, 1, (currTime - fromTime) / ScaleTime);
                trans.localScale = new Vector3(newScale, newScale, newScale);
                yield return null;
                currTime = Time.realtimeSinceStartup;
            }
            // The last frame ends just short of full progress, so the scale is forced to exactly 1
            // and the panel is marked changed.
            trans.localScale = new Vector3(1, 1, 1);
            UIDelegate.MarkPanelChanged(obj);
        }
        else
        {
            Transform trans = obj.transform;
            trans.localScale = new Vector3(1, 1, 1);
        }
        onFinished();
    }

    /// <summary>
    /// show window with other windows hide
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="name"></param>
    /// <param name="before3D"></param>
    /// <param name="onFinished"></param>
    public void ShowWindowWithOthersHide(GameObject sender, string name, object[] pars, bool before3D, Action onFinished = null)
    {
        // An empty name falls back to the sender's object name. Asking for the window already
        // shown returns without touching the busy flag.
        if (string.IsNullOrEmpty(name)) name = sender.name;
        if(name == currentWindow)
        {
            return;
        }
        if (isShowingWindow) return;
        isShowingWindow = true;

        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, delegate()
        {
            GameObject window = SingletonBehaviour<ObjectCache>.instance.CreateObject(name, false) as GameObject;
            SetUILayer(window, before3D);
            // The history windows to hide are chosen when the cache callback runs, from records
            // whose objects are children of UIRoot and still active.
            List<UIManager> windowsToHide = new List<UIManager>();
            for (int i = 0; i < Windows.Count; i++)
            {
                Transform t = FindChild(Windows[i].windowName);
                if (t != null && t.gameObject.activeSelf)
                {
                    UIManager ui = t.GetComponent<UIManager>();
                    windowsToHide.Add(ui);
                }
            }
            // The new window's depth offset is taken from the current window.
            int depthOffset = UIDelegate.CalcDepthOffset(this.uiManager.gameObject);
            UIDelegate.ResetPanelDepth(window, depthOffset);
            window.SetActive(true);
            UIDelegate.Reshow(window);
            Utils.SetLayer(window, NoShow);
            UIManager tempUIManager = checkUIManager(window);

            if (tempUIManager != null)
            {
                SysDelegate.showLoading();
                tempUIManager.doactive();
                tempUIManager.InitShow(pars, delegate()
                {
                    // The windows are only marked hidden at this point; they are deactivated after
                    // the animation, so they stay in place while the new window scales in.
                    for (int i = 0; i < windowsToHide.Count; i++)
                    {
                        windowsToHide[i].doHide();
                    }
                    uiManager.dodisable();
                    MakeRelation(window, UIRoot);
                    SetUILayer(window, before3D);
                    UIDelegate.ResetAnchor(window);
                    tempUIManager.ShowUI();
                    tempUIManager.doEnable();
                    SysDelegate.hideLoading();
                    if (tempUIManager.ShowShadow)
                        SysDelegate.showShadow(before3D, depthOffset);
                    else
                    {
                        SysDelegate.hideShadow();
                    }
                    if (tempUIManager.resetTopWindow && SysDelegate.hasTopWindow())
                    {
                        SysDelegate.ShowTopWindowContent(before3D, depthOffset);
                    }
                    else if (tempUIManager.hideTopWindow && SysDelegate.hasTopWindow())
                    {
                        SysDelegate.HideTopWindow();
                    }
                    SysDelegate.showLoadCollider();
                    StartCoroutine(DoAni(tempUIManager.gameObject, tempUIManager.ShowWindowAni, delegate()
                    {
                        tempUIManager.AfterEnable();
                        tempUIManager.Show3D();
                        for (int i = 0; i < windowsToHide.Count; i++)
                        {
                            windowsToHide[i].gameObject.SetActive(false);
                        }
                        uiManager.dodisable();
                        uiManager.doHide();
                        // The outgoing window is deactivated but not recycled, so a return finds
                        // it again with FindChild.
                        uiManager.gameObject.SetActive(false);

                        // The pushed record describes the outgoing window and lists the hidden
                        // windows under backShowWindows.
                        WindowRecord record = new WindowRecord();
                        record.windowName = currentWindow;
                        record.depthOffset = currentDepthOffset;
                        record.before3D = this.before3D;
                        for (int i = 0; i < windowsToHide.Count; i++)
                        {
                            record.backShowWindows.Add(windowsToHide[i].gameObject.name);
                        }
                        Windows.Add(record);
                        currentWindow = name;
                        currentDepthOffset = depthOffset;
                        this.before3D = before3D;
                        uiManager = tempUIManager;
                        // Reaching the main window drops all history, including the record just
                        // pushed.
                        if (currentWindow == MainWindow)
                        {
                            Windows.Clear();
                        }
                        SysDelegate.hideLoadCollider();
                        isShowingWindow = false;
                        if (onFinished != null) onFinished();
                    }));
                });
            }
            else
            {
                Debug.LogError("no ui manager");
                Utils.Free(window);
            }
        }, name);
    }
    
    /// <summary>
    /// Performs a forward transition to an already cached window. destoryOld recycles the outgoing
    /// window. clear also trims history to its oldest record and recycles every recorded window
    /// still under UIRoot.
    /// </summary>
    private void DoTransTo(string name, GameObject sender, object[] pars, bool before3D, bool destoryOld, Action onFinished = null, bool clear = false)
    {
        GameObject window = SingletonBehaviour<ObjectCache>.instance.CreateObject(name, false) as GameObject;
        SetUILayer(window, before3D);
        // This is the number of records to drop when clear is set: all but the oldest, and never
        // negative.
        int tempCount = Windows.Count - 1;
        if (tempCount < 0)
        {
            tempCount = 0;
        }
        // Snapshot of every record, newest first, taken before trimming. It includes the oldest
        // record, whose object is recycled while its record stays, so returning to it goes through
        // the reload path.
        WindowRecord[] winsToDestroy = new WindowRecord[Windows.Count];
        for (int i = 0; i < Windows.Count; i++)
        {
            winsToDestroy[i] = Windows[Windows.Count - 1 - i];
        }
        // For example, with Windows = [M, B], C current and a clear to D: one record is removed,
        // giving [M]. C is not main, so no record for C is pushed, and going back from D leads to
        // M.
        if (clear)
        {
            for (int i = 0; i < tempCount; i++)
            {
                Windows.RemoveAt(Windows.Count - 1);
            }
        }        
        int depthOffset = UIDelegate.CalcDepthOffset(this.uiManager.gameObject);
        UIDelegate.ResetPanelDepth(window, depthOffset);
        window.SetActive(true);
        UIDelegate.Reshow(window);
        Utils.SetLayer(window, NoShow);
        UIManager tempUIManager = checkUIManager(window);

        if (tempUIManager != null)
        {
            SysDelegate.showLoading();
            tempUIManager.doactive();
            tempUIManager.InitShow(pars, delegate()
            {
                uiManager.dodisable();
                // Without destoryOld or clear, the outgoing window is only disabled and stays
                // active under UIRoot.
                if (destoryOld || clear)
                {
                    uiManager.deactive();
                }
                if (clear)
                {
                    DisableWindows(winsToDestroy);
                    RecycleWindows(winsToDestroy);
                }
                MakeRelation(window, UIRoot);
                SetUILayer(window, before3D);
                UIDelegate.ResetAnchor(window);
                tempUIManager.ShowUI();
                tempUIManager.doEnable();
                SysDelegate.hideLoading();
                if (tempUIManager.ShowShadow)
                    SysDelegate.showShadow(before3D, depthOffset);
                else
                {
                    SysDelegate.hideShadow();
                }
                if (tempUIManager.resetTopWindow && SysDelegate.hasTopWindow())
                {
                    SysDelegate.ShowTopWindowContent(before3D, depthOffset);
                }
                else if (tempUIManager.hideTopWindow && SysDelegate.hasTopWindow())
                {
                    SysDelegate.HideTopWindow();
                }
                SysDelegate.showLoadCollider();
                StartCoroutine(DoAni(tempUIManager.gameObject, tempUIManager.ShowWindowAni, delegate()
                {
                    tempUIManager.AfterEnable();
                    tempUIManager.Show3D();

                    // With clear, the outgoing window is recorded only if it is the main window;
                    // otherwise going back skips it.
                    if (!clear || MainWindow.Equals(currentWindow))
                    {
                        WindowRecord record = new WindowRecord();
                        record.windowName = currentWindow;
                        record.depthOffset = currentDepthOffset;
                        record.before3D = this.before3D;
                        Windows.Add(record);
                    }

                    currentWindow = name;
                    currentDepthOffset = depthOffset;
                    this.before3D = before3D;
                    // The outgoing object is recycled only after the new window has finished its
                    // animation.
                    if (destoryOld || clear)
                    {
                        Recycle(uiManager.gameObject);
                        DoGC();
                    }

                    uiManager = tempUIManager;

                    if (currentWindow == MainWindow)
                    {
                        Windows.Clear();
                    }

                    SysDelegate.hideLoadCollider();
                    if (onFinished != null) onFinished();
                }));
            });
        }
        else
        {
            Debug.LogError("no ui manager");
            Utils.Free(window);
        }
    }

    /// <summary>
    /// Resolves the name the same way as ShowWindowWithOthersHide. If it equals the current window,
    /// only the busy flag is cleared and onFinished is not called.
    /// </summary>
    private void TransTo(string windowName, GameObject sender, object[] pars, bool before3D, bool destoryOld, Action onFinished = null, bool clear = false)
    {
        string name = windowName;
        if (string.IsNullOrEmpty(windowName)) name = sender.name;
        if (name != currentWindow)
        {
            // The prefab is loaded into the cache group first; DoTransTo then creates the window
            // from the cache.
            SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, delegate()
            {
                DoTransTo(name, sender, pars, before3D, destoryOld, onFinished, clear);
            }, name);
        }
        else
        {
            isShowingWindow = false;
        }
    }

    /// <summary>
    /// Goes back level steps in history, for example level 2 skips the previous window and returns
    /// to the one before it. It is ignored while a transition runs.
    /// </summary>
    public void ReturnBack(GameObject sender, int level, Action OnBack = null)
    {
        if (isShowingWindow) return;
        isShowingWindow = true;
        DoReturnBack(sender, level, delegate()
        {
            isShowingWindow = false;
            if (OnBack != null) OnBack();
        });
    }

    public void ReturnBack(GameObject sender, Action OnBack = null)
    {
        if (isShowingWindow) return;
        isShowingWindow = true;
        DoReturnBack(sender, 1, delegate()
        {
            isShowingWindow = false;
            if (OnBack != null) OnBack();
        });
    }

    public void ReturnHome()
    {
        if (isShowingWindow) return;
        isShowingWindow = true;
        // Returns to the oldest history record, using the current window's own object as the
        // sender. With empty history, level is 0, so DoReturnBack only clears the flag and does
        // nothing else.
        DoReturnBack(uiManager.gameObject, Windows.Count, delegate()
        {
            isShowingWindow = false;
        });
    }

    public bool IsShowingWindow
    {
        get { return isShowingWindow; }
    }

    /// <summary>
    /// Same as ReturnHome, but the sender must belong to the current window, and OnBackHome runs
    /// after the return finishes.
    /// </summary>
    public void ReturnHome(GameObject sender, Action OnBackHome = null)
    {
        if (isShowingWindow) return;
        isShowingWindow = true;
        DoReturnBack(sender, Windows.Count, delegate()
        {
            isShowingWindow = false;
            if (OnBackHome != null) OnBackHome();
        });
    }

    /// <summary>
    /// Opens a window while leaving the current one disabled but alive under UIRoot, so returning
    /// to it needs no reload.
    /// </summary>
    public void ShowWindow(GameObject sender, string windowName, object[] pars, bool before3D = false, Action onFinished = null)
    {
        if (isShowingWindow) return;
        isShowingWindow = true;
        TransTo(windowName, sender, pars, before3D, false, delegate()
        {
            isShowingWindow = false;
            if (onFinished != null) onFinished();
        });
    }

    /// <summary>
    /// Opens a window and recycles the current one. Its record is still pushed, so returning
    /// rebuilds it from the cache.
    /// </summary>
    public void TransTo(GameObject sender, string windowName, object[] pars, bool before3D = false, Action onFinished = null)
    {
        if (isShowingWindow) return;
        isShowingWindow = true;
        TransTo(windowName, sender, pars, before3D, true, delegate()
        {
            isShowingWindow = false;
            if (onFinished != null) onFinished();
        });

    }

    /// <summary>
    /// Opens a window, recycles the current one and trims history as described in DoTransTo.
    /// </summary>
    public void ChangeWindow(GameObject sender, string windowName, object[] pars, bool before3D = false, Action onFinished = null)
    {
        if (isShowingWindow) return;
        isShowingWindow = true;
        TransTo(windowName, sender, pars, before3D, true, delegate()
        {
            isShowingWindow = false;
            if (onFinished != null) onFinished();
        }, true);
    }

    public float CalcZOffset()
    {
        return CalcZOffset(uiManager.transform);
    }

    /// <summary>
    /// Forwards the event only when Utils.FindInParents gives the current window's UIManager for
    /// the sender, so input from hidden or background windows is dropped. The other input handlers
    /// below follow the same rule.
    /// </summary>
    public void OnSubmit(GameObject sender, string eventName)
    {

        if (Utils.FindInParents<UIManager>(sender) != uiManager)
        {
            return;
        }

        uiManager.OnSubmit(sender, eventName);
    }

    public void OnSelect(GameObject sender, string eventName, bool selected)
    {

        if (Utils.FindInParents<UIManager>(sender) != uiManager)
        {
            return;
        }

        uiManager.OnSelect(sender, eventName, selected);
    }

    public void OnClick(GameObject sender, string eventName)
    {

        if (Utils.FindInParents<UIManager>(sender) != uiManager)
        {
            return;
        }

        uiManager.OnClick(sender, eventName);
    }

    public void OnDoubleClick(GameObject sender, string eventName)
    {

        if (Utils.FindInParents<UIManager>(sender) != uiManager)
        {
            return;
        }
        uiManager.OnDoubleClick(sender, eventName);
    }

    public void OnHover(GameObject sender, string eventName)
    {

        if (Utils.FindInParents<UIManager>(sender) != uiManager)
        {
            return;
        }
        uiManager.OnHover(sender, eventName);
    }

    public void OnLeave(GameObject sender, string eventName)
    {

        if (Utils.FindInParents<UIManager>(sender) != uiManager)
        {
            return;
        }
        uiManager.OnLeave(sender, eventName);
    }

    public void OnPress(GameObject sender, string eventName)
    {

        if (Utils.FindInParents<UIManager>(sender) != uiManager)
        {
            return;
        }
        uiManager.OnPress(sender, eventName);
    }

    public void OnRelease(GameObject sender, string eventName)
    {

        if (Utils.FindInParents<UIManager>(sender) != uiManager)
        {
            return;
        }

        uiManager.OnRelease(sender, eventName);
    }

    public void OnInput(GameObject sender, string eventName, string text)
    {

        if (Utils.FindInParents<UIManager>(sender) != uiManager)
        {
            return;
        }

        uiManager.OnInput(sender, eventName, text);
    }

    public void OnKey(GameObject sender, string eventName, KeyCode keyCode)
    {

        if (Utils.FindInParents<UIManager>(sender) != uiManager)
        {
            return;
        }
        uiManager.OnKey(sender, eventName, keyCode);
    }
}
