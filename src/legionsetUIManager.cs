/*
 * Legion settings popup that edits a working copy of the legion: the flag, a join condition from 0
 * to 2, and a required level from 1 to the system's max level. Each arrow click steps one value,
 * rebinds its label and arrows, and marks the window changed, which enables the confirm button.
 * Confirm sends LegionSetReq built from the copy; on status 0 it closes and passes the server's
 * legion to doUpdate, and otherwise it shows the status text.
 */
using System.Collections.Generic;
using UnityEngine;


public sealed class legionsetUIManager : UIManager
{
    private UISprite flag;
    private UILabel legionName;
    private UILabel addCond;
    private UILabel needLevel;
	private GameObject condLeftBtn;
	private GameObject condRightBtn;
	private GameObject levelCondLeftBtn;
	private GameObject levelCondRightBtn;
	private GameObject changeBtn;
	
	protected override void InitOther()
	{
		List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
		flag = sprites[0];
		List<UILabel> labels = GetComponent<UILabelContainer>().labels;
		legionName = labels[0];
		addCond = labels[1];
		needLevel = labels[2];
		List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
		condLeftBtn = pars[0];
		condRightBtn = pars[1];
		levelCondLeftBtn = pars[2];
		levelCondRightBtn = pars[3];
		changeBtn = pars[4];
		ShowShadow = true;	
        ShowWindowAni = true;	
	}
	
	protected override string groupName
	{
		get { return "LegionSet"; }
	}

	protected override void DoAfterEnable()
	{
		Shadow.instance.BindBackgroundClickAction(OnCloseClick);
	}
	
	/// <summary>
	/// Working copy shared by every handler; created with the field so DoInitShow can CopyFrom into
	/// it on each show.
	/// </summary>
	private LegionInfo legionInfo = new LegionInfo();
    private System.Action<LegionInfo> doUpdate;
    /// <summary>
    /// Only SetChanged writes this field; nothing here sets it back to false.
    /// </summary>
    private bool changed;

	protected override void DoInitShow(object[] pars, System.Action onFinished)
	{
		// pars[0] is the legion to copy from and pars[1] the callback that receives the server's
		// updated legion.
		legionInfo.CopyFrom((LegionInfo)pars[0]);
        doUpdate = (System.Action<LegionInfo>)pars[1];
		BindValue();
		
		// Passes pars and onFinished to the base implementation rather than calling onFinished
		// here.
		base.DoInitShow(pars, onFinished);
	}
	
	private void BindValue()
	{
		legionName.text = legionInfo.name;
        flag.spriteName = legionInfo.flag;
        BindCond();
		BindLevelCond();
        // The confirm button's enabled look follows changed.
        ButtonHelper.SetButtonEnabled(changeBtn, changed, "ui_com_anniu1", "ui_com_anniu8", true);
	}
	
	private void BindCond()
	{
		// Arrows hide at the ends of the 0 to 2 range: 0 shows only the right arrow, 2 only the
		// left, and 1 shows both. The label key is addLegionCond_<value>.
		if(legionInfo.addLegionCond == 0)
		{
			condLeftBtn.SetActive(false);
			condRightBtn.SetActive(true);
		}
		else if(legionInfo.addLegionCond == 2)
		{
			condLeftBtn.SetActive(true);
			condRightBtn.SetActive(false);
		}
		else
		{
			condLeftBtn.SetActive(true);
			condRightBtn.SetActive(true);
		}
		addCond.text = Localization.instance.Get("addLegionCond_" + legionInfo.addLegionCond);
	}
	
	private void BindLevelCond()
	{
		// At level 1 or below only the right arrow shows; at or above SysInfo.maxWuJiangLevel only
		// the left arrow shows.
		if(legionInfo.needLevel <= 1)
		{
			levelCondLeftBtn.SetActive(false);
			levelCondRightBtn.SetActive(true);
		}
		else if(legionInfo.needLevel >= HttpWrapper.instance.SysInfo.maxWuJiangLevel)
		{
			levelCondLeftBtn.SetActive(true);
			levelCondRightBtn.SetActive(false);
		}
		else
		{
			levelCondLeftBtn.SetActive(true);
			levelCondRightBtn.SetActive(true);
		}
		needLevel.text = legionInfo.needLevel.ToString();
	}

