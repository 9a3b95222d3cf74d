/*
 * Screen that presents a reward hero with its details, a 3D model and a claim button. DoInitShow
 * asks the server for the init state and keeps it in myResp. Once assets are cached, LoadValue
 * fills labels, stars, country, skills and the button from resource tables keyed by a name derived
 * from soulName. DoEnable creates a dedicated camera and DoShow3D loads the model whose animations
 * DoAni cycles; DeActive destroys the camera and recycles the 3D objects. A successful claim runs
 * ShowResult to animate the result panel, and a background click hides it and reloads the values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public sealed class rewardwujiangUIManager : UIManager
{
    private const int Playing = 1;

    public UILabel wuJiangName;
    public UILabel tip;
    public List<GameObject> stars;
    public UISprite talent;
    public UISprite pos;
    public UISprite country;
    public List<SummonSkillProp> skills;
    public UIButton rewardBtn;
    public GameObject goDetail;
    public UISprite icon;
    public UISprite frame;
    public UILabel count;
    public GameObject result;
    public GameObject goContinue;
    public GameObject goContinueHint;
    public UI3DFX uiFx;
    public GameObject stretch;

    /// <summary>
    /// Set in DoInitShow and AfterReloadValue and read by WuJiangName, LoadWuJiangDetail and
    /// ShowResult, so those must run only after a fetch.
    /// </summary>
    private RewardWuJiangInitResp myResp;
    /// <summary>
    /// Created in DoEnable and destroyed in DeActive; main3DCamera is its Camera component.
    /// </summary>
    private GameObject cfwCam;
    private Camera main3DCamera;

    protected override string groupName
    {
        get
        {
            return "rewardwujiang";
        }
    }

    private string WuJiangName
    {
        get
        {
            // Drops the first five characters of soulName. A soulName shorter than five characters
            // makes Substring throw ArgumentOutOfRangeException, and a null one throws
            // NullReferenceException.
            return myResp.soulName.Substring(5);
        }
    }

    protected override void InitOther()
    {
        // Containers are read by fixed index (labels 0 to 2, sprites 0 to 4, pars 0 to 12, button
        // 0, effect 0), so the prefab's container order must match.
        resetTopWindow = true;
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var pars = GetComponent<GameObjectContainer>().pars;
        var ui3dFx = GetComponent<UI3DFxContainer>().ui3dFx;
        var buttons = GetComponent<UIButtonContainer>().buttons;

        wuJiangName = labels[0];
        tip = labels[1];
        count = labels[2];

        // pars 0 to 4 are the five star objects, in display order.
        stars = new List<GameObject>()
        {
            pars[0],
            pars[1],
            pars[2],
            pars[3],
            pars[4]
        };
        talent = sprites[0];
        pos = sprites[1];
        country = sprites[2];
        skills = new List<SummonSkillProp>()
        {
            pars[5].AddComponent<SummonSkillProp>(),
            pars[6].AddComponent<SummonSkillProp>(),
            pars[7].AddComponent<SummonSkillProp>()
        };
        rewardBtn = buttons[0];
        goDetail = pars[8];
        icon = sprites[3];
        frame = sprites[4];
        result = pars[9];
        goContinue = pars[10];
        goContinueHint = pars[11];
        uiFx = ui3dFx[0];
        stretch = pars[12];
    }

    private LightmapTime LightTime
    {
        get
		{
			// Returns Day from 07:00 until just before 19:00 and Night otherwise; 18:30 gives Day
			// and 19:00 gives Night.
			DateTime now = DateTime.Now;
			if (now.Hour >= 7 && DateTime.Now.Hour < 19) {
				return LightmapTime.Day;
			} else {
				return LightmapTime.Night;
			}
        }
    }

    private void LoadWuJiangDetail()
    {
        // Read once into a local because every lookup below is keyed by this same name.
        string wuJName = WuJiangName;
        wuJiangName.text = ResTableFullNameWrapper.GetItem("actor", wuJName, "title");
        // Rule 8 is a format string whose arguments fill {0} validity, {1} totalDay, {2} the title
        // just set, {3} dailyCount and {4} the actor description.
        tip.text = string.Format(ResTableFullNameWrapper.GetItem("Rule", 8.ToString(), "content"), myResp.validity, myResp.totalDay, wuJiangName.text, myResp.dailyCount, ResTableFullNameWrapper.GetItem("actor", wuJName, "desp"));

        talent.gameObject.SetActive(false);
        // pos
        pos.spriteName = ResTableFullNameWrapper.GetIntItem("actor", wuJName, "posType") == 0 ? "ui_com_qian1" : "ui_com_hou1";
        // star
        int star = ResTableFullNameWrapper.GetIntItem("actor", wuJName, "initialstar");
        // Shows stars up to the initialstar count: 3 turns on stars 0 to 2 and hides 3 and 4, and
        // any value above five shows all five.
        for (int i = 0; i < stars.Count; i++)
        {
            if (i < star)
            {
                stars[i].SetActive(true);
            }
            else
            {
                stars[i].SetActive(false);
            }
        }
        // 阵营
        int wuJCountry = ResTableFullNameWrapper.GetIntItem("actor", wuJName, "country");
        // Only values 0 to 3 set a sprite; any other value keeps whatever sprite was there before.
        if (wuJCountry == 0)
        {
            country.spriteName = "ui_com_wei1";
        }
        else if (wuJCountry == 1)
        {
            country.spriteName = "ui_com_shu1";
        }
        else if (wuJCountry == 2)
        {
            country.spriteName = "ui_com_wu1";
        }
        else if (wuJCountry == 3)
        {
            country.spriteName = "ui_com_qun1";
        }

        // skill
        string lordId = wuJName.Substring(8);
        // lordId is the name minus its first eight characters. Skill i binds to lordId plus the
        // digit i, giving suffixes 0, 1 and 2 for the three slots.
        for (int i = 0; i < 3; i++)
        {
            skills[i].BindValue(lordId + i, CalAttrType.RewardWuJiang);
        }
        // Runs after spriteName is set, so the sprite is sized to the country just chosen.
        country.MakePixelPerfect();

        // Btn
        var localization = Localization.instance;
        // Takes the first UILabel under the button, so the button must have at least one.
        var rewardBtnLabel = rewardBtn.GetComponentsInChildren<UILabel>()[0];
        // Status 0 leaves the claim button enabled; any other status disables it and shows the
        // already-rewarded text.
        if (myResp.rewardWuJiangStatus == 0)
        {
            ButtonHelper.SetButtonEnabledOrange(rewardBtn, true);
            rewardBtnLabel.text = localization.Get("monthCard_lingqu");
        }
        else
        {
            ButtonHelper.SetButtonEnabledOrange(rewardBtn, false);
            rewardBtnLabel.text = localization.Get("MailAttach_Rewarded");
        }
    }

    /// <summary>
    /// Runs while the model is active. Action 0 is idle, and every three seconds there is an even
    /// chance to play action 1. With two actions, play then returns to idle; with three, action 2
    /// follows for six seconds before idle resumes.
    /// </summary>
    IEnumerator DoAni(GameObject obj, string[] actions)
    {
		for (int i = 0; i < actions.Length; i++)
		{
            // The array is rewritten in place with full action names; Load3DWuJiang passes a fresh
            // copy, so its own list stays unchanged.
            actions[i] = ResTableFullNameWrapper.AjustActionFullName(actions[i]);
        }
		// Action i is bound at slot i and wujiang3DAni plays them all. actions must hold at least
		// one entry, since index 0 is read unconditionally.
		var wujiang3DAni = ModelWrapper.BindAni(obj, 0, actions[0]);
		for (int i = 1; i < actions.Length; i++)
		{
			ModelWrapper.BindAni(obj, 0 + i, actions[i]);
		}

		int actionIndex = 0;
        wujiang3DAni.Play(actionIndex);
        // The loop ends by itself once the model is destroyed or deactivated.
        while (obj != null && obj.activeInHierarchy)
		{
			if (actionIndex == 0 && actions.Length > 1)
			{
                yield return new WaitForSeconds(3);
				if (obj != null && obj.activeInHierarchy)
				{
					// Random.Range with integer bounds 0 and 2 returns 0 or 1, so each
					// three-second check has a one-in-two chance.
					int random = UnityEngine.Random.Range(0, 2);
					if (random == 0)
					{
						actionIndex++;
						// The callback captures actionIndex, so this loop sees its change: with
						// two actions it goes back to 0, and with three it advances to 2. While
						// action 1 plays, actionIndex is 1 and the loop waits frame by frame.
						wujiang3DAni.DoPlay(actionIndex, null, null, () =>
						{
							if (obj != null && obj.activeInHierarchy)
							{
                                if (actions.Length == 2)
                                {
                                    actionIndex = 0;
                                    wujiang3DAni.Play(actionIndex, false, true);
                                }
                                else
                                {
                                    actionIndex++;
                                }
							}
						}, true);
					}
				}
			}
			else if (actionIndex == 2)
			{
                // Plays action 2 and holds it six seconds, then returns to the idle action.
                wujiang3DAni.Play(actionIndex, false, true);
                yield return new WaitForSeconds(6);
                actionIndex = 0;
                wujiang3DAni.Play(actionIndex, false, true);
			}
			else
			{
                // Covers index 1 and the single-action case by waiting one frame.
                yield return null;
			}
		}
	}

    private void Load3DWuJiang()
    {
        // In the startAni row, column 1 is parsed as an int and columns 2 and 3 are passed to
        // DoLoad3DModel. Columns 4 to 6 are optional action names; empty ones are skipped. A
        // non-numeric column 1 makes int.Parse throw.
        var data = ResTableContainer.Get("startAni");
        var row = data.GetRowAll(WuJiangName);
        Vector3 pos = new Vector3(-100, 0, 0);
        List<string> actions = new List<string>();
        if (!string.IsNullOrEmpty(row[4]))
        {
            actions.Add(row[4]);
        }
        if (!string.IsNullOrEmpty(row[5]))
        {
            actions.Add(row[5]);
        }
        if (!string.IsNullOrEmpty(row[6]))
        {
            actions.Add(row[6]);
        }
        SingletonBehaviour<UI3DHelper>.instance.DoLoad3DModel(SingletonBehaviour<UI3DHelper>.instance.UI3DGroup, WuJiangName, int.Parse(row[1]), row[2], row[3], pos, new Vector3(0, 85, 0), Vector3.one, false, actions.ToArray(), SingletonBehaviour<UI3DHelper>.instance.ActionAniAsset, obj =>
        {
            // Animation, effects and placement start only once the model exists; a null result
            // leaves the screen without a model.
            if (obj != null)
            {
                StartCoroutine(DoAni(obj, actions.ToArray()));
                SingletonBehaviour<UI3DHelper>.instance.LoadWuJiangFx(obj, WuJiangName, 5, string.Empty);
                SingletonBehaviour<UI3DHelper>.instance.SetPosition(obj, new Vector3(-5, 0, -4));
            }
        });
    }

    private void LoadValue()
    {
        goDetail.SetActive(true);
        LoadWuJiangDetail();
    }

    /// <summary>
    /// Asks the server for the init state and reads it from the cache; hidden result panels are
    /// reset before values load so reopening starts clean.
    /// </summary>
    protected override void DoInitShow(object[] pars, Action onFinished)
    {            
        SingletonBehaviour<HttpWrapper>.instance.InitRewardWuJiang(() =>
        {
            myResp = SingletonBehaviour<HttpWrapper>.instance.GetRewardWuJiangInit();
            // The asset list is empty; the panel setup sits in the CacheAssets callback.
            var assets = new List<string>();
            SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
            {
                result.SetActive(false);    
                goContinue.SetActive(false);
                goContinueHint.SetActive(false);
                stretch.SetActive(false);
                LoadValue();

                // onFinished is called without a null check here, so callers must pass one.
                onFinished();
            }, assets.ToArray());
        }, null);
    }

    public override void AfterReloadValue()
    {
        // Re-reads the init state held by HttpWrapper without a new request, then refreshes the
        // panel.
        myResp = SingletonBehaviour<HttpWrapper>.instance.GetRewardWuJiangInit();
        LoadValue();
    }

    protected override void DoShow3D()
    {
        Load3DWuJiang();
    }

    protected override void DeActive()
    {
        // Nulling the field lets DoEnable build a fresh camera on the next enable.
        Destroy(cfwCam);
        cfwCam = null;
        SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
    }

    protected override void DoEnable()
    {
        // The camera is built only when none exists. Depth 2 with depth-only clearing draws the
        // three listed layers over lower-depth cameras without wiping their image.
        if (cfwCam == null)
        {
            cfwCam = new GameObject("cfwRewardWuJiangCam");
            main3DCamera = cfwCam.AddComponent<Camera>();
            main3DCamera.clearFlags = CameraClearFlags.Depth;
            main3DCamera.depth = 2;
            main3DCamera.cullingMask = (1 << LayerManager.Default) | (1 << LayerManager.Body) | (1 << LayerManager.Weapon);
            main3DCamera.fieldOfView = 28;
			main3DCamera.nearClipPlane = 0.01f;
			main3DCamera.farClipPlane = 150;
            main3DCamera.transform.localPosition = new Vector3(1f, 1.3f, -3.5f);
			main3DCamera.transform.localRotation = new Quaternion() { eulerAngles = new Vector3(3f,-90f,0) };
            main3DCamera.orthographic = false;
        }

        SingletonBehaviour<AudioManager>.instance.PlayBg("music_main", true, 2f);
    }

    protected override void DoActive()
    {
		SingletonBehaviour<BattleCamera>.instance.E();
    }

    void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(sender, null);
    }

    void OnRewardBtnClick(GameObject sender)
    {
		// Only a successful claim shows the result; on failure the screen stays as it was.
		SingletonBehaviour<HttpWrapper>.instance.RewardWuJiang(success =>
        {
			if(success)
			{
	            // stretch stays active while ShowResult runs and is hidden at its end.
	            stretch.SetActive(true);
				StartCoroutine(ShowResult());
			}
        }, null);
    }

    IEnumerator ShowResult()
    {
        // goContinue appears first and the result panel 0.2 seconds later.
        goContinue.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        result.SetActive(true);
        AtlasHelper.BindDropSprite(icon, WuJiangName);
        StarHelper.BindHeadFrame(frame, 0);
        count.text = "x" + myResp.dailyCount;
        var tf = result.transform;
        float t = 0;
        // Starts at a tiny scale rather than zero.
        tf.localScale = Vector3.one * 0.0001f;

        // Scale follows t/0.3 while t stays under 0.2, so it ends near 0.67 (0.2/0.3). The line
        // after the loop then sets it to full size.
        while(t < 0.2f)
        {
            t += Time.deltaTime;
            tf.localScale = Mathf.Clamp01(t / 0.3f) * Vector3.one;
            yield return null;
        }

        tf.localScale = Vector3.one;

        // The effect starts only if it is not already playing, so a second claim does not restart
        // it.
        if(!uiFx.IsPlaying)
        {
            uiFx.Play();
        }

        goContinueHint.SetActive(true);
        stretch.SetActive(false);
    }

    void OnBackgroundClick(GameObject sender)
    {
        // Hides the result panels and reloads details from myResp, which is not fetched again
        // here.
        result.SetActive(false);
		goContinue.SetActive(false);
		goContinueHint.SetActive(false);

        LoadValue();
    }

}
