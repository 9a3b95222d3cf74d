/*
 * Shows a list of received characters one at a time, each as a 3D model with a congratulation
 * title. A click on the background advances to the next entry, and the window closes once the list
 * is used up. DoInitShow stores the list and an optional close callback, resets the shared index
 * and loads the first entry. LoadWuJiang loads the entry at index and then advances it, so index
 * always points at the next entry to show. A camera built in DoEnable and destroyed in DoDisable
 * renders only the WuJiang layer over the UI. The spawned model is kept in obj until
 * RecycleWuJiang frees it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class ShowWujiangUIManager : UIManager
{ 
	protected override void InitOther()
    {
        // Components are taken from the container lists by position, so the prefab must keep its
        // labels, objects and effects in exactly this order.
        List<UILabel> uilabels = this.GetComponent<UILabelContainer>().labels;
        List<GameObject> gameObjects = this.GetComponent<GameObjectContainer>().pars;
        List<UI3DFX> ui3dFxs = this.GetComponent<UI3DFxContainer>().ui3dFx;

        continueObj = gameObjects[0];
        stretch = gameObjects[1];
        backObj = gameObjects[2];
        getTitle = uilabels[0];
        wujiangfx = ui3dFxs[0];

        // Resolved once and reused both for the camera's culling mask and for the layer given to
        // each loaded model.
        WuJiangLayer = LayerMask.NameToLayer("WuJiang");
    }

    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        // pars[0] must be a non-empty list, because LoadWuJiang reads wujiangs[0] at once. pars[1]
        // is optional and becomes the callback run after the window closes.
        wujiangs = (List<ShowWuJiangItem>)pars[0];
        if(pars.Length>1)
           showwujiang = (Action)pars[1];
        index = 0;

        // The coroutine runs apart from the clicks. Two seconds after showing, it swaps the
        // stretch object for the continue prompt.
        StartCoroutine(ShowContinue());
        LoadWuJiang();
       
        if (onFinished != null)
            onFinished();
    }

    private void LoadWuJiang()
    {
        RecycleWuJiang();

        Load3DWuJiang(wujiangs[index].itemName);
        LoadValue(wujiangs[index]);

        // Advancing after loading makes index equal the count once the last entry is on screen.
        // With three entries, the third call leaves index at 3. That fires the destiny display
        // below and makes OnBackgroundClick close instead of load.
        index++;
        if(index == wujiangs.Count)
        {
            // Only entries flagged isNew add their names to the unlocked list.
            List<string> unlockedNames =
                WPUtils.ConvertAll1(wujiangs.FindAll(r => r.isNew), r => r.itemName);
            DestinyHelper.ShowUnlockedDestines(unlockedNames);
        }
    }

    private void LoadValue(ShowWuJiangItem item)
    {
        string getWuJiangName = ResTableFullNameWrapper.GetItem("actor", item.itemName, "title");
        // Height for a one-line title; it is raised to 80 below when a trade-count line is
        // appended.
        getTitle.height = 60;
        getTitle.text = string.Format(Localization.instance.Get("gongxihuode_" + item.star), getWuJiangName);

        // The trade-count suffix is added only when HttpWrapper.IsWuJiang accepts the name, the
        // item is not new, and a trade count record exists for that name and star.
        if (SingletonBehaviour<HttpWrapper>.instance.IsWuJiang(item.itemName) && !item.isNew)
        {
            WuJiangTradeCount wuJiang = SingletonBehaviour<HttpWrapper>.instance.SysInfo.GetTradeCount(item.itemName, item.star);
            if (wuJiang != null)
            {
                string tradeCount = string.Format(Localization.instance.Get("showwujiang_trade"), wuJiang.tradeCount);
                getTitle.height = 80;
                getTitle.text += tradeCount;
            }
        }
    }

    protected override void DoEnable()
    {
        // Built once per enable. DoDisable destroys it and clears the field, so the next enable
        // builds a fresh one.
        if (cfwCam == null)
        {
            cfwCam = new GameObject("cfwShowWuJiangCam");
            Camera cam = cfwCam.AddComponent<Camera>();

            // Clearing only depth keeps the UI drawn beneath visible, while the culling mask
            // limits this camera to objects on the WuJiang layer.
            cam.clearFlags = CameraClearFlags.Depth;
            cam.depth = 6;
            cam.cullingMask = 1 << WuJiangLayer;

            cam.fieldOfView = 25;
            cam.nearClipPlane = 0.01f;
            cam.farClipPlane = 300;

            // The camera object has no parent, so these local values are its world position and
            // rotation.
            cam.transform.localPosition = new Vector3(-1.148f, 1.312f, 8.992f);
            cam.transform.localRotation = Quaternion.Euler(2.142f, 180f, 0);

            cam.orthographic = false;
        }
    }

    private void Load3DWuJiang(string wjname)
    {
        RecycleWuJiang();

        // The startAni row supplies the model parameters. Column 1 is parsed as an integer and
        // columns 2 and 3 are passed through, so the row needs at least four columns.
        IResTable startAni = ResTableContainer.GetResTable("startAni");
        string[] row = startAni.GetRowAll(wjname);

        // The model is created at x = -100 and moved to the origin in the load callback, after its
        // animations and effects are set up.
        Vector3 pos = new Vector3(-100f, 0, 0f);
        List<string> actions = new List<string>();
        actions.Add(ResTableFullNameWrapper.GetItem("mainAni", wjname, "visit"));
        actions.Add(ResTableFullNameWrapper.GetItem("mainAni", wjname, "playing"));
        SingletonBehaviour<UI3DHelper>.instance.DoLoad3DModel(SingletonBehaviour<UI3DHelper>.instance.UI3DGroup, wjname, int.Parse(row[1])
                                              , row[2], row[3], pos, new Vector3(0, -15, 0), Vector3.one, false, actions.ToArray()
                                              , SingletonBehaviour<UI3DHelper>.instance.ActionAniAsset, person =>
        {
            if (person != null)
            {
                // The loaded model becomes the one RecycleWuJiang frees on the next load or on
                // deactivation.
                obj = person;

                DoAni(obj, actions.ToArray());
                SingletonBehaviour<UI3DHelper>.instance.LoadWuJiangFx(obj, wjname, 5);
                SingletonBehaviour<UI3DHelper>.instance.SetPosition(obj, new Vector3(0, 0, 0));
            }
        });
        LocalUtils.Utils.SetLayer(obj, WuJiangLayer);
    }

    private void DoAni(GameObject obj, string[] actions)
    {
        // Names are adjusted in place. The array passed in is a fresh copy made by ToArray, so the
        // caller's actions list is untouched.
        for(int i =0;i<actions.Length;i++)
        {
            actions[i] = ResTableFullNameWrapper.AjustActionFullName(actions[i]);
        }
                          
        // Each action is bound to the slot matching its array position: visit goes to slot 0 and
        // playing to slot 1.
        AnimationBehaviour ab = ModelWrapper.BindAni(obj, 0, actions[0], 0.1f);
        for (int q = 1; q < actions.Length; q++)
        {
            ModelWrapper.BindAni(obj, 0 + q, actions[q], 0.1f);
        }

        ab.A(0, null, null, () =>
        {
            ab.A(1, false, true);
        }, true);
    }

    private string[] LoadAni(string characterName)
    {
        IResTable customAni = ResTableContainer.GetResTable("mainAni");
        // Returns the four columns in the order requested. Only entries 0 and 2 are action names
        // and get adjusted; the sound entries stay as read.
        string[] rows = (string[])customAni.GetRow(characterName, new string[] { "playing", "playingsound", "kneel", "kneelsound" });
        rows[0] = ResTableFullNameWrapper.AjustActionFullName(rows[0]);
        rows[2] = ResTableFullNameWrapper.AjustActionFullName(rows[2]);
        return rows;
    }

    IEnumerator ShowContinue()
    {
        yield return new WaitForSeconds(2f);
        // The effect starts only if it is not already playing, so a repeated show does not restart
        // it.
        if(!wujiangfx.IsPlaying)
        wujiangfx.Play();

        stretch.SetActive(false);
        continueObj.SetActive(true);
        yield break;
    }

    private void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(sender, () =>
        {
            if (showwujiang != null)
                showwujiang();
        });
    }

    private void OnBackgroundClick(GameObject sender)
    {
        // While entries remain, a click shows the next one. After the last, it closes the window
        // and then runs the optional callback.
        if (index < wujiangs.Count)
            LoadWuJiang();
        else
        {
            ReturnBack(sender, () =>
            {
                if (showwujiang != null)
                    showwujiang();
            });
        }
    }

    protected override void DoDisable()
    {
        UnityEngine.Object.Destroy(cfwCam);
        cfwCam = null;
    }

    protected override void DeActive()
    {
        RecycleWuJiang();
    }

    public void RecycleWuJiang()
    {
        if (obj == null)
            return;

        LocalUtils.Utils.Free(obj);
    } 

    public GameObject continueObj;
    public GameObject stretch;
    public GameObject backObj;
    /// <summary>
    /// Starts empty but is replaced by the list passed to DoInitShow.
    /// </summary>
    private List<ShowWuJiangItem> wujiangs = new List<ShowWuJiangItem>();
    public UILabel getTitle;
    public UI3DFX wujiangfx;

    private const int Kneel_L = 2;
    private const int Playing_L = 1;

    private GameObject cfwCam;
    private GameObject obj;
    private int WuJiangLayer;
    private const int Kneel = 10;

    private Action showwujiang;
    /// <summary>
    /// Position of the next entry to load, running from 0 up to wujiangs.Count.
    /// </summary>
    private int index;
} 
