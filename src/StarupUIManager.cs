/*
 * Drives the hero star-up window. It fills a current-versus-next comparison from the cached hero
 * and server config, gates the star-up button on four conditions, and sends the star-up request.
 * The static Show opens the "ui_win_starup" prefab and stores the panel-visibility callback before
 * the instance Show resets overlays and hooks both click handlers. LoadValue populates the labels
 * and layout, and runs again after a successful star-up or after souls are added through the drop
 * guide. A successful request also runs ShowSuccess, which hides the panel through onPanelActive
 * and restores it when the animation ends.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using ProtoBuf;

/// <summary>
/// Star-up request body: the hero name and its current star. Both tags are marked required, so
/// protobuf-net writes them even at default values.
/// </summary>
[ProtoContract]
public sealed class WuJiangBreakupReq
{
    [ProtoMember(1, IsRequired = true)]
    public string name;
    [ProtoMember(2, IsRequired = true)]
    public int star;
}

/// <summary>
/// Star-up reply: breakupStatus is the server result code, and detail and wuJiangBase carry hero
/// data.
/// </summary>
[ProtoContract]
public sealed class WuJiangBreakupResp
{
    [ProtoMember(1, IsRequired = true)]
    public int breakupStatus;
	[ProtoMember(2, IsRequired = true)]
    public WuJiang detail;
    [ProtoMember(3, IsRequired = true)]
    public WuJiangBase wuJiangBase;
}

/// <summary>
/// Star-up panel component. Each from/to widget pair shows the hero before and after one star-up,
/// side by side.
/// </summary>
public sealed class StarupUIManager : WuJiangDetailUIBase<StarupUIManager>
{
    public GameObject success;
    public GameObject successShadow;
	
	public UISprite fromIcon;
	public UISprite toIcon;
	
    public UISprite fromFrame;
    public UISprite toFrame;
	
    public UISprite fromTalent;
    public UISprite toTalent;
	
	public GameObject fromStar;
	public GameObject toStar;
	
	public UILabel fromLevel;
    public UILabel toLevel;
	
    public UILabel fromLife;
    public UILabel toLife;
	
	public UILabel fromHurt;
	public UILabel toHurt;
	
	public UILabel fromNormal;
	public UILabel toNormal;
	
	public UILabel fromMagic;
	public UILabel toMagic;
	
    public UISlider slider;
    public UILabel soulCount;
	
    public UIButton starupBtn;
	
	public UI3DFX successFx;
	
	public OnClickWrapper onAddClick;
	public OnClickWrapper onStarUpClick;
	
	public GameObject beforeObj, afterObj, beforeDesp, beforeVal, afterProp;
	public GameObject stretch, hint;

    /// <summary>
    /// Set by the static Show. It is called with false while the success animation hides the panel,
    /// and with true when the panel is restored or values refresh, so it must be set before
    /// ShowSuccess or DoUpdateValue run.
    /// </summary>
    private Action<bool> onPanelActive;
	
	protected override void Awake()
	{
		// Base Awake runs first. The lookups below depend on each container listing its children
		// in a fixed order; pars needs at least 11 entries and labels at least 11.
		base.Awake();

        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
        List<OnClickWrapper> wrappers = GetComponent<OnClickContainer>().onClickWrappers;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        List<UI3DFX> fx = GetComponent<UI3DFxContainer>().ui3dFx;
        List<UIButton> btns = GetComponent<UIButtonContainer>().buttons;
        List<UISlider> slids = GetComponent<UISliderContainer>().sliders;
		
		success = pars[0];
        successShadow = pars[1];
		fromIcon = sprites[0]; toIcon = sprites[1];
        fromFrame = sprites[2]; toFrame = sprites[3];
            fromTalent = sprites[4]; toTalent = sprites[5];
			fromStar = pars[2]; toStar = pars[3];
				fromLevel = labels[0]; toLevel = labels[1];
                fromLife = labels[2]; toLife = labels[3];
                fromHurt = labels[4]; toHurt = labels[5];
                fromNormal = labels[6]; toNormal = labels[7];
                fromMagic = labels[8]; toMagic = labels[9];
				slider = slids[0]; soulCount = labels[10];
				
			starupBtn = btns[0];
		successFx = fx[0];
		
		// wrappers[0] is not taken here; indices 1 and 2 are the add-souls and star-up handlers.
		onAddClick = wrappers[1];
        onStarUpClick = wrappers[2];
		
		beforeObj = pars[4];afterObj = pars[5];beforeDesp = pars[6];beforeVal = pars[7];afterProp = pars[8];
		stretch = pars[9];
        hint = pars[10];
	}

    /// <summary>
    /// Sets the orange button state in LoadValue. CheckStarUp tests the same four conditions one at
    /// a time so it can say which one failed.
    /// </summary>
    bool canstarupWuJiang
    {
        get { return starupUnlock && unlockLevelId && soulEnough && notStarupMaxLevel; }
    }
    bool starupUnlock
    {
        get { return HttpWrapper.instance.PlayerInfo.Level >= HttpWrapper.instance.SysInfo.starupLevel; }
    }
    bool unlockLevelId
    {
        get { return HttpWrapper.instance.CurrentLevelId >= HttpWrapper.instance.SysInfo.starupLevelId; }
    }
    bool soulEnough
    {
        get 
        {
			// Compares the soul count in the player's cached hero list with the cost of the next
			// star; for example, 30 owned against a cost of 50 gives false.
			WuJiangBase wuJiangBase = HttpWrapper.instance.GetWuJiang(wuJiang.name);
			return wuJiang.nextStarupSoul <= wuJiangBase.soulCount;
        }
    }
    bool notStarupMaxLevel
    {
        // True only below the configured maximum; with a maximum of 5, a 5-star hero gives false.
        get { return wuJiang.detail.star < HttpWrapper.instance.SysInfo.maxWuJiangStar; }
    }
	
	/// <summary>
	/// Checks run in a fixed order and only the first failure is reported, as a 2-second floating
	/// message. A player who is both under level and short on souls sees only the level message.
	/// </summary>
	bool CheckStarUp()
    {
        Localization local = Localization.instance;
        if (!starupUnlock)
        {
            FloatView.instance.Show(string.Format(local.Get("starupUnlock"), HttpWrapper.instance.SysInfo.starupLevel), 2.0f, 0.5f);
            return false;
        }
        if (!unlockLevelId)
        {
            FloatView.instance.Show(string.Format(local.Get("starupUnlockLevelId"), CheckStatusHelper.LevelTitle(HttpWrapper.instance.SysInfo.starupLevelId)), 2.0f, 0.5f);
            return false;
        }
        if (!soulEnough)
        {
            FloatView.instance.Show(local.Get("starupsoulnotenough"), 2.0f, 0.5f);
            return false;
        }
        if (!notStarupMaxLevel)
        {
            FloatView.instance.Show(local.Get("starupmaxlevel"), 2.0f, 0.5f);
            return false;
        }
        return true;
    }
	
    protected override void LoadValue()
    {
        // Both sides share the same icon, frame and talent sprite. Only stars, level and the four
        // stats differ: detail gives the current values and nextStarAttr gives the values after
        // star-up.
        base.LoadValue();

        AtlasHelper.BindDropSprite(fromIcon, wuJiang.name, true);
        AtlasHelper.BindDropSprite(toIcon, wuJiang.name, true);

        StarHelper.BindHeadFrame(fromFrame, wuJiang.CurBreakLevel, true);
        StarHelper.BindHeadFrame(toFrame, wuJiang.CurBreakLevel, true);
		
		string talentStr = AssetHelper.TalentIcon(wuJiang.name);
        fromTalent.spriteName = toTalent.spriteName = talentStr;
		
		fromTalent.MakePixelPerfect();
        toTalent.MakePixelPerfect();
		
		// Stars are drawn at the level label's depth, spaced 10 units apart along x.
		StarHelper.ShowStar(fromStar, wuJiang.detail.star, fromLevel.depth, Vector3.zero, new Vector3(10,0,0)
            , 13, true, true);
		StarHelper.ShowStar(toStar, wuJiang.nextStarAttr.star, toLevel.depth, Vector3.zero, new Vector3(10,0,0)
            , 13, true, true);
		
		fromLevel.text = wuJiang.detail.level.ToString();
        toLevel.text = wuJiang.nextStarAttr.level.ToString();
		
		fromLife.text = wuJiang.detail.life.ToString();
		toLife.text = wuJiang.nextStarAttr.life.ToString();
		
		fromHurt.text = wuJiang.detail.hurt.ToString();
		toHurt.text = wuJiang.nextStarAttr.hurt.ToString();
		
		fromNormal.text = wuJiang.detail.normalDefense.ToString();
		toNormal.text = wuJiang.nextStarAttr.normalDefense.ToString();
		
		fromMagic.text = wuJiang.detail.magicDefense.ToString();
		toMagic.text = wuJiang.nextStarAttr.magicDefense.ToString();
		
		WuJiangBase wuJiangBase = HttpWrapper.instance.GetWuJiang(wuJiang.name);
		// Same test as notStarupMaxLevel. Below the maximum, the bar shows progress toward the
		// next star; at the maximum, the bar is full with no count text and the layout collapses
		// to one column.
		if (wuJiang.detail.star < HttpWrapper.instance.SysInfo.maxWuJiangStar)
		{
			// Fill is owned divided by needed; for example, 30 of 50 souls gives 0.6 and the label
			// "30/50".
			slider.value = (float)wuJiangBase.soulCount / (float)wuJiang.nextStarupSoul;
			soulCount.text = wuJiangBase.soulCount.ToString() + "/" + wuJiang.nextStarupSoul.ToString();
			CalcPosition(false);
		}
		else
		{
			slider.value = 1.0f;
			soulCount.text = string.Empty;
			CalcPosition(true);
		}
		
		
		// The button is enabled only when all four star-up conditions hold, but a click still goes
		// through CheckStarUp.
		ButtonHelper.SetButtonEnabledOrange(starupBtn, canstarupWuJiang, true);
    }
	
	/// <summary>
	/// At max star, the before column moves right to sit alone, the after column and button are
	/// hidden, and the hint is shown. Otherwise the two-column positions are restored. Both
	/// branches set every element either one touches.
	/// </summary>
	void CalcPosition(bool isMaxLevel)
	{
		if (isMaxLevel)
		{
            SetPositionX(beforeObj, -40.0f);
            SetPositionX(beforeDesp, 75.0f);
            SetPositionX(beforeVal, 175.0f);
            afterObj.SetActive(false);
            afterProp.SetActive(false);
			starupBtn.gameObject.SetActive(false);
            hint.SetActive(true);
		}
		else
		{
            SetPositionX(beforeObj, -135.0f);
            SetPositionX(beforeDesp, 0.0f);
            SetPositionX(beforeVal, 100.0f);
			afterObj.SetActive(true);
            afterProp.SetActive(true);
			starupBtn.gameObject.SetActive(true);
            hint.SetActive(false);
		}
	}

    /// <summary>
    /// Always passes -1 as the sub-type, whatever the caller gave. It hides the success overlay and
    /// stretch layer from an earlier run and rebinds both click handlers.
    /// </summary>
    protected override void Show(WuJiang wuJ, Action update, int subType = -1)
    {
		base.Show(wuJ, update, -1);

		success.SetActive(false);
		successShadow.SetActive(false);
		stretch.SetActive(false);
		
		onAddClick.onClick = OnAddClick;
		onStarUpClick.onClick = OnStarupClick;
    }
	
	
	public static void Show(GameObject parent
		, GameObject obj
		, WuJiang wuJ
		, Action update
        , Action<bool> onPanelActive
		, Action<GameObject> cacheObj
		)
	{
		// onPanelActive is assigned before the instance Show so that later callbacks can use it;
		// the window's object is then handed to cacheObj.
		Show(parent, obj, "ui_win_starup", (script) =>
		             {
						script.onPanelActive = onPanelActive;
						script.Show(wuJ, update, -1);

                        cacheObj(script.gameObject);
					});
	}
	
	/// <summary>
	/// Forwards to the StarupUIManager component on obj, so obj must carry one.
	/// </summary>
	public static void ChangeWuJiang(GameObject obj, WuJiang wuJ)
	{
		StarupUIManager manager = obj.GetComponent<StarupUIManager>();
		manager.ChangeWuJiang(wuJ);
	}

    /// <summary>
    /// Timed sequence: hide the panel, wait 0.5 s, call onPropUpdate, wait 0.5 s, then play the
    /// sound, overlay and effect. A 1-second scale-up follows, then a 0.2 s wait, then the panel is
    /// restored. The scale loop uses realtimeSinceStartup, so it ignores Time.timeScale, while the
    /// waits use scaled time.
    /// </summary>
    IEnumerator ShowSuccess()
    {
		stretch.SetActive(true);
        panel.gameObject.SetActive(false);
        onPanelActive(false);
        yield return new WaitForSeconds(0.5f);
        onPropUpdate();
        yield return new WaitForSeconds(0.5f);
		AudioManager.instance.PlayUI("music_succeed");
        success.SetActive(true);
		successFx.Play(null);
		float ent, t=Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - t < 1.0f)
		{
			// EaseOutBack from 0.1 to 1.2 over the elapsed fraction; for example, 0.5 s in passes
			// 0.5.
			ent = LocalUtils.Animations.MyTween.EaseOutBack(0.1f, 1.2f, (Time.realtimeSinceStartup - t) / 1.0f);
			success.transform.localScale = new Vector3(ent, ent, ent);
			yield return null;
		}
        // Sets the final scale exactly, because the last loop frame stops short of a fraction of
        // 1.
        success.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        success.SetActive(false);
		successFx.Stop();
        yield return new WaitForSeconds(0.2f);
        panel.gameObject.SetActive(true);
		stretch.SetActive(false);
        onPanelActive(true);
    }
	
	/// <summary>
	/// Local checks come first. Only if they pass is the soul use reported to the SDK and the
	/// request sent with the current star. Status 0 reloads the panel and plays ShowSuccess. Any
	/// other status shows the message keyed by it; for example, 3 looks up
	/// "wuJiangBreakupStatus_3".
	/// </summary>
	void OnStarupClick(GameObject sender)
	{
		if (CheckStarUp())
		{
            HttpWrapper instance = HttpWrapper.instance;
            GenSDKHelper.instance.useItem(instance.serverDbName, instance.serverName, instance.PlayerInfo.playerId, instance.PlayerInfo.nickName, string.Empty
            , "Soul_" + wuJiang.name, string.Empty
            , wuJiang.nextStarupSoul);
            HttpWrapper.instance.WuJiangStarup(wuJiang.name, wuJiang.detail.star, (status) =>
            {
                if (status == 0)
                {
					LoadValue();
                    StartCoroutine("ShowSuccess");
                }
                else
                {
                    Localization local = Localization.instance;
                    FloatView.instance.Show(local.Get("wuJiangBreakupStatus_" + status.ToString()), 2.0f, 0.5f);
                }
            }, null);
		}
	}
	
	/// <summary>
	/// Opens the drop-guide window for this hero's souls. It passes the item id, the amount needed
	/// for the next star, DoUpdateValue as the refresh callback, and the hero name.
	/// </summary>
	void OnAddClick(GameObject sender)
	{
		string name = wuJiang.name;
		Action update = DoUpdateValue;
        UIController.instance.ShowWindow(UIController.instance.uiManager.gameObject, "ui_win_dropguide", new object[] { "soul_" + name, wuJiang.nextStarupSoul, update, name }, true, null);
	}
	
	void OnstarupstretchClick(GameObject sender)
	{
		this.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Refresh after the soul count may have changed: rebind values, show the panel again through
	/// onPanelActive, and update the top bar.
	/// </summary>
	void DoUpdateValue()
	{
		LoadValue();
		onPanelActive(true);
		TopWindowContent.instance.UpdateValue();
	}
}
