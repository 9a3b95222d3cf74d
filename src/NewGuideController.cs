/*
 * Runs step-by-step tutorial guides over UI windows. InitGuide loads every guide and its steps
 * from resource tables. CheckGuide merges finished flags from the server and then applies each
 * step's returnStep rules. When a window opens, ChangeWindow picks the current guide and step, and
 * doRefresh resolves the target objects. Hint and DoHintStep then overlay a clickable clone of a
 * target with an arrow, hint text, shadow and effect. A click on the clone reaches onClick, which
 * records progress, reports it as a GuideListPB snapshot, runs the target's own action and
 * refreshes. currentGuide, currentGuideItem, currentGuideSteps, currentHint, manager and isHint
 * carry state between these calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LocalUtils;
using UnityEngine;

public sealed class NewGuideController : SingletonBehaviour<NewGuideController> {
    /// <summary>
    /// Column name in the "guide" table. Any value other than "0" (an empty cell included) lets a
    /// partly done guide be skipped as a whole.
    /// </summary>
    public const string guide_skipUnfinished = "skip";
    /// <summary>
    /// Column name in the "guide" table. Only the value "1" makes a guide count as finished after
    /// every server sync, and such a guide never reports step progress.
    /// </summary>
    public const string guide_skipServer = "skipServer";

    private const string fxPrefabName = "fx_ui_zhiying";
    /// <summary>
    /// Cache group for step sounds. onClick clears it on each click.
    /// </summary>
    private const string soundGroup = "GuideSound";

    /// <summary>
    /// arrow, hint, parent, window and shadow are taken by position from the GameObjectContainer in
    /// Awake. The order of that list must match.
    /// </summary>
    private GameObject arrow;
    private GameObject hint;
    private UILabel hintLabel;
    /// <summary>
    /// Overlay root under which target clones are created. Recycle destroys its children.
    /// </summary>
    private GameObject parent;
    private GameObject window;
    private GameObject shadow;

    /// <summary>
    /// Stays null until the "Guide" asset group finishes caching in Awake.
    /// </summary>
    private GameObject fxPrefab;

    private Guide currentGuide;
    private GuideItem currentGuideItem;
    private string winName;

    /// <summary>
    /// The current window's UIManager. Target paths are resolved against it, and its methods are
    /// looked up by name through reflection.
    /// </summary>
    private UIManager manager;

    private GameObject clickObj;

    private List<Guide> guideList = new List<Guide>();

    /// <summary>
    /// Clickable targets of the current step. Each target is hinted and finished on its own.
    /// </summary>
    private List<GuideStepItem> currentGuideSteps = new List<GuideStepItem>();

    /// <summary>
    /// The target whose clone is shown. doClick runs its action.
    /// </summary>
    private GuideStepItem currentHint;

    /// <summary>
    /// Time.timeScale saved by Hint before a pausing step, and put back by doClick.
    /// </summary>
    private float timeScale;

    /// <summary>
    /// True while the overlay is shown or doClick is running. checkCondHint polls only while it is
    /// false.
    /// </summary>
    private bool isHint;

    private INewGuideHelper guideHelper;

    /// <summary>
    /// Guards onClick so that a second click is ignored while the first one's action is running.
    /// </summary>
    private bool isInClick;

    protected override void Awake() {
        base.Awake();

        List<UILabel> lbs = GetComponent<UILabelContainer>().labels;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        arrow = pars[0];
        hint = pars[1];
        parent = pars[2];
        window = pars[3];
        shadow = pars[4];

        hintLabel = lbs[0];

        ObjectCache cache = SingletonBehaviour<ObjectCache>.instance;
        // The effect prefab is created in the cache callback, so a hint shown before caching ends
        // gets a null prefab.
        cache.CacheAssets(true, "Guide", null, delegate {
            fxPrefab = (GameObject)cache.CreateObject(fxPrefabName, false);
        }, new string[] {
            fxPrefabName
        });
    }

    public int CurrentGuideID {
        get {
            // 0 means no guide is active.
            if(currentGuide == null)
                return 0;
            return currentGuide.index;
        }
    }

    public INewGuideHelper GuideHelper {
        set { guideHelper = value; }
    }

    /// <summary>
    /// Must run before CheckGuide or ChangeWindow: every lookup below searches guideList. Calling
    /// it again throws away all progress in memory.
    /// </summary>
    public void InitGuide() {
        guideList.Clear();
        currentGuideSteps.Clear();

        currentGuideItem = null;
        currentGuide = null;

        IResTable tab = ResTableContainer.Get("guide");

        string[] indices = tab.GetCol("index");

        for(int i = 0; i < indices.Length; i++) {
            Guide guide = new Guide();
            // int.Parse throws on an index cell that isn't numeric, and then the rest of the table
            // is left unloaded.
            guide.index = int.Parse(indices[i]);
            guide.skipUnFinished = tab.Get(indices[i], guide_skipUnfinished).Equals("0") ? false : true;
            guide.skilServer = tab.Get(indices[i], guide_skipServer).Equals("1");

            // Each guide's steps live in a separate table named "guide_" plus the guide's index.
            IResTable guideTab = ResTableContainer.Get("guide_" + indices[i]);
            string[] steps = guideTab.GetCol("step");

            for(int k = 0; k < steps.Length; k++) {
                string[] cols;
                cols = guideTab.GetRow(steps[k],
                     new string[] { "windowName", "objName", "hintCond", "hint", "returnStep", "count", "pause", "sub", "dialogName", "skipReset",
                    "sound","doAction"
                    });

                GuideItem item = new GuideItem();
                item.step = int.Parse(steps[k]);
                item.windowName = cols[0];
                item.objName = cols[1];
                item.hintCond = cols[2];
                item.hint = cols[3];

                // Non-numeric returnStep, count and sub cells become 0. For count and sub, 0 means
                // "all children" and "no single child" further down.
                int step;
                if(int.TryParse(cols[4], out step))
                    item.returnStep = step;
                else
                    item.returnStep = 0;

                if(int.TryParse(cols[5], out step))
                    item.count = step;
                else
                    item.count = 0;

                if(cols[6] == "1")
                    item.pause = true;
                else
                    item.pause = false;

                if(int.TryParse(cols[7], out step))
                    item.sub = step;
                else
                    item.sub = 0;

                // Back-reference used by OnGuideItemFinished to reach the owning guide.
                item.parent = guide;

                item.dialogName = cols[8];

                if(cols[9] == "1")
                    item.skipReset = true;
                else
                    item.skipReset = false;

                item.sound = cols[10];
                item.doAction = cols[11];
                guide.steps.Add(item);
            }
            // Sorted by step number, so that list positions follow step order. checkUnLock and
            // checkItem read returnStep as a one-based position in this list.
            guide.steps.Sort((GuideItem x, GuideItem y) => {
                return x.step - y.step;
            });
            guideList.Add(guide);
        }
    }

    /// <summary>
    /// Server progress is merged first. Only then does check run over every guide with skipping
    /// allowed, and onFinished is called after that. onError is handed to the HTTP call.
    /// </summary>
    public void CheckGuide(Action onFinished = null, Action onError = null) {
        CheckFinished(() => {
            check();
            if(onFinished != null)
                onFinished();
        }, onError);
    }

    /// <summary>
    /// True when at least one step is finished, meaning the guide has been started.
    /// </summary>
    private bool hasFinishedStep(Guide guideItem) {
        for(int i = 0; i < guideItem.steps.Count; i++) {
            if(guideItem.steps[i].finished)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Acts only on guides that are started but not finished. skipUnfinished is false when called
    /// from checkUnLock, so a guide that was just unlocked is never skipped as a whole there.
    /// </summary>
    private void check(Guide guideItem, bool skipUnfinished) {
        if(guideItem == null)
            return;

        if(hasFinishedStep(guideItem) && !guideItem.isFinished) {
            if(guideItem.skipUnFinished && skipUnfinished) {
                for(int j = 0; j < guideItem.steps.Count; j++) {
                    guideItem.steps[j].finished = true;
                }
                guideItem.isFinished = true;
            } else {
                // A started guide counts as unlocked even when its steps are rolled back below.
                guideItem.isUnlocked = true;
                int hasFinished = -1;
                for(int j = 0; j < guideItem.steps.Count; j++) {
                    if(!guideItem.steps[j].finished) {
                        hasFinished = j;
                        break;
                    }
                }
                // Moves from the first unfinished step to the last finished one before it. When
                // the first step is unfinished this gives -1, and when every step is finished it
                // gives -2, and either way nothing else happens.
                hasFinished--;
                if(hasFinished >= 0) {
                    // The returnStep of the last finished step decides where the guide resumes. It
                    // is matched against step numbers here, not list positions.
                    int returnStep = guideItem.steps[hasFinished].returnStep;
                    int firstUnFinished = -1;
                    for(int j = 0; j < guideItem.steps.Count; j++) {
                        if(guideItem.steps[j].step == returnStep) {
                            firstUnFinished = j;
                            break;
                        }
                    }
                    // Forward jump. Example: steps 1–5 with 1 and 2 finished, so hasFinished is 1.
                    // If step 2 has returnStep 4, the target is index 3, index 2 is marked
                    // finished, and the guide resumes at step 4.
                    if(firstUnFinished > hasFinished) {
                        firstUnFinished = Mathf.Min(firstUnFinished, guideItem.steps.Count - 1);
                        for(int j = hasFinished + 1; j < firstUnFinished; j++) {
                            guideItem.steps[j].finished = true;
                        }

                        // If the target is the last step, that step is marked finished too, and so
                        // is the whole guide. Example: returnStep 5 in the case above finishes the
                        // guide.
                        if(firstUnFinished >= guideItem.steps.Count - 1) {
                            guideItem.steps[firstUnFinished].finished = true;
                            guideItem.isFinished = true;
                        }
                    } else {
                        // Backward jump. Example: returnStep 1 resets indices 0..1, so the guide
                        // replays from step 1. Steps flagged skipReset stay finished.
                        for(int j = firstUnFinished; j <= hasFinished; j++) {
                            if(!guideItem.steps[j].skipReset) {
                                guideItem.steps[j].finished = false;
                            }
                        }
                    }
                }
            }
        }
    }

    private void check() {
        for(int i = 0; i < guideList.Count; i++) {
            check(guideList[i], true);
        }
    }

    /// <summary>
    /// Linear search by guide index. Returns null when nothing matches.
    /// </summary>
    private Guide FindGuide(int index) {
        for(int i = 0; i < guideList.Count; i++) {
            if(guideList[i].index == index)
                return guideList[i];
        }
        return null;
    }

    /// <summary>
    /// Linear search by step number within one guide. Returns null when nothing matches.
    /// </summary>
    private GuideItem FindGuideItem(Guide guide, int step) {
        for(int i = 0; i < guide.steps.Count; i++) {
            if(guide.steps[i].step == step)
                return guide.steps[i];
        }
        return null;
    }

    /// <summary>
    /// Snapshot of every guide's finished flag and every step's finished flag. It is sent both to
    /// check progress and to report it.
    /// </summary>
    private GuideListPB TransToPB() {
        GuideListPB resp = new GuideListPB();

        for(int i = 0; i < guideList.Count; i++) {
            GuidePB pb = new GuidePB();
            pb.index = guideList[i].index;
            pb.finished = guideList[i].isFinished;

            for(int j = 0; j < guideList[i].steps.Count; j++) {
                GuideItemPB itemPb = new GuideItemPB();
                itemPb.step = guideList[i].steps[j].step;
                itemPb.finished = guideList[i].steps[j].finished;

                pb.steps.Add(itemPb);
            }

            resp.guides.Add(pb);
        }

        return resp;
    }

    /// <summary>
    /// Sends the local snapshot, then overwrites local flags and unlock data with what the server
    /// returns. Guides missing from the response keep their local state.
    /// </summary>
    private void CheckFinished(Action onFinished, Action onError = null) {
        GuideListPB req = TransToPB();
        SingletonBehaviour<HttpWrapper>.instance.CheckGuide(req, delegate(GuideListPB resp) {
            for(int i = 0; i < resp.guides.Count; i++) {
                Guide guide = FindGuide(resp.guides[i].index);
                guide.isFinished = resp.guides[i].finished;
                guide.unlockLevel = resp.guides[i].unlockLevel;
                guide.unlockLevelId = resp.guides[i].unlockLevelId;

                for(int j = 0; j < resp.guides[i].steps.Count; j++) {
                    GuideItem item = FindGuideItem(guide, resp.guides[i].steps[j].step);
                    item.finished = resp.guides[i].steps[j].finished;
                }

                // Applied after the server values, so a skipServer guide always ends up finished,
                // whatever the server said.
                if(guide.skilServer)
                    guide.isFinished = true;
            }
            onFinished();
        }, onError);
    }

    /// <summary>
    /// Adds one unfinished target, with the click callback that doClick will run when no doAction
    /// is set.
    /// </summary>
    private void addStep(GuideItem currentGuideItem, GameObject obj, Action onClick) {
        GuideStepItem itemStep = new GuideStepItem();
        itemStep.clickObj = obj;
        itemStep.finished = false;
        itemStep.onClick = onClick;
        currentGuideSteps.Add(itemStep);
    }

    /// <summary>
    /// The first click component found in obj or its children wins, in the order UIEvent, then
    /// OnClickWrapper, then UIPageItem. An object with none of them adds no target.
    /// </summary>
    private void addObj(GuideItem currentGuideItem, GameObject obj) {
        OnClickWrapper wrapper = obj.GetComponentInChildren<OnClickWrapper>();
        UIEvent evt = obj.GetComponentInChildren<UIEvent>();
        UIPageItem pageItem = obj.GetComponentInChildren<UIPageItem>();
        if(evt != null)
            addStep(currentGuideItem, evt.gameObject, evt.OnClick);
        else if(wrapper != null) {
            addStep(currentGuideItem, wrapper.gameObject, wrapper.OnClick);
        }else if(pageItem!=null) {
            addStep(currentGuideItem, pageItem.gameObject, pageItem.OnClick);
        }
    }

    /// <summary>
    /// count 0 takes every child. Otherwise it takes only the first children. Example: count 3 with
    /// 5 children adds children 0–2, each through addObj.
    /// </summary>
    private void addChildren(GameObject parent, GuideItem currentGuideItem) {
        int count = 0;
        if(currentGuideItem.count == 0)
            count = parent.transform.childCount;
        else
            count = Mathf.Min(parent.transform.childCount, currentGuideItem.count);

        for(int i = 0; i < count; i++) {
            GameObject obj = parent.transform.GetChild(i).gameObject;
            addObj(currentGuideItem, obj);
        }
    }

    /// <summary>
    /// True when every target of the step is finished. It is also true for an empty list.
    /// </summary>
    private bool GuideItemFinished() {
        for(int i = 0; i < currentGuideSteps.Count; i++) {
            if(!currentGuideSteps[i].finished)
                return false;
        }
        return true;
    }

    /// <summary>
    /// World-space bounding box over all UIWidgets under obj, inactive ones included. corners[0] is
    /// the bottom-left corner and corners[2] the top-right one. Returns {min, max} and starts from
    /// the first widget's box.
    /// </summary>
    private Vector3[] Range(GameObject obj) {
        UIWidget[] widgets = obj.GetComponentsInChildren<UIWidget>(true);
        Vector3 minPos, maxPos;
        Vector3[] pos = widgets[0].worldCorners;

        minPos = pos[0];
        maxPos = pos[2];

        foreach(UIWidget w in widgets) {
            Vector3[] corners = w.worldCorners;
            if(minPos.x > corners[0].x)
                minPos.x = corners[0].x;
            if(minPos.y > corners[0].y)
                minPos.y = corners[0].y;

            if(maxPos.x < corners[2].x)
                maxPos.x = corners[2].x;
            if(maxPos.y < corners[2].y)
                maxPos.y = corners[2].y;
        }

        return new Vector3[] { minPos, maxPos };
    }

    /// <summary>
    /// Vertical shift that keeps the hint box, centred at pos, inside ±Screen.height/2. The result
    /// is divided by Scale because the caller multiplies it by Scale again, and 5 adds a margin.
    /// Example: height 720 (half 360), pos.y 300, hint height 200 at scale 1 gives 300+100 &gt;
    /// 360, so the result is (360−300−100)−5 = −45.
    /// </summary>
    private float calcYOffset(Vector3 pos) {
        float ret = 0f;
        Vector3[] range = Range(hint);

        if(pos.y + (range[1].y - range[0].y) / 2f > Screen.height / 2)
            ret = (Screen.height / 2 - pos.y - (range[1].y - range[0].y) / 2f) / SingletonBehaviour<ScaleManager>.instance.Scale - 5f;
        else if(pos.y - (range[1].y - range[0].y) / 2f < -Screen.height / 2)
            ret = (-Screen.height / 2 - pos.y + (range[1].y - range[0].y) / 2f) / SingletonBehaviour<ScaleManager>.instance.Scale + 5f;
        else
            ret = 0f;

        return ret;
    }

    /// <summary>
    /// Horizontal twin of calcYOffset: the same clamp, applied against ±Screen.width/2 with the
    /// hint's width.
    /// </summary>
    private float calcXOffset(Vector3 pos) {
        float ret = 0f;
        Vector3[] range = Range(hint);
        if(pos.x + (range[1].x - range[0].x) / 2f > Screen.width / 2)
            ret = (Screen.width / 2 - pos.x - (range[1].x - range[0].x) / 2f) / SingletonBehaviour<ScaleManager>.instance.Scale - 5f;
        else if(pos.x - (range[1].x - range[0].x) / 2f < -Screen.width / 2)
            ret = (-Screen.width / 2 - pos.x + (range[1].x - range[0].x) / 2f) / SingletonBehaviour<ScaleManager>.instance.Scale + 5f;
        else
            ret = 0f;

        return ret;
    }

    /// <summary>
    /// Only the first UIButton found under btn is re-enabled.
    /// </summary>
    private void EnableButton(GameObject btn) {
        UIButton button = btn.GetComponentInChildren<UIButton>();
        if(button != null)
            button.isEnabled = true;
    }

    /// <summary>
    /// Creates an instance of the effect under parent and gives it the parent's layer. Render
    /// queues are set to the enclosing UIPanel's starting queue plus 100 so the effect draws above
    /// that panel's widgets.
    /// </summary>
    private void PlayFx(GameObject fxPrefab, Transform parent) {
        GameObject fxObj = Instantiate(fxPrefab) as GameObject;

        fxObj.transform.MakeDirectRelation(parent);
        fxObj.SetLayer(parent.gameObject.layer);

        UIPanel panel = parent.gameObject.FindInParents<UIPanel>();
        List<ParticleSystem> particles = new List<ParticleSystem>();
        fxObj.transform.Traverse(delegate(Transform trans) {
            ParticleSystem particle = trans.GetParticleSystem();
            if(particle!=null) {
                particles.Add(particle);
            } else {
                Renderer rd = trans.GetRenderer();
                if(rd != null) {
                    rd.material.renderQueue = panel.startingRenderQueue + 100;
                }
            }
        });

        foreach(ParticleSystem particle in particles) {
            // Particle size follows the UI scale, so the effect matches the scaled UI.
            particle.startSize = SingletonBehaviour<ScaleManager>.instance.Scale * particle.startSize;
            if(panel != null)
                particle.GetRenderer().material.renderQueue = panel.startingRenderQueue + 100;
            else
                particle.GetRenderer().material.renderQueue = 3100;
        }

        LocalUtils.Utils.SetActive(fxObj, true);
    }

    /// <summary>
    /// Waits frame by frame until the target is active in the hierarchy. If the target is destroyed
    /// while waiting, nothing is shown.
    /// </summary>
    private IEnumerator DoHintStep(GuideStepItem step) {
        while(step.clickObj != null && !step.clickObj.activeInHierarchy)
            yield return null;

        if(step.clickObj != null) {
            // A clone is shown instead of the real target. Its UIEvent, UIPageItem and
            // UIDragScrollView are removed so that a tap runs only onClick and never the original
            // handlers or scrolling.
            GameObject clickObj = Instantiate(step.clickObj) as GameObject;
            UIEvent evt = clickObj.GetComponent<UIEvent>();
            if(evt != null)
                Destroy(evt);
            UIPageItem pageItem = clickObj.GetComponent<UIPageItem>();
            if(pageItem != null)
                Destroy(pageItem);

            UIDragScrollView drag = clickObj.GetComponent<UIDragScrollView>();
            if(drag != null) {
                Destroy(drag);
            }

            OnClickWrapper wrapper = clickObj.GetComponent<OnClickWrapper>();
            if(wrapper == null)
                wrapper = clickObj.AddComponent<OnClickWrapper>();

            wrapper.onClick = onClick;
            
            clickObj.transform.parent = parent.transform;
            clickObj.SetLayer(parent.layer);

            // World position is copied after reparenting under the overlay, so the clone covers
            // the original exactly.
            clickObj.transform.position = step.clickObj.transform.position;
            clickObj.transform.localScale = step.clickObj.transform.localScale;
            clickObj.SetActive(true);

            PlayFx(fxPrefab, clickObj.transform);

            YaoShuiPropItem item = clickObj.GetComponent<YaoShuiPropItem>();
            if(item != null) {
                item.HideBtn();
            }

            // The arrow and hint are placed from the clone's bounds. All offsets are multiplied by
            // the UI Scale.
            Vector3[] range = Range(clickObj);

            Vector3 center = (range[0] + range[1]) / 2f;
            float height = range[1].y - range[0].y;
            float width = range[1].x - range[0].x;

            // Large target, over 300 high and over 500 wide in scaled units: the arrow goes just
            // below the centre, pointing down, and the hint 61 units above it.
            if(height > 300f * SingletonBehaviour<ScaleManager>.instance.Scale && width > 500f * SingletonBehaviour<ScaleManager>.instance.Scale) {
                arrow.transform.localRotation = Quaternion.Euler(0, 0, -90);
                arrow.transform.position = center + new Vector3(0, -20f, 0) * SingletonBehaviour<ScaleManager>.instance.Scale;
                hint.transform.position = arrow.transform.position + new Vector3(0, 61f, 0) * SingletonBehaviour<ScaleManager>.instance.Scale;
            } else if((height + 300f * SingletonBehaviour<ScaleManager>.instance.Scale) > 600f * SingletonBehaviour<ScaleManager>.instance.Scale) {
                if(center.x < 0) {
                    arrow.transform.localRotation = Quaternion.Euler(0, 0, 180);
                    arrow.transform.position = center + new Vector3((range[1].x - range[0].x) / 2f, 0, 0) + new Vector3(40f, 0, 0) * SingletonBehaviour<ScaleManager>.instance.Scale;
                    hint.transform.position = arrow.transform.position + new Vector3((range[1].x - range[0].x) / 2f, 0, 0) + new Vector3(151f, calcYOffset(center), 0) * SingletonBehaviour<ScaleManager>.instance.Scale;
                } else {
                    arrow.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    arrow.transform.position = center + new Vector3(-(range[1].x - range[0].x) / 2f, 0, 0) + new Vector3(0, -40f, 0) * SingletonBehaviour<ScaleManager>.instance.Scale;
                    hint.transform.position = arrow.transform.position + new Vector3(-(range[1].x - range[0].x) / 2f, 0, 0) + new Vector3(-151f, calcYOffset(center), 0) * SingletonBehaviour<ScaleManager>.instance.Scale;
                }
            } else {
                // A short target gets the arrow above it when it lies in the lower half (y < 0)
                // and below it otherwise. The hint sits 61 units beyond and is clamped
                // horizontally.
                if(center.y < 0) {
                    arrow.transform.localRotation = Quaternion.Euler(0, 0, -90);
                    arrow.transform.position = center + new Vector3(0, (range[1].y - range[0].y) / 2f, 0) + new Vector3(0, 40, 0) * SingletonBehaviour<ScaleManager>.instance.Scale;
                    hint.transform.position = arrow.transform.position + new Vector3(calcXOffset(center), 61, 0) * SingletonBehaviour<ScaleManager>.instance.Scale;
                } else {
                    arrow.transform.localRotation = Quaternion.Euler(0, 0, 90);
                    arrow.transform.position = center + new Vector3(0, -(range[1].y - range[0].y) / 2f, 0) + new Vector3(0, -40, 0) * SingletonBehaviour<ScaleManager>.instance.Scale;
                    hint.transform.position = arrow.transform.position + new Vector3(calcXOffset(center), -61, 0) * SingletonBehaviour<ScaleManager>.instance.Scale;
                }
            }

            LocalUtils.Utils.SetActive(shadow, true);

            // The sound is loaded into soundGroup first and played when loading completes.
            if(currentGuideItem != null && !string.IsNullOrEmpty(currentGuideItem.sound)) {
                ObjectCache cache = SingletonBehaviour<ObjectCache>.instance;
                cache.CacheAssets(false, soundGroup, null, delegate {
                    SingletonBehaviour<AudioManager>.instance.PlayUI(currentGuideItem.sound);
                }, new string[] { currentGuideItem.sound });
            }


            // The sound block before this line also checks currentGuideItem.
            if(currentGuideItem != null) {
                // Reached only while a step is still current. If the step was cleared during the
                // wait, the clone is destroyed instead of being shown.
                hintLabel.text = currentGuideItem.hint;
                hintLabel.OnReshow();
                Show();
              
                EnableButton(clickObj);
            }else
                GameObject.Destroy(clickObj);
        }
    }

    /// <summary>
    /// Places the overlay above the current UI depth: the window panel at offset+10 and the shadow
    /// just beneath it at offset+9. Stores the hinted target for doClick.
    /// </summary>
    private void DoHint(GuideStepItem step) {
        UIPanel winPanel = window.GetComponent<UIPanel>();
        UIPanel shadowPanel = shadow.GetComponent<UIPanel>();
        int offset = UIController.instance.CalcDepthOffset();
        winPanel.depth = offset + 10;
        shadowPanel.depth = offset + 9;
        currentHint = step;
        StartCoroutine(DoHintStep(step));
    }

    /// <summary>
    /// A pausing step stops game time until doClick puts it back.
    /// </summary>
    private void Hint(GuideStepItem step) {
        if(currentGuideItem.pause) {
            timeScale = Time.timeScale;
            Time.timeScale = 0f;
        }

        // The step's dialog plays once per step (the dialoged flag), before the hint. The hint
        // only appears from the dialog's callback.
        if(!string.IsNullOrEmpty(currentGuideItem.dialogName) && !currentGuideItem.dialoged) {
            string heroId = string.Empty;
            // The dialog gets the first formation member, or an empty id when the formation is
            // empty.
            if(HttpWrapper.instance.BattleFormation.wuJiangs.Count > 0)
                heroId = HttpWrapper.instance.BattleFormation.wuJiangs[0];
            UIDialog.instance.Debate(currentGuideItem.dialogName, null, delegate {
                currentGuideItem.dialoged = true;
                DoHint(step);
            }, heroId, true);
        } else
            DoHint(step);
    }

    private void Show() {
        isHint = true;
        LocalUtils.Utils.SetActive(window, true);
        LocalUtils.Utils.SetActive(shadow, true);
        // MarkChangedHelper is run right away, likely so the overlay is laid out in the same
        // frame.
        MarkChangedHelper.Update(gameObject);
        MarkChangedHelper.LateUpdate(gameObject);
    }

    public bool IsHinting {
        get { return isHint; }
    }

    private void Hide() {
        isHint = false;
        window.SetActive(false);
        shadow.SetActive(false);
    }

    /// <summary>
    /// Calls the manager method named eventName with sender, matching the name case-insensitively.
    /// The method must return bool. Returns false when no such method exists.
    /// </summary>
    private bool Invoke(GameObject sender, string eventName) {
        System.Reflection.MethodInfo methodInfo = this.manager.GetType().GetMethod(eventName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public |
            System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Instance);
        return methodInfo != null && (bool)methodInfo.Invoke(this.manager, new object[] { sender });
    }

    /// <summary>
    /// Polls once per frame while no hint is shown. It ends once every target is finished, or right
    /// away when there are no targets.
    /// </summary>
    private IEnumerator checkCondHint() {
        bool breakup = false;
        List<int> idx = new List<int>();
        while(!breakup) {
            yield return null;
            if(!isHint) {
                breakup = true;
                for(int i = 0; i < currentGuideSteps.Count; i++) {
                    if(!currentGuideSteps[i].finished)
                        breakup = false;
                }

                if(!breakup) {
                    int findIndex = -1;
                    for(int i = 0; i < currentGuideSteps.Count; i++) {
                        // Finished targets are skipped so the remaining targets can match.
                        if(currentGuideSteps[i].finished)
                            continue;
                        // The manager's hintCond method is asked about each unfinished target in
                        // turn, and the first one that answers true is chosen.
                        if(Invoke(currentGuideSteps[i].clickObj, currentGuideItem.hintCond)) {
                            findIndex = i;
                            break;
                        }
                    }

                    // idx holds each target index hinted during this run, so no target is hinted
                    // twice even if its condition stays true.
                    if(findIndex >= 0 && !idx.Contains(findIndex)) {
                        idx.Add(findIndex);                  
                        Hint(currentGuideSteps[findIndex]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A step without hintCond hints its first unfinished target at once. A step with one starts
    /// checkCondHint by name, so that doRefresh's StopCoroutine("checkCondHint") can stop it.
    /// </summary>
    private void checkHintable() {
        if(string.IsNullOrEmpty(currentGuideItem.hintCond)) {
            int hasFinished = -1;           
            for(int i = 0; i < currentGuideSteps.Count; i++) {
                if(!currentGuideSteps[i].finished) {
                    hasFinished = i;
                    break;
                }
            }
            if(hasFinished >= 0)
                Hint(currentGuideSteps[hasFinished]);
        } else
            StartCoroutine("checkCondHint");
    }

    /// <summary>
    /// Calls the parameterless manager method named eventName and expects a GameObject back.
    /// Returns null when no such method exists.
    /// </summary>
    private GameObject CheckGameObj(string eventName) {
        System.Reflection.MethodInfo methodInfo = this.manager.GetType().GetMethod(eventName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public |
            System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Instance);
        if(methodInfo != null)
            return (GameObject)methodInfo.Invoke(this.manager, new object[0]);
        return null;
    }

    /// <summary>
    /// Any earlier conditional polling is stopped before the step is picked again. isChangeWindow
    /// lets checkItem follow returnStep jumps.
    /// </summary>
    private void doRefresh(bool isChangeWindow) {
        StopCoroutine("checkCondHint");
        currentGuideItem = checkItem(winName, isChangeWindow);
        currentGuideSteps.Clear();

        if(currentGuideItem != null) {
            // objName is first tried as a child path under the window. A name without "/" may
            // instead be a manager method that returns the object.
            Transform objTrans = manager.transform.FindChild(currentGuideItem.objName);
            GameObject obj = null;
            if(objTrans != null)
                obj = objTrans.gameObject;
            else if(currentGuideItem.objName.IndexOf("/") < 0) {
                obj = CheckGameObj(currentGuideItem.objName);
            }
            // If no object is found, the step stays current but has no targets, and no hint
            // appears.
            if(obj == null)
                return;
            UIEvent evt = obj.GetComponent<UIEvent>();
            OnClickWrapper wrapper = obj.GetComponent<OnClickWrapper>();
            UIPageItem pageItem = obj.GetComponent<UIPageItem>();
            UIGrid grid = obj.GetComponentInChildren<UIGrid>();

            // A UIGrid anywhere under obj takes priority over obj's own click components. sub is
            // one-based. Example: sub 2 with 5 grid children targets only child 1, while sub 7
            // falls back to addChildren.
            if(grid != null) {
                if(currentGuideItem.sub > 0 && grid.transform.childCount >= currentGuideItem.sub) {
                    addObj(currentGuideItem, grid.transform.GetChild(currentGuideItem.sub - 1).gameObject);
                } else {
                    addChildren(grid.gameObject, currentGuideItem);
                }
            } else if(evt != null)
                addStep(currentGuideItem, obj, evt.OnClick);
            else if(wrapper != null)
                addStep(currentGuideItem, obj, wrapper.OnClick);
            else if(pageItem != null) {
                addStep(currentGuideItem, obj, pageItem.OnClick);
            } else {
                // An object with no click component is treated as a container, under the same sub
                // and count rules as a grid.
                if(currentGuideItem.sub > 0 && obj.transform.childCount >= currentGuideItem.sub) {
                    addObj(currentGuideItem, obj.transform.GetChild(currentGuideItem.sub - 1).gameObject);
                } else {
                    addChildren(obj, currentGuideItem);
                }
            }


            checkHintable();
        }
    }

    /// <summary>
    /// With a guide already current, it answers for that guide alone and searches nothing.
    /// Otherwise it takes the first unlocked, unfinished guide that check does not skip as a whole.
    /// </summary>
    private bool hasUnlockedButUnFinished() {
        if(currentGuide != null)
            return currentGuide.isUnlocked && !currentGuide.isFinished;
        for(int i = 0; i < guideList.Count; i++) {
            if(guideList[i].isUnlocked && !guideList[i].isFinished) {
                check(guideList[i], true);
                if(!guideList[i].isFinished) {
                    currentGuide = guideList[i];
                    return true;
                }
            }
        }
        return false;
    }

    private bool isUnlocked(Guide guide) {
        // Without a helper, no guide can be unlocked.
        return guideHelper != null && guideHelper.checkUnlock(guide.index, guide.unlockLevel, guide.unlockLevelId);
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||. A guide matches when its first step is in this window, or
    /// when the first step's returnStep (not 1 and within the step count) is a one-based position
    /// whose step is in this window.
    /// </summary>
    private void checkUnLock(string winName, Action onFinished) {
        int findIndex = -1;
        for(int i = 0; i < guideList.Count; i++) {
            if(!guideList[i].isUnlocked && !guideList[i].isFinished) {
                if(guideList[i].steps[0].windowName.Equals(winName) || guideList[i].steps[0].returnStep != 1 && guideList[i].steps[0].returnStep <= guideList[i].steps.Count && guideList[i].steps[guideList[i].steps[0].returnStep - 1].windowName.Equals(winName)) {
                    if(isUnlocked(guideList[i])) {
                        // A guide unlocked through its returnStep starts there. Example:
                        // returnStep 3 marks indices 0 and 1 finished.
                        if(!guideList[i].steps[0].windowName.Equals(winName)) {
                            for(int ii = 0; ii < guideList[i].steps[0].returnStep - 1; ii++) {
                                guideList[i].steps[ii].finished = true;
                            }
                        }
                        findIndex = i;
                        break;
                    }
                }
            }
        }
        if(findIndex >= 0) {
            currentGuide = guideList[findIndex];
            currentGuide.isUnlocked = true;
            check(currentGuide, false);
        } else
            currentGuide = null;
        // onFinished runs at once in both outcomes. Nothing here waits.
        onFinished();
    }

    /// <summary>
    /// Returns the first unfinished step when it belongs to windowName. Finished steps are passed
    /// over, and any other unfinished step ends the search with null.
    /// </summary>
    private GuideItem checkItem(string windowName, bool isChangeWindow) {
        if(currentGuide == null)
            return null;
        int findIndex = -1;

        for(int i = 0; i < currentGuide.steps.Count; i++) {
            if(!currentGuide.steps[i].finished && (currentGuide.steps[i].windowName.Equals(windowName))) {
                findIndex = i;
                break;
            } else if(!currentGuide.steps[i].finished) {
                // A returnStep jump happens only on a window change, and only when the step at
                // position returnStep is in the field winName. Example: the first unfinished step
                // is at index 2 with returnStep 5, and index 4 is in this window, so indices 2 and
                // 3 become finished and index 4 is returned.
                if(isChangeWindow && currentGuide.steps[i].returnStep != (i + 1) && currentGuide.steps[i].returnStep <= currentGuide.steps.Count && currentGuide.steps[currentGuide.steps[i].returnStep - 1].windowName.Equals(winName)) {
                    findIndex = currentGuide.steps[i].returnStep - 1;
                    if(findIndex > i) {
                        for(int ii = i; ii < findIndex; ii++) {
                            currentGuide.steps[ii].finished = true;
                        }
                    } else {
                        // Jumping backward resets the skipped-back steps, except those flagged
                        // skipReset.
                        for(int ii = findIndex; ii <= i; ii++) {
                            if(!currentGuide.steps[ii].skipReset) {
                                currentGuide.steps[ii].finished = false;
                            }
                        }
                    }
                    break;
                } else
                    break;
            }
        }
        if(findIndex >= 0)
            return currentGuide.steps[findIndex];
        return null;
    }

    /// <summary>
    /// Entry point when a window opens. The old overlay and targets are cleared before the new
    /// window is bound. The current guide, if any, carries on; otherwise a guide that unlocks in
    /// this window is looked for.
    /// </summary>
    public void ChangeWindow(UIManager window) {
        Hide();
        Recycle();

        currentGuideSteps.Clear();
        currentGuideItem = null;

        manager = window;
        string name = window.gameObject.name;
        winName = name;

        if(hasUnlockedButUnFinished()) {
            doRefresh(true);
        } else {
            checkUnLock(name, delegate {
                doRefresh(true);
            });
        }
    }

    /// <summary>
    /// The guide becomes finished only once every step is finished. Progress is reported as a full
    /// snapshot unless the guide is skipServer.
    /// </summary>
    private void OnGuideItemFinished() {
        Guide guide = currentGuideItem.parent;
        bool finished = true;
        for(int i = 0; i < guide.steps.Count; i++) {
            if(!guide.steps[i].finished) {
                finished = false;
                break;
            }
        }
        if(finished)
            guide.isFinished = true;

        if(!guide.skilServer) {
            GuideListPB req = TransToPB();
            HttpWrapper.instance.GuideStepFinished(req);
        }
    }

    /// <summary>
    /// Destroys every clone under the overlay, together with the effects parented to those clones.
    /// </summary>
    private void Recycle() {
        for(int i = parent.transform.childCount - 1; i >= 0; i--) {
            Destroy(parent.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Like Invoke, but any return value is ignored, and nothing happens when the method is
    /// missing.
    /// </summary>
    private void InvokeAction(GameObject sender, string eventName) {
        System.Reflection.MethodInfo methodInfo = this.manager.GetType().GetMethod(eventName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public |
            System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Instance);
        if(methodInfo != null)
            methodInfo.Invoke(this.manager, new object[] { sender });
    }

    private void doClick() {
        if(currentGuideItem.pause)
            Time.timeScale = timeScale;
        Hide();
        Recycle();
        // isHint stays true while the target's action runs, so checkCondHint cannot hint in the
        // middle of it.
        isHint = true;
        // doAction, when set, replaces the target's own click callback with a manager method that
        // receives the original target.
        if(string.IsNullOrEmpty(currentGuideItem.doAction)) {
            currentHint.onClick();
        } else {
            InvokeAction(currentHint.clickObj, currentGuideItem.doAction);
        }
        isHint = false;
    }

    /// <summary>
    /// Each click marks the hinted target finished. When that was the step's last target, the step
    /// is recorded and reported before its action runs.
    /// </summary>
    private void onClick(GameObject obj) {
        SingletonBehaviour<ObjectCache>.instance.ClearGroup(soundGroup, false);
        if(currentGuideItem != null && !isInClick) {
            isInClick = true;
            currentHint.finished = true;

            if(GuideItemFinished()) {
                currentGuideItem.finished = true;
                string winName = currentGuideItem.windowName;
                OnGuideItemFinished();
                doClick();
                isInClick = false;
                // The action may open another window through ChangeWindow. A refresh is done only
                // when the step was cleared or still belongs to the same window, so a step picked
                // by a new window is left alone.
                if(currentGuideItem == null || winName == currentGuideItem.windowName)
                    doRefresh(false);
            } else {
                doClick();
                isInClick = false;
                // With more targets left, a step without hintCond hints the next one here. A
                // conditional step is left to checkCondHint, which is still polling.
                if(currentGuideItem != null && string.IsNullOrEmpty(currentGuideItem.hintCond))
                    checkHintable();
            }
        }
    }

    /// <summary>
    /// True whenever a guide is current, even one that is fully finished.
    /// </summary>
    public bool canGuide() {
        return currentGuide != null;
    }
}
