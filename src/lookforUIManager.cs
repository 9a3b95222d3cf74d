/*
 * Runs a summon screen. On first show it requests init data over HTTP, caches the summoning-circle
 * effects, and then fills the gold and silver draw panels with either a free state or a price and
 * countdown. A draw button checks the free flags or the player's gold or silver, then sends the
 * draw request. The response is walked one item at a time through resp and index: "wujiang_" items
 * play circle effects and then a 3D model, and other items appear as soul cards. Background clicks
 * advance index, and after the last item the screen returns to the refreshed panels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class lookforUIManager : BaseUIManager {
	private const float EPS = 10;
	/// <summary>
	/// Animation slot ids for ModelWrapper.BindAni: Playing is bound to the "playing" table column
	/// and Kneel to the "kneel" column.
	/// </summary>
	private const int Playing = 1;
	private const int Kneel = 2;

	public GameObject right;
	public GameObject continueObj;
	public GameObject hei;

	/// <summary>
	/// one shows a single-result card, and ten holds the card slots for a multi-result draw, filled
	/// in result order by ShowSoul.
	/// </summary>
	public TitleScript one;
	public List<TitleScript> ten;

	public TitleScript icon;
	public GameObject resultTitle;
	public UI3DFX uiFx;
	
	public GameObject goFreeTime;
	public UILabel freeTime;
	public GameObject free;
	public GameObject goMoney;
	public UILabel money;
	public UILabel tenmoney;
	public GameObject tendesp;
	
	public GameObject goSilverFreeTime;
	public UILabel silverFreeTime;
	public GameObject silverFree;
	public UILabel silverFreeCount;
	public GameObject goSilverMoney;
	public UILabel silverMoney;
	public UILabel silverTenmoney;

	public GameObject closeBtn;

	/// <summary>
	/// While true, Load3D plays the "fx_scene_zhaohuanzhen01_1" intro effect before the main circle
	/// effect; click handlers and the end of a result sequence set it back to true.
	/// </summary>
	private bool showfirstzhaohuanzhen = true;
	
	/// <summary>
	/// Set by the free/paid layout methods and read by DoShowUI to decide whether to restart the
	/// countdown coroutines.
	/// </summary>
	private bool ShowFreeTime;
	private bool ShowSilverFreeTime;

	/// <summary>
	/// resp is the draw being revealed and index the position of the item on screen; resp is null
	/// when no draw is in progress.
	/// </summary>
	private LookForResp resp;
	private int index;
	private bool stopMen2;
	/// <summary>
	/// True from sending a draw request until OnRespSuccess handles the reply; ShowHint and
	/// ShowHintClose return false meanwhile.
	/// </summary>
	private bool inLookFor;
	/// <summary>
	/// Camera built in DoEnable, destroyed in DeActive, and toggled by doHide/doUnhide.
	/// </summary>
	private GameObject cfwCam;
	/// <summary>
	/// Assigned before DoLoad in both fetch callbacks, because every panel method and click handler
	/// reads its flags and prices.
	/// </summary>
	private LookForInitResp myInitResp;
	/// <summary>
	/// Name and star of the last model bound by BindWuJiang, so doUnhide can recreate that model
	/// after the screen is hidden.
	/// </summary>
	private string wujName=string.Empty;
	private int star;
	/// <summary>
	/// Optional callback taken from the first DoInitShow parameter and run after ReturnBack when
	/// the close button is pressed.
	/// </summary>
	private System.Action backAction;
	
	protected override string groupName {
		get {
			return "lookforWuJiang";
		}
	}

	/// <summary>
	/// Binds fields to the container entries by fixed position, so reordering the entries on the
	/// prefab breaks this mapping.
	/// </summary>
	protected override void InitOther() {
		resetTopWindow = true;
		var labels = GetComponent<UILabelContainer>().labels;
		var pars = GetComponent<GameObjectContainer>().pars;
		var ui3dFx = GetComponent<UI3DFxContainer>().ui3dFx;
		
		right = pars[0];
		continueObj = pars[1];
		hei = pars[2];
		
		one=pars[3].AddComponent<TitleScript>();
		// The ten result slots come from pars[4] to pars[13]; this order decides which slot shows
		// which result.
		ten = new List<TitleScript>()
		{
			pars[4].AddComponent<TitleScript>(),
		    pars[5].AddComponent<TitleScript>(),
		    pars[6].AddComponent<TitleScript>(),
		    pars[7].AddComponent<TitleScript>(),
		    pars[8].AddComponent<TitleScript>(),
			pars[9].AddComponent<TitleScript>(),
			pars[10].AddComponent<TitleScript>(),
		    pars[11].AddComponent<TitleScript>(),
		    pars[12].AddComponent<TitleScript>(),
		    pars[13].AddComponent<TitleScript>(),
		};

		icon=pars[14].AddComponent<TitleScript>();

		resultTitle=pars[15];

		uiFx=ui3dFx[0];

		goFreeTime=pars[16];
		freeTime=labels[0];

		free=pars[17];
		goMoney=pars[18];
		money=labels[1];
		tenmoney=labels[2];
		tendesp=pars[19];
		
		goSilverFreeTime=pars[20];
		silverFreeTime=labels[3];

		silverFree = pars[21];
		silverFreeCount=labels[4];
		
		goSilverMoney=pars[22];
		silverMoney=labels[5];
		silverTenmoney=labels[6];

		closeBtn = pars[24];
	}
	
	protected override void DoActive() {
		SingletonBehaviour<BattleCamera>.instance.E();
	}
	
	protected override void DoEnable() {
		base.DoEnable();

		// Created only when missing, so a repeated enable reuses the camera. Depth clear at depth
		// 2 draws the Default, Body and Weapon layers over lower-depth cameras, from z 5.5 looking
		// back toward the origin where models are placed.
		if (cfwCam==null) {
			cfwCam = new GameObject("cfwLookForCam");
			Camera cfw = cfwCam.AddComponent<Camera>();
			cfw.clearFlags = CameraClearFlags.Depth;
			cfw.depth = 2;
			cfw.cullingMask = (1 << LayerManager.Default) | (1 << LayerManager.Body)
				| (1 << LayerManager.Weapon);
			cfw.fieldOfView = 30;
			cfw.nearClipPlane = 0.01f;
			cfw.farClipPlane = 300;
			cfw.transform.localPosition = new Vector3(0.1f, 0.9f, 5.5f);
			cfw.transform.localRotation = Quaternion.Euler(-2, -180, 0);
			cfw.orthographic = false;
		}

		SingletonBehaviour<AudioManager>.instance.PlayBg("music_main");
	}

	protected override void DeActive() {
		// Teardown; the countdowns are stopped by name because they were started by name, and a
		// coroutine started that way can only be stopped by its name.
		Destroy(cfwCam);
		cfwCam = null;
		SingletonBehaviour<FXManager>.instance.Reset();

		if (SingletonBehaviour<UI3DHelper>.instance != null) {
			SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
		}

		LightmapWrapper.Clear();
		StopCoroutine("ShowTime");
		StopCoroutine("ShowSilverTime");
		SingletonBehaviour<ObjectCache>.instance.ClearGroup(groupName, false);
	}

	private void LoadScene() {
	}

	/// <summary>
	/// Registers the two circle effects that Load3D creates, so they are cached before the first
	/// draw.
	/// </summary>
	private void CheckAssets(List<string> assets) {
		AddAsset(assets, "fx_scene_zhaohuanzhen01");
		AddAsset(assets, "fx_scene_zhaohuanzhen01_1");
	}
	
	protected override void DoShowUI() {
		base.DoShowUI();
		// Countdowns restart on show only when the matching paid layout is displayed.
		if (ShowFreeTime) {
			StartCoroutine("ShowTime");
		}
		if (ShowSilverFreeTime) {
			StartCoroutine("ShowSilverTime");
		}
	}
	
	protected override void DoShow3D() {
	}

	private void DoLoad(LookForInitResp initResp) {
		DoInit(initResp);
		LoadScene();
	}
	
	/// <summary>
	/// The argument is ignored; the result is true only when no draw is pending and the right panel
	/// is visible.
	/// </summary>
	bool ShowHint(GameObject obj) {
		return !inLookFor&&right.activeSelf;
	}
	
	bool ShowHintClose(GameObject obj) {
		return !inLookFor&&closeBtn.activeSelf;
	}
	
	private void DoInit(LookForInitResp initResp) {
		DoRefreshUI();
	}
	
	/// <summary>
	/// Resets to the idle layout, then picks the free or paid layout for each currency. Silver
	/// counts as free only with uses left: isSilverFree true but silverFreeCount 0 shows the paid
	/// layout.
	/// </summary>
	void DoRefreshUI() {
		ShowCommon ();
		
		if (myInitResp.isFree) {
			ShowFree();
		} else {
			ShowNeedMoney();
		}
		
		if(myInitResp.isSilverFree&&myInitResp.silverFreeCount>0){
			ShowSilverFree();
		}else{
			ShowSilverNeedMoney();
		}

		LoadHint ();
	}

	private void ShowCommon () {
		right.gameObject.SetActive(true);
		SingletonBehaviour<TopWindowContent>.instance.gameObject.SetActive(true);
		closeBtn.SetActive(true);
		continueObj.SetActive(false);
		one.gameObject.SetActive(false);
		resultTitle.SetActive(false);
		hei.SetActive(false);
		uiFx.Stop();

		for (int i = 0; i < ten.Count; i++) {
			ten[i].gameObject.SetActive(false);
		}

		tenmoney.text = myInitResp.tenMoney.ToString ();
		silverTenmoney.text = myInitResp.silverTenMoney.ToString ();
		icon.gameObject.SetActive(false);
		tendesp.SetActive(myInitResp.isFirstTen);
	}

	/// <summary>
	/// Clearing ShowFreeTime keeps DoShowUI from restarting the gold countdown.
	/// </summary>
	private void ShowFree () {
		free.SetActive(true);
		goFreeTime.SetActive (false);
		goMoney.SetActive (false);
		ShowFreeTime=false;
	}
	
	private void ShowSilverFree () {
		// The localized template receives the remaining count and the total count.
		silverFreeCount.text =string.Format(Localization.instance.Get ("LookForFreeCount"),myInitResp.silverFreeCount,myInitResp.silverFreeTotalCount);
		
		silverFree.SetActive(true);
		goSilverFreeTime.SetActive (false);
		goSilverMoney.SetActive (false);
		ShowSilverFreeTime=false;
	}

	private void ShowTimeEx() 
	{
		// nextFreeTime is in milliseconds; a non-positive value leaves the label as it was.
		if (myInitResp.nextFreeTime <= 0)
			return;

		var ts=System.TimeSpan.FromMilliseconds(myInitResp.nextFreeTime);
		// Hours come from TotalHours, so a wait beyond a day does not wrap: 90061000 ms gives 25
		// h, 1 m, 1 s and displays "25", "01", "01".
		var hours=Mathf.FloorToInt((float)ts.TotalHours);
		var mes=ts.Minutes;
		var sec=ts.Seconds;

		freeTime.text=string.Format(Localization.instance.Get("NextLookForFreeTime"),
		                            CompleteZero(hours),CompleteZero(mes),CompleteZero(sec));
	}

	/// <summary>
	/// 补零
	/// </summary>
	/// <param name="num">Number.</param>
	private string CompleteZero(int num){
		// Pads one-digit values to two characters, for example 7 becomes "07" and 12 stays "12".
		if (num < 10) {
			return "0"+num;
		} else {
			return string.Empty+num;
		}
	}

	private void ShowSilverTimeEx() 
	{
		if (myInitResp.nextSilverFreeTime <= 0)
			return;
		var ts=System.TimeSpan.FromMilliseconds(myInitResp.nextSilverFreeTime);
		var hours=Mathf.FloorToInt((float)ts.TotalHours);
		var mes=ts.Minutes;
		var sec=ts.Seconds;
		silverFreeTime.text=string.Format(Localization.instance.Get("NextLookForFreeTime"),
		                                  CompleteZero(hours),CompleteZero(mes),CompleteZero(sec));
	}

	/// <summary>
	/// Shows the price and countdown and sets ShowFreeTime so DoShowUI starts ShowTime.
	/// </summary>
	private void ShowNeedMoney () {
		free.SetActive(false);
		goFreeTime.SetActive (true);
		goMoney.SetActive (true);
		money.text = myInitResp.money.ToString ();
		ShowTimeEx();
		ShowFreeTime=true;
	}
	
	private void ShowSilverNeedMoney () {
		silverFree.SetActive(false);
		goSilverFreeTime.SetActive (true);
		goSilverMoney.SetActive(true);
		silverMoney.text = myInitResp.silverMoney.ToString ();
		
		// When no silver free uses remain, the countdown is hidden and not restarted.
		if(myInitResp.silverFreeCount>0){
			ShowSilverTimeEx();
			ShowSilverFreeTime=true;
		}else{
			goSilverFreeTime.SetActive (false);
			ShowSilverFreeTime=false;
		}
	}
	
	/// <summary>
	/// Rewrites the label once a second from myInitResp.nextFreeTime while it is positive and the
	/// component is enabled; if the loop ended because the time reached zero, the gold panel
	/// switches to the free layout.
	/// </summary>
	IEnumerator ShowTime() {
		while (myInitResp.nextFreeTime > 0 && enabled) {
			ShowTimeEx();
			yield return new WaitForSeconds(1.0f);
		}

		if (myInitResp.nextFreeTime <= 0)
			ShowFree();
	}
		
	/// <summary>
	/// After the silver wait ends, the free layout is shown only if the flag and remaining count
	/// allow it; otherwise the current layout stays.
	/// </summary>
	IEnumerator ShowSilverTime() {
		while (myInitResp.nextSilverFreeTime > 0 && enabled) {
			ShowSilverTimeEx();
			yield return new WaitForSeconds(1.0f);
		}
		
		if(myInitResp.isSilverFree&&myInitResp.silverFreeCount>0){
			ShowSilverFree();
		}
	}

	/// <summary>
	/// Fetches init data, caches the effect assets, and only then stores the response and builds
	/// the UI before calling onFinished, so the caller gets a filled screen.
	/// </summary>
	protected override void DoInitShow(object[] pars, System.Action onFinished) {
		if (pars.Length >= 1) {
			backAction = pars[0] as System.Action;
		}

		SingletonBehaviour<HttpWrapper>.instance.InitLookFor(resp => {
			var al = new List<string>();
			CheckAssets(al);
			SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () => {
				myInitResp = resp;
				DoLoad(resp);
				if (onFinished != null)
					onFinished();
			}, al.ToArray());
		}, null);
	}
	
	
	/// <summary>
	/// Re-fetches and rebuilds the panels without caching assets or a completion callback.
	/// </summary>
	public override void AfterReloadValue() {
		SingletonBehaviour<HttpWrapper>.instance.InitLookFor(resp => {
			myInitResp = resp;
			DoLoad(resp);
		  }, null);
	}
	
	/// <summary>
	/// auto is true when ShowSoul moves on to another soul, which keeps the grid, the result title
	/// and its effect visible so earlier cards stay on screen. A manual click clears them. Either
	/// way the 3D models are recycled and the next item is shown.
	/// </summary>
	private void DoOnbackgroundClick(bool auto = false) {
		closeBtn.SetActive (true);
		continueObj.SetActive(false);
		if (!auto) {
			hei.SetActive (false);
			resultTitle.SetActive (false);
			uiFx.Stop ();

			for (int i = 0; i < ten.Count; i++)
				ten [i].gameObject.SetActive (false);
		}
		one.gameObject.SetActive(false);
		icon.gameObject.SetActive(false);

		SingletonBehaviour<UI3DHelper>.instance.RecycleAll3DModel();
		// With no draw, or past the last item (for example index 2 of three items), the else
		// branch resets the state and refreshes the panels.
		if (resp != null && index < resp.wuJiangs.Count - 1) {
			index++;
			var respItem = resp.wuJiangs[index];
			if (respItem.name.StartsWith("wujiang_"))
				Load3D(respItem, true);
			else
				ShowSoul(respItem);
		} else {
			showfirstzhaohuanzhen = true;
			resp = null;
			index = 0;
			DoRefreshUI();
		}
	}

	private IEnumerator Delay(float time, System.Action onFinished) {
		yield return new WaitForSeconds(time);
		onFinished();
	}


	/// <summary>
	/// Grows the card from near zero at rttime/0.3 per frame, but the loop stops at 0.2 s, about
	/// two thirds size, and then snaps to full size. If more items follow, it waits a further 0.05
	/// s before the callback.
	/// </summary>
	private IEnumerator ShowSoulFX(TitleScript obj, System.Action onFinished) {
		var trans = obj.transform;
		float rttime = 0;
		trans.localScale = Vector3.one * .0001f;
		
		while (rttime < .2f) {
			rttime += Time.deltaTime;
			yield return null;
			trans.localScale = Mathf.Clamp01(rttime / .3f) * Vector3.one;
		}
		
		trans.localScale = Vector3.one;
		
		if (resp.wuJiangs.Count > 1 && index < resp.wuJiangs.Count - 1) {
			rttime = 0;
			while (rttime < .05f) {
				rttime += Time.deltaTime;
				yield return null;
			}
		}
		
		onFinished();
	}
	
	/// <summary>
	/// For a multi-item draw the title goes to y 230 and slots 0 through index are refilled before
	/// the current slot animates. A single item uses the lone card with the title at y 150.
	/// </summary>
	private void ShowSoul(LookForRespItem respWuJiang) {
		hei.SetActive(true);

		if (resp.wuJiangs.Count > 1) {
			resultTitle.transform.localPosition = new Vector3(0f, 230f, 0f);
			resultTitle.SetActive(true);
			if (!uiFx.IsPlaying)
				uiFx.Play();

			for (int i = 0; i <= index; i++) {
				ten[i].gameObject.SetActive(true);
				ten[i].RespWuJiang = resp.wuJiangs[i];
			}
	
			StartCoroutine(ShowSoulFX(ten[index], () => {
				// If the next item is a model, a full clear leaves the 3D scene unobstructed; if
				// it is another soul, the auto path keeps the grid.
				if (index < resp.wuJiangs.Count - 1) {
					if (resp.wuJiangs[index+1].name.StartsWith("wujiang_"))
						DoOnbackgroundClick();
					else
						DoOnbackgroundClick(true);
				} else {
					continueObj.SetActive(true);
					// At the end of the sequence, the names of every "wujiang_" item in the draw
					// go to DestinyHelper.
					var wujs= resp.wuJiangs.FindAll(w=>
						w.name.StartsWith("wujiang_"));
					if(wujs.Count>0){
						DestinyHelper.ShowUnlockedDestines(wujs.ConvertAll1(item=>item.name));
					}
				}
			}));
		} else {
			resultTitle.transform.localPosition = new Vector3(0f, 150f, 0f);
			resultTitle.SetActive(true);
			uiFx.Play();
			one.gameObject.SetActive(true);
			one.RespWuJiang = respWuJiang;
			StartCoroutine(ShowSoulFX(one, () => {
				continueObj.SetActive(true);
			}));
		}
		
		// Controls stay hidden during the reveal until ShowCommon restores them.
		right.gameObject.SetActive (false);
		SingletonBehaviour<TopWindowContent>.instance.gameObject.SetActive (false);
		closeBtn.SetActive (false);
	}
	
	/// <summary>
	/// After about 0.8 s it sets stopMen2, which the main circle effect polls through the condition
	/// delegate given to CreateFX; Load3D resets the flag before starting the timer.
	/// </summary>
	private IEnumerator ShowFXTime() {
		float time = .8f;
		while (time > 0) {
			yield return null;
			time -= Time.deltaTime;
		}
		
		stopMen2 = true;
	}
	
	/// <summary>
	/// Hides the camera and recycles the models; doUnhide rebuilds the last bound model from
	/// wujName and star.
	/// </summary>
	public override void doHide() {
		cfwCam.SetActive(false);
		SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
	}
	
	public override void doUnhide(){
		cfwCam.SetActive(true);
		LoadStandWuJiang(wujName, star, new Vector3 (0, 0, 0), Vector3.zero, Vector3.one);
	}

	/// <summary>
	/// Recreates a model straight into the Playing animation, without the kneel animation or
	/// dubbing. The model is initialised at x -100 and then moved to pos.
	/// </summary>
	private void LoadStandWuJiang(string wuJName, int star, Vector3 pos, Vector3 rotate, Vector3 scale) {
		var pos2 = new Vector3(-100f, pos.y, pos.z);
		var ske = ModelWrapper.CreateModel3D(wuJName);
		ske.name = wuJName;
		
		PlaneShadow.Decorate(ske, .03f);
		SingletonBehaviour<UI3DHelper>.instance.InitObj(ske, pos2, rotate, scale);
		
		var anis = LoadAni(wuJName);
		var ab = ModelWrapper.BindAni(ske, Playing, anis[0]);
		ModelWrapper.BindAni(ske, Kneel, anis[2]);
		
		ske.transform.localPosition = pos;
		ab.Play(Playing, false, false);
		SingletonBehaviour<UI3DHelper>.instance.LoadWuJiangFx(ske, wuJName, star, groupName);
	}
	
	/// <summary>
	/// Stores name and star for doUnhide, collects the model and animation assets, caches them, and
	/// then starts LoadWuJiang.
	/// </summary>
	private void BindWuJiang(string wuJName, int star, System.Action onFinished) {
		this.wujName=wuJName;
		this.star=star;
		var assets = new List<string>();
		
		ModelWrapper.PrepareResOfModel(wuJName, assets, false);
		AniAsset(wuJName, assets);
		
		SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () => {
			StartCoroutine(LoadWuJiang(wuJName, star, new Vector3 (0, 0, 0), Vector3.zero, Vector3.one, onFinished));
		}, assets.ToArray());
	}

	/// <summary>
	/// Builds the model like LoadStandWuJiang but plays Kneel once first. The dubbing clip looked
	/// up from the actor title is cached and played independently of the animation.
	/// </summary>
	private IEnumerator LoadWuJiang(string wuJName, int star, Vector3 pos, Vector3 rotate, Vector3 scale, System.Action onFinished) {
		var pos2 = new Vector3(-100f, pos.y, pos.z);
		var ske = ModelWrapper.CreateModel3D(wuJName);
		ske.name = wuJName;
		
		PlaneShadow.Decorate(ske, .03f);
		SingletonBehaviour<UI3DHelper>.instance.InitObj(ske, pos2, rotate, scale);
		
		var anis = LoadAni(wuJName);
		var ab = ModelWrapper.BindAni(ske, Playing, anis[0]);
		ModelWrapper.BindAni(ske, Kneel, anis[2]);

		var r = ResTableContainer.Get("actor");
		var title = r.Get(wuJName, "title");
		var dubbing = SingletonScriptable<MainDialogManager>.instance.CheckDubbing(title);
		SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () => {
			SingletonBehaviour<AudioManager>.instance.PlayUI(dubbing);
		}, dubbing);

		ske.transform.localPosition = pos;
		bool end = false;
		// The kneel completion callback switches the model to Playing and releases the wait loop
		// below.
		ab.DoPlay(Kneel, null, onFinish: () => {
			end=true;
			ab.Play(Playing, false, true);
		});
		
		SingletonBehaviour<UI3DHelper>.instance.LoadWuJiangFx(ske, wuJName, star, groupName);

		while (!end) {
			yield return null;
		}

		//进入idle时间
		float time=.1f;
		float stime= Time.time;
		while (Time.time-stime<time) {
			yield return null;
		}

		if(onFinished!=null)
			onFinished();
	}
	
	/// <summary>
	/// Registers the playing and kneel clips, each with its sound column, as assets to cache.
	/// </summary>
	private void AniAsset(string characterName, List<string> assets) {
		var inf = LoadAni(characterName);
		SingletonBehaviour<UI3DHelper>.instance.AddAsset(inf[0], null, inf[1], assets);
		SingletonBehaviour<UI3DHelper>.instance.AddAsset(inf[2], null, inf[3], assets);
	}

	/// <summary>
	/// Returns the playing, playingsound, kneel and kneelsound columns in that order; only indexes
	/// 0 and 2 are converted to full action names, and callers rely on this order.
	/// </summary>
	private string[] LoadAni(string characterName) {
		var r = ResTableContainer.Get("mainAni");
		var anis = r.GetRow(characterName, new[] { "playing", "playingsound", "kneel", "kneelsound" });
		anis[0] = ResTableFullNameWrapper.AjustActionFullName(anis[0]);
		anis[2] = ResTableFullNameWrapper.AjustActionFullName(anis[2]);
		return anis;
	}

	/// <summary>
	/// Hides the controls, then chains the effects: the optional intro effect, then the main circle
	/// effect, which ends once stopMen2 turns true, then OnZhaohuanFinished.
	/// </summary>
	private void Load3D(LookForRespItem respWuJiang, bool showContinue = true) {
		right.gameObject.SetActive (false);
		SingletonBehaviour<TopWindowContent>.instance.gameObject.SetActive (false);
		closeBtn.SetActive (false);
		stopMen2 = false;
		if(showfirstzhaohuanzhen){
			SingletonBehaviour<FXManager>.instance.CreateFX("fx_scene_zhaohuanzhen01_1", Vector3.zero, null, () => {
				StartCoroutine(ShowFXTime());
				SingletonBehaviour<FXManager>.instance.CreateFX("fx_scene_zhaohuanzhen01", Vector3.zero, () => {
					return stopMen2;
				},()=>{
					OnZhaohuanFinished(respWuJiang, showContinue);
					}
				);
			});		
		}else{
			StartCoroutine(ShowFXTime());
			SingletonBehaviour<FXManager>.instance.CreateFX("fx_scene_zhaohuanzhen01", Vector3.zero, () => {
				return stopMen2;
			},()=>{
				OnZhaohuanFinished(respWuJiang, showContinue);
			}
			);
		}
	
	}
	
	/// <summary>
	/// The icon and continue prompt appear only after the model has finished its kneel animation
	/// and idle pause.
	/// </summary>
	private void OnZhaohuanFinished(LookForRespItem respWuJiang, bool showContinue = true) {		
		BindWuJiang(respWuJiang.name, respWuJiang.star, () => {
			icon.gameObject.SetActive(showContinue);
			icon.RespWuJiang = respWuJiang;
			continueObj.SetActive(showContinue);
		});
	}

	/// <summary>
	/// Refreshes the currency bar, stores the draw and resets index, and restarts countdowns for
	/// the paid states that DoLookFor stopped.
	/// </summary>
	private void OnRespSuccess(LookForResp resp) {
		SingletonBehaviour<TopWindowContent>.instance.UpdateValue();

		this.resp = resp;
		index=0;

		if(!myInitResp.isFree) {
			StartCoroutine("ShowTime");
		}
		if(!myInitResp.isSilverFree){
			StartCoroutine("ShowSilverTime");
		}

		// Souls with count 7 or more are listed in a floating message, each name with its
		// five-character "soul_" prefix removed, for example "soul_abc" becomes "abc", and the
		// titles joined with commas.
		var ps = resp.wuJiangs.FindAll(w => w.name.StartsWith("soul_") && w.count >= 7);
		if(ps.Count>0){
			var items = ps.ConvertAll1(w => DropHelper.DropTitle(w.name.Substring(5)));
			var s = string.Join(",",items.ToArray());
			SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("lookforexistwujiang"),s), 2f, .5f);
		}

		var respWuJiang = resp.wuJiangs[index];
		if (respWuJiang.name.StartsWith("wujiang_"))
			Load3D(respWuJiang, true);
		else
			ShowSoul(respWuJiang);

		inLookFor = false;
	}

	/// <summary>
	/// isEnable is decided by the click handlers. DoHttp's draw request passes false here where
	/// DoSilverLookFor passes true; otherwise an alert offers to buy gold.
	/// </summary>
	private void DoLookFor(bool isEnable, int count) {
		if (isEnable) {
			StopCoroutine("ShowTime");
			inLookFor = true;
			right.gameObject.SetActive(false);
			SingletonBehaviour<TopWindowContent>.instance.gameObject.SetActive(false);
			SingletonBehaviour<HttpWrapper>.instance.DoLookFor(count, false, resp => {
				OnRespSuccess(resp);
			}, null);
		} else {
			var ins = Localization.instance;
			ShowAlertView(ins.Get("BuyTitle"), ins.Get("buy_gold"),
							ins.Get("cancel"), null, ins.Get("sure"), () => {
				SingletonBehaviour<TopWindowContent>.instance.AddGold(gameObject);
			}, false);
		}
	}
	
	private void DoSilverLookFor(bool isEnable, int count) {
		if (isEnable) {
			StopCoroutine("ShowSilverTime");
			inLookFor = true;
			right.gameObject.SetActive(false);
			SingletonBehaviour<TopWindowContent>.instance.gameObject.SetActive(false);
			SingletonBehaviour<HttpWrapper>.instance.DoLookFor(count, true, resp => {
				OnRespSuccess(resp);
			}, null);
		} else {
			// The buy-silver alert appears only when the balance is below the price for a draw of
			// 1 or 10; other cases do nothing.
			var pi = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
			if ((count == 1 && pi.silver < myInitResp.silverMoney)
			    || (count == 10 && pi.silver < myInitResp.silverTenMoney)){
			
				var ins = Localization.instance;
				ShowAlertView(ins.Get("BuyTitle"), ins.Get("buy_silver"),
							ins.Get("cancel"), null, ins.Get("sure"), () => {
					SingletonBehaviour<TopWindowContent>.instance.AddSilver(gameObject);
				}, false);
			}
		}
	}
	
	private void OnCloseBtnClick(GameObject sender) {
		ReturnBack (sender,()=>{
			if(backAction != null)
				backAction();
		});
	}

	private void OnbackgroundClick(GameObject sender) {
		DoOnbackgroundClick();
	}

	private void OnlookforClick(GameObject sender) {
		showfirstzhaohuanzhen = true;
		var pi = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
		// Allowed when free or when gold is not below the price; for example gold 50 with a price
		// of 100 and no free draw leads to the buy-gold alert.
		DoLookFor(myInitResp.isFree || !(pi.gold < myInitResp.money),1);
	}
	
	private void OnsilverlookforClick(GameObject sender){
		showfirstzhaohuanzhen = true;
		var pi = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
		// && binds tighter than ||: the draw is allowed when a silver free use remains, or when
		// the silver balance covers silverMoney.
		DoSilverLookFor(myInitResp.isSilverFree && myInitResp.silverFreeCount > 0 || !(pi.silver < myInitResp.silverMoney),1);
	}

	private void OnlookfortenClick(GameObject sender) {
		var pi = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
		// The gold ten-draw has no free path and needs gold of at least tenMoney.
		DoLookFor(pi.gold>=myInitResp.tenMoney,10);
	}
	
	private void OnsilverlookfortenClick(GameObject sender) {
		showfirstzhaohuanzhen = true;
		var pi = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
		DoSilverLookFor(pi.silver>=myInitResp.silverTenMoney,10);
	}
}
