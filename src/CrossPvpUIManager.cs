/*
 * Drives the cross-server PvP screen from a single server snapshot that is fetched by the
 * "initCrossPvp" request and kept in crossPvpInfo. Once that snapshot arrives, the screen caches
 * its scene, rule and lightmap assets, then fills the labels and starts the showTime coroutine,
 * which ticks the cooldown and recovery timers locally each second and switches between the fight,
 * reset and reset-CD buttons. The 3D view loads a model for each of the top three ranks, and a
 * dedicated camera is created on enable and destroyed on deactivation. Button handlers validate
 * the formation, request opponents, rewards or purchases, and refresh the shared snapshot from
 * each response.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Pathfinding.Serialization.JsonFx;
using LocalUtils;
using ProtoBuf;
using ProtoBuf.Meta;

public sealed class CrossPvpUIManager : UIManager {
    private UILabel officialRank;
    private UILabel official;
    private UILabel myScore;
    private UILabel recoverTime;
    private UILabel leaveCount;
    private UILabel cdTime;

    private GameObject tiaozhan;
    private GameObject reset;
    private GameObject resetCD;
    private GameObject ruleObj;
    private GameObject background;

    private InitCrossPvpInfo crossPvpInfo;
    private SelectCrossPvpOppResp selectOppResp;
    private CrossPvpRewardResp rewardResp;

    private GameObject cfwCam;
    private Camera PlayerCamera;

    private CrossPvpTitle rank1Script;
    private CrossPvpTitle rank2Script;
    private CrossPvpTitle rank3Script;
	private UI3DFX fx;
	private UI3DFX fx2;

    protected override void InitOther() {
        base.InitOther();

        resetTopWindow = false;

        // Labels and objects are taken by position from the container components, so the order set
        // on the prefab must match these indices exactly.
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        officialRank = labels[0];
        official = labels[1];
        myScore = labels[2];
        recoverTime = labels[3];
        leaveCount = labels[4];
        cdTime = labels[5];

        List<GameObject> gos = GetComponent<GameObjectContainer>().pars;
        tiaozhan = gos[0];
        reset = gos[1];
        resetCD = gos[2];
        // Each rank slot gets its own title script; Load3DWuJiang later activates it and binds the
        // rank data once that rank's model has loaded.
        rank1Script = gos[3].AddComponent<CrossPvpTitle>();
        rank2Script = gos[4].AddComponent<CrossPvpTitle>();
        rank3Script = gos[5].AddComponent<CrossPvpTitle>();
        background = gos[6];
		fx = GetComponent<UI3DFxContainer>().ui3dFx[0];
		fx2 = GetComponent<UI3DFxContainer>().ui3dFx[1];

        hideTopWindow = true;
    }

    private string SceneName {
        get {
            return "pvpnew";
        }
    }

    private LightmapTime LightTime {
        get {
            return LightmapTime.Day;
        }
    }

    /// <summary>
    /// The screen is only shown after two asynchronous steps, the init request and then the asset
    /// caching, so crossPvpInfo is always set before loadValue reads it.
    /// </summary>
    protected override void DoInitShow(object[] pars, Action onFinished){
		ServerAccept accept = new ServerAccept();
		accept.accStr = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.playerId;
		SingletonBehaviour<HttpWrapper>.instance.HttpRequest<ServerAccept, InitCrossPvpInfo>("initCrossPvp", accept, (resp) => {
            PVPBottomView.Show(GetComponentInChildren<UIPanel>().gameObject, EPVPType.HuangCheng);
			crossPvpInfo = resp;

			List<string> assets = new List<string>();
			assets.Add("ui_win_rule");
			string sceneName = ResTableFullNameWrapper.GetSceneFullName(SceneName);
			AddAsset(assets, sceneName);
			// Lightmap assets are added only when lightmaps are enabled, and each one is added
			// only if the scene table names it; an empty entry adds nothing.
			if(!QualityManager.NoLightmap) {
				IResTable sceneRes = ResTableContainer.Get("scene");
				string lightmapFullName = sceneRes.Get(sceneName, "lightmap1FullName");
				if(!String.IsNullOrEmpty(lightmapFullName)) {
					assets.Add(lightmapFullName);
				}
				lightmapFullName = sceneRes.Get(sceneName, "lightmap2FullName");
				if(!String.IsNullOrEmpty(lightmapFullName)) {
					assets.Add(lightmapFullName);
				}
			}
            // Once the assets are cached, the base class finishes the show.
            SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, delegate {
				loadValue();
                base.DoInitShow(pars, onFinished);
				Utils.SetLayer(background, LayerManager.After3DUILayer);
			}, assets.ToArray());
        }, null, true, true, true, true);
    }
    
    protected override void DoDisable(){
        base.DoDisable();
        fx.Stop();
    }
    
    /// <summary>
    /// The camera is built lazily, so re-enabling the screen reuses it unless DeActive destroyed
    /// it; Unity's overloaded null check treats a destroyed object as null, so a new one is built
    /// then.
    /// </summary>
    protected override void DoEnable(){
        if(cfwCam == null) {
            cfwCam = new GameObject("CrossPvp");
            PlayerCamera = cfwCam.AddComponent<Camera>();
            // Clearing only depth at depth 2 draws the models over the output of cameras with
            // lower depth instead of wiping it.
            PlayerCamera.clearFlags=CameraClearFlags.Depth;
            PlayerCamera.depth=2;
            // The mask is a bitwise OR of one bit per layer, so only the Default, Body and Weapon
            // layers are rendered by this camera.
            PlayerCamera.cullingMask = 1 << LayerManager.Default | 1 << LayerManager.Body | 1 << LayerManager.Weapon;
            PlayerCamera.fieldOfView = 30;
            PlayerCamera.nearClipPlane = 0.01f;
            PlayerCamera.farClipPlane = 800;
            PlayerCamera.transform.localPosition = new Vector3(-0.6f, 4f, -6f);
            PlayerCamera.transform.localRotation = Quaternion.Euler(0, 0, 0);
            PlayerCamera.rect = new Rect(0, 0, 1, 1);
            PlayerCamera.orthographic = false;
        }
        if(!fx.IsPlaying) {
            fx.Play(null);
        }
        if(!fx2.IsPlaying) {
            fx2.Play(null);
        }
    }

    /// <summary>
    /// Only the first entry of actions is used; it is turned into a full action name and played
    /// through the bound animation.
    /// </summary>
    private void DoAni(GameObject obj, string[] actions) {
        string actionFullName = ResTableFullNameWrapper.AjustActionFullName(actions[0]);
        AnimationBehaviour ani = ModelWrapper.BindAni(obj, 1, actionFullName, 0.1f);
        ani.A(1, false, false);
    }

    /// <summary>
    /// Reads the stand animation, weapon pair and hand type for the rank's headTexture from the
    /// startAni table, then loads the model asynchronously; int.Parse throws if the weaponHandType
    /// cell is not a number.
    /// </summary>
    private void Load3DWuJiang(CrossRank rank, Vector3 pos, Vector3 rotate, Vector3 scale, CrossPvpTitle script) {
        IResTable animationSetRes = ResTableContainer.Get("startAni");
        string[] infos = animationSetRes.GetRow(rank.headTexture, new string[]{"stand"});
        string[] weaponInfo = animationSetRes.GetRow(rank.headTexture, new string[]{"weapon", "assistWeapon"});
        int weaponHandType = int.Parse(animationSetRes.Get(rank.headTexture, "weaponHandType"));
        // The model is created at this off-screen point and moved to pos only inside the load
        // callback, after its animation and effects are attached.
        Vector3 defPos = new Vector3(-100, 0, 0); 
        SingletonBehaviour<UI3DHelper>.instance.DoLoad3DModel(SingletonBehaviour<UI3DHelper>.instance.UI3DGroup, rank.headTexture, 
        weaponHandType, weaponInfo[0], weaponInfo[1], defPos, rotate, scale, false, infos, SingletonBehaviour<UI3DHelper>.instance.ActionAniAsset,
        delegate(GameObject person){
            // If the load returns null, nothing is moved and the rank's title stays in whatever
            // state it was in.
            if(person != null){
                DoAni(person, infos);
                SingletonBehaviour<UI3DHelper>.instance.LoadWuJiangFx(person, rank.headTexture, 5, String.Empty);
                SingletonBehaviour<UI3DHelper>.instance.SetPosition(person, pos);
                script.gameObject.SetActive(true);
                script.BindValue(rank);
            }
        });
    }

    /// <summary>
    /// Expects at least three entries in ranks; first place stands centred, further back and at
    /// scale 3, while second and third are mirrored at x = -5 and x = 5 and turned 15 degrees
    /// either side of 180 toward the centre.
    /// </summary>
    private void LoadWuJiang() {
        Load3DWuJiang(crossPvpInfo.ranks[0], new Vector3(0, 2.4f, 28), new Vector3(0, 180, 0), new Vector3(3, 3, 3), rank1Script);
        Load3DWuJiang(crossPvpInfo.ranks[1], new Vector3(-5, 1.2f, 18.5f), new Vector3(0, 165, 0), new Vector3(2f, 2f, 2f), rank2Script);
        Load3DWuJiang(crossPvpInfo.ranks[2], new Vector3(5, 1.2f, 18.5f), new Vector3(0, 195, 0), new Vector3(2f, 2f, 2f), rank3Script);
    }

    protected override void DoShow3D() {
        LoadWuJiang();
    }

    /// <summary>
    /// Empty rank or title strings fall back to localized placeholder text; the score is always
    /// shown as a number.
    /// </summary>
    private void loadbaseValue() {
        Localization loc = Localization.instance;
        if(String.IsNullOrEmpty(crossPvpInfo.crossPvpInfo.pvpInfo.officialRank)) {
            officialRank.text = loc.Get("crosspvp_NoRank");
        }else{
            officialRank.text = crossPvpInfo.crossPvpInfo.pvpInfo.officialRank;
        }
        if(String.IsNullOrEmpty(crossPvpInfo.crossPvpInfo.pvpInfo.official)) {
            official.text = loc.Get("crosspvp_NoOfficial");
        }else{
            official.text = crossPvpInfo.crossPvpInfo.pvpInfo.official;
        }
        myScore.text = crossPvpInfo.crossPvpInfo.pvpInfo.score.ToString();
    }
    
    /// <summary>
    /// Passed to the formation window as its callback, so a saved formation updates the shared
    /// snapshot and the labels without a new init request.
    /// </summary>
    private void OnFormationBack(CrossPvpInfo info){
        crossPvpInfo.crossPvpInfo.CopyFrom(info);
        loadbaseValue();
    }

    /// <summary>
    /// The coroutine is started by name so that the purchase handlers can stop it with
    /// StopCoroutine("showTime") before calling this again; otherwise two loops would tick the same
    /// timers.
    /// </summary>
    private void loadValue() {
        loadbaseValue();
        StartCoroutine("showTime");
    }

    /// <summary>
    /// Timers are counted in the snapshot itself, so its fields are decremented locally between
    /// server refreshes.
    /// </summary>
    private IEnumerator showTime() {
        int time = 0;
        float lastTime = Time.realtimeSinceStartup;
        Localization loc = Localization.instance;
        // The loop ends once the behaviour or its object is destroyed, which Unity's null check
        // reports as null.
        while(this != null && gameObject != null) {
            float curTime = Time.realtimeSinceStartup;
            // Only whole seconds are consumed and the fraction carries over: if 2.7 s have passed,
            // time is 2 and lastTime advances by 2, leaving 0.7 s for the next tick.
            time = Mathf.FloorToInt(curTime - lastTime);
            lastTime += time;
            if(crossPvpInfo.crossPvpInfo.nextFightTime > 0) {
                crossPvpInfo.crossPvpInfo.nextFightTime = crossPvpInfo.crossPvpInfo.nextFightTime - time;
            }
            if(crossPvpInfo.crossPvpInfo.nextFightTime > 0) {
                if(!cdTime.gameObject.activeSelf) {
                    cdTime.gameObject.SetActive(true);
                }
                doShowTime(cdTime, crossPvpInfo.crossPvpInfo.nextFightTime, loc.Get("crosspvp_cdTime"));
            }else{
                cdTime.gameObject.SetActive(false);
            }
            // When the count is full, the recovery timer is not decremented and the label shows
            // the max text instead.
            if(crossPvpInfo.crossPvpInfo.leaveCount >= crossPvpInfo.crossPvpInfo.totalCount) {
                recoverTime.text = loc.Get("crosspvp_max");
            }else{ 
                crossPvpInfo.crossPvpInfo.nextRecoverTime = crossPvpInfo.crossPvpInfo.nextRecoverTime - time;
                // After the timer drops below zero, one count is added and 7200 is added to the
                // remainder; for example, -1 becomes 7199, so the overshoot is kept.
                if(crossPvpInfo.crossPvpInfo.nextRecoverTime < 0) {
                    crossPvpInfo.crossPvpInfo.leaveCount = crossPvpInfo.crossPvpInfo.leaveCount + 1;
                    crossPvpInfo.crossPvpInfo.nextRecoverTime = crossPvpInfo.crossPvpInfo.nextRecoverTime + 7200;
                }
                doShowTime(recoverTime, crossPvpInfo.crossPvpInfo.nextRecoverTime, loc.Get("crosspvp_recoverTime"));
            }
            leaveCount.text = string.Format("[f3a843]{0}[-][c0e3ad]/{1}[-]", crossPvpInfo.crossPvpInfo.leaveCount, crossPvpInfo.crossPvpInfo.totalCount);
            // With counts left, the fight button shows unless a cooldown is running, in which case
            // the reset-CD button replaces it; with no counts left, only the reset button shows.
            if(crossPvpInfo.crossPvpInfo.leaveCount > 0) {
                if(crossPvpInfo.crossPvpInfo.nextFightTime > 0) {
                    resetCD.SetActive(true);
                    tiaozhan.SetActive(false);
                }else{
                    tiaozhan.SetActive(true);
                    resetCD.SetActive(false);
                }
                reset.SetActive(false);
            }else{
                resetCD.SetActive(false);
                tiaozhan.SetActive(false);
                reset.SetActive(true);
            }
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// TimeSpan's default format is hh:mm:ss, so 3725 seconds shows as 01:02:05; a non-empty format
    /// must contain {0} to receive it.
    /// </summary>
    private void doShowTime(UILabel label, int time, string format) {
        TimeSpan ts = TimeSpan.FromSeconds(time);
        if(String.IsNullOrEmpty(format)){
            label.text = ts.ToString();
        }else{
            label.text = String.Format(format, ts.ToString());
        }
    }

    /// <summary>
    /// A valid setup needs at least three formations, each with a non-empty name and at least one
    /// wuJiang, so an empty list fails the count check.
    /// </summary>
    private bool checkValidFormation(List<Formation> formations) {
        if(formations.Count < 3){
            return false;
        }
        for(int i = 0; i < formations.Count; i++){
            if(String.IsNullOrEmpty(formations[i].name) || formations[i].wuJiangs.Count == 0) {
                return false;
            }
        }
        return true;
    }

    private void OnFormationBtnClick(GameObject sender)
    {
        Func<List<Formation>, bool> onValidFormation = checkValidFormation;
        Action<CrossPvpInfo> onBack = OnFormationBack;
        // The window receives the validator and the OnFormationBack callback, so it can check and
        // report changes without referring back to this class.
        ShowWindow(gameObject, "ui_win_CrossPvpFormation", new object[] { crossPvpInfo.formations, SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangs(), onValidFormation, onBack }, true, null);
    }

    private void OnFightClick(GameObject sender) {
        Localization loc = Localization.instance;

        if(checkValidFormation(crossPvpInfo.formations)) {
            // The opponent is requested only once; later clicks reopen the window with the cached
            // selectOppResp.
            if(selectOppResp == null) {
                ServerAccept accept = new ServerAccept();
                accept.accStr = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.playerId;
                SingletonBehaviour<HttpWrapper>.instance.HttpRequest<ServerAccept, SelectCrossPvpOppResp>("selectCrossPvpOpp", accept,(resp) => {
                    // A nonzero status shows the server message, or a localized text keyed by the
                    // status number when no message is sent.
                    if(resp.status == 0) {
                        selectOppResp = resp;
                        ShowWindow(gameObject, "ui_win_CrossPvpOpp", new object[] { resp.playerId, resp.zoneNum + "." + resp.nickName, resp.headTexture,
                            crossPvpInfo.formations, SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangs(), resp.formations, resp.wuJiangs, resp.hideCount }, true, null);
                    }else{
                        if(!String.IsNullOrEmpty(resp.msg)) {
                            ShowWarning(loc.Get("warning"), resp.msg, loc.Get("sure"));
                        }else{
                            ShowWarning(loc.Get("warning"), loc.Get("selectcrossopp_" + resp.status), loc.Get("sure"));
                        }
                    }	
                }, null, true, true, true, true);
            }else{
                ShowWindow(gameObject, "ui_win_CrossPvpOpp", new object[] { selectOppResp.playerId, selectOppResp.zoneNum + "." + selectOppResp.nickName, selectOppResp.headTexture,
                            crossPvpInfo.formations, SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangs(), selectOppResp.formations, selectOppResp.wuJiangs, selectOppResp.hideCount }, true, null);
            }
            
        }else{
            ShowWarning(loc.Get("warning"), loc.Get("crosspvp_invalidFormation"), loc.Get("sure"));
        }
    }

    private void OnRewardClick(GameObject sender) {
        // The reward list is fetched once and cached in rewardResp for later clicks.
        if(rewardResp == null) {
            ServerAccept accept = new ServerAccept();
            accept.accStr = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.playerId;
            SingletonBehaviour<HttpWrapper>.instance.HttpRequest<ServerAccept, CrossPvpRewardResp>("CheckCrossPvpReward", accept,
            (resp) => {
                rewardResp = resp;
                ShowWindow(gameObject, "ui_win_CrossPvpRankReward", new object[]{rewardResp.crossPvpRewardItems, crossPvpInfo.crossPvpInfo.pvpInfo.official}, true, null);
            }, null, true, true, true, true);
        }else{
            ShowWindow(gameObject, "ui_win_CrossPvpRankReward", new object[]{rewardResp.crossPvpRewardItems, crossPvpInfo.crossPvpInfo.pvpInfo.official}, true, null);
        }
    }

    private void OnRuleClick(GameObject sender) {
         // The callback stores the created rule view, and that object is passed back on the next
         // click.
         RuleView.ShowRuleView(gameObject, ruleObj, ERuleType.CrossPvp, delegate(GameObject o) {
            ruleObj = o;
         }); 
    }

    private void OnResetClick(GameObject sender) {
        Localization loc = Localization.instance;

        // With canBuy set, the purchase prompt appears only if CheckGold accepts buyMoney; without
        // canBuy, the alert offers the add-gold flow instead.
        if(crossPvpInfo.crossPvpInfo.canBuy) {
            if(SingletonBehaviour<TopWindowContent>.instance.CheckGold(crossPvpInfo.crossPvpInfo.buyMoney)) {
                ShowBuyCountAlertView(loc.Get("BuyTitle"), loc.Get("CrossPVPBuyHint"), crossPvpInfo.crossPvpInfo.buyMoney, loc.Get("cancel"), null, loc.Get("sure"), delegate {
                    ServerAccept accept = new ServerAccept();
                    accept.accStr = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.playerId;
                    SingletonBehaviour<HttpWrapper>.instance.HttpRequest<ServerAccept, CrossPvpBuyResp>("CrossPvpBuyCount", accept,
                    (resp) => {
                        // Player and PvP data are copied from the response before the status
                        // check, so the screen refreshes even when the purchase reports an error.
                        SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.CopyFrom(resp.playerInfo);
                        MsgCenterT<int>.instance.Broadcast(134, null);
                        crossPvpInfo.crossPvpInfo.CopyFrom(resp.crossPvpInfo);
                        // The running timer loop is stopped before loadValue starts a new one on
                        // the refreshed data.
                        StopCoroutine("showTime");
                        loadValue();
                        if(resp.status > 0) {
                            if(!string.IsNullOrEmpty(resp.msg)) {
                                ShowWarning(loc.Get("warning"), resp.msg, loc.Get("sure"));
                            } else {
                                ShowWarning(loc.Get("warning"), loc.Get("crosspvp_reset_" + resp.status), loc.Get("sure"));
                            }
                        }
                    }, null, true, true, true, true);
                }, false, "ui_com_yuanbao1");
            }
        }else{
            ShowAlertView(loc.Get("BuyTitle"), loc.Get("countnotenough"), loc.Get("cancel"), null, loc.Get("sure"), delegate {
                SingletonBehaviour<TopWindowContent>.instance.AddGold(SingletonBehaviour<TopWindowContent>.instance.gameObject);
            }, false);
        }
    }

    /// <summary>
    /// This handler follows the same order as OnResetClick: check gold for resetCDMoney, confirm,
    /// send the request, copy the response, restart the timer loop, then show any status warning.
    /// </summary>
    private void OnResetCDClick(GameObject sender) {
        Localization loc = Localization.instance;

        if(SingletonBehaviour<TopWindowContent>.instance.CheckGold(crossPvpInfo.crossPvpInfo.resetCDMoney)) {
            ShowBuyCountAlertView(loc.Get("BuyTitle"), loc.Get("CrossPVPBuyCDHint"), crossPvpInfo.crossPvpInfo.resetCDMoney, 
            loc.Get("cancel"), null, loc.Get("sure"), delegate {
                ServerAccept accept = new ServerAccept();
                accept.accStr = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.playerId;
                SingletonBehaviour<HttpWrapper>.instance.HttpRequest<ServerAccept, CrossPvpBuyResp>("CrossPvpResetCD", accept,
                (resp) => {
                    SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.CopyFrom(resp.playerInfo);
                    MsgCenterT<int>.instance.Broadcast(134, null);
                    crossPvpInfo.crossPvpInfo.CopyFrom(resp.crossPvpInfo);
                    StopCoroutine("showTime");
                    loadValue();
                    if(resp.status > 0) {
                        if(!string.IsNullOrEmpty(resp.msg)) {
                            ShowWarning(loc.Get("warning"), resp.msg, loc.Get("sure"));
                        } else {
                            ShowWarning(loc.Get("warning"), loc.Get("crosspvp_resetcd_" + resp.status), loc.Get("sure"));
                        }
                    }
                }, null, true, true, true, true);
            }, false, "ui_com_yuanbao1");
        }
    }

    protected override string groupName{
		get{
			return "CrossPvp";
		}
	}

    /// <summary>
    /// Destroys the screen camera and releases all 3D models loaded through UI3DHelper; DoEnable
    /// builds a fresh camera the next time the screen is enabled.
    /// </summary>
    protected override void DeActive() {
        if(cfwCam != null) {
            GameObject.Destroy(cfwCam);
        }
        SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
    }

    private void OnCloseBtnClick(GameObject sender) {
        ReturnBack(gameObject);
    }

    private void OnRankClick(GameObject sender) {
        ShowWindow(gameObject, "ui_win_CrossPvpRank", new object[]{crossPvpInfo.ranks}, true, null);
    }

    private void OnFightRecordClick(GameObject sender) {
        // Asks for 20 fight records and opens the record window with the response.
        SingletonBehaviour<HttpWrapper>.instance.InitCrossPVPFightRecord(20, (PVPFightRecordResp resp) =>
        {
            ShowWindow(gameObject, "ui_win_fightrecord", new object[] { resp, false }, true, null);
        }, null);
    }
}
