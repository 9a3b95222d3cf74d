/*
 * Runs a two-tab summoning window. The hunt tab spends gold or silver on one or ten soul items.
 * The look-for tab draws one or ten results: entries whose name starts with "wujiang_" are shown
 * as a loaded 3D model, and other entries as cards. DoInitShow fetches both init responses from
 * HttpWrapper in sequence, caches effect assets, fills both tabs and then picks the visible tab.
 * Each click checks capacity or currency, sends a request and passes the response into a chain
 * that reveals one result at a time; each reveal's completion callback advances a shared index.
 * Coroutines started by string name are stopped by those names in DeActive.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Pathfinding.Serialization.JsonFx;
using LocalUtils.Animations;

public sealed class huntsoulUIManager : BaseUIManager
{
    /// <summary>
    /// Cap on owned fight souls. For example, 95 owned plus a ten-hunt gives 105, so
    /// CheckFightSoulCount refuses it, while a single hunt (96) passes.
    /// </summary>
    private const int FightSoulMaxCount = 99;
    private const float EPS_L = 10f;
    private const int Playing_L = 1;
    private const int Kneel_L = 2;

    /// <summary>
    /// Currency of the last hunt, so OnhuntagainClick repeats it. It starts as silver until a gold
    /// hunt is sent.
    /// </summary>
    private bool isSilverHunt = true;

    /// <summary>
    /// Size of the last hunt request (1 or 10). OnhuntagainClick and the "hunt again" label text
    /// both read it.
    /// </summary>
    private int huntCount = 1;

    public GameObject huntObj;
    public GameObject continueObj;
    public GameObject hei;
    public HuntSoulItemProp one;
    /// <summary>
    /// Ten slots for a multi-item hunt; slot i shows response item i.
    /// </summary>
    public List<HuntSoulItemProp> ten;
    public GameObject resultTitle;
    public UI3DFX titleFx;
    public UILabel huntAgain;
    public UILabel money;
    public UILabel tenmoney;
    public GameObject firstTenDesp;
    public UILabel silverMoney;
    public UILabel silverTenmoney;
    public GameObject silverFirstTenDesp;
    public UISprite silverFrame;
    public UISprite goldFrame1;
    public UISprite goldFrame2;
    public UISprite goldFrame3;
    public UI3DFX silverFx;
    public UI3DFX goldFx1;
    public UI3DFX goldFx2;
    public UI3DFX goldFx3;
    /// <summary>
    /// Last hunt response. ShowSoul and ShowSoulFX use its item count to choose between the single
    /// card and the ten-slot grid.
    /// </summary>
    private HuntSoulResp resp;
    /// <summary>
    /// Position in resp.items of the item being revealed. OnRespSuccess resets it to 0, and each
    /// reveal's callback increments it.
    /// </summary>
    private int index;
    /// <summary>
    /// Prices and first-ten flags from the hunt init request, used for labels and affordability
    /// checks.
    /// </summary>
    private HuntSoulInitResp myInitResp;
    /// <summary>
    /// Callback taken from DoInitShow's first parameter, run after the window returns on close.
    /// </summary>
    private Action backAction;

    public GameObject continueObj_L;
    public GameObject hei_L;
    public TitleScript one_L;
    public List<TitleScript> ten_L;
    public TitleScript icon_L;
    public GameObject resultTitle_L;
    public GameObject goFreeTime_L;
    public GameObject free_L;
    public GameObject goMoney_L;
    public GameObject tendesp_L;
    public GameObject goSilverFreeTime_L;
    public GameObject silverFree_L;
    public GameObject goSilverMoney_L;
    public GameObject closeBtn;
    public GameObject huntsoulObj;
    public GameObject lookforObj;
    public GameObject backpanelObj;
    public GameObject lookforbtn;
    public GameObject huntsoulbtn;
    public GameObject wujiangfxObj;
    public UI3DFX uiFx_L;
    public UILabel freeTime_L;
    public UILabel money_L;
    public UILabel tenmoney_L;
    public UILabel silverFreeTime_L;
    public UILabel silverFreeCount_L;
    public UILabel silverMoney_L;
    public UILabel silverTenmoney_L;
    public UILabel wujiangnamelab;
    /// <summary>
    /// Current look-for response. It is null between draws and set back to null once
    /// DoOnbackgroundClick passes the last entry.
    /// </summary>
    private LookForResp resp_L;
    /// <summary>
    /// Position in resp_L.wuJiangs of the entry on screen; ShowSoul_L turns on every slot up to and
    /// including it.
    /// </summary>
    private int index_L;
    /// <summary>
    /// Set false when Load3D starts and true once ShowFXTime_L's 2.3 second wait has passed.
    /// </summary>
    private bool stopMen2_L;
    /// <summary>
    /// True from sending a look-for request until OnRespSuccess_L has dispatched the first entry;
    /// ShowHint and ShowHintClose return false while it is set.
    /// </summary>
    private bool inLookFor_L;
    /// <summary>
    /// Look-for init data: prices, free flags, free counts and next-free times in milliseconds,
    /// read by the refresh methods and countdown coroutines.
    /// </summary>
    private LookForInitResp myInitResp_L;
    private Action backAction_L;
    private UI3DFX wujiangfx;
    private UI3DFX wujiangfxone;
    private bool showfirstzhaohuanzhen_L = true;
    /// <summary>
    /// Snapshot of the names known before a draw, taken in DoLookFor/DoSilverLookFor, so the last
    /// reveal can list drawn "wujiang_" entries that were not in it.
    /// </summary>
    private List<string> allWuJiangNames = new List<string>();

	protected override string groupName
    {
		get 
		{
			// Group key under which assets are cached and, in DeActive, cleared from ObjectCache.
			return "hunsoul";
		}
	}
    
	/// <summary>
	/// Binds prefab container entries to fields by fixed index, so the order of the container
	/// arrays must match these indices. AddComponent attaches a new component to each slot object
	/// every time this runs.
	/// </summary>
	protected override void InitOther ()
    {
		resetTopWindow = true;
        // All four containers are read from this GameObject; if one is missing, GetComponent
        // yields null and the property access throws.
        var labels = GetComponent<UILabelContainer>().labels;
        var pars = GetComponent<GameObjectContainer>().pars;
        var ui3dFx = GetComponent<UI3DFxContainer>().ui3dFx;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        
		// HuntSoul
        this.huntObj = pars[0];//huntObj
        this.continueObj = pars[1];//continuppbj
        this.hei = pars[2];//hei
        this.one = (pars[3]).AddComponent<HuntSoulItemProp>();//One
        this.ten = new List<HuntSoulItemProp>()
		{
            (pars[4]).AddComponent<HuntSoulItemProp>(),
            (pars[5]).AddComponent<HuntSoulItemProp>(),
            (pars[6]).AddComponent<HuntSoulItemProp>(),
            (pars[7]).AddComponent<HuntSoulItemProp>(),
            (pars[8]).AddComponent<HuntSoulItemProp>(),
            (pars[9]).AddComponent<HuntSoulItemProp>(),
            (pars[10]).AddComponent<HuntSoulItemProp>(),
            (pars[11]).AddComponent<HuntSoulItemProp>(),
            (pars[12]).AddComponent<HuntSoulItemProp>(),
            (pars[13]).AddComponent<HuntSoulItemProp>()
		};//Ten
        this.resultTitle = pars[14];//ResultTitle
        
        this.titleFx = ui3dFx[0];//TitleFX3D
        
        this.huntAgain = labels[0];//HuntAgain
        
		this.money = labels[1];//Money
        this.tenmoney = labels[2];//TenMoney
        this.silverMoney = labels[3];//SilverMoney
        this.silverTenmoney = labels[4];//SilverTenMoney

		this.firstTenDesp = pars[15];//firsttendespobj
        this.silverFirstTenDesp = pars[16];//silverfirsttendespobj

		this.silverFrame = sprites[0];//Frame 2
        this.goldFrame1 = sprites[1];//Frame1
        this.goldFrame2 = sprites[2];//Frame3
        this.goldFrame3 = sprites[3];//Frame4

		this.silverFx = ui3dFx[1];//SilverFx
        this.goldFx1 = ui3dFx[2];//GoldFx1
        this.goldFx2 = ui3dFx[3];//GoldFx2
        this.goldFx3 = ui3dFx[4];//GoldFx3

        // ui3dFx index 5 is taken further down by uiFx_L, so the look-for effects use 5, 6 and 7.
        this.wujiangfx = ui3dFx[6];//wujiangfx
        this.wujiangfxone = ui3dFx[7];//wujiangfxone

        // LookFor
        this.continueObj_L = pars[17];//continuppbj
        this.hei_L = pars[18];//hei
        this.one_L = (pars[19]).AddComponent<TitleScript>();//One
        this.ten_L = new List<TitleScript>()
        {
            (pars[20]).AddComponent<TitleScript>(),
            (pars[21]).AddComponent<TitleScript>(),
            (pars[22]).AddComponent<TitleScript>(),
            (pars[23]).AddComponent<TitleScript>(),
            (pars[24]).AddComponent<TitleScript>(),
            (pars[25]).AddComponent<TitleScript>(),
            (pars[26]).AddComponent<TitleScript>(),
            (pars[27]).AddComponent<TitleScript>(),
            (pars[28]).AddComponent<TitleScript>(),
            (pars[29]).AddComponent<TitleScript>()
        };//Ten
        this.icon_L = (pars[30]).AddComponent<TitleScript>();
        this.resultTitle_L = pars[31];//ResultTitle

        this.goFreeTime_L = pars[32];//goFreeTime
        this.free_L = pars[33];//Free
        this.goMoney_L = pars[34];//goMoney
        this.tendesp_L = pars[35];//firsttendespobj

        this.goSilverFreeTime_L = pars[36];//goFreeTime
        this.silverFree_L = pars[37];//Free
        this.goSilverMoney_L = pars[38];//goMoney

        this.hei_L = pars[39];//hei
        this.closeBtn = pars[40];//closeBtn

        this.huntsoulObj = pars[41];//huntsoulObj
        this.lookforObj = pars[42];//lookforObj

        this.backpanelObj = pars[43];//backpanelObj
        this.lookforbtn = pars[44];//lookforbtn
        this.huntsoulbtn = pars[45];//huntsoulbtn
        this.wujiangfxObj = pars[46];//wujiangfxObj
        
        this.uiFx_L = ui3dFx[5];//FX3d
       
        this.freeTime_L = labels[5];//freeTime
		this.money_L = labels[6];//Money
        this.tenmoney_L = labels[7];//TenMoney
        this.silverFreeTime_L = labels[8];//freetime
        this.silverFreeCount_L = labels[9];//freecount
        this.silverMoney_L = labels[10];//SilverMoney
        this.silverTenmoney_L = labels[11];//SilverTenMoney
        this.wujiangnamelab = labels[12];//wujiangnamelab
        // Tab-button effects toggled by OnlookforbtnClick and OnhuntsoulbtnClick. GetComponent
        // gives null when a button has no UI3DFX, which is why every use is null-checked.
        fx1 = this.lookforbtn.GetComponent<UI3DFX>();
        fx2 = this.huntsoulbtn.GetComponent<UI3DFX>();
	}

    protected override void DoActive()
    {
        SingletonBehaviour<BattleCamera>.instance.CloseBattleCamera();
    }

    private GameObject cfwCam;
    /// <summary>
    /// Creates the extra camera only once and keeps it until DeActive destroys it, so a repeated
    /// enable reuses the same camera.
    /// </summary>
    protected override void DoEnable()
    {
        base.DoEnable();
        if (cfwCam == null)
        {
            cfwCam = new GameObject("cfwHuntSoulCam");
            Camera cfw = cfwCam.AddComponent<Camera>();
            // Clearing only depth at depth 2 draws this camera over lower-depth cameras without
            // wiping their image; the mask limits it to the Default, Body and Weapon layers.
            cfw.clearFlags = CameraClearFlags.Depth;
            cfw.depth = 2f;
            cfw.cullingMask = (1 << LayerManager.Default) | (1 << LayerManager.Body) | (1 << LayerManager.Weapon);
            cfw.fieldOfView = 30f;
            cfw.nearClipPlane = 0.01f;
            cfw.farClipPlane = 300f;
            cfw.transform.localPosition = new Vector3(0.1f, 0.9f, 5.5f);
            cfw.transform.localRotation = Quaternion.Euler(-2f, -180f, 0f);
            cfw.orthographic = false;
        }
        AudioManager.instance.PlayBg("music_main");
    }

    /// <summary>
    /// Tears down what the window created: the camera, effect and 3D caches, lightmap data, the
    /// cached asset group and the name-started coroutines. StopCoroutine(string) only stops
    /// coroutines started with the string overload, which is why those starts use names.
    /// </summary>
    protected override void DeActive()
    {
        GameObject.Destroy(cfwCam);
        cfwCam = null;
        FXManager.instance.FlushCache();
        if (UI3DHelper.instance != null)
        {
            UI3DHelper.instance.RecycleAll();
        }
        LightmapWrapper.Clear();
        this.StopCoroutine("ShowTime_L");
        this.StopCoroutine("ShowSilverTime_L");
        ObjectCache.instance.ClearGroup(groupName, false);
        StopCoroutine("RandomFX");
    }

    private string SceneName
    {
        get { return "xrjm"; }
    }

    /// <summary>
    /// Adds the effect assets that must be cached before DoInitShow builds the UI.
    /// </summary>
    private void CheckAssets(List<string> assets)
    {
        AddAsset(assets, "fx_scene_zhaohuanzhen01");
        AddAsset(assets, "fx_scene_zhaohuanzhen01_1");
        AddAsset(assets, "fx_ui_tongyong_xunfangzhaoxiang");
    }
    /// <summary>
    /// Starts the frame-shuffle loop. It starts each countdown only if ShowNeedMoney or
    /// ShowSilverNeedMoney set its flag during DoRefreshUI; ShowFree and ShowSilverFree clear those
    /// flags.
    /// </summary>
    protected override void DoShowUI()
    {
        base.DoShowUI();
        StartCoroutine("RandomFX");
        if(ShowFreeTime_L)
            this.StartCoroutine("ShowTime_L");
        if (ShowSilverFreeTime_L)
            this.StartCoroutine("ShowSilverTime_L");
    }

    protected override void DoShow3D() { }

    /// <summary>
    /// pars[0] may be the back callback or the string "1", and pars[1] equal to "1" also opens the
    /// hunt tab. For example, {someAction, "1"} stores the callback and opens the hunt tab; with no
    /// parameters the look-for tab is shown.
    /// </summary>
    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        bool isHuntSoul = false;
        if (pars != null && pars.Length >= 1)
        {
            if (pars[0] is Action)
            {
                this.backAction = pars[0] as Action;
            }
            else if (pars[0] is string && (string)pars[0] == "1")
            {
                isHuntSoul = true;
            }
            if (pars.Length >= 2)
            {
                if (pars[1] is string && (string)pars[1] == "1")
                {
                    isHuntSoul = true;
                }
            }
        }
        // The two init requests are nested, and asset caching runs inside the second, so both
        // responses and the effects exist before any widget is filled.
        SingletonBehaviour<HttpWrapper>.instance.InitHuntSoul(resp =>
        {
            SingletonBehaviour<HttpWrapper>.instance.InitLookFor(lookForResp =>
            {
                List<string> assets = new List<string>();
                CheckAssets(assets);
                SingletonBehaviour<ObjectCache>.instance.CacheAssets(true, groupName, null, () =>
                {
                    // myInitResp_L and myInitResp must be stored before DoLoad_L and DoLoad,
                    // because the refresh methods read the fields rather than their arguments.
                    myInitResp_L = lookForResp;
                    DoLoad_L(lookForResp);
                    myInitResp = resp; 
                    DoLoad();
                    HaveHuntsoul();
                    // The hunt tab is hidden by default; OnhuntsoulbtnClick below reopens it when
                    // the parameters asked for it, otherwise the look-for button effect is
                    // started.
                    this.huntsoulObj.SetActive(false);
                    if (onFinished != null)
                    {
                        onFinished();
                    }
                    if (isHuntSoul)
                    {
                        this.OnhuntsoulbtnClick(gameObject);
                    }
                    else
                    {
                        if (this.fx1 != null && !this.fx1.IsPlaying)
                        {
                            this.fx1.Play(null);
                        }
                    }

                    // Moves these two objects to After3DUILayer only after both tabs have been
                    // filled.
                    LocalUtils.Utils.SetLayer(wujiangfxObj.gameObject, LayerManager.After3DUILayer);
                    LocalUtils.Utils.SetLayer(backpanelObj.gameObject, LayerManager.After3DUILayer); 
                }, assets.ToArray());
            }, null);
        }, null);
    }

    /// <summary>
    /// Puts the hunt tab in its idle state: panel shown, result widgets hidden, and the four single
    /// and ten-item prices written.
    /// </summary>
    private void DoLoad()
    {
        ShowHuntObj();
        HideSuccess();
        this.money.text = myInitResp.money.ToString();
        this.tenmoney.text = myInitResp.tenMoney.ToString();
        this.silverMoney.text = myInitResp.silverMoney.ToString();
        this.silverTenmoney.text = myInitResp.silverTenMoney.ToString();
	}
    /// <summary>
    /// Ignores its argument; true only when no look-for request is in flight and the look-for tab
    /// is visible.
    /// </summary>
    private bool ShowHint(GameObject obj)
    {
        return !inLookFor_L && this.lookforObj.activeSelf;
    }

    private bool ShowHintClose(GameObject obj)
    {
        return !inLookFor_L && this.closeBtn.activeSelf;
    }

    private void ShowHuntObj()
    {
        this.huntObj.SetActive(true);
        this.firstTenDesp.SetActive(myInitResp.isFirstTen);
        this.silverFirstTenDesp.SetActive(myInitResp.isFirstSilverTen);
    }

    /// <summary>
    /// Every 5 seconds, restyles the four preview frames and replays their effects with new random
    /// values. The silver frame uses RandomRange(1, 3) and the gold frames RandomRange(3, 5). The
    /// loop checks huntObj only after each wait, so it ends once the panel is hidden; callers
    /// restart it with StartCoroutine("RandomFX") when they show the panel again.
    /// </summary>
    IEnumerator RandomFX()
    {
        while (this.huntObj.activeSelf)
        {
            // Stops all four effects first so a replay does not stack on the previous one.
            this.silverFx.Stop();
            this.goldFx1.Stop();
            this.goldFx2.Stop();
            this.goldFx3.Stop();
            
            int first = NGUITools.RandomRange(1, 5); 
            int second = NGUITools.RandomRange(1, 5);
            int third = NGUITools.RandomRange(1, 5);
            int forth = NGUITools.RandomRange(1, 5);

            int start = NGUITools.RandomRange(1, 3);
            int allstart = NGUITools.RandomRange(3, 5);
            int gspone = NGUITools.RandomRange(3, 5);
            int gsptwo = NGUITools.RandomRange(3, 5);

            this.silverFrame.spriteName = FightSoulHelper.fightSoulFrameSpriteName(start);
            this.goldFrame1.spriteName = FightSoulHelper.fightSoulFrameSpriteName(allstart);
            this.goldFrame2.spriteName = FightSoulHelper.fightSoulFrameSpriteName(gspone);
            this.goldFrame3.spriteName = FightSoulHelper.fightSoulFrameSpriteName(gsptwo);

            FightSoulHelper.PlayFightSoulFX(this.silverFx, first, start);
            FightSoulHelper.PlayFightSoulFX(this.goldFx1, second, allstart);
            FightSoulHelper.PlayFightSoulFX(this.goldFx2, third, gspone);
            FightSoulHelper.PlayFightSoulFX(this.goldFx3, forth, gsptwo);

            yield return new WaitForSeconds(5f);
        }
    }

    /// <summary>
    /// Hides every hunt result widget; the hunt panel itself is left as it is.
    /// </summary>
    private void HideSuccess()
    {
        this.continueObj.SetActive(false);
        this.hei.SetActive(false);
        this.resultTitle.SetActive(false);
        this.one.gameObject.SetActive(false);
        this.ten.ForEach(prop => prop.gameObject.SetActive(false));
    }

    /// <summary>
    /// Grows the card with an EaseOutBack curve for 0.2 seconds of real time (realtimeSinceStartup,
    /// unaffected by timeScale), then snaps it to full scale. The 0.1 second pause only happens
    /// between items of a multi-item result: with 10 items, index 3 waits and index 9 does not. The
    /// callback then continues the chain.
    /// </summary>
    IEnumerator ShowSoulFX(HuntSoulItemProp obj, Action onFinished)
    {
        Transform trans = obj.transform;
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - start < 0.2f)
        {
            yield return null;
            float scale = LocalUtils.Animations.MyTween.EaseOutBack(0.8f, 1f, (Time.realtimeSinceStartup - start) / 1f);
            trans.localScale = new Vector3(scale, scale, scale);
        }
        trans.localScale = Vector3.one;
        if (resp.items.Count > 1 && index < resp.items.Count - 1)
        {
            yield return new WaitForSeconds(0.1f);
        }
        onFinished();
    }

    /// <summary>
    /// Reveals one hunt item. With more than one item, the grid slot at index is bound from
    /// resp.items[index] and the argument is not used. With a single item, the argument is bound to
    /// the lone card. The title sits at y 240 for the grid and at y 210 for the single card.
    /// </summary>
    private void ShowSoul(HuntSoulRespItem respWuJiang)
    {
        this.huntObj.SetActive(false);
        this.hei.SetActive(true);
        if (resp.items.Count > 1)
        {
            this.resultTitle.transform.localPosition = new Vector3(0, 240, 0);
            this.resultTitle.SetActive(true);
            // The grid path runs once per item, so the title effect is only started if it is not
            // already playing.
            if (!this.titleFx.IsPlaying)
            {
                this.titleFx.Play();
            }
            ten[index].gameObject.SetActive(true);
            ten[index].BindValue(resp.items[index]);
            StartCoroutine(ShowSoulFX(ten[index], () =>
            {
                // Recurses through the items by callback. With 10 items, indices 0 to 9 are
                // revealed in turn, and the continue button appears after index 9.
                if (index < resp.items.Count - 1)
                {
                    index++;
                    ShowSoul(resp.items[index]);
                }
                else
                {
                    this.continueObj.SetActive(true);
                }
            }));
        }
        else
        {
            this.resultTitle.transform.localPosition = new Vector3(0, 210, 0);
            this.resultTitle.SetActive(true);
            this.titleFx.Play();
            this.one.gameObject.SetActive(true);
            this.one.BindValue(respWuJiang);
            StartCoroutine(ShowSoulFX(this.one, () =>
            {
                this.continueObj.SetActive(true);
            }));
        }
    }
	
	/// <summary>
	/// Stops the preview shuffle, refreshes the top bar and stores the response. It picks the
	/// "again" text from huntCount, then starts the reveal chain at item 0.
	/// </summary>
	private void OnRespSuccess(HuntSoulResp resp)
    {
        StopCoroutine("RandomFX");
        SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
		this.resp = resp;
        this.huntAgain.text = Localization.instance.Get(huntCount == 1 ? "huntanotherone" : "huntanotherten");
        this.index = 0;
        ShowSoul(resp.items[index]);
        LoadHint();
	}

    /// <summary>
    /// Sends a consume report to GenSDKHelper with the single or ten price chosen by count; this
    /// report runs on both branches. Only when the gold is enough does it clear results, record
    /// gold and count for "hunt again", and send the request (false selects gold).
    /// </summary>
    private void DoHuntSoul(bool isMoneyEnough, int count)
    {
        HttpWrapper http = SingletonBehaviour<HttpWrapper>.instance;
        if (count == 1) {
            SingletonBehaviour<GenSDKHelper>.instance.consume(http.serverDbName, http.serverName, http.PlayerInfo.playerId, http.PlayerInfo.nickName, myInitResp.money, string.Format("GoldHuntSoul_{0}", 1), http.PlayerInfo.gold, 1);
        } else {
            SingletonBehaviour<GenSDKHelper>.instance.consume(http.serverDbName, http.serverName, http.PlayerInfo.playerId, http.PlayerInfo.nickName, myInitResp.tenMoney, string.Format("GoldHuntSoul_{0}", 10), http.PlayerInfo.gold, 1);
        }
        if (isMoneyEnough)
        {
            this.HideSuccess();
            isSilverHunt = false;
            huntCount = count;
            SingletonBehaviour<HttpWrapper>.instance.DoHuntSoul(count, false, resp =>
            {
				// Only response type 1 starts the reveal; any other type puts the hunt panel back
				// and restarts the preview shuffle.
				if (resp.type == 1) {
					OnRespSuccess(resp);
				} else {
                    ShowHuntObj();
                    StartCoroutine("RandomFX");
				}
            }, null);
        }
        else
        {
            var loc = Localization.instance;
            // When gold is short, the alert's confirm button opens the top window's gold purchase.
            ShowAlertView(loc.Get("BuyTitle"), loc.Get("buy_gold"), loc.Get("cancel"), null, loc.Get("sure"), () =>
            {
                SingletonBehaviour<TopWindowContent>.instance.AddGold(gameObject);
            });
        }
    }

    /// <summary>
    /// Same flow as DoHuntSoul for silver: the request's flag is true and no consume report is
    /// sent.
    /// </summary>
    private void DoSilverHuntSoul(bool isMoneyEnough, int count)
    {
        if (isMoneyEnough)
        {
            this.HideSuccess();
            isSilverHunt = true;
            huntCount = count;
            SingletonBehaviour<HttpWrapper>.instance.DoHuntSoul(count, true, resp =>
            {
				if (resp.type == 1) {
					OnRespSuccess(resp);
				} else {
                    ShowHuntObj();
                    StartCoroutine("RandomFX");
				}
            }, null);
        }
        else
        {
			var loc = Localization.instance;
            ShowAlertView(loc.Get("BuyTitle"), loc.Get("buy_silver"), loc.Get("cancel"), null, loc.Get("sure"), () =>
            {
                SingletonBehaviour<TopWindowContent>.instance.AddSilver(gameObject);
            });
        }
    }

    private void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(sender, () =>
        {
            if (backAction != null)
            {
                backAction();
            }
        });
    }

    /// <summary>
    /// Returns the hunt tab to idle, restarts the preview shuffle, then lets DoOnbackgroundClick
    /// advance or reset the look-for sequence.
    /// </summary>
    private void OnbackgroundClick(GameObject sender)
    {
        if (this.wujiangfx.IsPlaying)
        {
            this.wujiangfx.Stop();
        }
        ShowHuntObj();
        HideSuccess();
        StartCoroutine("RandomFX");
        DoOnbackgroundClick();
    }

    /// <summary>
    /// CheckFightSoulCount shows the full message and the hunt panel itself when it refuses;
    /// HideSuccess then clears any old results.
    /// </summary>
    private void OngoldhuntsoulClick(GameObject sender)
    {
        if (CheckFightSoulCount(1))
        {
            var http = SingletonBehaviour<HttpWrapper>.instance;
            DoHuntSoul(http.PlayerInfo.gold >= myInitResp.money, 1);
        }
        else
        {
            this.HideSuccess();
        }
	}
	
	private void OnsilverhuntsoulClick(GameObject sender)
    {
        if (CheckFightSoulCount(1))
        {
            var http = SingletonBehaviour<HttpWrapper>.instance;
            DoSilverHuntSoul(http.PlayerInfo.silver >= myInitResp.silverMoney, 1);
        }
        else
        {
            this.HideSuccess();
        }
    }

    private void OngoldhuntsoultenClick(GameObject sender)
    {
        if (CheckFightSoulCount(10))
        {
            var http = SingletonBehaviour<HttpWrapper>.instance;
            DoHuntSoul(http.PlayerInfo.gold >= myInitResp.tenMoney, 10);
        }
        else
        {
            this.HideSuccess();
        }
	}
	
	private void OnsilverhuntsoultenClick(GameObject sender)
    {
        if (CheckFightSoulCount(10))
        {
            var http = SingletonBehaviour<HttpWrapper>.instance;
            DoSilverHuntSoul(http.PlayerInfo.silver >= myInitResp.silverTenMoney, 10);
        }
        else
        {
            this.HideSuccess();
        }
    }

    /// <summary>
    /// Rejects a hunt whose count would push the owned total past FightSoulMaxCount. It restarts
    /// RandomFX only if the hunt panel was hidden, because the loop ends once the panel is
    /// inactive; when the panel is already visible it only refreshes it.
    /// </summary>
    private bool CheckFightSoulCount(int count)
    {
        if (SingletonBehaviour<HttpWrapper>.instance.FightSoulCount() + count > FightSoulMaxCount)
        {
            SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("huntsoulfull"), 2f, 0.5f);
            if (!huntObj.activeSelf)
            {
                ShowHuntObj();
                StartCoroutine("RandomFX");
            }
            else
            {
                ShowHuntObj();
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Opens the detail window, then calls ClickFightSoul on the manager that becomes current.
    /// </summary>
    private void OnequipsoulClick(GameObject sender)
    {
        ChangeWindow(gameObject, "ui_win_wujiangdetail", null, true, () => ((wujiangdetailUIManager)UIController.instance.uiManager).ClickFightSoul());
    }

    /// <summary>
    /// Repeats the last hunt: isSilverHunt chooses the currency and huntCount 1 or 10 chooses the
    /// handler, so capacity and money checks run again.
    /// </summary>
    private void OnhuntagainClick(GameObject sender)
    {
        if (isSilverHunt)
        {
            if (huntCount == 1)
            {
                OnsilverhuntsoulClick(sender);
            }
            else
            {
                OnsilverhuntsoultenClick(sender);
            }
        }
        else
        {
            if (huntCount == 1)
            {
                OngoldhuntsoulClick(sender);
            }
            else
            {
                OngoldhuntsoultenClick(sender);
            }
        }
    }

    //lookfor
    private bool ShowFreeTime_L = false, ShowSilverFreeTime_L = false;
    /// <summary>
    /// Puts the look-for tab in its idle state: result widgets hidden, effect stopped, hunt panel,
    /// top bar and close button shown. It writes the ten-draw prices and the first-ten hint from
    /// myInitResp_L.
    /// </summary>
    private void ShowCommon()
    {
        this.huntObj.gameObject.SetActive(true);
        this.hei_L.SetActive(false);
        SingletonBehaviour<TopWindowContent>.instance.gameObject.SetActive(true);
        this.closeBtn.SetActive(true);
        this.continueObj_L.SetActive(false);
        this.one_L.gameObject.SetActive(false);

        this.resultTitle_L.SetActive(false);
        this.uiFx_L.Stop();
        for (int i = 0; i < ten_L.Count; ++i)
        {
            this.ten_L[i].gameObject.SetActive(false);
        }
        this.tenmoney_L.text = myInitResp_L.tenMoney.ToString();
        this.silverTenmoney_L.text = myInitResp_L.silverTenMoney.ToString();
        this.icon_L.gameObject.SetActive(false);
        this.tendesp_L.SetActive(myInitResp_L.isFirstTen);
    }

    /// <summary>
    /// Shows the free gold button and clears ShowFreeTime_L, so DoShowUI will not start ShowTime_L.
    /// </summary>
    private void ShowFree()
    {
        this.free_L.SetActive(true);
        this.goFreeTime_L.SetActive(false);
        this.goMoney_L.SetActive(false);
        ShowFreeTime_L = false;
    }

    private void ShowSilverFree()
    {
        // Formats the remaining and total silver free counts into the localized template.
        this.silverFreeCount_L.text = 
            string.Format(Localization.instance.Get("LookForFreeCount"), myInitResp_L.silverFreeCount, myInitResp_L.silverFreeTotalCount);
        this.silverFree_L.SetActive(true);
        this.goSilverFreeTime_L.SetActive(false);
        this.goSilverMoney_L.SetActive(false);
        ShowSilverFreeTime_L = false;
    }

    /// <summary>
    /// Formats nextFreeTime (milliseconds) as hours, minutes and seconds, with hours not wrapped at
    /// 24. For example, 90061000 ms gives "25", "01", "01". A value of zero or less leaves the
    /// label untouched.
    /// </summary>
    private void ShowTimeEx()
    {
        if (myInitResp_L.nextFreeTime <= 0)
            return;
        long tempTime = myInitResp_L.nextFreeTime;
        TimeSpan ts = TimeSpan.FromMilliseconds(tempTime);
        int hours = Mathf.FloorToInt((float)ts.TotalHours);
        int minutes = ts.Minutes;
        int seconds = ts.Seconds;
        freeTime_L.text = string.Format(Localization.instance.Get("NextLookForFreeTime"), CompleteZero(hours), CompleteZero(minutes), CompleteZero(seconds));
    }
    /// <summary>
    /// Pads single digits: 7 gives "07" and 12 gives "12".
    /// </summary>
    private string CompleteZero(int num)
    {
        if (num < 10)
            return "0" + num;
        return string.Empty + num;
    }

    /// <summary>
    /// Silver twin of ShowTimeEx: it uses nextSilverFreeTime and writes to the silver label.
    /// </summary>
    private void ShowSilverTimeEx()
    {
        if (myInitResp_L.nextSilverFreeTime <= 0)
            return;
        long tempTime = myInitResp_L.nextSilverFreeTime;
        TimeSpan ts = TimeSpan.FromMilliseconds(tempTime);
        int hours = Mathf.FloorToInt((float)ts.TotalHours);
        int minutes = ts.Minutes;
        int seconds = ts.Seconds;
        silverFreeTime_L.text = string.Format(Localization.instance.Get("NextLookForFreeTime"), CompleteZero(hours), CompleteZero(minutes), CompleteZero(seconds));
    }


    /// <summary>
    /// Shows the gold price and countdown, and sets the flag so DoShowUI starts ShowTime_L.
    /// </summary>
    private void ShowNeedMoney()
    {
        this.free_L.SetActive(false);
        this.goFreeTime_L.SetActive(true);
        this.goMoney_L.SetActive(true);
        this.money_L.text = myInitResp_L.money.ToString();
        ShowTimeEx();
        ShowFreeTime_L = true;
        
    }

    private void ShowSilverNeedMoney()
    {
        this.silverFree_L.SetActive(false);
        this.goSilverFreeTime_L.SetActive(true);
        this.goSilverMoney_L.SetActive(true);
        this.silverMoney_L.text = myInitResp_L.silverMoney.ToString();
        // The silver countdown only appears while free draws remain; with a count of zero, the
        // timer row is hidden and its flag cleared.
        if (myInitResp_L.silverFreeCount > 0)
        {
            ShowSilverTimeEx();
            ShowSilverFreeTime_L = true;
        }
        else
        {
            this.goSilverFreeTime_L.SetActive(false);
            ShowSilverFreeTime_L = false;
        }
    }

    /// <summary>
    /// Both this method and DoInit ignore their argument and end in DoRefreshUI, which reads
    /// myInitResp_L, so that field must be assigned first.
    /// </summary>
    private void DoLoad_L(LookForInitResp initResp)
    {
       DoInit(initResp);
    }
    private void DoInit(LookForInitResp initResp)
    {
        DoRefreshUI();
    }
    /// <summary>
    /// Rebuilds the look-for tab. The gold display depends only on isFree, while silver counts as
    /// free only when isSilverFree is set and silverFreeCount is above zero.
    /// </summary>
    private void DoRefreshUI()
    {
        ShowCommon();
        if (this.myInitResp_L.isFree)
            ShowFree();
        else
            ShowNeedMoney();
        if (myInitResp_L.isSilverFree && myInitResp_L.silverFreeCount > 0)
            ShowSilverFree();
        else
            ShowSilverNeedMoney();
        LoadHint();
    }
    /// <summary>
    /// If affordable, it stops the gold countdown, marks a request in flight, hides the hunt panel
    /// and top bar, and snapshots the known names before sending the gold draw (false flag).
    /// Otherwise it offers a gold purchase.
    /// </summary>
    private void DoLookFor(bool isEnable, int count)
    {
        if(isEnable)
        {
            this.StopCoroutine("ShowTime_L");
            inLookFor_L = true;
            this.huntObj.gameObject.SetActive(false);
            SingletonBehaviour<TopWindowContent>.instance.gameObject.SetActive(false);
            this.allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
            SingletonBehaviour<HttpWrapper>.instance.DoLookFor(count, false, resp =>
            {
                OnRespSuccess_L(resp);
            }, null);
        }
        else 
        {
            var loc = Localization.instance;
            ShowAlertView(loc.Get("BuyTitle"), loc.Get("buy_gold"), loc.Get("cancel"), null, loc.Get("sure"), () =>
            {
                SingletonBehaviour<TopWindowContent>.instance.AddGold(gameObject);
            });
        }
    }
    /// <summary>
    /// Restarts the countdowns that are not free and stores the response. It warns about "soul_"
    /// entries whose count is 7 or more, then dispatches the first entry: names starting with
    /// "wujiang_" go to Load3D and others to ShowSoul_L.
    /// </summary>
    private void OnRespSuccess_L(LookForResp resp)
    {
        SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
        this.resp_L = resp;
        this.index_L = 0;
        if (!myInitResp_L.isFree)
            this.StartCoroutine("ShowTime_L");
        if (!myInitResp_L.isSilverFree)
            this.StartCoroutine("ShowSilverTime_L");
        List<LookForRespItem> al = resp.wuJiangs.FindAll(w => w.name.StartsWith("soul_") && w.count >= 7);
        if (al.Count > 0)
        {
            // Substring(5) drops the five-character "soul_" prefix, so "soul_abc" passes "abc" to
            // DropTitle.
            List<string> sl = al.ConvertAll(w => DropHelper.DropTitle(w.name.Substring(5)));
            string souls = string.Join(",", sl.ToArray());
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("lookforexistwujiang"), souls));
        }
        LookForRespItem respWuJiang = this.resp_L.wuJiangs[this.index_L];
        if (respWuJiang.name.StartsWith("wujiang_"))
        {
            Load3D(respWuJiang);
        }
        else
        {
            ShowSoul_L(respWuJiang);
        }
        // Cleared only after the first entry is dispatched, so ShowHint stays false until then.
        inLookFor_L = false;
    }

    /// <summary>
    /// Shows one look-for card. In the grid case, every slot up to index_L is re-enabled and
    /// rebound on each call, because a 3D reveal between cards calls DoOnbackgroundClick without
    /// auto, which hides the grid.
    /// </summary>
    private void ShowSoul_L(LookForRespItem respWuJiang)
    {
        this.hei_L.SetActive(true);
        if (resp_L.wuJiangs.Count > 1)
        {
            this.resultTitle_L.transform.localPosition = new Vector3(0, 230, 0);
            this.resultTitle_L.SetActive(true);
            if (!this.uiFx_L.IsPlaying)
            {
                this.uiFx_L.Play();
            }
            for (int i = 0; i <= index_L; ++i )
            {
                this.ten_L[i].gameObject.SetActive(true);
                this.ten_L[i].RespWuJiang = resp_L.wuJiangs[i];
            }
            // When more entries follow, a next card calls DoOnbackgroundClick(true), which keeps
            // grid, title and effect, while a next 3D entry clears them. After the last entry,
            // drawn "wujiang_" names missing from the snapshot are passed to DestinyHelper.
            StartCoroutine(ShowSoulFX_L(ten_L[index_L], () =>
            {
                if (index_L < resp_L.wuJiangs.Count - 1)
                {
                    if (resp_L.wuJiangs[index_L + 1].name.StartsWith("wujiang_"))
                        DoOnbackgroundClick();
                    else
                        DoOnbackgroundClick(true);
                }
                else 
                {
                    List<string> unlockNames = resp_L.wuJiangs.FindAll(w => w.name.StartsWith("wujiang_") && !allWuJiangNames.Contains(w.name)).ConvertAll(w => w.name);
                    this.continueObj_L.SetActive(true);
                    DestinyHelper.ShowUnlockedDestines(unlockNames); 
                }
            }));
        }
        else
        {
            this.resultTitle_L.transform.localPosition = new Vector3(0, 150, 0);
            this.resultTitle_L.SetActive(true);
            this.uiFx_L.Play();
            this.one_L.gameObject.SetActive(true);
            this.one_L.RespWuJiang = respWuJiang;
            StartCoroutine(ShowSoulFX_L(one_L, () =>
            {
                this.continueObj_L.SetActive(true);
            }));
        }
        // In both layouts the hunt panel, top bar and close button are hidden while results are on
        // screen.
        this.huntObj.gameObject.SetActive(false);
        SingletonBehaviour<TopWindowContent>.instance.gameObject.SetActive(false);
        this.closeBtn.SetActive(false);
    }

    private UI3DFX fx1;
    private UI3DFX fx2;
    /// <summary>
    /// Starts a 3D reveal: it hides the window controls and plays the effects (wujiangfx only if
    /// not already playing). It starts the 2.3 second effect timer and loads the model; every call
    /// here relies on the default showContinue of true.
    /// </summary>
    private void Load3D(LookForRespItem respWuJiang, bool showContinue = true)
    {
        this.huntObj.gameObject.SetActive(false);
        SingletonBehaviour<TopWindowContent>.instance.gameObject.SetActive(false);
        this.closeBtn.SetActive(false);
        stopMen2_L = false;
        wujiangfxone.Play();
        if (!wujiangfx.IsPlaying)
            wujiangfx.Play();
        StartCoroutine(ShowFXTime_L());
        OnZhaohuanFinished(respWuJiang, showContinue);
    }

    private string wujName_L = string.Empty;
    private int star_L = 0;
    /// <summary>
    /// Collects the model's assets and its two animations, caches them under the window's group,
    /// and only then starts LoadWuJiang at z -4 with scale 1.4, passing onFinished through.
    /// </summary>
    private void BindWuJiang(string wuJName, int star, Action onFinished)
    {
        wujName_L = wuJName;
        star_L = star;
        List<string> assets = new List<string>();
        ModelWrapper.PrepareResOfModel(wuJName, assets, false);
        AniAsset(wuJName, assets);
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, this.groupName, null, () =>
        {
            StartCoroutine(LoadWuJiang(wuJName, star, new Vector3(0, 0, -4), new Vector3(0, 0, 0), new Vector3(1.4f, 1.4f, 1.4f), onFinished));
        }, assets.ToArray()
        );
    }

    /// <summary>
    /// Builds the model at x -100 while shadow, animations and weapons are attached, then moves it
    /// to pos. Animation layer 1 holds the looping ani[0] and layer 2 the one-shot ani[2]. Once
    /// layer 2 finishes, its callback switches to layer 1 and releases the wait, and onFinished
    /// runs 0.1 seconds of game time later.
    /// </summary>
    private IEnumerator LoadWuJiang(string wuJName, int star, Vector3 pos, Vector3 rotate, Vector3 scale, Action onFinished)
    {
        Vector3 tempPos = new Vector3(-100, pos.y, pos.z);
        GameObject obj = ModelWrapper.CreateModel3D(wuJName, Soldier.CampType.A);
        obj.name = wuJName;
        PlaneShadow.Decorate(obj, 0.03f);
        SingletonBehaviour<UI3DHelper>.instance.InitObj(obj, tempPos, rotate, scale);
        string[] ani = LoadAni(wuJName);
        AnimationBehaviour ab = ModelWrapper.BindAni(obj, 1, ani[0], 0.1f);
        ModelWrapper.BindAni(obj, 2, ani[2], 0.1f);
        IResTable actor = ResTableContainer.Get("actor");
        string wuJiangTitle = actor.Get(wuJName, "title");
        bool isLoopFinished = false;
        IResTable startAni = ResTableContainer.Get("startAni");
        // Reads three columns of the startAni row; the first must parse as an integer hand type,
        // or int.Parse throws.
        string[] weapons = startAni.GetRow(wuJName, "lookforweaponHandType", "lookforweapon", "lookforassistWeapon");
        SingletonBehaviour<UI3DHelper>.instance.EquipWeapon(obj, SingletonBehaviour<UI3DHelper>.instance.UI3DGroup,
            int.Parse(weapons[0]), weapons[1], weapons[2], false, true);
        obj.transform.localPosition = pos;
        ab.DoPlay(2, null, null, () => 
        {
            isLoopFinished = true;
            ab.Play(1, false, true);
        }, true, 1f);

        SingletonBehaviour<UI3DHelper>.instance.LoadWuJiangFx(obj, wuJName, star, groupName);
        while (!isLoopFinished)
        {
            yield return null;
        }
        {
            float delay = 0.1f;
            float start = Time.time;
            while (Time.time - start < delay)
            {
                yield return null;
            }
        }
        if (onFinished != null)
        {
            onFinished();
        }
    }

    /// <summary>
    /// LoadAni fills only slots 0 and 2, so slots 1 and 3 pass null as the second name to AddAsset.
    /// </summary>
    private void AniAsset(string characterName, List<string> assets)
    {
        string[] ani = LoadAni(characterName);
        SingletonBehaviour<UI3DHelper>.instance.AddAsset(ani[0], null, ani[1], assets);
        SingletonBehaviour<UI3DHelper>.instance.AddAsset(ani[2], null, ani[3], assets);
    }
    /// <summary>
    /// Returns a four-slot array: slot 0 is the "playing" action from mainAni and slot 2 the "win1"
    /// action from startAni, each converted by AjustActionFullName.
    /// </summary>
    private string[] LoadAni(string characterName)
    {
        IResTable start = ResTableContainer.Get("mainAni");
        string[] ani = new string[4];
        string loop = ResTableFullNameWrapper.GetItem("mainAni", characterName, "playing");
        string win = ResTableFullNameWrapper.GetItem("startAni", characterName, "win1");
        ani[0] = ResTableFullNameWrapper.AjustActionFullName(loop);
        ani[2] = ResTableFullNameWrapper.AjustActionFullName(win);
        return ani;
    }

    /// <summary>
    /// When the model is ready, it shows the icon and builds the message from key "gongxihuode_"
    /// plus the count (count 3 uses "gongxihuode_3") and the actor title. For an entry that is not
    /// new and passes IsWuJiang, a trade count is looked up; if found, its text is appended and the
    /// label grows from 60 to 80.
    /// </summary>
    private void OnZhaohuanFinished(LookForRespItem respWuJiang, bool showContinue = true)
    {
        BindWuJiang(respWuJiang.name, respWuJiang.star, () =>
        {
            icon_L.gameObject.SetActive(showContinue);
            icon_L.RespWuJiang = respWuJiang;
            string title = ResTableFullNameWrapper.GetItem("actor", respWuJiang.name, "title");
            wujiangnamelab.height = 60;
            wujiangnamelab.text = string.Format(Localization.instance.Get("gongxihuode_" + respWuJiang.count), title);
            if (SingletonBehaviour<HttpWrapper>.instance.IsWuJiang(respWuJiang.name) && !respWuJiang.isNew)
            {
                WuJiangTradeCount tradeCount = SingletonBehaviour<HttpWrapper>.instance.SysInfo.GetTradeCount(respWuJiang.name, respWuJiang.count);
                if (tradeCount != null)
                {
                    string tradeStr = string.Format(Localization.instance.Get("showwujiang_trade"), tradeCount.tradeCount);
                    wujiangnamelab.height = 80;
                    wujiangnamelab.text = wujiangnamelab.text + tradeStr;
                }
            }
            continueObj_L.SetActive(showContinue);
        });
    }

    /// <summary>
    /// Counts down 2.3 seconds of scaled frame time, restarts wujiangfx if it has stopped, then
    /// sets stopMen2_L.
    /// </summary>
    private IEnumerator ShowFXTime_L()
    {
        float time = 2.3f;
        while (time > 0)
        {
            yield return null;
            time -= Time.deltaTime;
        }
        if (!wujiangfx.IsPlaying)
            wujiangfx.Play();
        stopMen2_L = true;
    }
    /// <summary>
    /// Refreshes the gold countdown once per second while time remains and the component is
    /// enabled. It switches to the free view only when the loop ended because the time ran out, not
    /// because the component was disabled.
    /// </summary>
    private IEnumerator ShowTime_L()
    {   
        while (myInitResp_L.nextFreeTime > 0 && enabled)
        {
            this.ShowTimeEx();
            yield return new WaitForSeconds(1f);
        }
        //free
        if (myInitResp_L.nextFreeTime <= 0)
            this.ShowFree();
    }

    /// <summary>
    /// Grows a look-for card from almost zero using scaled frame time; scale is elapsed/0.3 clamped
    /// to 0..1. At 0.15 s that gives 0.5, and at the 0.2 s exit about 0.67, before the scale snaps
    /// to 1. Between entries of a multi-entry result it pauses about 0.05 s, then calls onFinished.
    /// </summary>
    private IEnumerator ShowSoulFX_L(TitleScript obj, Action onFinished)
    {
        Transform trans = obj.transform;
        float start = 0f;
        trans.localScale = Vector3.one * 0.0001f;
        while (start < 0.2f)
        {
            start += Time.deltaTime;
            yield return null;
            trans.localScale = Mathf.Clamp01(start / 0.3f) * Vector3.one;
        }
        trans.localScale = Vector3.one;
        if (resp_L.wuJiangs.Count > 1 && index_L < resp_L.wuJiangs.Count - 1)
        {
            start = 0f;
            while (start < 0.05f)
            {
                start += Time.deltaTime;
                yield return null;
            }
        }
        onFinished();
    }

    /// <summary>
    /// Silver countdown. When it stops, the free view returns only if the silver flag and a
    /// positive free count both allow it.
    /// </summary>
    private IEnumerator ShowSilverTime_L()
    {
        while (myInitResp_L.nextSilverFreeTime > 0 && enabled)
        {
            ShowSilverTimeEx();
            yield return new WaitForSeconds(1f);
        }
        if (myInitResp_L.isSilverFree && myInitResp_L.silverFreeCount > 0)
            ShowSilverFree();
    }

    /// <summary>
    /// Silver twin of DoLookFor (request flag true). When the draw is not allowed, the purchase
    /// alert only appears if the silver balance is below the price for a count of 1 or 10.
    /// </summary>
    private void DoSilverLookFor(bool isEnable, int count)
    {
        if (isEnable)
        {
            this.StopCoroutine("ShowSilverTime_L");
            inLookFor_L = true;
            this.huntObj.gameObject.SetActive(false);
            SingletonBehaviour<TopWindowContent>.instance.gameObject.SetActive(false);
            this.allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
            SingletonBehaviour<HttpWrapper>.instance.DoLookFor(count, true, resp =>
            {
                OnRespSuccess_L(resp);
            }, null);
        }
        else 
        {
            var http = SingletonBehaviour<HttpWrapper>.instance;
            if ((count == 1 && http.PlayerInfo.silver < myInitResp_L.silverMoney) ||
                (count == 10 && http.PlayerInfo.silver < myInitResp_L.silverTenMoney))
            {
                var loc = Localization.instance;
                ShowAlertView(loc.Get("BuyTitle"), loc.Get("buy_silver"), loc.Get("cancel"), null, loc.Get("sure"), () =>
                {
                    SingletonBehaviour<TopWindowContent>.instance.AddSilver(gameObject);
                });
            }
        }
    }

    /// <summary>
    /// A single gold draw is allowed when it is free or the gold balance covers the price.
    /// </summary>
    private void OnlookforClick(GameObject sender)
    {
        showfirstzhaohuanzhen_L = true;
        var http = SingletonBehaviour<HttpWrapper>.instance;
        DoLookFor(myInitResp_L.isFree || (http.PlayerInfo.gold >= myInitResp_L.money), 1);
    }
    private void OnsilverlookforClick(GameObject sender)
    {
        showfirstzhaohuanzhen_L = true;
        var http = SingletonBehaviour<HttpWrapper>.instance;
        // A single silver draw is free only with the flag set and free draws remaining; otherwise
        // the balance must cover silverMoney.
        DoSilverLookFor((myInitResp_L.isSilverFree && myInitResp_L.silverFreeCount > 0) || (http.PlayerInfo.silver >= myInitResp_L.silverMoney), 1);
    }

    private void OnlookfortenClick(GameObject sender)
    {
        var http = SingletonBehaviour<HttpWrapper>.instance;
        // The ten-draw has no free path, so only the gold balance against tenMoney decides.
        DoLookFor(http.PlayerInfo.gold >= myInitResp_L.tenMoney, 10);
    }

    private void OnsilverlookfortenClick(GameObject sender)
    {
        showfirstzhaohuanzhen_L = true;
        var http = SingletonBehaviour<HttpWrapper>.instance;
        DoSilverLookFor( http.PlayerInfo.silver >= myInitResp_L.silverTenMoney, 10);
    }

    /// <summary>
    /// Clears the current reveal and moves on. auto=true keeps the grid, title and effect for the
    /// next card. 3D models are always recycled. If entries remain, index_L advances and the next
    /// one is dispatched; otherwise the draw state resets and the idle tab is rebuilt. With 10
    /// entries, the call at index 9 resets.
    /// </summary>
    private void DoOnbackgroundClick(bool auto = false)
    {
        this.closeBtn.SetActive(true);
        this.continueObj_L.SetActive(false);
        if (!auto)
        {
            this.hei_L.SetActive(false);
            this.resultTitle_L.SetActive(false);
            this.uiFx_L.Stop();
            for (int i = 0; i < ten.Count; ++i)
            {
                this.ten_L[i].gameObject.SetActive(false);
            }
        }
        this.one_L.gameObject.SetActive(false);
        icon_L.gameObject.SetActive(false);
        
        SingletonBehaviour<UI3DHelper>.instance.RecycleAll3DModel();

        // resp_L is null when no draw is running, so a background click then just rebuilds the
        // idle tab.
        if (resp_L != null && index_L < resp_L.wuJiangs.Count - 1)
        {
            index_L++;
            LookForRespItem respWuJiang = resp_L.wuJiangs[index_L];
            if (respWuJiang.name.StartsWith("wujiang_"))
            {
                Load3D(respWuJiang);
            }
            else
            {
                ShowSoul_L(respWuJiang);
            }
        }
        else 
        {
            this.showfirstzhaohuanzhen_L = true;
            this.resp_L = null;
            this.index_L = 0;
            this.DoRefreshUI();
        }
    }

    /// <summary>
    /// Waits the given seconds of scaled time, then runs the callback.
    /// </summary>
    private IEnumerator Delay(float time, Action onFinished)
    {
        yield return new WaitForSeconds(time);
        onFinished();
    }

    /// <summary>
    /// Shows the hunt tab button only when the player level reaches unlockFightSoulLevel and the
    /// current level id reaches zhaoxiangLevelId. In that case the two buttons sit at x -200 and
    /// -100; otherwise the look-for button alone moves to x -120.
    /// </summary>
    private void HaveHuntsoul()
    {
        if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level >= SingletonBehaviour<HttpWrapper>.instance.SysInfo.unlockFightSoulLevel
            && SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId >= SingletonBehaviour<HttpWrapper>.instance.SysInfo.zhaoxiangLevelId)
        {
            huntsoulbtn.SetActive(true);
            lookforbtn.transform.localPosition = new Vector3(-200, 80, 0);
            huntsoulbtn.transform.localPosition = new Vector3(-100, 80, 0);
        }
        else
        {
            huntsoulbtn.SetActive(false);
            lookforbtn.transform.localPosition = new Vector3(-120, 80, 0);
        }
    }

    /// <summary>
    /// Shows the look-for tab, starts its button effect and stops the hunt button's effect;
    /// OnhuntsoulbtnClick does the mirror image.
    /// </summary>
    private void OnlookforbtnClick(GameObject sender)
    {
        this.huntsoulObj.SetActive(false);
        this.lookforObj.SetActive(true);
        if (this.fx1 != null && !this.fx1.IsPlaying)
        {
            this.fx1.Play(null);
        }
        if (this.fx2 != null && this.fx2.IsPlaying)
        {
            this.fx2.Stop();
        }
    }

    private void OnhuntsoulbtnClick(GameObject sender)
    {
        this.huntsoulObj.SetActive(true);
        this.lookforObj.SetActive(false);

        if (this.fx2 != null && !this.fx2.IsPlaying)
        {
            this.fx2.Play(null);
        }
        if (this.fx1 != null && this.fx1.IsPlaying)
        {
            this.fx1.Stop();
        }
    }
}
