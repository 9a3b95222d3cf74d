/*
 * Drives the HengSao screen with its two stage groups, changbanpo and qixingguan. InitOther wires
 * the widgets by position from the container components. DoInitShow then loads both groups through
 * HttpWrapper and caches the drop item prefab; only inside that cache callback does it fill the
 * screen and call onFinished. Clicking a locked group shows a rule panel with its description and
 * drop items, while clicking an unlocked group opens the sub-stage window with the whole group. A
 * dedicated camera is created on enable and destroyed on deactivation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using DebugOption = PlayerHudText.DebugOption;
using Object = UnityEngine.Object;
using LocalUtils;
using UnityEngine;
using ObjType = PlayerHudText.ObjType;
using System.Linq;
using Debug = UnityEngine.Debug;

public sealed class hengsaoUIManager : UIManager
{
    public UISprite changbanpoIcon;
    public UISprite changbanpoBack;
    public UISprite qixingguanIcon;
    public UISprite qixingguanBack;
    public GameObject rulePanel;
    public UILabel desp;
    public DropItemList itemList;
    public GameObject activityObj;
    public RecommendWuJiangView recommendWuJiangView;


    private HengSaoDaGuanAll changbanpo;
    private HengSaoDaGuanAll qixingguan;
    private GameObject changban;
    private GameObject qixing;
    
    protected override string groupName
    {
        get
        {
            return "Hengsao";
        }
    }

    protected override void InitOther()
    {
        resetTopWindow = true;
        // The sprite, label and object lists are read by index, so their order in the prefab's
        // containers must match these assignments.
        List<UILabel> label = GetComponent<UILabelContainer>().labels;
        List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
        List<GameObject> objects = GetComponent<GameObjectContainer>().pars;

        this.changbanpoIcon = sprites[0];
        this.changbanpoBack = sprites[1];
        this.qixingguanIcon = sprites[2];
        this.qixingguanBack = sprites[3];
        this.rulePanel = objects[0];
        this.desp = label[0];
        // DropItemList and RecommendWuJiangView are added here as new components, not looked up.
        this.itemList = objects[1].AddComponent<DropItemList>();
        this.changban = objects[2];
        this.qixing = objects[3];
        this.activityObj = objects[4];
        this.recommendWuJiangView = objects[5].AddComponent<RecommendWuJiangView>();
    }

    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        SingletonBehaviour<HttpWrapper>.instance.LoadHengSaoDaGuanInfo((middle, second) =>
        {
            // Both groups are stored before caching so that LoadDaGuan, the click handlers and
            // CheckGuanQiaObj can read them; those handlers expect this load to have completed.
            changbanpo = middle;
            qixingguan = second;

            List<string> prefabList;
            {
                List<string> item_drop = new List<string>();
                item_drop.Add("ui_item_drop");
                prefabList = item_drop;
            }
            SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
            {
                rulePanel.SetActive(false);
                activityObj.SetActive(SingletonBehaviour<HttpWrapper>.instance.ShowHengSaoActivity);
                HuoDongBottomView.Show(gameObject.GetComponentInChildren<UIPanel>().gameObject, EHuoDongType.HengSao);
                LoadDaGuan(changbanpo.info, changbanpoIcon, changbanpoBack);
                LoadDaGuan(qixingguan.info, qixingguanIcon, qixingguanBack);

                recommendWuJiangView.BindValue("hengsao");
                // onFinished runs after the screen is filled but before the rule dialog is shown.
                if (onFinished != null) onFinished();
                RuleDialogView.ShowRuleDialogView(gameObject, ERuleDialogType.HengSao, null);
            }, prefabList.ToArray());
        }, null);
    }

    public override void doHide()
    {
        base.doHide();
        SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
    }
    public override void doUnhide()
    {
        base.doUnhide();
        DoShow3D();
    }
    protected override void DoShow3D()
    {
    }
    protected override void DeActive()
    {
        // Destroying the camera object and nulling cfwCam lets the next DoEnable build a new
        // camera.
        UnityEngine.Object.Destroy(cfwCam);
        cfwCam = null;
        SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
    }
    GameObject cfwCam = null;
    Camera main3DCamera;

    protected override void DoEnable()
    {
        base.DoEnable();

        // The camera is built only when none exists; it clears only depth, draws at depth 2 and
        // renders the Default, Body and Weapon layers.
        if (cfwCam == null)
        {
            cfwCam = new GameObject("HengSaoCam");
            main3DCamera = cfwCam.AddComponent<Camera>();
            main3DCamera.clearFlags = CameraClearFlags.Depth;
            main3DCamera.depth = 2;
            main3DCamera.cullingMask = (1 << LayerManager.Default) | (1 << LayerManager.Body) | (1 << LayerManager.Weapon);
            main3DCamera.fieldOfView = 30;
            main3DCamera.nearClipPlane = 0.01f;
            main3DCamera.farClipPlane = 300;
            main3DCamera.transform.localPosition = new Vector3(2.6f, 1.2f, 3.6f);
            main3DCamera.transform.localRotation = Quaternion.Euler(0, -49f, 0);
            main3DCamera.orthographic = false;
        }
        SingletonBehaviour<AudioManager>.instance.PlayBg("music_main", true, 2, 1);
    }

    protected override void DoActive()
    {
        SingletonBehaviour<BattleCamera>.instance.E();
    }

    void LoadDaGuan(HengSaoDaGuanInfo daguan, UISprite sprite, UISprite background)
    {
        var tbl = ResTableContainer.Get(HengSaoTbl.HengSao_tbl);
        if (daguan.islocked)
        {
            // A locked group gets a gray tint of 200/255, about 0.78 per channel, plus the table's
            // disabled icon; an unlocked group gets white and the normal icon.
            background.color = new Color(1f * 200f / 255f, 1f * 200f / 255f, 1f * 200f / 255f);
            sprite.spriteName = tbl.Get(HengSaoTbl.GetDaGuanKey(daguan.id), HengSaoTbl.HengSao_disableicon);
        }
        else
        {
            background.color = Color.white;
            sprite.spriteName = tbl.Get(HengSaoTbl.GetDaGuanKey(daguan.id), HengSaoTbl.HengSao_icon);
        }
    }

    void OnDaGuanClick(HengSaoDaGuanAll daguan)
    {
        if (daguan.info.islocked)
        {
            rulePanel.SetActive(true);

            var tbl = ResTableContainer.Get(HengSaoTbl.HengSao_tbl);
            desp.text = tbl.Get(HengSaoTbl.GetDaGuanKey(daguan.info.id), HengSaoTbl.HengSao_desp);

            // Drop items from every sub-stage are merged without duplicates, in first-seen order;
            // for example, lists [a, b] and [b, c] give [a, b, c].
            var itemIdList = new List<string>();
            foreach (var xg in daguan.xiaoguans)
            {
                foreach (var item in xg.dropItems)
                {
                    if (!itemIdList.Contains(item))
                    {
                        itemIdList.Add(item);
                    }
                }
            }
            itemList.UpdateList(itemIdList, 0);
            itemList.Reposition();

            MarkChangedHelper.Reshow( rulePanel );
        }
        else
        {
            // The whole HengSaoDaGuanAll is passed to the sub-stage window, not just its id.
            ShowWindow(gameObject, "ui_win_hengsaoxiaoguan", new object[] { daguan }, true);
        }
    }

    void OnChangBanClick(GameObject sender)
    {
        OnDaGuanClick(changbanpo);
    }

    void OnQiXingClick(GameObject sender)
    {
        OnDaGuanClick(qixingguan);
    }

    void OnRulerStretchClick(GameObject sender)
    {
        rulePanel.SetActive(false);
    }

    void OnRulerCloseBtnClick(GameObject sender)
    {
        rulePanel.SetActive(false);
    }

	GameObject ruleObj;
    void OnRuleClick(GameObject sender)
    {
         // The current ruleObj is passed in, and the callback stores the object RuleView provides
         // so later clicks can reuse it.
         RuleView.ShowRuleView(gameObject, ruleObj, ERuleType.HengSao,                 
                o =>
                {
                    ruleObj = o;
                }); 
    }

    void OnRuleCloseClick(GameObject sender)
    {
        // Relies on ruleObj having been set by the callback in OnRuleClick.
        ruleObj.SetActive(false);
    }

    void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(sender, null);
    }

    GameObject CheckGuanQiaObj()
    {
        // Returns the changbanpo object while that group is unlocked, otherwise the qixingguan
        // object.
        if (!changbanpo.info.islocked)
        {
            return changban;
        }
        return qixing;
    }

    bool ShowHint(GameObject obj)
    {
        // Returns false, suppressing the hint, while a child named ui_win_ruledialog is active
        // under this window.
        Transform trans = gameObject.transform.Find("ui_win_ruledialog");
        if (trans != null && trans.gameObject.activeSelf)
        {
            return false;
        }
        return true;
    }
}
