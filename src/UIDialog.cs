/*
 * Runs a scripted conversation panel that shows one TalkItem line at a time, with the speaker's 3D
 * model drawn by a separate orthographic camera. The keyed Debate overload checks a saved flag and
 * the DialogManager content. The array overload then gathers the distinct talker names, loads and
 * instantiates their models through ObjectCache, and starts the DoTalk coroutine. DoTalk polls
 * each frame, and when index moves past lastIndex it calls ShowDialog, which installs the callback
 * that screen and skip clicks invoke. The dialog finishes on a skip or after the last line:
 * isFinished is set a frame later, then the camera, panel and models are torn down and the
 * caller's callback runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     	对话
/// </summary>
public sealed class UIDialog : SingletonBehaviour<UIDialog>
{
    /// <summary>
    ///     	对话面板的资源组名称，主要用于管理资源
    /// </summary>
    private const string groupName = "Dialog3D";

    /// <summary>
    /// Text and name labels for the three speaker panels, taken by position from UILabelContainer
    /// in Awake.
    /// </summary>
    private UILabel selfText;
    private UILabel enemyText;
    private UILabel meText;
    private UILabel selfName;
    private UILabel enemyName;
    private UILabel meName;

    /// <summary>
    /// A screen click moves to the next line; the three skip buttons end the dialog.
    /// </summary>
    private OnClickWrapper screenClick;
    private OnClickWrapper selfSkipClick;
    private OnClickWrapper enemySkipClick;
    private OnClickWrapper meSkipClick;

    /// <summary>
    /// Panels for the self speaker, the enemy speaker and the me or narration layout; DoShow
    /// activates one of them for each line.
    /// </summary>
    private GameObject self;
    private GameObject enemy;
    private GameObject me;

    /// <summary>
    /// InitObj parents the speaking model under self3DRoot or enemy3DRoot, and DoShow turns
    /// background 180 degrees about Y for self lines.
    /// </summary>
    private GameObject self3DRoot;
    private GameObject enemy3DRoot;
    private GameObject background;

    /// <summary>
    ///     	对话过程中的点击回调
    /// </summary>
    /// <param name="skip">If set to <c>true</c> 是点击跳过.</param>
    private Action<bool> clickBack;

    /// <summary>
    ///     	记录了当前对话了几条
    /// </summary>
    private int index;

    /// <summary>
    ///     	对话的内容
    /// </summary>
    private TalkItem[] talkItems;

    /// <summary>
    ///     	记录了模型的加载情况
    /// </summary>
    private Dictionary<string, GameObject> gameObjs = new Dictionary<string, GameObject>();

    /// <summary>
    ///     	这是渲染3D对话人物的摄像机
    /// </summary>
    private GameObject camera3D;

    /// <summary>
    /// Index of the line last shown. Starting at -1 makes it differ from index 0, so DoTalk shows
    /// the first line on its first pass.
    /// </summary>
    private int lastIndex = -1;

    /// <summary>
    /// True while no dialog is running. Talk only starts when it is true, and DoFinish sets it back
    /// one frame after the end.
    /// </summary>
    private bool isFinished = true;

    /// <summary>
    /// Fills the fields by fixed positions in the prefab's container lists, so the order of entries
    /// in those lists must match these indices, and a shorter list throws here. It ends with Hide
    /// so the panel starts invisible.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<OnClickWrapper> onescripName = GetComponent<OnClickContainer>().onClickWrappers;
        List<GameObject> parent = GetComponent<GameObjectContainer>().pars;
        selfText = labels[0];
        enemyText = labels[1];
        meText = labels[2];
        selfName = labels[3];
        enemyName = labels[4];
        meName = labels[5];
        screenClick = onescripName[0];
        selfSkipClick = onescripName[1];
        enemySkipClick = onescripName[2];
        meSkipClick = onescripName[3];
        self = parent[0];
        enemy = parent[1];
        me = parent[2];
        self3DRoot = parent[3];
        enemy3DRoot = parent[4];
        background = parent[5];

        // Screen clicks report false, meaning next line, and every skip button reports true to the
        // current clickBack.
        screenClick.onClick = OnScreenClick;
        selfSkipClick.onClick = OnSkipClick;
        enemySkipClick.onClick = OnSkipClick;
        meSkipClick.onClick = OnSkipClick;
        Hide();
    }

    /// <summary>
    ///     	初始化（或者叫创建）摄像机
    /// </summary>
    private void InitCamera()
    {
        // Created once per dialog; DoTalk destroys it and resets the field when the dialog ends.
        if (camera3D == null)
        {
            camera3D = new GameObject("DialogCam");
            Camera caml = camera3D.AddComponent<Camera>();
            // Clearing only depth draws the models over whatever earlier cameras rendered. Depth 6
            // sets its order among cameras, and the culling mask limits it to the Dialog3D layer
            // that LoadCachedResource puts the models on.
            caml.clearFlags = CameraClearFlags.Depth;
            caml.depth = 6;
            caml.cullingMask = (1 << LayerManager.Dialog3DLayer);
            caml.farClipPlane = 500;
            // With an orthographic camera, a negative near plane also keeps objects up to 500
            // units behind the camera position in view.
            caml.nearClipPlane = -500;
            caml.orthographic = true;
            camera3D.AddComponent<InitCamera>();
        }
    }

    /// <summary>
    /// 是否是否正在播放动画
    /// </summary>
    public Boolean isDialoging { 
        get{
            // True from the moment Talk starts a dialog until the frame after it finishes.
            return !isFinished;
        }
    }

    /// <summary>
    ///     	辩论
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="onFinished">On finished.</param>
    public void Debate(string key, Action initDebate, Action onFinished, string playerWuJiang = "", bool redialog = false)
    {
        // A saved per-key flag marks a debate as already seen; redialog ignores it so the content
        // plays again.
        bool isDebated = LocalPlayerData.GetBool(key, false);
        if (redialog)
        {
            isDebated = false;
        }
        // 如果已经辩论过了，直接执行结束逻辑
        if (isDebated)
        {
            if (onFinished != null)
            {
                onFinished();
            }
            return;
        }

        // 查找资源是否有对话，如果资源不存在，直接执行结束逻辑
        TalkItem[] talks = SingletonScriptable<DialogManager>.instance.CheckDebateContent(key);
        // With no lines for the key the flag is not saved, so the check repeats on the next call.
        if (talks.Length > 0)
        {
            // Lines whose Talker is "player", in any letter case, get the supplied character name,
            // so the later model lookup and title use that name.
            if (!string.IsNullOrEmpty(playerWuJiang))
            { 
                for (int i = 0; i < talks.Length; i++)
                {
                    if (talks[i].Talker.ToLower().Equals("player"))
                    {
                        talks[i].Talker = playerWuJiang;
                    }
                }
            }
            // initDebate runs only when there is content to play, before any models start loading.
            if (initDebate != null)
            {
                initDebate();
            }
            // 辩论
            SingletonBehaviour<UIDialog>.instance.Debate(talks, () =>
            {
                // The seen flag is saved only when the dialog ends, whether by skip or by the last
                // line. The call goes through the singleton instance's array overload.
                LocalPlayerData.SetBool(key, true);
                if (onFinished != null)
                {
                    onFinished();
                }
            });
        }
        else
        {
            if (onFinished != null)
            {
                onFinished();
            }
        }
    }


  public void clearDebateStatus()
  {
    // Delegates entirely to the DialogManager singleton.
    SingletonScriptable<DialogManager>.instance.clearDebateStatus();
  }

    /// <summary>
    ///     	开始进入对话
    /// </summary>
    /// <param name="items">Items.</param>
    /// <param name="onFinished">On finished.</param>
    public void Debate(TalkItem[] items, Action onFinished)
    {
        // An empty array returns at once and onFinished is never called, unlike in the keyed
        // overload.
        if (items.Length == 0)
        {
            return;
        }

        // Collects each non-empty talker once, e.g. talkers A, B, A and an empty one give [A, B],
        // so each model is loaded and created a single time.
        List<string> names = new List<string>();
        for (int i = 0; i < items.Length; i++)
        {
            if (string.IsNullOrEmpty(items[i].Talker))
            {
                continue;
            }

            if (!names.Contains(items[i].Talker))
            {
                names.Add(items[i].Talker);
            }
        }
        
        // Lines start only inside the cache callback, after the models exist.
        LoadCachedResource(() =>
        {
            Talk(items, () =>
            {
                onFinished();
            });
        }, names.ToArray());
    }

    /// <summary>
    ///     	读取对话文本
    /// </summary>
    /// <param name="items">Items.</param>
    /// <param name="onFinished">On finished.</param>
    private void Talk(TalkItem[] items, Action onFinished)
    {
        // If a dialog is already running, the call does nothing, so the new items and their
        // onFinished are dropped.
        if (isFinished)
        {
            this.talkItems = items;
            this.index = 0;
            // Resetting lastIndex to -1 makes DoTalk show item 0.
            this.lastIndex = -1;
            isFinished = false;
            StartCoroutine(DoTalk(onFinished));
        }
    }

    /// <summary>
    ///     	对话结束执行
    /// </summary>
    /// <returns>The finish.</returns>
    private IEnumerator DoFinish()
    {
        // Waits one frame before setting isFinished, so DoTalk's loop leaves on a later frame than
        // the click.
        yield return null;
        isFinished = true;
    }

    /// <summary>
    ///     	对话
    /// </summary>
    /// <param name="onFinished">On finished.</param>
    private IEnumerator DoTalk(Action onFinished)
    {
        InitCamera(); // 初始化摄像机

        InitShow(); // 初始化显示
        // Example with three lines: item 0 shows, a screen click raises index to 1 and the next
        // frame shows item 1. A click on item 2 raises index to 3, which reaches the length and
        // starts DoFinish. A skip click starts DoFinish at once.
        while (!isFinished)
        {
            // 1. 只有有新还是呢内容出现时，才会显示内容
            if (lastIndex != index && index < talkItems.Length)
            {
                // 2. 执行显示
                TalkItem talkItem = talkItems[index];
                // Recording lastIndex before showing keeps the same line from being shown again on
                // the following frames while the dialog waits for a click.
                lastIndex = index;
                ShowDialog(talkItem.Talker, talkItem.DType, talkItem.Content, (isSkip) =>
                {
                    if (isSkip == true)
                    {
                        // 跳过对话
                        StartCoroutine(DoFinish());
                    }
                    else
                    {
                        index++; // +1后如果index大于数组长度，将结束对话
                        if (index >= talkItems.Length)
                        {
                            StartCoroutine(DoFinish());
                        }
                    }
                });
            }
            // Yielding each frame lets the wait for clicks run without blocking the game.
            yield return 0;
        }

        // Camera, panel and models are torn down before onFinished runs, so a callback that starts
        // a new dialog finds isFinished true and an empty model table.
        if (camera3D != null)
        {
            GameObject.Destroy(camera3D);
            camera3D = null;
        }
        Hide(); // 隐藏对话面板
        DestroyResource(); // 删除创建的模型
        onFinished.Invoke(); // 执行结束
        yield break;
    }

    /// <summary>
    ///     	点击屏幕之后
    /// </summary>
    /// <param name="sender">Sender.</param>
    private void OnScreenClick(GameObject sender)
    {
        // clickBack is the closure that ShowDialog installed for the current line.
        clickBack(false);
    }

    /// <summary>
    ///     	点击跳过按钮
    /// </summary>
    /// <param name="sender">Sender.</param>
    private void OnSkipClick(GameObject sender)
    {
        clickBack(true);
    }

    /// <summary>
    /// Parents the model with the given local rotation and scale and places it first at x -100 with
    /// pos's y and z. It plays the stand animation, then moves the model to pos after one frame.
    /// </summary>
    private IEnumerator InitObj(GameObject obj, GameObject parent, Vector3 pos, Vector3 rotate, Vector3 scale)
    {
        Vector3 orgPos = new Vector3(
                             -100,
                             pos.y,
                             pos.z
                         );
        obj.transform.parent = parent.transform;
        obj.transform.localPosition = orgPos;
        obj.transform.localRotation = Quaternion.Euler(rotate);
        obj.transform.localScale = scale;
        obj.SetActive(true);
        // obj.name was set to the talker name in LoadCachedResource, so LoadAni reads that actor's
        // stand action.
        string[] animations = this.LoadAni(obj.name);
        AnimationBehaviour ani = ModelWrapper.BindAni(obj, 1, animations[0], 0.1f);
        // Scales playback by the inverse of Time.timeScale, e.g. timeScale 2 gives 0.5, and uses 1
        // when timeScale is 0.
        float curTimeScale = Time.timeScale != 0 ? (1 / Time.timeScale) : 1;
        ani.Play(1, false, false, curTimeScale);
        ani.A(3.3333333f); 
        yield return null;
        obj.transform.localPosition = pos;
    }

    private void AddAsset(string actionName, string fxName, List<string> assets)
    {
        // Both names are added only when actionName is non-empty.
        if (!string.IsNullOrEmpty(actionName))
        {
            AssetHelper.AddAsset(assets, actionName);
            AssetHelper.AddAsset(assets, fxName);
        }
    }

    private string[] LoadAni(string characterName)
    {
        // Looks up the actor's job in the actor table, opens that job's state table and returns a
        // one-element array holding the adjusted full name of its stand action.
        IResTable charactorTable = ResTableContainer.Get("actor");
        string job = charactorTable.Get(characterName, "job");
        string fullName = ResTableFullNameWrapper.GetJobStateTblName(job);
        IResTable jobStateTable = ResTableContainer.Get(fullName);
        string[] requires = new string[1];
        requires[0] = jobStateTable.Get("actionFullName", "stand");
        requires[0] = ResTableFullNameWrapper.AjustActionFullName(requires[0]);
        return requires;
    }


    private void AniAsset(string characterName, List<string> assets)
    {
        string[] resource = this.LoadAni(characterName);
        AddAsset(resource[0], null, assets);
    }

    private bool HasMode(string charactor)
    {
        // Only talkers listed in the actor table get a model; others still speak, with the raw
        // talker string as their title.
        IResTable charactorTable = ResTableContainer.Get("actor");
        return charactorTable.HasKey(charactor);
    }

    /// <summary>
    ///     	加载模型资源
    /// </summary>
    /// <param name="onFinished">On finished.</param>
    private void LoadCachedResource(Action onFinished, params string[] names)
    {
        // The first pass lists the model and stand-animation assets of each talker that has an
        // actor entry, skipping empty names.
        List<string> assets = new List<string>();
        for (int i = 0; i < names.Length; ++i)
        {
            if (string.IsNullOrEmpty(names[i]))
            {
                continue; // 为了解决它的加载问题，不得已加上这个e 
            }
            if (this.HasMode(names[i]))
            {
                ModelWrapper.PrepareResOfModel(names[i], assets, false);
                AniAsset(names[i], assets);
            }
        }
        // Once the group is cached, creates one model for each talker not already in gameObjs.
        // Each model is named after its talker and moved to the Dialog3D layer so only the dialog
        // camera renders it.
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
        {
            for (int i = 0; i < names.Length; i++)
            {
                if (string.IsNullOrEmpty(names[i]))
                {
                    continue; // 为了解决它的加载问题，不得已加上这个e 
                }
                if (!gameObjs.ContainsKey(names[i]) && this.HasMode(names[i]))
                {
                    GameObject obj = ModelWrapper.CreateModel3D(names[i], Soldier.CampType.A);
                    obj.name = names[i];
                    LocalUtils.Utils.SetLayer(obj, LayerManager.Dialog3DLayer);
                    this.gameObjs.Add(names[i], obj);
                }
            }
            // onFinished runs here even when no name had a model.
            onFinished.Invoke();
        }, assets.ToArray());
    }

    /// <summary>
    /// InitShow resets this at each dialog start, so OnFirstShow runs for the first line only.
    /// </summary>
    private bool isFirstShow = true;
    /// <summary>
    ///     	初始化显示
    /// </summary>
    private void InitShow()
    {
        isFirstShow = true;
    }

    /// <summary>
    ///     	显示对话
    /// </summary>
    private void ShowDialog(string talker, DialogType type, string content, Action<bool> onClickBack)
    {
        // The callback is replaced for each line, so clicks act on the line now shown.
        DoShow(talker, type, content);
        this.clickBack = onClickBack;
        if (this.isFirstShow)
        {
            OnFirstShow(type);
            isFirstShow = false;
        }
    }

    /// <summary>
    ///     	显示对话
    /// </summary>
    private void DoShow(string talker, DialogType type, string content)
    {
        // Sets every child panel, inactive ones included, to 20 above the depth offset that
        // UIController reports, so the dialog draws above the other UI.
        int depth = SingletonBehaviour<UIController>.instance.CalcDepthOffset() + 20;
        foreach (UIPanel panel in this.gameObject.GetComponentsInChildren<UIPanel>(true))
        {
            panel.depth = depth;
        }

        // The title is the actor table's title for a known talker, the talker string itself
        // otherwise, and empty when there is no talker.
        string title = string.Empty;
        if (!string.IsNullOrEmpty(talker))
        {
            IResTable actorConfigTable = ResTableContainer.Get("actor");
            if (actorConfigTable.HasKey(talker))
            {
                title = actorConfigTable.Get(talker, "title");
            }
            else
            {
                title = talker;
            }
        }
        // Me and NoPerson share the me panel; Me shows a name, NoPerson hides it, and both put the
        // text at y 200.
        if (type == DialogType.Me || type == DialogType.NoPerson)
        {
            self.SetActive(false);
            me.SetActive(true);
            enemy.SetActive(false);
            background.transform.localRotation = Quaternion.Euler(Vector3.zero);
            if (type == DialogType.Me)
            { 
                meName.gameObject.SetActive(true);
                 
                Vector3 pos = meText.transform.localPosition;
                    meText.transform.localPosition = 
                new Vector3(pos.x,
                            200,
                            0);
                // A Me line with no title shows the player's nickname.
                if (string.IsNullOrEmpty(title))
                {
                    meName.text = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.nickName;
                }
                else
                {
                    meName.text = title;
                }
            }
            else
            {
                meName.gameObject.SetActive(false);
                Vector3 pos = meText.transform.localPosition;
                meText.transform.localPosition = 
                    new Vector3(pos.x,
                                200,
                                0);
            }
            meText.text = content;
            meText.OnReshow();
        }
        else if (type == DialogType.enemy)
        {
            // Enemy lines use the enemy panel with the background unrotated.
            self.SetActive(false);
            me.SetActive(false);
            enemy.SetActive(true);
            enemyName.text = title;
            enemyText.text = content;
            enemyText.OnReshow();
            background.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        else
        {
            // Any other type, Player included, uses the self panel and turns the background 180
            // degrees about Y.
            enemy.SetActive(false);
            me.SetActive(false);
            self.SetActive(true);
            selfName.text = title;
            selfText.text = content;
            selfText.OnReshow();
            background.transform.localRotation = Quaternion.Euler(0, 180f, 0);
        }

        // Hide switches off every direct child, and this turns them all back on for each line.
        foreach (Transform cur in this.transform)
        {
            cur.gameObject.SetActive(true); 
        }

        // Every model other than the talker's is hidden and detached. The talker's model goes to
        // local zero with rotation (0, 350, 0) and scale one, under enemy3DRoot for enemy lines or
        // self3DRoot for Player lines. For other types it is left as it is.
        foreach (var i in gameObjs)
        {
            if (i.Key != talker)
            {
                i.Value.SetActive(false);
                i.Value.transform.parent = null;
            }
            else
            {
                Vector3 parentPos = new Vector3(
                                        0,
                                        350,
                                        0
                                    );

                if (type == DialogType.enemy)
                {
                    StartCoroutine(InitObj(i.Value, enemy3DRoot, Vector3.zero, parentPos, Vector3.one));
                }
                else if (type == DialogType.Player)
                { 
                    StartCoroutine(InitObj(i.Value, self3DRoot, Vector3.zero, parentPos, Vector3.one));
                }
            }
        }
    }

    private void OnFirstShow(DialogType type)
    { 
    }

    /// <summary>
    ///     	隐藏对话内容
    /// </summary>
    private void Hide()
    {
        // Models are only deactivated here; DestroyResource frees them.
        foreach (var i in gameObjs)
        {
            i.Value.SetActive(false);
        }
        foreach (Transform cur in this.transform)
        {
            cur.gameObject.SetActive(false);
        }
    }

    /// <summary>
    ///     	对话结束后卸载创建的资源
    /// </summary>
    private void DestroyResource()
    {
        // Destroys all created models and empties the table so the next dialog creates fresh ones,
        // then releases the Dialog3D cache group.
        foreach (var i in gameObjs)
        {
            GameObject.Destroy(i.Value);
        }
        gameObjs.Clear();
        SingletonBehaviour<ObjectCache>.instance.ClearGroup(groupName, false);
    }
}
