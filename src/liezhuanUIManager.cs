/*
 * Drives the LieZhuan detail screen. DoInitShow requests init data for one wuJiang, caches the two
 * list prefabs, fills the wuJiang list and checks the current entry. A click on a list entry
 * fetches that entry's detail, which redraws the name, stars and xiaoGuan list and reloads the 3D
 * model with its animation coroutine, while left and right slides step checkIndex and move the
 * list's checked value. XiaoGuan clicks pass lock, level and remaining-count gates before opening
 * a detail window or a buy prompt. Every handler reads liezhuanResp, so none may run before the
 * init callback stores it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using LocalUtils;
public sealed class liezhuanUIManager : UIManager
{
	public UILabel wuJiangName;
	public List<GameObject> backStars;
	public List<GameObject> stars;
	public LieZhuanXiaoGuanList xiaoGuanList;
	public LieZhuanWuJiangList wuJiangList;
	public FingerMove fingerMove;
	public UI3DFX jiantoushang;
	public UI3DFX jiantouxia;
	public UI3DFX leftFX;
	public UI3DFX rightFX;
	/// <summary>
	/// Started in DoEnable when idle and stopped in DoDisable.
	/// </summary>
	UI3DFX backFx;
    public GameObject backpanelObj;

    /// <summary>
    /// Reply from InitLieZhuan. Its liezhuanDetail is replaced each time another entry's detail
    /// arrives.
    /// </summary>
    LieZhuanInitResp liezhuanResp;

    GameObject obj;
    /// <summary>
    /// Id of the xiaoGuan whose detail window was last opened; StartFight sends it in its request.
    /// </summary>
    int currentXiaoGuan;
	
	GameObject cfwCam;
	
	/// <summary>
	/// Position of the shown entry in liezhuanResp.wuJiangs. MoveBefore and MoveNext keep it within
	/// 0..Count-1, and FindIndex resets it after each detail load.
	/// </summary>
	int checkIndex;

    /// <summary>
    /// Set false in each DoInitShow and set true one frame after DoShowUI by doHint; showHint
    /// returns it.
    /// </summary>
    bool hintable = false;

    /// <summary>
    /// Kept so that AfterReloadValue can repeat the same InitLieZhuan request.
    /// </summary>
    string wujiangName;

	protected override string groupName {
		get  {
			return "WuJiangLieZhuanDetail"; 
		}
	}

	/// <summary>
	/// Wires widgets by fixed container index, so gameObjects needs at least 18 entries: 0 to 2
	/// host the lists and swipe, 3 to 9 the seven back stars, 10 to 16 the seven stars, and 17 the
	/// back panel.
	/// </summary>
	protected override void InitOther ()
	{
		resetTopWindow = true;

        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<GameObject> gameObjects = GetComponent<GameObjectContainer>().pars;
        List<UI3DFX> fxs = GetComponent<UI3DFxContainer>().ui3dFx;

		wuJiangName = labels[0];
		backStars = gameObjects.GetRange(3, 7);
		stars = gameObjects.GetRange(10, 7);
		xiaoGuanList = gameObjects [0].AddComponent<LieZhuanXiaoGuanList> ();
		wuJiangList = gameObjects [1].AddComponent<LieZhuanWuJiangList> ();
		fingerMove = gameObjects[2].AddComponent<FingerMove> ();
		jiantoushang = fxs[0] ;
		jiantouxia = fxs[1] ;
		leftFX = fxs[2] ;
		rightFX = fxs[3] ;
		backFx = fxs[4];
        backpanelObj = gameObjects[17];
		xiaoGuanList.OnBtnClick = OnXiaoGuanDetail;
		xiaoGuanList.OnDetailClick = OnSaoDangClick;
		wuJiangList.OnDetailClick = OnLieZhuanDetail;
		// A left slide moves to the next entry and a right slide moves back.
		fingerMove.onSlideLeft = MoveNext;
		fingerMove.onSlideRight = MoveBefore;
	}

    LightmapTime LightTime
    {
        get { return LightmapTime.Day; }
    }

	/// <summary>
	/// Steps back one entry. At index 0 it does nothing, so the list never wraps around.
	/// </summary>
	void MoveBefore()
	{
		if (checkIndex <= 0)
		{
			return;
		}
		checkIndex --;
		wuJiangList.CheckedValue = liezhuanResp.wuJiangs[checkIndex];
	}
	
	/// <summary>
	/// Mirror of MoveBefore that stops at Count-1. With an empty list the bound is -1, so it
	/// returns at once.
	/// </summary>
	void MoveNext()
	{
		if (checkIndex >= liezhuanResp.wuJiangs.Count - 1)
		{
			return;
		}
		checkIndex ++;
		wuJiangList.CheckedValue = liezhuanResp.wuJiangs[checkIndex];
	}

	/// <summary>
	/// Requests detail for info.name. The reply is stored in liezhuanResp, the panel and model are
	/// redrawn, and checkIndex is re-synced to the returned wuJiang, or to 0 if that wuJiang is
	/// absent.
	/// </summary>
	void DoOnLieZhuanDetail(WuJiangBase info)
	{
		SingletonBehaviour<HttpWrapper>.instance.LieZhuanDetail (info.name, 
			delegate(LieZhuanItem resp) 
			{
				liezhuanResp.liezhuanDetail = resp;
				LoadWuJiangDetail (liezhuanResp.liezhuanDetail);

				Load3DModel(liezhuanResp.liezhuanDetail);

				checkIndex = FindIndex(liezhuanResp.liezhuanDetail.wuJiang);
			}, null);
	}

	void OnLieZhuanDetail(WuJiangBase info)
	{
		DoOnLieZhuanDetail(info);
	}

	/// <summary>
	/// Linear search by id within the current detail's xiaoGuans; an unknown id is ignored.
	/// DoInitShow calls it when a second parameter is given.
	/// </summary>
	public void ClickXiaoGuan (int xiaoguanID)
	{
		LieZhuanXiaoGuan info = null;
		for (int i = 0; i < liezhuanResp.liezhuanDetail.xiaoGuans.Count; i++) {
			LieZhuanXiaoGuan xiaoguan = liezhuanResp.liezhuanDetail.xiaoGuans[i];
			if (xiaoguan.xiaoguanId == xiaoguanID) {
				info = xiaoguan;
				break;
			}
		}
		if (info != null) {
			OnXiaoGuanDetail (info);
		}
	}

	/// <summary>
	/// Each check returns early on failure. The sweep window gets the type, the xiaoGuan,
	/// ChangeValue as its return callback, and the current wuJiang name.
	/// </summary>
	void OnSaoDangClick(LieZhuanXiaoGuan xiaoGuan)
	{
        if (!SingletonBehaviour<TopWindowContent>.instance.CheckPower(xiaoGuan.power)) return;
        if (!CheckStatusHelper.CheckThreeStar(xiaoGuan.star)) return;
        if (!CheckStatusHelper.CheckSaodangling(ChangeValue)) return;

		System.Action returnBack = ChangeValue;
		ShowWindow(gameObject, "ui_win_saodang",
		    new object[] { ESaodangType.liezhuan, xiaoGuan, returnBack, liezhuanResp.liezhuanDetail.wuJiang }, true);
	}

	/// <summary>
	/// Gates run in order. If an earlier xiaoGuan (id - 1) exists, it must be passed. Next the
	/// player level must reach unlockLevel. Then a positive leaveCount opens the detail window, and
	/// a zero leaveCount leads to a buy prompt.
	/// </summary>
	void OnXiaoGuanDetail(LieZhuanXiaoGuan xiaoGuan)
	{
		// A null result skips the lock check, so a xiaoGuan with no earlier entry is open.
		LieZhuanXiaoGuan prvxiaoGuan = SingletonBehaviour<HttpWrapper>.instance.FindLieZhuanXiaoGuan(xiaoGuan.wuJiang, xiaoGuan.xiaoguanId - 1);
		if(prvxiaoGuan != null && !prvxiaoGuan.isPassed)
		{
			SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("liezhuanxiaoguanlocked"), 2f, 0.5f);
			return;
		}

		if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level < xiaoGuan.unlockLevel) 
		{
			SingletonBehaviour<FloatView>.instance.Show (string.Format (Localization.instance.Get ("UnLockLevel"), xiaoGuan.unlockLevel), 2f, 0.5f);
		} 
        else if (xiaoGuan.leaveCount > 0)
		{
            System.Action callback = ChangeValue;
			// StartFight runs later from the subscribed message and reads this id to know which
			// xiaoGuan to send.
			currentXiaoGuan = xiaoGuan.xiaoguanId;
			ShowWindow (gameObject, "ui_win_liezhuanxiaoguandetail", new object[]{xiaoGuan.wuJiang, xiaoGuan, SingletonBehaviour<HttpWrapper>.instance.BattleFormation, callback}, true);
		}
		else if (xiaoGuan.leaveCount == 0 && CheckStatusHelper.CheckLieZhuanBuyCount(xiaoGuan.buyCount, ChangeValue) && 
		         SingletonBehaviour<TopWindowContent>.instance.CheckGold(xiaoGuan.buyMoney))
		{
			Localization local = Localization.instance;
			// Example: with a VIP limit of 5 and a buyCount of 2, the hint shows 3 of 5 remaining.
			int maxBuyCount = SingletonBehaviour<HttpWrapper>.instance.SysInfo.CurrentVIPBuyCount.liezhuanGuanQiaCount;
			ShowBuyCountAlertView(local.Get("BuyTitle"), string.Format(local.Get("LieZhuanBuyHint"), maxBuyCount - xiaoGuan.buyCount, maxBuyCount), xiaoGuan.buyMoney, 
			                      local.Get("cancel"), null, local.Get("sure"), delegate
			                      {
				                      // The consume call is made on confirm, ahead of the
				                      // BuyLieZhuanCount request, and does not depend on its
				                      // result.
				                      HttpWrapper wrapper = SingletonBehaviour<HttpWrapper>.instance;
				                      SingletonBehaviour<GenSDKHelper>.instance.consume(wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId,
				                                                                        wrapper.PlayerInfo.nickName, xiaoGuan.buyMoney, string.Concat("BuyLieZhuanCount_", xiaoGuan.wuJiang, "_", xiaoGuan.xiaoguanId), 
				                                                                        wrapper.PlayerInfo.gold, 1); 
				SingletonBehaviour<HttpWrapper>.instance.BuyLieZhuanCount(xiaoGuan.wuJiang, xiaoGuan.xiaoguanId, delegate(bool success) 
                { 
                    // On success the top bar values are updated and the xiaoGuan list is redrawn
                    // from the held detail.
                    if (success) 
                    {
                        SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
                        LoadWuJiangDetail(liezhuanResp.liezhuanDetail);
                    }
                }, null);
            }, false);
		}
	}
	
	/// <summary>
	/// Stops the LoadBird coroutine by name, destroys obj and the camera built in DoEnable, and
	/// recycles 3D objects. DoEnable rebuilds the camera because it checks for null.
	/// </summary>
	public override void doHide ()
	{
		StopCoroutine("LoadBird");
		if (obj != null) 
        {
			Destroy(obj);
			obj = null;
		}
		
		Destroy (cfwCam);
		cfwCam = null;
		SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
	}
	
	/// <summary>
	/// Finds the entry that matches the held detail's wuJiang and fetches its detail again,
	/// rebuilding the model torn down in doHide. If the name is missing from wuJiangs, nothing
	/// reloads.
	/// </summary>
	public override void doUnhide ()
	{
		DoShow3D ();

        string detailName = liezhuanResp.liezhuanDetail.wuJiang;

        WuJiangBase info = null;
        for (int i = 0; i < liezhuanResp.wuJiangs.Count; i++)
        {
            WuJiangBase wuJiang = liezhuanResp.wuJiangs[i];
            if(wuJiang.name.Equals(detailName))
            {
                info = wuJiang;
                break;
            }
        }
        if(info != null)
        {
            DoOnLieZhuanDetail(info);
        }
        PlayFX();
	}

    /// <summary>
    /// The selection defaults to 0 when currentName is absent. For example, names [A, B, C] with
    /// currentName C give index 2.
    /// </summary>
    void LoadWuJiangs(List<WuJiangBase> infos, string currentName)
    {
        int selectedIndex = 0;
        for (int i = 0; i < infos.Count; i++)
        {
            if (infos[i].name.Equals(currentName))
            {
                selectedIndex = i;
                break;
            }
        }

		wuJiangList.UpdateList (infos, selectedIndex);
    }

    /// <summary>
    /// Draws from the cached WuJiangBase. For example, with maxWuJiangStar 5 and star 3, back stars
    /// 0 to 4 show and lit stars 0 to 2 show, with both capped by the seven slots.
    /// </summary>
    void LoadWuJiangDetail(LieZhuanItem detail)
    {
        WuJiangBase wuJiangBase = SingletonBehaviour<HttpWrapper>.instance.GetWuJiang(detail.wuJiang);
        wuJiangName.text = ResTableFullNameWrapper.GetItem("actor", wuJiangBase.name, "title");

		int starLimit = SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxWuJiangStar;
		for (int i = 0; i < backStars.Count; i ++)
		{
			backStars[i].SetActive (i < starLimit);
		}

		for (int i = 0; i < stars.Count; i ++)
		{
			stars[i].SetActive (i < wuJiangBase.star);
		}

		xiaoGuanList.UpdateList (detail.xiaoGuans, 0);
		xiaoGuanList.Reposition ();

        DoAfterChangeWindow();
    }

    /// <summary>
    /// Binds action i to clip slot i, then loops while obj is alive and active. At slot 0 with
    /// several actions it waits 3 s and, on a 50% roll (Range gives 0 or 1), calls A on slot 1.
    /// That call's callback goes back to slot 0 when there are only two actions, or else advances
    /// to 2. Slot 2 gets A, then a 6 s wait, then A on slot 0.
    /// </summary>
    IEnumerator DoAni(GameObject obj, string[] actions)
    {
        for (int i = 0; i < actions.Length; i++)
        {
            // Rewrites the array in place; Load3DModel passes a fresh ToArray copy.
            actions[i] = ResTableFullNameWrapper.AjustActionFullName(actions[i]);
        }

        // Requires at least one action, since slot 0 is bound from actions[0].
        AnimationBehaviour ani = ModelWrapper.BindAni(obj, 0, actions[0], 0.1f);
        for (int i = 1; i < actions.Length; i++ )
        {
            ModelWrapper.BindAni(obj, 0 + i, actions[i], 0.1f);
        }
        
        int aniIndex = 0;
		ani.A (aniIndex, true, false);
        while (obj != null && obj.activeInHierarchy)
        {
            if (aniIndex == 0 && actions.Length > 1)
            {
				yield return new WaitForSeconds(3f);
                int ran = Random.Range(0, 2);	
				if (ran == 0 && obj != null && obj.activeInHierarchy)
				{
					aniIndex ++;	

					ani.A (aniIndex, null, null, delegate {
						if (obj != null && obj.activeInHierarchy)
						{
							if (actions.Length == 2)
							{
								aniIndex = 0;
								ani.A(aniIndex, false, true);
							}
							else
							{
								aniIndex++;
							}
						}
					}, true, 1f);
				}
            }
			else if (aniIndex == 2)
			{
				ani.A (aniIndex, false, true);
				yield return new WaitForSeconds (6f);
				aniIndex = 0;
				ani.A (aniIndex, false, true);
			}
			else
			{
				// Yields each frame while waiting on slot 1, so the loop never spins within one
				// frame.
				yield return null;
			}
        }
    }

    /// <summary>
    /// Frees earlier models, then keeps only the non-empty columns 4 to 6 of the wuJiang's startAni
    /// row, so actions holds up to three names in column order.
    /// </summary>
    void Load3DModel(LieZhuanItem detail)
    {
		WuJiangBase wuJiang = SingletonBehaviour<HttpWrapper>.instance.GetWuJiang(detail.wuJiang);

        Recycle3DModel();
        IResTable resTable = ResTableContainer.jgv("startAni");
        string[] actionString = resTable.GetRowAll(wuJiang.name);
        Vector3 pos = new Vector3(-100f, 0f, 0f);

        List<string> actions = new List<string>();
        if (!string.IsNullOrEmpty(actionString[4]))
        {
            actions.Add(actionString[4]);
        }
        if (!string.IsNullOrEmpty(actionString[5]))
        {
            actions.Add(actionString[5]);
        }
        if (!string.IsNullOrEmpty(actionString[6]))
        {
            actions.Add(actionString[6]);
        }
		wuJiangName.text = ResTableFullNameWrapper.GetItem ("actor", wuJiang.name, "title");
		SingletonBehaviour<UI3DHelper>.instance.DoLoad3DModel(SingletonBehaviour<UI3DHelper>.instance.UI3DGroup, wuJiang.name, wuJiang.weaponHandType, wuJiang.weapon, wuJiang.assistWeapon, pos,
			new Vector3(0f, -15f, 0f), Vector3.one, false, actions.ToArray(), SingletonBehaviour<UI3DHelper>.instance.ActionAniAsset, delegate(GameObject obj) {
			if (obj != null)
			{
				StartCoroutine(DoAni(obj, actions.ToArray()));
				SingletonBehaviour<UI3DHelper>.instance.LoadWuJiangFx(obj, wuJiang.name, wuJiang.star, string.Empty);
                SingletonBehaviour<UI3DHelper>.instance.SetPosition(obj, Vector3.zero); 
			}
		});
    }

	/// <summary>
	/// Iterates from the last child so indexes stay valid if freeing detaches a child. Cached
	/// scenes and the LoadBird model are kept, then the UI3DGroup cache group is cleared.
	/// </summary>
	void Recycle3DModel()
	{
		Transform tran = SingletonBehaviour<UI3DManager>.instance.gameObject.transform;
		for (int i = tran.childCount - 1; i >= 0; i--)
		{
			Transform childTran = tran.GetChild(i);
			if (!SingletonBehaviour<UI3dSceneCache>.instance.scenes.ContainsKey(childTran.gameObject.name) &&
				childTran.gameObject.name != "mod_job102_npc300")
			{
				Utils.Free(childTran.gameObject);
			}
		}
		SingletonBehaviour<ObjectCache>.instance.ClearGroup("UI3DGroup", false);
	}

	void LoadValue (LieZhuanInitResp resp)
	{
		LoadWuJiangs (resp.wuJiangs, resp.liezhuanDetail.wuJiang);
	}
	
	/// <summary>
	/// pars[0], if present, must be a string wuJiang name; otherwise the first formation wuJiang is
	/// used. pars[1], if present, must be an int xiaoGuan id, opened once the data loads.
	/// </summary>
	protected override void DoInitShow (object[] pars, System.Action onFinished)
	{
            hintable = false; 
		if (pars == null || pars.Length == 0) {
			wujiangName = SingletonBehaviour<HttpWrapper> .instance.BattleFormation.wuJiangs [0];
		} else if (pars.Length >= 1) {
			wujiangName = (string)pars [0];
		}
		SingletonBehaviour<HttpWrapper>.instance.InitLieZhuan(wujiangName, delegate(LieZhuanInitResp resp)
        {
            liezhuanResp = resp;

			List<string> assets = new List<string>();

			AddAsset (assets, 
			          "ui_item_liezhuanwujiang", 
			          "ui_item_liezhuanxiaoguan");

            // The lists are filled only after the prefabs are cached. ClickXiaoGuan runs after the
            // checked value is set.
            SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, delegate
            {
                LoadValue(liezhuanResp);
                onFinished();

                Utils.SetLayer(backpanelObj.gameObject, LayerManager.After3DUILayer);

                checkIndex = FindIndex(liezhuanResp.liezhuanDetail.wuJiang);
                wuJiangList.CheckedValue = liezhuanResp.wuJiangs[checkIndex];
                if (pars != null && pars.Length >= 2)
                {
                    ClickXiaoGuan((int)pars[1]);
                }
				List<string> assets_delay = new List<string>();
				SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, delegate
				                                                {
				}, assets_delay.ToArray());
			}, assets.ToArray());
		}, null);
	}

    /// <summary>
    /// Repeats the request with the saved wujiangName and refills only the wuJiang list; the
    /// selection and the detail panel are not redrawn here.
    /// </summary>
    public override void AfterReloadValue()
    {
        SingletonBehaviour<HttpWrapper>.instance.InitLieZhuan(wujiangName, delegate(LieZhuanInitResp resp)
        {
            liezhuanResp = resp;
            LoadValue(liezhuanResp);
        }, null);
    }
    protected override void DoShow3D()
    {
    }

    /// <summary>
    /// Caches the bird assets, then spawns the model under the UI3D manager and binds three clips
    /// to slots 0 to 2. The coroutine waits for the cache callback to set birdAni. It then cycles:
    /// A on slot 0 until its callback sets finished and calls A on slot 1, a 5 s wait, A on slot 2
    /// until finished, a 10 s wait. This repeats until the coroutine is stopped by name, as doHide
    /// does.
    /// </summary>
    IEnumerator LoadBird()
    {
        List<string> birdAssets = new List<string>();
        birdAssets.Add("mod_job102_npc300");
        birdAssets.Add("mat_job102_npc300_all");
        birdAssets.Add("@job102_fly1");
        birdAssets.Add("@job102_stand1");
        birdAssets.Add("@job102_fly2");
        AnimationBehaviour birdAni = null;
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, delegate
        {
            GameObject bird = SingletonBehaviour<ObjectCache>.instance.CreateObject(birdAssets[0], true) as GameObject;
            Transform body = Utils.Find(bird.transform, childName => childName.Contains("_all"));
            body.gameObject.layer = LayerManager.Body;
            MatBinder.Decorate(body.gameObject, birdAssets[1], true);
            bird.transform.parent = SingletonBehaviour<UI3DManager>.instance.gameObject.transform;
            bird.transform.position = Vector3.zero;
            bird.transform.localRotation = Quaternion.Euler(Vector3.zero);
            bird.transform.localScale = Vector3.one;
            Utils.SetActive(bird, true);
            birdAni = ModelWrapper.BindAni(bird, 0, birdAssets[2], 0.1f);
            ModelWrapper.BindAni(bird, 1, birdAssets[3], 0.1f);
            ModelWrapper.BindAni(bird, 2, birdAssets[4], 0.1f);
            // AlwaysAnimate keeps the animation updating even when the renderer is offscreen.
            Unity45Updater.GetAnimation(bird).cullingType = AnimationCullingType.AlwaysAnimate;
        }, birdAssets.ToArray());

        while (birdAni == null)
        {
            yield return null;
        }

        while (true)
        {
            bool finished = false;
            birdAni.A(0, null, null, delegate
            {
                finished = true;
                birdAni.A(1, true, true);
            }, true, 1f);
            while (!finished)
            {
                yield return null;
            }
            yield return new WaitForSeconds(5f);

            finished = false;
            birdAni.A(2, null, null, delegate
            {
                finished = true;
            }, true, 1f);
            while (!finished)
            {
                yield return null;
            }
            yield return new WaitForSeconds(10f);
        }
    }

    bool showHint(GameObject obj)
    {
        return hintable;
    }

    /// <summary>
    /// Repositions the wuJiang list, raises the hint flag one frame later, and starts the arrow
    /// effects.
    /// </summary>
    protected override void DoShowUI()
    {
        base.DoShowUI();
		wuJiangList.Reposition ();
        StartCoroutine(doHint());
        PlayFX();
    }

    /// <summary>
    /// The side effects start only with more than seven entries: 8 entries start them, 7 do not.
    /// The IsPlaying checks avoid restarts, since both doUnhide and DoShowUI call this.
    /// </summary>
    void PlayFX()
    {
        if (liezhuanResp.wuJiangs.Count > 7)
        {
            if (!leftFX.IsPlaying)
            {
                leftFX.Play();
            }
            if (!rightFX.IsPlaying)
            {
                rightFX.Play();
            }
        }
    }

    IEnumerator doHint()
    {
        yield return null;
        hintable = true;
    }

    /// <summary>
    /// Returns 0 for a missing name, so callers get a usable index whenever the list is non-empty;
    /// DoInitShow indexes wuJiangs with it directly.
    /// </summary>
    int FindIndex(string detailName)
    {
        for (int i = 0; i < liezhuanResp.wuJiangs.Count; i++)
        {
            if (liezhuanResp.wuJiangs[i].name.Equals(detailName))
            {
                return i;
            }
        }
        return 0;
    }

	/// <summary>
	/// Same teardown as doHide, plus it clears the top window binding set in DoEnable.
	/// </summary>
	protected override void DeActive ()
	{
		if (obj != null) 
        {
			Destroy(obj);
			obj = null;
		}
		
		Destroy (cfwCam);
		cfwCam = null;
		SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
		
		SingletonBehaviour<TopWindowContent>.instance.BindUpdateOther(null);
	}
	
	/// <summary>
	/// Builds the camera once and reuses it while cfwCam is non-null. Its depth-only clear at depth
	/// 2 draws the Default, Body and Weapon layers over cameras of lower depth.
	/// </summary>
	protected override void DoEnable()
	{
		if (cfwCam == null)
		{
			cfwCam = new GameObject("cfwWuJiangDetailCam");
			Camera cam = cfwCam.AddComponent<Camera>();
			cam.clearFlags = CameraClearFlags.Depth;
			cam.depth = 2f;
			cam.cullingMask = 1 << LayerManager.Default | 1 << LayerManager.Body | 1 << LayerManager.Weapon;
			cam.fieldOfView = 25f;
			cam.nearClipPlane = 0.01f;
			cam.farClipPlane = 300f;
			cam.transform.localPosition = new Vector3(-1.148f, 1.312f, 8.992f);
			cam.transform.localRotation = Quaternion.Euler(2.142f, 180f, 0f);
			cam.orthographic = false;
		}
		
		// Paired with the unsubscribe in DoDisable, so StartFightClick is registered only while
		// the screen is enabled.
		MsgCenterT<int>.instance.Subscribe (125, StartFightClick);
		
		SingletonBehaviour<TopWindowContent>.instance.BindUpdateOther(ChangeValue);
		SingletonBehaviour<AudioManager>.instance.PlayBg("music_main", true, 2, 1); 

		if (!backFx.IsPlaying)
		{
			backFx.Play();
		}
	}
	
	protected override void DoDisable()
	{
		MsgCenterT<int>.instance.Unsubscribe (125, StartFightClick);

		backFx.Stop();
	}

	/// <summary>
	/// Builds the request from the held detail's wuJiang, the xiaoGuan id saved in OnXiaoGuanDetail
	/// and the given wuJiang names. It resets battleUIManager.star to 0 and opens the battle window
	/// from the root UI manager.
	/// </summary>
	void StartFight (List<string> wuJiangs)
	{
        StartLieZhuanReq req = new StartLieZhuanReq();
		req.wuJiangName = liezhuanResp.liezhuanDetail.wuJiang;
        req.xiaoguanId = currentXiaoGuan;
        req.wuJiangs = wuJiangs;
        battleUIManager.star = 0;
        ShowWindowWithOthersHide(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_BattleTemp", new object[] { req, true }, true);
	}
	
	/// <summary>
	/// Expects the message payload to be an object array whose first item is a List&lt;string&gt;.
	/// The screen is deactivated before the battle window opens.
	/// </summary>
	void StartFightClick(object obj)
	{
		object[] pars = obj as object[];
		gameObject.SetActive (false);
		StartFight ((List<string>)pars[0]);
	}
	
	protected override void DoActive()
	{
		SingletonBehaviour<BattleCamera>.instance.E();
	}
	
	void OnCloseBtnClick(GameObject sender)
	{
		ReturnBack(sender);
	}
	
	/// <summary>
	/// Shared refresh callback handed to the top window and to the sweep and detail windows. It
	/// only redraws from the held detail and makes no request.
	/// </summary>
	void ChangeValue()
	{
		LoadWuJiangDetail(liezhuanResp.liezhuanDetail);
	}
}
