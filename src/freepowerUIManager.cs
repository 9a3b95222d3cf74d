/*
 * Runs a screen where up to six face-down cards are shuffled and one pick grants power. DoInitShow
 * requests the free-power data and caches two UI assets, then LoadValue binds the cards and
 * StartWait starts the shuffle after a 2.5 second wait. Each Shuffle moves a card to the centre
 * and back, then allows clicks. Clicking a card whose back is showing sends GetFreePower for a
 * character drawn at random from the free-power list. On success the screen loads that character's
 * 3D model, shows the success panel and plays the model's visit animation. DoEnable builds a
 * camera for the model, and DeActive destroys the camera and the model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LocalUtils;
public sealed class freepowerUIManager : UIManager
{
	/// <summary>
	/// Filled from the first six click wrappers in InitOther; LoadValue points each of them at
	/// OnwujiangClick.
	/// </summary>
	public OnClickWrapper[] onWujiangClicks = new OnClickWrapper[6];

	public FingerMove fingerMove;

	public GameObject goCollider;

	public GameObject successPanel;

	public GameObject powerObj;

	public GameObject successDesp;

	public UILabel addPower;

	public UI3DFX fx;

	public GameObject stretch;

	public UISprite headIcon;

	public List<FreePowerWuJiangItem> powerWujiangs;

	public UIPanel background;

	/// <summary>
	/// Latest free-power response; its id goes with the pick request and Refresh polls its timesup
	/// flag.
	/// </summary>
	private FreePowerResp myResp;

	private List<WuJiangBase> wujiangs = new List<WuJiangBase>();

	private GameObject currentObj;

	private GameObject cfwCam;

	private UnityEngine.Camera main3DCamera;

	private WuJiangBase currentWuJiang;

	private bool showDialog = true;

	/// <summary>
	/// Animation slot ids: Playing is the looping idle and Visit is the one-shot played after a
	/// pick.
	/// </summary>
	private const int Playing = 1;

	private const int Visit = 2;

	/// <summary>
	/// Number of cards bound in LoadValue; RandomWujiang draws its index below this count.
	/// </summary>
	private int wujiangCount;

	/// <summary>
	/// Set true when a Shuffle coroutine finishes and cleared as soon as a pick is sent.
	/// </summary>
	private bool canClick;

	/// <summary>
	/// Stops StartWait from starting a shuffle once one has already begun.
	/// </summary>
	private bool isturn;

	private GameObject successOther;

	protected override string groupName
	{
		get
		{
			return "freepower";
		}
	}

	protected override void InitOther()
	{
		this.resetTopWindow = true;
		// Widgets come from container lists at fixed indices, so the prefab's list order must
		// match every index used below.
		List<UILabel> labels = base.GetComponent<UILabelContainer>().labels;
		List<UISprite> sprites = base.GetComponent<UISpriteContainer>().sprites;
		List<GameObject> pars = base.GetComponent<GameObjectContainer>().pars;
		List<UI3DFX> fxs = base.GetComponent<UI3DFxContainer>().ui3dFx;
		List<OnClickWrapper> clicks = base.GetComponent<OnClickContainer>().onClickWrappers;
		List<UIPanel> panels = base.GetComponent<UIPanelContainer>().panels;
		this.goCollider = pars[2];
		this.successPanel = pars[3];
		this.powerObj = pars[4];
		this.addPower = labels[1];
		this.fx = fxs[0];
		this.stretch = pars[5];
		this.background = panels[0];
		this.headIcon = sprites[0];
		// Each card object gets a FreePowerWuJiangItem, which reads its own containers to find its
		// widgets.
		this.powerWujiangs = new List<FreePowerWuJiangItem>
		{
			pars[6].AddComponent<FreePowerWuJiangItem>(),
			pars[7].AddComponent<FreePowerWuJiangItem>(),
			pars[8].AddComponent<FreePowerWuJiangItem>(),
			pars[9].AddComponent<FreePowerWuJiangItem>(),
			pars[10].AddComponent<FreePowerWuJiangItem>(),
			pars[11].AddComponent<FreePowerWuJiangItem>()
		};
		this.successDesp = pars[12];
		// Copies exactly six wrappers, so the click container needs at least six entries.
		for (int i = 0; i < this.onWujiangClicks.Length; i++)
		{
			this.onWujiangClicks[i] = clicks[i];
		}
		this.successOther = this.successPanel.transform.FindChild("other").gameObject;
	}

	private string SceneName
	{
		get
		{
			return "cs_chat_night";
		}
	}

	private LightmapTime LightTime
	{
		get
		{
			return LightmapTime.Night;
		}
	}

	/// <summary>
	/// Replaces any previous model, gathers the model's assets together with its idle and visit
	/// animation assets, and caches them before LoadWuJiang places the model at a fixed stage
	/// position.
	/// </summary>
	private void LoadWuJiangDetail(WuJiangBase wuJ)
	{
		this.currentWuJiang = wuJ;
		if (this.currentObj)
		{
			SingletonBehaviour<HudTitleManager>.instance.DestroyHudTitle(this.currentObj);
			Utils.Free(this.currentObj);
		}
		List<string> assets = new List<string>();
		ModelWrapper.PrepareResOfModel(this.currentWuJiang.name, assets, false);
		this.AniAsset(this.currentWuJiang.name, assets);
		SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, this.groupName, null, delegate
		{
			base.StartCoroutine(this.LoadWuJiang(new UnityEngine.Vector3(-3f, 0f, 6.5f), new UnityEngine.Vector3(0f, 120f, 0f), UnityEngine.Vector3.one));
		}, assets.ToArray());
	}

	/// <summary>
	/// The model is created off to the side and moved to pos one frame later. For example, pos (-3,
	/// 0, 6.5) gives a start of (-100, 0, 6.5). currentObj is set last, so PlayWuJiangAni only
	/// proceeds once the model, its animations and its effects are set up.
	/// </summary>
	private IEnumerator LoadWuJiang(UnityEngine.Vector3 pos, UnityEngine.Vector3 rotate, UnityEngine.Vector3 scale)
	{
		UnityEngine.Vector3 startPos = new UnityEngine.Vector3(-100f, pos.y, pos.z);
		GameObject model = ModelWrapper.CreateModel3D(this.currentWuJiang.name, Soldier.CampType.A);
		// The weapon is attached only when the actor table's freepowershowweapon column is 1.
		if (ResTableFullNameWrapper.GetIntItem("actor", this.currentWuJiang.name, "freepowershowweapon") == 1)
		{
			SingletonBehaviour<UI3DHelper>.instance.EquipWeapon(model, SingletonBehaviour<UI3DHelper>.instance.UI3DGroup, this.currentWuJiang.weaponHandType, this.currentWuJiang.weapon, this.currentWuJiang.assistWeapon, false, true);
		}
		model.name = this.currentWuJiang.name;
		PlaneShadow.Decorate(model, 0.03f);
		this.InitObj(model, startPos, rotate, scale);
		// In the returned row, index 0 is the idle action and index 2 is the visit action; the
		// sounds at 1 and 3 are used only by AniAsset.
		string[] anis = this.LoadAni(this.currentWuJiang.name);
		AnimationBehaviour animation = ModelWrapper.BindAni(model, Playing, anis[0], 0.1f);
		ModelWrapper.BindAni(model, Visit, anis[2], 0.1f);
		animation.Play(Playing, true, true, 1f);
		yield return null;
		model.transform.localPosition = pos;
		SingletonBehaviour<UI3DHelper>.instance.LoadWuJiangFx(model, this.currentWuJiang.name, this.currentWuJiang.star, this.groupName);
		this.currentObj = model;
	}

	private void InitObj(GameObject gameObj, UnityEngine.Vector3 pos, UnityEngine.Vector3 rotate, UnityEngine.Vector3 scale)
	{
		// The world position is set after parenting; LoadWuJiang later overwrites it with a local
		// position.
		gameObj.transform.parent = SingletonBehaviour<UI3DHelper>.instance.Root.transform;
		gameObj.transform.position = pos;
		gameObj.transform.localRotation = UnityEngine.Quaternion.Euler(rotate);
		gameObj.transform.localScale = scale;
		Utils.SetActive(gameObj, true);
	}

	/// <summary>
	/// Reads the playing, playingsound, visit and visitsound columns from the mainAni table; only
	/// the two action names are expanded to full names.
	/// </summary>
	private string[] LoadAni(string characterName)
	{
		IResTable table = ResTableContainer.jgv("mainAni");
		string[] columns = new string[]
		{
			"playing",
			"playingsound",
			"visit",
			"visitsound"
		};
		string[] row = table.GetRow(characterName, columns);
		row[0] = ResTableFullNameWrapper.AjustActionFullName(row[0]);
		row[2] = ResTableFullNameWrapper.AjustActionFullName(row[2]);
		return row;
	}

	/// <summary>
	/// Binds one card per free character and hides the rest. With four characters, cards 0 to 3 are
	/// bound, wujiangCount becomes 4, and cards 4 and 5 are hidden.
	/// </summary>
	private void LoadValue()
	{
		List<WuJiangBase> freeWujiangs = SingletonBehaviour<HttpWrapper>.instance.GetFreePowerWuJiangs();
		this.wujiangCount = 0;
		for (int i = 0; i < this.powerWujiangs.Count; i++)
		{
			if (i < freeWujiangs.Count)
			{
				this.powerWujiangs[i].BindValue(freeWujiangs[i].name, freeWujiangs[i].star, freeWujiangs[i].level, freeWujiangs[i].breakLevel);
				this.wujiangCount++;
			}
			else
			{
				this.powerWujiangs[i].gameObject.SetActive(false);
			}
		}
		// The handlers are assigned rather than added, so calling this again from AfterReloadValue
		// does not stack them.
		for (int j = 0; j < this.onWujiangClicks.Length; j++)
		{
			this.onWujiangClicks[j].onClick = new Action<GameObject>(this.OnwujiangClick);
		}
		// Runs on every call, but isturn keeps a second automatic shuffle from starting.
		base.StartCoroutine(this.StartWait());
	}

	/// <summary>
	/// onFinished runs only after the server reply arrives and both UI assets are cached.
	/// </summary>
	protected override void DoInitShow(object[] pars, Action onFinished)
	{
		SingletonBehaviour<HttpWrapper>.instance.InitFreePower(delegate(FreePowerResp resp)
		{
			this.myResp = resp;
			this.wujiangs = SingletonBehaviour<HttpWrapper>.instance.GetFreePowerWuJiangs();
			List<string> assets = new List<string>
			{
				"ui_item_liezhuanwujiang",
				"ui_item_freepowerdialog"
			};
			SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, this.groupName, null, delegate
			{
				this.successPanel.SetActive(false);
				this.LoadValue();
				this.StartCoroutine(this.Refresh());
				onFinished();
				Utils.SetLayer(this.background.gameObject, LayerManager.After3DUILayer);
			}, assets.ToArray());
		}, null);
	}

	/// <summary>
	/// Waits frame by frame while the response reports timesup, then clears all HUD titles.
	/// </summary>
	private IEnumerator Refresh()
	{
		while (this.myResp.timesup)
		{
			yield return null;
		}
		SingletonBehaviour<HudTitleManager>.instance.Clear();
	}

	/// <summary>
	/// Requests the data again and rebinds the cards without caching any assets.
	/// </summary>
	public override void AfterReloadValue()
	{
		SingletonBehaviour<HttpWrapper>.instance.InitFreePower(delegate(FreePowerResp resp)
		{
			this.myResp = resp;
			this.LoadValue();
		}, null);
	}

	protected override void DoAfterEnable()
	{
		Utils.SetLayer(this.goCollider, LayerManager.After3DUILayer);
	}

	/// <summary>
	/// Queues the idle action and its sound, then the visit action and its sound; no effect name is
	/// given.
	/// </summary>
	private void AniAsset(string characterName, List<string> assets)
	{
		string[] array = this.LoadAni(characterName);
		this.AddAsset(array[0], null, array[1], assets);
		this.AddAsset(array[2], null, array[3], assets);
	}

	/// <summary>
	/// If the action name is empty, its effect and sound are skipped as well.
	/// </summary>
	private void AddAsset(string actionName, string fxName, string soundName, List<string> assets)
	{
		if (!string.IsNullOrEmpty(actionName))
		{
			base.AddAsset(assets, actionName);
			base.AddAsset(assets, fxName);
			base.AddAsset(assets, soundName);
		}
	}

	protected override void DoShowUI()
	{
		base.DoShowUI();
	}

	/// <summary>
	/// The model and the camera are destroyed here, and DoEnable builds a new camera the next time
	/// the screen is enabled.
	/// </summary>
	protected override void DeActive()
	{
		if (this.currentObj != null)
		{
			UnityEngine.Object.Destroy(this.currentObj);
			this.currentObj = null;
		}
		UnityEngine.Object.Destroy(this.cfwCam);
		this.cfwCam = null;
		SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
	}

	/// <summary>
	/// The camera is created only when none exists. It clears depth only, so it draws on top of
	/// what is already rendered, and it sees only the Default, Body and Weapon layers.
	/// </summary>
	protected override void DoEnable()
	{
		if (this.cfwCam == null)
		{
			this.cfwCam = new GameObject("cfwWuJiangDetailCam");
			this.main3DCamera = this.cfwCam.AddComponent<UnityEngine.Camera>();
			this.main3DCamera.clearFlags = UnityEngine.CameraClearFlags.Depth;
			this.main3DCamera.depth = 2f;
			this.main3DCamera.cullingMask = (1 << LayerManager.Default | 1 << LayerManager.Body | 1 << LayerManager.Weapon);
			this.main3DCamera.fieldOfView = 30f;
			this.main3DCamera.nearClipPlane = 0.01f;
			this.main3DCamera.farClipPlane = 300f;
			this.main3DCamera.transform.localPosition = new UnityEngine.Vector3(2.6f, 1.2f, 3.6f);
			this.main3DCamera.transform.localRotation = UnityEngine.Quaternion.Euler(0f, -49f, 0f);
			this.main3DCamera.orthographic = false;
		}
		SingletonBehaviour<AudioManager>.instance.PlayBg("music_main", true, 2f, 1f);
	}

	protected override void DoActive()
	{
		SingletonBehaviour<BattleCamera>.instance.E();
	}

	/// <summary>
	/// Random.Range with int arguments excludes the upper bound, so a count of 4 gives an index
	/// from 0 to 3 into the list fetched again from HttpWrapper.
	/// </summary>
	private WuJiangBase RandomWujiang()
	{
		int randomIndex = UnityEngine.Random.Range(0, this.wujiangCount);
        return SingletonBehaviour<HttpWrapper>.instance.GetFreePowerWuJiangs()[randomIndex];
	}

	private IEnumerator StartWait()
	{
		// A 2.5 second timer with an empty callback, used only as a delay.
		yield return base.StartCoroutine(Utils.TimeLerp01(2.5f, true, delegate(float eps)
		{
		}, true, null));
		if (!this.isturn)
		{
			this.startShuffle();
			this.isturn = true;
		}
		yield return null;
	}

	/// <summary>
	/// Shows the card back and hides its info, slides the card to the centre over 1 s, pauses 0.5
	/// s, then slides it back over 1 s, for 2.5 s in total.
	/// </summary>
	private IEnumerator Shuffle(FreePowerWuJiangItem wuj)
	{
		GameObject itemObj = wuj.gameObject;
		wuj.back.gameObject.SetActive(true);
		wuj.wujiangInfo.gameObject.SetActive(false);
		UnityEngine.Vector3 startPos = itemObj.transform.localPosition;
		UnityEngine.Vector3 centerPos = new UnityEngine.Vector3(0f, 0f, 0f);
		yield return base.StartCoroutine(Utils.TimeLerp01(1f, true, delegate(float eps)
		{
			itemObj.transform.localPosition = UnityEngine.Vector3.Lerp(startPos, centerPos, eps);
		}, true, null));
		yield return base.StartCoroutine(Utils.TimeLerp01(0.5f, true, delegate(float eps)
		{
		}, true, null));
		yield return base.StartCoroutine(Utils.TimeLerp01(1f, true, delegate(float eps)
		{
			itemObj.transform.localPosition = UnityEngine.Vector3.Lerp(centerPos, startPos, eps);
		}, true, null));
		this.canClick = true;
	}

	private void OnCloseBtnClick(GameObject sender)
	{
		base.ReturnBack(sender, null);
	}

	/// <summary>
	/// Unlike StartWait, this does not check isturn, so it starts a new shuffle on every press.
	/// </summary>
	private void OnwujiangTurnbtnClick(GameObject sender)
	{
		this.startShuffle();
		this.isturn = true;
	}

	private void startShuffle()
	{
		base.StartCoroutine(this.Shuffle(this.powerWujiangs[0]));
		base.StartCoroutine(this.Shuffle(this.powerWujiangs[1]));
		base.StartCoroutine(this.Shuffle(this.powerWujiangs[2]));
		base.StartCoroutine(this.Shuffle(this.powerWujiangs[3]));
		base.StartCoroutine(this.Shuffle(this.powerWujiangs[4]));
		base.StartCoroutine(this.Shuffle(this.powerWujiangs[5]));
	}

	/// <summary>
	/// A pick needs both the card back showing and canClick set. canClick is cleared right after
	/// the request is sent, before the reply, so further clicks are ignored until another shuffle
	/// finishes.
	/// </summary>
	private void OnwujiangClick(GameObject sender)
	{
		FreePowerWuJiangItem freePowerWuJiangItem = sender.GetComponent<FreePowerWuJiangItem>();
		if (freePowerWuJiangItem.back.active && this.canClick)
		{
            WuJiangBase wujiang = this.RandomWujiang();
            SingletonBehaviour<HttpWrapper>.instance.GetFreePower(this.myResp.id, wujiang.name, 0, delegate(GetFreePowerResp resp)
            {
                if (resp.success)
                {
                    this.LoadWuJiangDetail(wujiang);
                    AtlasHelper.BindDropSprite(this.headIcon, wujiang.name, true);
                    this.Success(resp.addPower);
                    this.stretch.SetActive(true);
                    this.successPanel.SetActive(true);
                    // The success description is placed at the clicked card's position plus (-75,
                    // 18).
                    UnityEngine.Vector3 pos = sender.transform.localPosition + new UnityEngine.Vector3(-75f, 18f, 0f);
                    this.successDesp.transform.localPosition = pos;
                    this.StartCoroutine(this.PlayWuJiangAni());
                }
            }, null);
			this.canClick = false;
		}
	}

	/// <summary>
	/// Polls each frame until LoadWuJiang sets currentObj, plays Visit once, and on completion goes
	/// back to the looping Playing animation and removes the model's HUD title.
	/// </summary>
	private IEnumerator PlayWuJiangAni()
	{
		while (this.currentObj == null)
		{
			yield return null;
		}
		AnimationBehaviour animation = this.currentObj.GetComponent<AnimationBehaviour>();
		animation.A(Visit, null, null, delegate
		{
			animation.A(Playing, true, true);
			SingletonBehaviour<HudTitleManager>.instance.DestroyHudTitle(this.currentObj);
			this.showDialog = false;
		}, true, 1f);
	}

	private void Success(int power)
	{
		// The localized freepower_addpower text is formatted with the granted power.
		this.addPower.text = string.Format(Localization.instance.Get("freepower_addpower"), power);
		this.fx.Play(null);
		SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
	}

	private void OnSureClick(GameObject sender)
	{
		this.successOther.SetActive(false);
	}

	private void OnStretchClick(GameObject sender)
	{
		this.successOther.SetActive(false);
	}
}
