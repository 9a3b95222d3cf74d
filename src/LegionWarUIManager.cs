/*
 * Drives the legion war screen: it loads the war state from the server, lays out the round panels,
 * and switches the main button, countdown label and right-hand team window by the war step (1, 2
 * or 3). DoInitShow caches assets, stores the passed legion, self and war data, and starts the
 * shared countdown coroutine. LoadValue then redraws everything from myLegionWarInfo.
 * RefreshValue, the countdown coroutines and the formation callbacks all funnel into LoadValue.
 * Formation edits go through the pveformation window, and ChangeFormation sends the new list and
 * redraws on success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LocalUtils.Animations;
using UnityEngine;

internal sealed class legionWarUIManager : UIManager
{
  public GameObject rightWindow;
  public GameObject hideBtnEnableOpenObj;
  public GameObject hideBtnEnableCloseObj;
  public GameObject hideBtnDisEnableObj;
  public GameObject mutilBtnObj;
  public GameObject recordBtnObj;
  public UILabel mutilFuncitonLbl;
  public UILabel titleRound;
  public List<LegionWarRoundProp> rounds;
  public LegionWarTopWindowProp topWindow;
  private SetTeamList setTeamList;
  private LegionInfo legionInfo;
  private SelfInfo selfInfo;
  private LegionWarAllFormation allFormationCache;
  private LegionWarFormation curFormation;
  private InitLegionWarResp myLegionWarInfo;
  /// <summary>
  /// Poll interval in milliseconds for RefreshPaint: 60 * 1000 = 60000 ms, so a refetch about once
  /// a minute while waiting for a match.
  /// </summary>
  private const long refreshPaintTime = 60 * 1000;

  //是否已打开右窗口
  private bool isRightWindowShow;

  //移动窗口的距离
  private float rightWindowAddVal = 446f;
  private GameObject ruleObj;
  private GameObject allRoundObj;

  /// <summary>
  /// Binds children by index, so the order of pars in GameObjectContainer must match: 0 team list,
  /// 1 right window, 2–4 hide-button states, 5–12 the eight round panels, 13 top window, 14 main
  /// button, 15 record button, 16 round container; labels 0 and 1 are the main-button text and
  /// round title.
  /// </summary>
  protected override void InitOther()
  {
    var pars = gameObject.GetComponent<GameObjectContainer>().pars;
    var labels = gameObject.GetComponent<UILabelContainer>().labels;

    setTeamList = pars[0].AddComponent<SetTeamList>();
    // Clicking a team's detail opens the formation editor; its button asks to remove the team.
    setTeamList.OnDetailClick = DoSetTeam;
    setTeamList.OnBtnClick = DoRemoveTeam;
    rightWindow = pars[1];
    hideBtnEnableCloseObj = pars[2];
    hideBtnEnableOpenObj = pars[3];
    hideBtnDisEnableObj = pars[4];
    rounds = new List<LegionWarRoundProp>();
    rounds.Add(pars[5].AddComponent<LegionWarRoundProp>());
    rounds.Add(pars[6].AddComponent<LegionWarRoundProp>());
    rounds.Add(pars[7].AddComponent<LegionWarRoundProp>());
    rounds.Add(pars[8].AddComponent<LegionWarRoundProp>());
    rounds.Add(pars[9].AddComponent<LegionWarRoundProp>());
    rounds.Add(pars[10].AddComponent<LegionWarRoundProp>());
    rounds.Add(pars[11].AddComponent<LegionWarRoundProp>());
    rounds.Add(pars[12].AddComponent<LegionWarRoundProp>());
    topWindow = pars[13].AddComponent<LegionWarTopWindowProp>();
    mutilBtnObj = pars[14];
    recordBtnObj = pars[15];
    allRoundObj = pars[16];
    mutilFuncitonLbl = labels[0];
    titleRound = labels[1];
  }

  protected override string groupName
  {
    get { return "LegionWar"; }
  }

  protected override void DoInitShow(object[] pars, Action onFinished)
  {
    // Everything below runs only after the group's assets are cached; onFinished is called last,
    // so showing waits for LoadValue.
    SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
    {
      // pars must hold, in order, a LegionInfo, a SelfInfo and an InitLegionWarResp.
      legionInfo = pars[0] as LegionInfo;
      selfInfo = pars[1] as SelfInfo;
      myLegionWarInfo = pars[2] as InitLegionWarResp;
      // The response's own legion detail gets the flag, name and level from the locally held
      // LegionInfo before display.
      myLegionWarInfo.myLegionDetail.icon = legionInfo.flag;
      myLegionWarInfo.myLegionDetail.legionName = legionInfo.name;
      myLegionWarInfo.myLegionDetail.level = legionInfo.level;
      allFormationCache = myLegionWarInfo.allFormation;

      // Started once per show and decrements every countdown in myLegionWarInfo; the other
      // countdown coroutines only read those values.
      StartCoroutine("RefreshTime");
      // In step 2, a registered legion that is not yet matched polls the server through
      // RefreshPaint; the string overloads let StopCoroutine find that coroutine by name.
      if (myLegionWarInfo.step == 2 && myLegionWarInfo.registered)
      {
        if (!myLegionWarInfo.matched)
        {
          StartCoroutine("RefreshPaint");
        }
        else
        {
          StopCoroutine("RefreshPaint");
        }
      }

      LoadValue();
      onFinished();
    }, "ui_item_playerWujiangTeam");
  }

  protected override void DoShowUI()
  {
    base.DoShowUI();
    // Each schedule with step 4 moves the round container up by 140 units; two such schedules give
    // y = 280.
    var count = myLegionWarInfo.schedule.schedules.FindAll(t => t.step.Equals(4)).Count;
    allRoundObj.transform.localPosition = new Vector3(0, 140 * count);
  }

  #region refreshValues

  /// <summary>
  /// 读取服务器数据,绑定并更新界面
  /// </summary>
  public void RefreshValue()
  {
    // Replaces myLegionWarInfo with a fresh server response, so all countdowns restart from server
    // values. RefreshTime keeps running and reads the new object on its next tick.
    var req = new LegionWarReq();
    req.legionId = legionInfo.id;
    SingletonBehaviour<HttpWrapper>.instance.HttpRequest("InitLegionWar", req,
      (InitLegionWarResp resp) =>
      {
        myLegionWarInfo = resp;
        allFormationCache = resp.allFormation;
        myLegionWarInfo.myLegionDetail.icon = legionInfo.flag;
        myLegionWarInfo.myLegionDetail.legionName = legionInfo.name;
        myLegionWarInfo.myLegionDetail.level = legionInfo.level;
        if (myLegionWarInfo.step == 2 && myLegionWarInfo.registered)
        {
          if (!myLegionWarInfo.matched)
          {
            StartCoroutine("RefreshPaint");
          }
          else
          {
            StopCoroutine("RefreshPaint");
          }
        }

        LoadValue();
      }, null);
  }

  /// <summary>
  /// 加载页面数据
  /// </summary>
  private void LoadValue()
  {
    var loc = Localization.instance;
    var beginHeight = 100f;
    // Stacks the round panels downward from y = 100 by each panel's Height; with heights of 120
    // the panels sit at 100, -20 and -140.
    for (var i = 0; i < rounds.Count; i++)
    {
      rounds[i].BindValue(i, myLegionWarInfo, RefreshValue);
      rounds[i].transform.localPosition = new Vector3(0, beginHeight);
      beginHeight -= rounds[i].Height;
    }

    //设置右侧窗口
    isRightWindowShow = myLegionWarInfo.step.Equals(2) && myLegionWarInfo.enemyLegionDetail != null;
    //设置界面当前轮数
    var curRound =
      myLegionWarInfo.schedule.schedules.Find(t => t.step.Equals(1) || t.step.Equals(2) || t.step.Equals(3)).round;
    titleRound.text = string.Format(loc.Get("legionwar_currentRound"), curRound);


    hideBtnDisEnableObj.SetActive(!isRightWindowShow);
    hideBtnEnableCloseObj.SetActive(isRightWindowShow);
    hideBtnEnableOpenObj.SetActive(false);
    switch (myLegionWarInfo.step)
    {
      // Registration step: while registration time remains, the label shows a countdown and the
      // button stays disabled; after that only a non-"Soldier" member of an unregistered legion
      // can press it.
      case 1:
        if (myLegionWarInfo.schedule.leaveRegisterTime > 0)
        {
          StartCoroutine("RegisterShowTime");
        }
        else
        {
          mutilFuncitonLbl.text = loc.Get("legionwar_register");
          ButtonHelper.SetButtonEnabledOrange(mutilBtnObj,
            !selfInfo.memberType.Equals("Soldier") && !myLegionWarInfo.registered, true);
        }

        // x = 225 is the hidden position of the right window, as used by WindowMoving.
        rightWindow.transform.localPosition = new Vector3(225f, rightWindow.transform.localPosition.y,
          rightWindow.transform.localPosition.z);
        ButtonHelper.SetButtonEnabledOrange(recordBtnObj, false);
        break;
      case 2:
        // Team-setting step: the window opens at -221 (shown) and the team list is filled; a first
        // formation with pos -1 disables the main button.
        mutilFuncitonLbl.text = loc.Get("legionwar_setTeam");
        setTeamList.UpdateList(allFormationCache.myformations, 0);
        setTeamList.Reposition();
        rightWindow.transform.localPosition = new Vector3(-221f, rightWindow.transform.localPosition.y,
          rightWindow.transform.localPosition.z);
        ButtonHelper.SetButtonEnabledOrange(mutilBtnObj,
          !allFormationCache.myformations[0].pos.Equals(-1),myLegionWarInfo.registered);
        ButtonHelper.SetButtonEnabledOrange(recordBtnObj, false);
        // Equivalent to: not registered, not matched, or no enemy detail. In any of these cases
        // the window is pushed back to hidden.
        if (!myLegionWarInfo.registered || (!myLegionWarInfo.matched || (myLegionWarInfo.matched && myLegionWarInfo.enemyLegionDetail == null)))
        {
          rightWindow.transform.localPosition = new Vector3(225f, rightWindow.transform.localPosition.y,
            rightWindow.transform.localPosition.z);
        }
        if ((myLegionWarInfo.matched && myLegionWarInfo.enemyLegionDetail == null) || !myLegionWarInfo.matched)
        {
          ButtonHelper.SetButtonEnabledOrange(mutilBtnObj, false);
        }
        break;
      // Fight step: a countdown runs only when a fight is possible and fight time remains.
      // Otherwise the fight button needs a match, an enemy and canFight, and the record button
      // needs a match, an enemy and registration.
      case 3:
        if (myLegionWarInfo.matched && myLegionWarInfo.enemyLegionDetail != null &&  myLegionWarInfo.canFight && myLegionWarInfo.schedule.leaveFightTime > 0)
        {
          StartCoroutine("FightShowTime");
        }
        else
        {
          mutilFuncitonLbl.text = loc.Get("leigonwar_fight");
          ButtonHelper.SetButtonEnabledOrange(mutilBtnObj, myLegionWarInfo.matched && myLegionWarInfo.enemyLegionDetail != null && myLegionWarInfo.canFight);
          ButtonHelper.SetButtonEnabledOrange(recordBtnObj, (myLegionWarInfo.matched && myLegionWarInfo.enemyLegionDetail != null && myLegionWarInfo.registered));
        }

        rightWindow.transform.localPosition = new Vector3(225f, rightWindow.transform.localPosition.y,
          rightWindow.transform.localPosition.z);
        break;
    }

    topWindow.BindValue(myLegionWarInfo);
  }

  /// <summary>
  /// 时间倒数
  /// </summary>
  /// <returns>The time.</returns>
  private IEnumerator RefreshTime()
  {
    int passed = 0;
    float preTime = Time.realtimeSinceStartup, curTime;
    // Loops until the component or its object is destroyed, ticking about once a second.
    while (gameObject != null && this != null)
    {
      curTime = Time.realtimeSinceStartup;
      // Counts whole seconds only and moves preTime by the same amount, so the fraction carries
      // over: after 2.7 s, passed = 2 and 0.7 s is kept for the next tick.
      passed = Mathf.FloorToInt(curTime - preTime);
      preTime += passed;
      if (myLegionWarInfo.step.Equals(3) &&
          myLegionWarInfo.schedule.leaveFightTime > 0)
      {
        // Each countdown is in milliseconds and only decreases while positive, so it can end
        // slightly below zero.
        myLegionWarInfo.schedule.leaveFightTime -= passed * 1000;
      }

      if (myLegionWarInfo.step.Equals(1) &&
          myLegionWarInfo.schedule.leaveRegisterTime > 0)
      {
        myLegionWarInfo.schedule.leaveRegisterTime -=
          passed * 1000;
      }

      if (myLegionWarInfo.schedule.leaveTime > 0)
      {
        myLegionWarInfo.schedule.leaveTime -=
          passed * 1000;
      }

      // Every round panel gets the current overall remaining time on each tick.
      rounds.ForEach(r => r.leaveTime = myLegionWarInfo.schedule.leaveTime);

      yield return new WaitForSeconds(1f);
    }
  }


  /// <summary>
  /// 倒计时战斗时间
  /// </summary>
  /// <returns>The show time.</returns>
  private IEnumerator FightShowTime()
  {
    // Only displays the time; leaveFightTime itself is decremented by RefreshTime.
    while (this != null && gameObject != null && myLegionWarInfo.schedule.leaveFightTime > 0)
    {
      var ts = TimeSpan.FromMilliseconds(myLegionWarInfo.schedule.leaveFightTime);
      // Hours come from TotalHours, so times past a day are not wrapped: 93909000 ms shows as
      // "26:05:09".
      var hours = Mathf.FloorToInt((float) ts.TotalHours);
      var minutes = ts.Minutes;
      var seconds = ts.Seconds;
      mutilFuncitonLbl.text = string.Format("{0}:{1}:{2}", hours.ToString("D2"), minutes.ToString("D2"),
        seconds.ToString("D2"));
      ButtonHelper.SetButtonEnabledOrange(mutilBtnObj, false);
      ButtonHelper.SetButtonEnabledOrange(recordBtnObj, false);
      yield return new WaitForSeconds(1f);
    }

    // The restore is skipped if the loop ended because the object was destroyed while time
    // remained; otherwise the fight buttons are restored and fresh data is fetched.
    if (myLegionWarInfo.schedule.leaveFightTime <= 0)
    {
      mutilFuncitonLbl.text = Localization.instance.Get("leigonwar_fight");
      ButtonHelper.SetButtonEnabledOrange(mutilBtnObj, myLegionWarInfo.matched && myLegionWarInfo.enemyLegionDetail != null && myLegionWarInfo.canFight);
      ButtonHelper.SetButtonEnabledOrange(recordBtnObj, (myLegionWarInfo.matched && myLegionWarInfo.enemyLegionDetail != null && myLegionWarInfo.registered));
      RefreshValue();
    }
  }

  /// <summary>
  /// 倒计时报名时间
  /// </summary>
  /// <returns>The show time.</returns>
  private IEnumerator RegisterShowTime()
  {
    // Same pattern as FightShowTime, for the registration countdown that RefreshTime decrements.
    while (this != null && gameObject != null && myLegionWarInfo.schedule.leaveRegisterTime > 0)
    {
      var ts = TimeSpan.FromMilliseconds(myLegionWarInfo.schedule.leaveRegisterTime);
      mutilFuncitonLbl.text = string.Format("{0}:{1}:{2}", Mathf.FloorToInt((float) ts.TotalHours).ToString("D2"),
        ts.Minutes.ToString("D2"), ts.Seconds.ToString("D2"));
      ButtonHelper.SetButtonEnabledOrange(mutilBtnObj, false);
      yield return new WaitForSeconds(1f);
    }

    // When registration time runs out, the register button is restored under the same rule as in
    // LoadValue, and the server is asked for the new state.
    if (myLegionWarInfo.schedule.leaveRegisterTime <= 0)
    {
      mutilFuncitonLbl.text = Localization.instance.Get("legionwar_register");
      ButtonHelper.SetButtonEnabledOrange(mutilBtnObj,
        !selfInfo.memberType.Equals("Soldier") && !myLegionWarInfo.registered);
      RefreshValue();
    }
  }

  /// <summary>
  /// 刷新画面
  /// </summary>
  /// <returns>The paint.</returns>
  private IEnumerator RefreshPaint()
  {
    // Counts refreshPaintTime down in whole seconds, carrying fractions the same way as
    // RefreshTime. At zero it calls RefreshValue, which starts this coroutine again while the
    // legion is still unmatched in step 2, so the poll repeats each minute.
    Debug.Log("refresh");
    long time = refreshPaintTime;
    int passed = 0;
    float startTime = Time.realtimeSinceStartup;
    float endTime;
    
    while (this!=null && gameObject != null && time >0)
    {
      endTime = Time.realtimeSinceStartup;
      passed = Mathf.FloorToInt(endTime - startTime);
      startTime += passed;
      time -= (passed * 1000);
      if (time <= 0)
        break;
      yield return new WaitForSeconds(1);
    }

    if ( time <=0 )
    {
      Debug.Log("on");
      RefreshValue();
    }
  }

  #endregion

  #region BtnClick

  /// <summary>
  /// The main button's action depends on the step: 2 edits teams, 1 registers, 3 starts a fight.
  /// </summary>
  private void OnmutilFunctionBtnClick(GameObject sender)
  {
    var loc = Localization.instance;
    if (myLegionWarInfo.step.Equals(2))
    {
      // pos -1 on the first formation means there is no team yet, so a tip is shown instead of the
      // setup window.
      if (allFormationCache.myformations[0].pos.Equals(-1))
      {
        SingletonBehaviour<FloatView>.instance.Show(loc.Get("legionwar_myTeamsCountIsZeroTips"));
      }
      else
      {
        ShowWindow(sender, "ui_win_legionWarSetTeam", new object[] {allFormationCache, legionInfo.id});
      }
    }
    else if (myLegionWarInfo.step.Equals(1))
    {
      if (selfInfo.memberType.Equals("Soldier"))
      {
        SingletonBehaviour<FloatView>.instance.Show(loc.Get("legionwar_register_1"));
      }
      else if (myLegionWarInfo.registered)
      {
        SingletonBehaviour<FloatView>.instance.Show(loc.Get("legionwar_register_3"));
      }
      else
      {
        var req = new LegionWarReq();
        req.legionId = legionInfo.id;
        SingletonBehaviour<HttpWrapper>.instance.HttpRequest("LegionWarRegister", req,
          (LegionWarRegisterResp resp) =>
          {
            var message = string.Empty;
            switch (resp.status)
            {
              // Register statuses 0–3 each map to a localized message; 0 and 3 both mark the
              // legion as registered.
              case 0:
                message = loc.Get("legionwar_register_0");
                break;
              case 1:
                message = loc.Get("legionwar_register_1");
                break;
              case 2:
                message = loc.Get("legionwar_register_2");
                break;
              case 3:
                message = loc.Get("legionwar_register_3");
                break;
            }

            SingletonBehaviour<FloatView>.instance.Show(message);
            if (resp.status == 0 || resp.status == 3)
            {
              myLegionWarInfo.registered = true;
              // With registered now true, this disables the button until RefreshValue redraws.
              ButtonHelper.SetButtonEnabledOrange(mutilBtnObj,
                !selfInfo.memberType.Equals("Soldier") && !myLegionWarInfo.registered,true);
              RefreshValue();
            }
          }, null);
      }
    }
    else if (myLegionWarInfo.step.Equals(3))
    {
      var req = new LegionWarReq();
      req.legionId = legionInfo.id;
      SingletonBehaviour<HttpWrapper>.instance.HttpRequest("LegionWarGetBattleTeam",req,(LegionWarAllTeam resp)=>
      {
        // The selection window opens only if at least one enemy team is not all dead.
        if (resp.enemyTeams.Exists(t => !t.AllDead))
        {
          ShowWindow(sender, "ui_win_legionwarselect", new object[] {legionInfo, resp,myLegionWarInfo});
        }
        else
        {
          SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("legionwar_enemyteamalldead"));
        }
      }, null);
    }
  }

  /// <summary>
  /// curFormation remembers the team being edited so that SetFormation can replace it after the
  /// editor closes.
  /// </summary>
  private void DoSetTeam(LegionWarFormation val)
  {
    curFormation = val;
    System.Action<object[]> okBtnCallback = SetFormation;
    string okTip = Localization.instance.Get("legionwar_saveFormationTips");
    //判断阵容中的武将是非已在阵容中
    Func<WuJiangBase, bool> select1State = WuJ => { return !IsUsedWujiang(val, WuJ.name) && WuJ.isWuJiang; };
    System.Func<List<string>, bool> okBtnCheck = list =>
    {
      // OK is accepted only when every slot holds a non-empty name.
      if (list.TrueForAll(w => !string.IsNullOrEmpty(w)))
        return true;
      SingletonBehaviour<FloatView>.instance.Show(
        Localization.instance.Get("legionwar_addTeam_wujiangCountNotEnoungh"));
      return false;
    };
    ShowWindow(gameObject, "ui_win_pveformation",
      new object[] {val.formation, okBtnCallback, okTip, select1State, okBtnCheck});
  }

  /// <summary>
  /// objs[0] holds the edited names. The edited formation is removed, given the new names and put
  /// at index 0, then the editor is closed and the change is sent.
  /// </summary>
  private void SetFormation(object[] objs)
  {
    var req = new LegionWarChangeFormationReq();
    req.legionId = legionInfo.id;
    req.formations = allFormationCache.myformations;
    req.formations.Remove(curFormation);
    var formation = new LegionWarFormation();
    formation = curFormation;
    formation.formation.wuJiangs = (List<string>) objs[0];
    req.formations.Insert(0, formation);
    ReturnBack(SingletonBehaviour<UIController>.instance.uiManager.gameObject, () => { ChangeFormation(req); });
  }

  /// <summary>
  /// On status 0, the cache, the legion detail and every round panel are updated, then the screen
  /// is redrawn. Any other status shows the message under "legionwar_ChangeFormationStatus" plus
  /// the status, e.g. "legionwar_ChangeFormationStatus2".
  /// </summary>
  public void ChangeFormation(LegionWarChangeFormationReq req)
  {
    SingletonBehaviour<HttpWrapper>.instance.HttpRequest("LegionWarChangeFormation", req,
      (LegionWarChangeFormationResp resp) =>
      {
        if (resp.status == 0)
        {
          UpdateFormation(resp.allFormation);
          myLegionWarInfo.myLegionDetail.UpdateLegionDetail(resp.myLegionDetail);
          for (var i = 0; i < rounds.Count; i++)
          {
            rounds[i].BindValue(i, myLegionWarInfo, RefreshValue);
          }
          allFormationCache = resp.allFormation;
          LoadValue();
        }
        else
        {
          SingletonBehaviour<FloatView>.instance.Show(
            Localization.instance.Get("legionwar_ChangeFormationStatus" + resp.status));
        }
      }, null);
  }

  private bool IsUsedWujiang(LegionWarFormation val, string wujiangName)
  {
    foreach (var f in allFormationCache.myformations)
    {
      // A formation with the same pos and formation name as val is treated as the one being edited
      // and skipped; a null val skips none.
      if (val != null && f.pos == val.pos && f.formation.name.Equals(val.formation.name))
        continue;
      foreach (var w in f.formation.wuJiangs)
      {
        if (wujiangName.Equals(w))
          return true;
      }
    }

    return false;
  }

  /// <summary>
  /// Asks for confirmation first; only the "sure" choice calls RemoveFormation, which uses the
  /// stored curFormation.
  /// </summary>
  private void DoRemoveTeam(LegionWarFormation val)
  {
    curFormation = val;
    var loc = Localization.instance;
    SingletonBehaviour<AlertView>.instance.ShowAlertView(loc.Get("tip"),
      loc.Get("legionwar_isRemoveFormtion"),
      loc.Get("cancel"), null, loc.Get("sure"), RemoveFormation
    );
  }

  /// <summary>
  /// Sends the current formation list with curFormation removed.
  /// </summary>
  private void RemoveFormation()
  {
    var req = new LegionWarChangeFormationReq();
    req.legionId = legionInfo.id;
    req.formations = allFormationCache.myformations;
    req.formations.Remove(curFormation);
    ChangeFormation(req);
  }

  private void OnAddTeamBtnClick(GameObject sender)
  {
    System.Action<object[]> okBtnCallback = AddFormation;
    string okTip = Localization.instance.Get("legionwar_saveFormationTips");
    var battle = new Formation();
    // Passing null to IsUsedWujiang checks every existing formation, because a new team shares no
    // members with any of them.
    System.Func<WuJiangBase, bool> select1State = WuJ => { return !IsUsedWujiang(null, WuJ.name) && WuJ.isWuJiang; };
    System.Func<List<string>, bool> okBtnCheck = list =>
    {
      if (list.TrueForAll(w => !string.IsNullOrEmpty(w)))
        return true;
      SingletonBehaviour<FloatView>.instance.Show(
        Localization.instance.Get("legionwar_addTeam_wujiangCountNotEnoungh"));
      return false;
    };

    ShowWindow(gameObject, "ui_win_pveformation", new object[] {battle, okBtnCallback, okTip, select1State, okBtnCheck});
  }

  /// <summary>
  /// The new team gets pos 0 and is placed at the head of the list before the change is sent.
  /// </summary>
  private void AddFormation(object[] objs)
  {
    var req = new LegionWarChangeFormationReq();
    req.legionId = legionInfo.id;
    req.formations = allFormationCache.myformations;
    var formation = new LegionWarFormation();
    formation.pos = 0;
    formation.formation.wuJiangs = (List<string>) objs[0];
    req.formations.Insert(0, formation);
    ReturnBack(SingletonBehaviour<UIController>.instance.uiManager.gameObject, () => { ChangeFormation(req); });
  }

  private void OnHideBtnClick(GameObject sender)
  {
    // Only a registered legion in step 2 with a known enemy can slide the window; in other cases a
    // tip is shown or, if unregistered, nothing happens.
    if (myLegionWarInfo.registered)
    {
      if (!myLegionWarInfo.step.Equals(2) || myLegionWarInfo.enemyLegionDetail == null)
      {
        SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("legionwar_Tip_DontSetTeam"));
      }
      else if (isRightWindowShow)
      {
        StartCoroutine(WindowMoving(rightWindowAddVal, SetHideBtnIcon));
      }
      else
      {
        StartCoroutine(WindowMoving(-rightWindowAddVal, SetHideBtnIcon));
      }
    }
  }

  /// <summary>
  /// Slides the window linearly between -221 and 225 over 0.5 s of real time. It snaps to the end
  /// position even if the loop stops early because the component was disabled, then flips
  /// isRightWindowShow and calls OnFinished.
  /// </summary>
  private IEnumerator WindowMoving(float differenceVal, Action OnFinished)
  {
    float endVal = 0, beginVal = 0;
    if (isRightWindowShow)
    {
      beginVal = -221;
      endVal = 225;
    }
    else
    {
      beginVal = 225;
      endVal = -221;
    }

    var t = Time.realtimeSinceStartup;
    while (Time.realtimeSinceStartup < t + 0.5f && enabled)
    {
      var val = (Time.realtimeSinceStartup - t) / 0.5f;
      var x = MyTween.Linear(beginVal, endVal, val);
      rightWindow.transform.localPosition = new Vector3(x, rightWindow.transform.localPosition.y);
      yield return null;
    }

    if (isRightWindowShow)
    {
      rightWindow.transform.localPosition = new Vector3(225, rightWindow.transform.localPosition.y);
    }
    else
    {
      rightWindow.transform.localPosition = new Vector3(-221, rightWindow.transform.localPosition.y);
    }
    isRightWindowShow = !isRightWindowShow;
    OnFinished();
  }

  /// <summary>
  /// Shows the close icon while the window is open and the open icon while it is hidden.
  /// </summary>
  private void SetHideBtnIcon()
  {
    hideBtnEnableCloseObj.SetActive(isRightWindowShow);
    hideBtnEnableOpenObj.SetActive(!isRightWindowShow);
  }
  #endregion

  #region EvevtsClick

  private void OnruleBtnClick(GameObject sender)
  {
    // ruleObj keeps the view created by the callback and is passed back on later calls.
    RuleView.ShowRuleView(gameObject, ruleObj, ERuleType.LegionWar, obj => ruleObj = obj);
  }

  private void OnCloseBtnClick(GameObject sender)
  {
    ReturnBack(sender);
  }

  private void OnRankBtnClick(GameObject sender)
  {
    var req = new ServerAccept();
    SingletonBehaviour<HttpWrapper>.instance.HttpRequest("LegionWarRank", req,
      (LegionWarRankResp resp) =>
      {
        ShowWindow(sender, "ui_win_LegionWarRank", new object[] {resp, legionInfo, myLegionWarInfo});
      }, null);
  }

  private void OnWarRecordBtnClick(GameObject sender)
  {
    var req = new LegionWarReq();
    req.legionId = legionInfo.id;
    SingletonBehaviour<HttpWrapper>.instance.HttpRequest("LegionWarFightRecord", req,
      (LegionWarFightRecordResp resp) =>
      {
        //打开页面
        ShowWindow(gameObject, "ui_win_legionWarBattleRecord", new object[] {resp, myLegionWarInfo});
      }, null);
  }

  #endregion

  /// <summary>
  /// Replaces the formation cache and redraws the whole screen.
  /// </summary>
  public void UpdateFormation(LegionWarAllFormation allFormation)
  {
    allFormationCache = allFormation;
    LoadValue();
  }
}