    private void SetChanged()
    {
        changed = true;
        ButtonHelper.SetButtonEnabled(changeBtn, changed, "ui_com_anniu1", "ui_com_anniu8", true);
    }

    private void OnCondLeftClick(GameObject sender)
    {
        // Guards the lower bound of 0; SetChanged runs whether or not the value moved.
        if (legionInfo.addLegionCond > 0)
        {
            legionInfo.addLegionCond -= 1;
        }
        BindCond();
        SetChanged();
    }

    private void OnCondRightClick(GameObject sender)
    {
        // Guards the upper bound of 2; a click at the limit still marks the window changed.
        if (legionInfo.addLegionCond < 2)
        {
            legionInfo.addLegionCond += 1;
        }
        BindCond();
        SetChanged();
    }

    private void OnLevelCondLeftClick(GameObject sender)
    {
		// The level never goes below 1 through this arrow.
		if(legionInfo.needLevel > 1)
        {
			legionInfo.needLevel -= 1;
        }
        BindLevelCond();
        SetChanged();
    }

    private void OnLevelCondRightClick(GameObject sender)
    {
		// The upper bound is read from SysInfo at click time.
		if(legionInfo.needLevel < HttpWrapper.instance.SysInfo.maxWuJiangLevel)
        {
            legionInfo.needLevel += 1;
        }
        BindLevelCond();
        SetChanged();
    }

    /// <summary>
    /// Called by the flag chooser with the chosen sprite name; it updates both the copy and the
    /// shown sprite.
    /// </summary>
    private void OnChooseLegionFlagBack(string flagName)
    {
        legionInfo.flag = flagName;
        flag.spriteName = flagName;
        SetChanged();
    }

    private void OnChangeFlagClick(GameObject sender)
    {
        System.Action<string> callback = OnChooseLegionFlagBack;
        // Opens the flag chooser and hands it OnChooseLegionFlagBack as its only parameter.
        ShowWindow(gameObject, "ui_win_ChooseLegionFlag", new object[] { callback }, true);
    }

    private void OnSureBtnClick(GameObject sender)
    {
		// Unchanged settings only show the Legion_noChange warning, and no request is sent.
		if(!changed)
		{
			Localization loc = Localization.instance;
			ShowWarning(loc.Get("tip"), loc.Get("Legion_noChange"), loc.Get("sure"));
			return;
		}
		
        LegionSetReq req = new LegionSetReq();
        req.playerId = HttpWrapper.instance.PlayerInfo.playerId;
        req.armyId = legionInfo.id;
        req.flag = legionInfo.flag;
        req.addCond = legionInfo.addLegionCond;
        req.needLevel = legionInfo.needLevel;
        HttpWrapper.instance.HttpRequest<LegionSetReq, LegionSetResp>("legionSet", req, resp =>
        {
            // 0 is LegionSetStatus.status_success; on any other code the LegionSetStatus_<code>
            // text is shown and ReturnBack is called with 2 after the user confirms.
            if (resp.status == 0)
            {
                ReturnBack(gameObject, () =>
                {
                    doUpdate(resp.legion);
                });
            }
            else
            {
                Localization loc = Localization.instance;
                ShowWarning(loc.Get("tip"), loc.Get("LegionSetStatus_" + resp.status), loc.Get("sure"), () =>
                {
                    ReturnBack(gameObject, 2, null);
                });
            }
        }, null);
    }

	private void OnCloseClick(GameObject sender)
    {
        // Closing sends nothing, so the edits stay only in the working copy.
        ReturnBack(gameObject);
    }
}
