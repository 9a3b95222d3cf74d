/*
 * Drives the screen for the player's current tongtian floor, using state read from HttpWrapper. It
 * shows the floor title, guarder, remaining daily count and up to three drop items, and switches
 * the fight button between saodang, tiaozhan and a disabled state. DoInitShow caches assets and
 * then runs LoadDetail, which sets currentItem for later steps such as DoShowUI's effects and
 * DoFight's request. DoEnable builds two extra cameras that DeActive destroys. A fight passes
 * through a formation window, a loading screen and a return to the stored back level before the
 * battle window opens, while saodang resolves on the spot and shows its rewards.
 */
using System.Collections.Generic;
using System;
using LocalUtils.Animations;
using LocalUtils;
using UnityEngine;

public sealed class tongtianUIManager : UIManager
{
    /// <summary>
    /// FightSoulCount thresholds at or above which tiaozhan (95) or saodang (79) asks for
    /// confirmation before going on.
    /// </summary>
    private const int tiaozhanfightsoulcount = 95;
    private const int saodangfightsoulcount = 79;
    public UILabel floorTitle;
    public UILabel guarder;
    public List<TongTianDropItemProp> drops;
    public UILabel leaveCount;
    public GameObject resetBtn;
    public GameObject fightBtn;
    public UILabel fightLabel;
    public GameObject rewardPanel;
    public TongTianRewardList rewardList;
    public UIPanel backgournd;

    public UI3DFX yunFX;
    private UI3DFX fx;

    /// <summary>
    /// Set by RuleView's callback on the first OnRuleClick and passed back on later clicks;
    /// OnRuleCloseClick needs it to be set already.
    /// </summary>
    private GameObject ruleObj;

    private TongTianFloorItem currentItem;
    private GameObject fxCam;
    private GameObject cfwCam;

    protected override string groupName { get { return "tongtian"; } }


    protected override void InitOther()
    {
        // Indexes into the label, object, effect and panel containers decide each field; each drop
        // slot and the reward list get their component added here.
        resetTopWindow = true;
        var labels = GetComponent<UILabelContainer>().labels;
        var pars = GetComponent<GameObjectContainer>().pars;
        var ui3dFx = GetComponent<UI3DFxContainer>().ui3dFx;
        var panels = GetComponent<UIPanelContainer>().panels;

        floorTitle = labels[0];
        guarder = labels[1];
        drops = new List<TongTianDropItemProp>() {
            pars[0].AddComponent<TongTianDropItemProp>(),
            pars[1].AddComponent<TongTianDropItemProp>(),
            pars[2].AddComponent<TongTianDropItemProp>()
        };
        leaveCount = labels[2];
        resetBtn = pars[3];
        fightBtn = pars[4];
        fightLabel = labels[3];
        rewardPanel = pars[5];
        rewardList = pars[6].AddComponent<TongTianRewardList>();

        yunFX = ui3dFx[0];
        fx = ui3dFx[1];
        backgournd = panels[0];
    }

    private string SceneName { get { return "ttt"; } }

    void LoadDetail()  
    {
        Localization loc = Localization.instance;

        var tongTianInfo = HttpWrapper.instance.GetTongTianInfo();

        currentItem = HttpWrapper.instance.GetTongTianFloorItem(tongTianInfo.currentFloor);

        floorTitle.text = loc.Get("TongTianFloor_" + tongTianInfo.currentFloor);
        guarder.text = currentItem.guarderNickName;
        var maxCount = HttpWrapper.instance.SysInfo.CurrentVIPLevelInfo.tongTianCount;
        // Remaining count shown next to the maximum; a VIP limit of 3 with 1 used today passes 2
        // and 3 as the format arguments.
        var playCount = maxCount - tongTianInfo.todayCount;
        leaveCount.text = string.Format(Localization.instance.Get("leavecountformat"), playCount, maxCount);
        // Slots beyond the floor's drop count are hidden; drops beyond the three slots are not
        // shown.
        for (int i = 0; i < drops.Count; i++ )
        {
            if (i < currentItem.dropItems.Count)
            {
                drops[i].gameObject.SetActive(true);
                drops[i].BindValue(currentItem.dropItems[i]);
            }
            else
            {
                drops[i].gameObject.SetActive(false); 
            }
        }

        // Saodang outranks tiaozhan, the same order OnFightClick checks; with neither allowed the
        // button is disabled and reads passed or tiaozhan.
        if (tongTianInfo.CanSaoDang)
        {
            fightLabel.text = loc.Get("saodang");
            ButtonHelper.SetButtonEnabledYellowExt(fightBtn, true, false);
        }
        else if (tongTianInfo.CanFight)
        {
            fightLabel.text = loc.Get("tiaozhan");
            ButtonHelper.SetButtonEnabledYellowExt(fightBtn, true, false);
        }
        else
        {
            if (tongTianInfo.passed)
            {
                fightLabel.text = loc.Get("passed");
            }
            else
            {
                fightLabel.text = loc.Get("tiaozhan");
            }
            ButtonHelper.SetButtonEnabledYellowExt(fightBtn, false, false);
        }
        // The reset button is enabled only while CanRestart holds; OnResetClick checks it again on
        // click.
        ButtonHelper.SetButtonEnabledPink(resetBtn, tongTianInfo.CanRestart, false);
    }


    protected override void DoInitShow(object[] pars, Action onFinished) {

        var assets = new List<string>() { "ui_item_tongtianrewarditem" };

        SingletonBehaviour<ObjectCache>.instance.CacheAssets(
            false, groupName, null, () =>
            {
                rewardPanel.SetActive(false);
                HuoDongBottomView.Show(gameObject.GetComponentInChildren<UIPanel>().gameObject, EHuoDongType.TongTian);
                LoadDetail();

                onFinished();
                RuleDialogView.ShowRuleDialogView(gameObject, ERuleDialogType.TongTian, null);
                backgournd.gameObject.SetLayer(LayerManager.After3DUILayer);

            }, assets.ToArray());
    }

    protected override void DoShow3D()
    {

    }

    protected override void DoShowUI()
    {
        base.DoShowUI();

        // Replays effects only on the slots LoadDetail left active.
        for (int i = 0; i < drops.Count; i++)
        {
            if (i < currentItem.dropItems.Count)
            {
                drops[i].PlayFx();
            }
        }

        yunFX.Play();
        fx.Play();

        

        List<string> assets = new List<string>(){
            "fx_ui_ttt_yun",
            "fx_ui_ttt"
        };

        // One glow per floor up to the current one: floorId 2 adds glow1, glow2 and glow3.
        for (int i = 0; i <= currentItem.floorId; i++)
        {
            assets.Add("fx_ui_ttt_glow" + (i + 1));
        }

        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () => {
			// After caching, each effect name is handed to FXManager under the UI3DManager
			// transform.
			for (int i = 0; i < assets.Count; i++) {
                SingletonBehaviour<FXManager>.instance.A(assets[i],
                    SingletonBehaviour<UI3DManager>.instance.transform,
                    null,
					null);
			}
		}, assets.ToArray());
    }

    void OnResetClick(GameObject sender)
    {
        var tongTianInfo = HttpWrapper.instance.GetTongTianInfo();
        // Without CanRestart the click does nothing; on confirm, the reset request reloads the
        // details through LoadDetail.
        if (tongTianInfo.CanRestart)
        {
            Localization loc = Localization.instance;
            ShowAlertView(loc.Get("tip"), loc.Get("tongtian_resethint"), loc.Get("cancel"), null, loc.Get("sure"), () =>
            {
                HttpWrapper.instance.ResetTongTian(LoadDetail, null);
            },true);


        }
    }

    protected override void DoEnable()
    {
        base.DoEnable();

        //fx3d
        if (fxCam == null)
        {
            // Built once per enable cycle, since DeActive destroys it and sets it to null: an
            // orthographic camera that draws only the UI3DFx layer, above the others by depth 6,
            // without clearing.
            fxCam = new GameObject("fxCam");
            var camera = fxCam.AddComponent<Camera>();
            camera.clearFlags = CameraClearFlags.Nothing;
            camera.depth = 6;
            camera.cullingMask = 1 << LayerManager.UI3DFxLayer;
            camera.orthographic = true;
            camera.transparencySortMode = TransparencySortMode.Orthographic;
            camera.nearClipPlane = -200f;
            camera.farClipPlane = 200f;
            float gscale = ScaleManager.instance.Scale;
            float screenwidth = Screen.width / gscale;
            camera.transform.localPosition = new Vector3(0 , 1 * gscale, 0);
            camera.transform.localRotation = Quaternion.Euler(Vector3.zero);
            // Centres a 480-unit wide viewport: with Screen.width 1280 and scale 2, screenwidth is
            // 640, so x = (320 - 240) / 640 = 0.125 and w = 0.75.
            float x = (screenwidth / 2 - 240) / screenwidth;
            float w = 480 / screenwidth;
            camera.orthographicSize = Screen.height / 2f;
            camera.rect = new Rect(x, 0, w, 1);
            // The UICamera lets clicks reach objects on the same effect layer.
            var uicamera = fxCam.AddComponent<UICamera>();
            uicamera.eventType = UICamera.EventType.UI;
            uicamera.eventReceiverMask = (1 << LayerManager.UI3DFxLayer);
        }

        if (cfwCam == null)
        {
            // Perspective camera at depth 2 for the Default, Body and Weapon layers, also without
            // clearing.
            cfwCam = new GameObject("TongTianCam");
            var camera = cfwCam.AddComponent<Camera>();
            camera.clearFlags = CameraClearFlags.Nothing;
            camera.depth = 2;
            camera.cullingMask = 1 << LayerManager.Default | 1 << LayerManager.Body | 1 << LayerManager.Weapon;
            float ratio = (float)Screen.width / (float)Screen.height;
            // Wider screens get a narrower field of view: 1920x1080 gives 1.78 and 38 degrees,
            // while 1024x768 gives 1.33 and 42.
            if (ratio > 1.5f)
            {
                camera.fieldOfView = 38f;
            }
            else
            {
                camera.fieldOfView = 42f;
            }
            camera.nearClipPlane = 0.01f;
            camera.farClipPlane = 300f;
            camera.transform.localPosition = new Vector3(112, 140, 28); ;
            camera.transform.localRotation = Quaternion.Euler(33, -86, 21);
            camera.orthographic = false;
        }
        
        SingletonBehaviour<AudioManager>.instance.PlayBg("music_main", true, 2, 1);
    }

    protected override void DeActive()
    {
        // Setting the fields to null after Destroy makes the next DoEnable build fresh cameras.
        GameObject.Destroy(cfwCam);
        cfwCam = null;
        GameObject.Destroy(fxCam);
        fxCam = null;
        SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
    }

    void OnFightClick(GameObject sender)
    {

        TongTianInfo tongTianInfo = HttpWrapper.instance.GetTongTianInfo();
        Localization loc = Localization.instance;
        // Same order as LoadDetail; when neither is allowed the click does nothing.
        if (tongTianInfo.CanSaoDang)
        {
            // At the threshold the action waits for confirmation; below it, the action runs at
            // once.
            if (HttpWrapper.instance.FightSoulCount() >= saodangfightsoulcount)
            {
                ShowAlertView(loc.Get("tip"), loc.Get("tongtian_soulfull"), loc.Get("cancel"), null, loc.Get("sure"), SaoDang);
            }
            else
            {
                SaoDang();
            }
        }
        else if (tongTianInfo.CanFight)
        {
            if (HttpWrapper.instance.FightSoulCount() >= tiaozhanfightsoulcount)
            {
                ShowAlertView(loc.Get("tip"), loc.Get("tongtian_soulfull"), loc.Get("cancel"), null, loc.Get("sure"), TiaoZhan);
            }
            else
            {
                TiaoZhan();
            }
        }

    }

    void SaoDang()
    {
        HttpWrapper.instance.TongTianSaoDang((resp) =>
        {
            // On failure nothing changes; on success the floor details and top bar refresh and the
            // reward panel shows the returned items.
            if (resp.success)
            {
                LoadDetail();
                SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
                rewardPanel.SetActive(true);
                rewardList.UpdateList(resp.rewardItems);
                rewardList.Reposition();
                rewardList.playFx();
            }
            
        }, null);
    }

    void TiaoZhan()
    {
        // The detail window gets DoFormationFight to call back with the chosen formation.
        Action<object[]> onFormationClick = DoFormationFight;
        ShowWindow(gameObject, "ui_win_tongtiandetail", new object[] { onFormationClick }, true, null);
    }

    private void DoFight(List<string> wuJiangs)
    {
        TongTianBattleReq battleReq = new TongTianBattleReq();
        battleReq.wuJiangs = wuJiangs;

        // The battle window receives the request plus the guarder name, nickname and head texture
        // from currentItem, so LoadDetail must have run first.
        TransTo(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_BattleTemp", new object[] { battleReq, currentItem.guarderName, currentItem.guarderNickName, currentItem.headTexture, null, null, true }, true, null);

    }

    void DoFormationFight(object[] pars)
    {
        // pars must hold the chosen list at index 0 and an int back level at index 1; other types
        // throw on these casts.
        List<string> wuJiangs = (List<string>)pars[0];
        int backLevel = (int)pars[1];
        if (CheckStatusHelper.CheckFormationWuJiang(wuJiangs))
        {
            SingletonBehaviour<BattleLoading>.instance.ResetShow(() =>
            {
                // Unity's null check also catches a destroyed screen; in that case the loading
                // screen is hidden instead of returning and starting the fight.
                if (this != null && this.gameObject != null)
                {
                    // DoFight runs only after the return to backLevel completes.
                    ReturnBack(SingletonBehaviour<UIController>.instance.uiManager.gameObject, backLevel, ()=>{DoFight(wuJiangs);});
                }
                else if (SingletonBehaviour<BattleLoading>.instance != null)
                {
                    SingletonBehaviour<BattleLoading>.instance.Hide();
                }
            });
        }
    }

    void OnRewardCloseClick(GameObject sender)
    {
        rewardPanel.SetActive(false);
    }

    /// <summary>
    /// The stretch and sure buttons close the reward panel the same way the close button does.
    /// </summary>
    void OnRewardStretchClick(GameObject sender)
    {
        OnRewardCloseClick(sender);
    }

    void OnSureClick(GameObject sender)
    {
        OnRewardCloseClick(sender);
    }

    void OnRuleClick(GameObject sender)
    {
        RuleView.ShowRuleView(gameObject, ruleObj, ERuleType.TongTian, (o) => { ruleObj = o; });
    }

    void OnRuleCloseClick(GameObject sender)
    {
        ruleObj.SetActive(false);
    }

    void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(gameObject);
    }

    /// <summary>
    /// Returns false while a child named ui_win_ruledialog is present and active, and true
    /// otherwise.
    /// </summary>
    bool ShowHint(GameObject obj) {
        var panel = gameObject.transform.Find("ui_win_ruledialog");
        if (panel != null && panel.gameObject.activeSelf)
        {
            return false;
        }
        return true;
    }
}
