/*
 * Drives the legion tech screen: a list of techs and, for the selected tech, its icon, level,
 * current and next bonus, experience bar and three research panels keyed by research type 0, 1 and
 * 2. InitOther wires each widget by index from the attached containers, DoInitShow caches assets
 * and fills the list, and a list click sets currentTech and rebinds the detail view. Research
 * validates a request, DoResearch sends a single or batched request, and on success coroutines
 * animate the experience bar before UpdateValue notifies the caller and refreshes both views. A
 * level-up also shows a success panel that closes itself after two seconds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public sealed class legiontechUIManager : UIManager
{
	// 初始化所有控件
	protected override void InitOther()
	{
		ShowWindowAni = true;
		BackWindowAni = true;
		ShowShadow = true;
		// Widgets are taken from container components by position, so each index below must match
		// the order of entries in the prefab's containers; labels[8] is picked up out of order
		// further down for currentMoney.
		var labels = GetComponent<UILabelContainer>().labels;
		var sprites = GetComponent<UISpriteContainer>().sprites;
		var pars = GetComponent<GameObjectContainer>().pars;
        var fx3ds = GetComponent<UI3DFxContainer>().ui3dFx;
        // Only the third 3D effect is used, as the level-up effect that DoResearch plays and
        // CloseSuccess stops.
        upfx = fx3ds[2];

		techName = labels[0];
		desc = labels[1];
		exp = labels[2];
		level = labels[3];
		fromLevel = labels[4];
		fromAddVal = labels[5];
		toLevel = labels[6];
		toAddVal = labels[7];
        upfromLevel = labels[9];
        upfromAddVal = labels[10];
        uptoLevel = labels[11];
        uptoAddVal = labels[12];

		icon = sprites[0];
		frame = sprites[1];
        upIcon = sprites[2];
        expIcon = sprites[3];

		// These behaviours are added at runtime to the container objects rather than found on
		// them.
		techList = pars[0].AddComponent<LegionTechList>();
		fromObj = pars[1];
		toObj = pars[2];
		// The three research panels map to researchType 0, 1 and 2, the same values that BindTech
		// and Research look up in currentTech.researchs.
		gongxian = pars[3].AddComponent<LegionTechResearch>();
		yuanbao = pars[4].AddComponent<LegionTechResearch>();
		lingpai = pars[5].AddComponent<LegionTechResearch>();
		maxLevel = pars[6];
        success = pars[7];
        upfromObj = pars[8];
        uptoObj = pars[9];
        // Seven floating experience popups; floatExp picks slots with i % 7 and floatExpOne cycles
        // floatIndex over 0 to 6, so the list must keep seven entries.
        expList = new List<getexpresultProp>()
        {
            pars[10].AddComponent<getexpresultProp>(),
            pars[11].AddComponent<getexpresultProp>(),
            pars[12].AddComponent<getexpresultProp>(),
            pars[13].AddComponent<getexpresultProp>(),
            pars[14].AddComponent<getexpresultProp>(),
            pars[15].AddComponent<getexpresultProp>(),
            pars[16].AddComponent<getexpresultProp>(),
        };
        currentMoney = labels[8];
        lingpaibtn1 = pars[18];
        lingpaibtn2 = pars[19];
        // pars[17] is the popup holding the three fixed-count buttons for type 2, which
        // OnlingpaitenClick opens and closes.
        lingpaiBtns = pars[17];
        lingpaibtn3 = pars[20];
		// Hooking the list's detail click is what makes a list selection rebind the detail view
		// through OnTechClick.
		techList.OnDetailClick = OnTechClick;
	}

	protected override void DoInitShow(object[] pars, Action onFinished)
	{
		// Expects three show parameters in order: a callback run after each finished research
		// animation, the tech response and the legion info; a wrong type becomes null through the
		// as casts.
		onUpdate = pars[0] as Action;
		legionTech = pars[1] as LegionTechResp;
        legionInfo = pars[2] as LegionInfo;
		var sepcialLoadAsset = new List<string>
		{
			"ui_item_legiontech"
		};
		// The list is filled only after the group assets and the list item prefab are cached, and
		// onFinished is called inside that callback so the show waits for loading.
		SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
		{
		    techList.LegionLevel = legionInfo.level;
		    techList.UpdateList(legionTech.techs, 0);
		    // Selecting the first tech requires legionTech.techs to hold at least one entry.
		    techList.CheckedValue = legionTech.techs[0];
            // The type 2 count popup starts hidden on every show.
            lingpaiBtns.SetActive(false);
		    onFinished();
		}, sepcialLoadAsset.ToArray());
	}

	protected override void DoShowUI()
	{
		base.DoShowUI();
		// Repositioning after base.DoShowUI lays the items out once the window itself is shown.
		techList.Reposition();
	}

	// 绑定监听事件
	protected override void DoAfterEnable()
	{
		// Clicking the shared background shadow closes the window through the same handler as the
		// close button.
		SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
	}

	private void OnTechClick(LegionTech tech)
	{
		// currentTech is the shared state that Research, DoResearch, the coroutines and the button
		// handlers read; it is assigned only here.
		currentTech = tech;
		BindTech();
	}

	private void BindTech()
	{
		var techType = currentTech.techType;
		// Each panel gets the research entry of its type, the tech and the legion level; List.Find
		// yields null when the tech has no entry of that type.
		gongxian.BindValue(currentTech.researchs.Find(r => r.researchType == 0), currentTech, legionInfo.level);
		yuanbao.BindValue(currentTech.researchs.Find(r => r.researchType == 1), currentTech, legionInfo.level);
		lingpai.BindValue(currentTech.researchs.Find(r => r.researchType == 2), currentTech, legionInfo.level);
		LegionTechTbl.BindIcon(icon, techType);
        StarHelper.BindItemFrame(frame, LegionTechTbl.getFrame(techType), true);
        upIcon.spriteName = LegionTechTbl.getUpIcon(techType);
		techName.text = LegionTechTbl.getTechName(techType);
		// The level badge stays blank at level 0 or below, while fromLevel always shows the
		// number.
		level.text = currentTech.level <= 0 ? string.Empty : currentTech.level.ToString();
		fromLevel.text = currentTech.level.ToString();
		var showpercent = LegionTechTbl.getShowPercent(techType);
		// With showpercent the bonus is scaled by 100 and suffixed with %, otherwise shown as is;
		// both round to one decimal, e.g. addVal 0.1234 gives 12.3% or 0.1.
		fromAddVal.text = !showpercent ? Math.Round(currentTech.addVal, 1) + string.Empty : Math.Round(currentTech.addVal * 100, 1) + "%";
        
		// At or above maxLevel the next-level block and the experience text are hidden and the bar
		// is drawn full.
		if (currentTech.level >= currentTech.maxLevel)
		{
		    maxLevel.SetActive(true);
		    fromObj.SetActive(false);
            toObj.SetActive(false);
            exp.text = string.Empty;
			this.expIcon.fillAmount = 1;
		}
		else
		{
		    maxLevel.SetActive(false);
            fromObj.SetActive(true);
            toObj.SetActive(true);
            toLevel.text = (currentTech.level + 1).ToString();
            toAddVal.text = !showpercent ? Math.Round(currentTech.nextAddVal, 1) + string.Empty : Math.Round(currentTech.nextAddVal * 100, 1) + "%";
            exp.text = currentTech.exp + "/" + currentTech.needExp;
            // The float cast keeps the division fractional: exp 30 of needExp 120 gives a 0.25
            // fill.
            this.expIcon.fillAmount = (float) currentTech.exp / currentTech.needExp;
		}
        // The description template is formatted with the already rendered current bonus text, so
        // this must run after fromAddVal is set.
        desc.text = String.Format(LegionTechTbl.getDesc(techType), fromAddVal.text);
        // Shows the jt value of the player info held by the HTTP wrapper, refreshed each time a
        // tech is bound.
        currentMoney.text = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.jt.ToString();
	}

	private void UpdateValue()
	{
		// Runs when the experience animation ends: the caller's callback first, then the detail
		// view, then the list entry for the same tech.
		onUpdate();
		BindTech();
		techList.UpdateValue(currentTech);
	}

	/// <summary>
	/// Animates the bar over ten frames from the rate before research to the current one, counting
	/// whole levels crossed. Example: oldLevel 3 at 0.8, now level 4 at 0.25 gives total 1 - 0.8 +
	/// 0.25 = 0.45, so each frame adds 0.045; the fifth step reaches 1.025 and wraps to 0.025, and
	/// the tenth ends at 0.25. onFinished runs after the last frame.
	/// </summary>
	private System.Collections.IEnumerator expMoving(int oldLevel, float oldRate, Action onFinished)
	{
		var curLevel = currentTech.level;
		var rate = (float) currentTech.exp / currentTech.needExp;
		var total = 0f;
	    if (curLevel > oldLevel)
	    {
			// Each level gained adds one full bar, minus what the old bar already held, plus the
			// new partial bar.
			total = (curLevel - oldLevel) * 1f - oldRate + rate;
		}
		else
		{
		    // Without a level change the bar moves only by the difference in rates.
		    total = rate - oldRate;
		}
		var curRate = oldRate;
		expIcon.fillAmount = curRate;
		var addRate = total / 10;
		for (int i = 0; i < 10; i++)
		{
		    curRate += addRate;
		    expIcon.fillAmount = curRate;
		    // Passing 1 means a level boundary was crossed, so the fill wraps back to the start of
		    // a new bar; at most one bar is removed per step.
		    if (curRate > 1)
		    {
                curRate -= 1;
                expIcon.fillAmount = curRate;
		    }
			// Yielding null spreads the ten steps over ten rendered frames.
			yield return null;
		}
		onFinished();
	}

	private void OnCloseBtnClick(GameObject sender)
	{
		// Closes through the base class return path; DoAfterEnable also binds this handler to the
		// background shadow.
		ReturnBack(gameObject);
	}

	/// <summary>
	/// Checks, in order, the legion level, the remaining research count, the tech cap for the
	/// current legion level, the tech's absolute cap and the cost, and shows a floating message for
	/// the first check that fails; only when every check passes is DoResearch called. Messages are
	/// looked up by legiontech_ plus a number.
	/// </summary>
	private void Research(int researchType, int count)
	{
		var localization = Localization.instance;
		var researchInfo = currentTech.researchs.Find(r => r.researchType == researchType);
		if (legionInfo.level >= currentTech.needLegionLevel)
		{
		    // leaveCount > count - 1 is the same as leaveCount >= count: with 10 left a count of
		    // 10 passes and a count of 20 fails.
		    if (researchInfo.leaveCount > count - 1)
		    {
                if (currentTech.level < currentTech.currentLegionMaxTechLevel)
                {
					if (currentTech.level < currentTech.maxLevel)
					{
						// Cost is judged on the research entry of the chosen type, and the failure
						// message names that type through its localized label.
						if (LegionTechResearch.GetIsMoneyEnough(researchInfo))
	                    {
                            DoResearch(researchType, count);
	                    }
	                    else
	                    {
	                        SingletonBehaviour<FloatView>.instance.Show(
	                            String.Format(localization.Get("legiontech_" + 7),
	                                          localization.Get("legiontech_researchtype_" + researchType)), 2, 0.5f);
	                    }
                    }
                    else
                    {
                        SingletonBehaviour<FloatView>.instance.Show(localization.Get("legiontech_" + 5), 2, 0.5f);
                    }
                }
                else
                {
                    SingletonBehaviour<FloatView>.instance.Show(localization.Get("legiontech_" + 6), 2, 0.5f);
                }
		    }
		    else
		    {
				SingletonBehaviour<FloatView>.instance.Show(localization.Get("legiontech_" + 3), 2, 0.5f);
		    }
		}
		else
		{
			SingletonBehaviour<FloatView>.instance.Show(localization.Get("legiontech_" + 4), 2, 0.5f);
		}
	}

	/// <summary>
	/// Sends one request for count 1 and the batched request otherwise, then reacts to the returned
	/// status in the callback. oldLevel and oldRate are read before sending so that expMoving can
	/// start the bar where it stood before the returned tech is merged.
	/// </summary>
	private void DoResearch(int researchType, int count = 1)
	{
	    var oldLevel = currentTech.level;
	    var oldRate = (float) currentTech.exp / currentTech.needExp;
	    var loc = Localization.instance;
		if (count == 1)
		{
		    SingletonBehaviour<HttpWrapper>.instance.LegionResearch(researchType, currentTech.techType, resp =>
		                                                                                               {
		                                                                                                   // Both an experience gain and a level-up merge the
		                                                                                                   // returned tech into legionTech and start the bar
		                                                                                                   // animation, which ends in UpdateValue.
		                                                                                                   if (resp.result.status == LegionResearchStatus.AddExp || resp.result.status == LegionResearchStatus.LevelUp)
		                                                                                                   {
		                                                                                                       legionTech.UpdateTech(resp.tech);
		                                                                                                       StartCoroutine(expMoving(oldLevel,
		                                                                                                                                oldRate,
		                                                                                                                                UpdateValue));
		                                                                                                   }
		                                                                                                   // This second chain picks the feedback: a cost
		                                                                                                   // message, one popup for an experience gain, the
		                                                                                                   // level-up panel, or for any other status the
		                                                                                                   // message keyed by that status.
		                                                                                                   if (resp.result.status == LegionResearchStatus.MoneyNotEnough)
		                                                                                                   {
		                                                                                                       SingletonBehaviour<FloatView>.instance.Show(
		                                                                                                                                                   String.Format(loc.Get("legiontech_" + 7),
		                                                                                                                                                          loc.Get("legiontech_researchtype_" + researchType)), 2, 0.5f);
		                                                                                                   }
		                                                                                                   else if (resp.result.status == LegionResearchStatus.AddExp)
		                                                                                                   {
		                                                                                                       // A plain experience gain always uses popup slot 0,
		                                                                                                       // unlike the level-up path, which rotates slots
		                                                                                                       // through floatIndex.
		                                                                                                       expList[0].gameObject.SetActive(true);
		                                                                                                       expList[0].BindValue(resp.result.addExp, resp.result.multiple);
		                                                                                                   }
		                                                                                                   else if (resp.result.status == LegionResearchStatus.LevelUp)
		                                                                                                   {
                                                                                                               // The experience popup for a level-up appears after
                                                                                                               // a 1.5 second delay through floatExpOne.
                                                                                                               StartCoroutine(floatExpOne(resp.result));
		                                                                                                       success.SetActive(true);
		                                                                                                       var type = currentTech.techType;
		                                                                                                       upfx.Play(null);
		                                                                                                       // The panel reads currentTech as it stands after
		                                                                                                       // UpdateTech, with the same percent rule as
		                                                                                                       // BindTech.
		                                                                                                       upfromLevel.text = currentTech.level.ToString();
		                                                                                                       var showpercent = LegionTechTbl.getShowPercent(type);
		                                                                                                       upfromAddVal.text = !showpercent ? Math.Round(currentTech.addVal, 1) + string.Empty : Math.Round(currentTech.addVal * 100, 1) + "%";
		                                                                                                       // At the cap only the from block is shown, placed at
		                                                                                                       // x = -15; otherwise both blocks show, with the from
		                                                                                                       // block at x = -105 and the to block filled with
		                                                                                                       // level + 1 and nextAddVal.
		                                                                                                       if (currentTech.level >= currentTech.maxLevel)
		                                                                                                       {
		                                                                                                           upfromObj.SetActive(true);
		                                                                                                           uptoObj.SetActive(false);
		                                                                                                           upfromObj.transform.localPosition = new Vector3(-15, 0, 0);
		                                                                                                       }
		                                                                                                       else
		                                                                                                       {
		                                                                                                           upfromObj.SetActive(true);
		                                                                                                           uptoObj.SetActive(true);
		                                                                                                           upfromObj.transform.localPosition = new Vector3(-105, 0, 0);
		                                                                                                           uptoLevel.text = (currentTech.level + 1).ToString();
		                                                                                                           uptoAddVal.text = !showpercent ? Math.Round(currentTech.nextAddVal, 1) + string.Empty : Math.Round(currentTech.nextAddVal * 100, 1) + "%";
		                                                                                                       }
		                                                                                                       // The panel and effect close themselves after two
		                                                                                                       // seconds; OnsuccessstretchClick can hide the panel
		                                                                                                       // sooner.
		                                                                                                       StartCoroutine(CloseSuccess());
		                                                                                                   }
		                                                                                                   else
		                                                                                                   {
		                                                                                                       SingletonBehaviour<FloatView>.instance.Show(
		                                                                                                                                                   loc.Get("legiontech_" + resp.result.status),
		                                                                                                                                                   2, 0.5f);
		                                                                                                   }
		                                                                                               }, null);
		}
		else
		{
		    // The batched callback gets a list of results in resp.results: the first result
		    // decides whether the tech is merged and animated, each result with status 0 or 1 gets
		    // floating popups, and the last result decides between a message and the level-up
		    // panel.
		    SingletonBehaviour<HttpWrapper>.instance.LegionResearchten(researchType, currentTech.techType, count, resp =>
		                                                                                                          {
		                                                                                                          var num = resp.results.Count;
		                                                                                                              // Only the first result gates the merge, so
		                                                                                                              // expMoving runs once for the whole batch when its
		                                                                                                              // status is 0 or 1.
		                                                                                                              if (resp.results[0].status == 0 ||
		                                                                                                                  resp.results[0].status == 1)
		                                                                                                              {
		                                                                                                                  legionTech.UpdateTech(resp.tech);
		                                                                                                                  StartCoroutine(expMoving(oldLevel,
		                                                                                                                                           oldRate,
		                                                                                                                                           UpdateValue));
		                                                                                                              }
                                                                                                                      for(int i = 0; i < resp.results.Count; i++)
                                                                                                                      {
                                                                                                                          if (resp.results[i].status == 0 || resp.results[i].status == 1)
                                                                                                                          {
                                                                                                                              // Each qualifying index starts its own floatExp
                                                                                                                              // coroutine, which walks the results from 0 through
                                                                                                                              // that index.
                                                                                                                              StartCoroutine(floatExp(i, resp.results));
                                                                                                                          }
                                                                                                                      }
		                                                                                                              // A last status of 7 shows the same localized text
		                                                                                                              // as the cost message of the single path.
		                                                                                                              if (resp.results[num-1].status == 7)
		                                                                                                              {
		                                                                                                                  SingletonBehaviour<FloatView>.instance.Show(
		                                                                                                                                                              String.Format(
		                                                                                                                                                                            loc.Get(
		                                                                                                                                                                                    "legiontech_" + 7),
		                                                                                                                                                                            loc.Get(
		                                                                                                                                                                                    "legiontech_researchtype_" +
		                                                                                                                                                                                    researchType)), 2, 0.5f);
		                                                                                                              }
                                                                                                                      else if(resp.results[num-1].status == 1){
                                                                                                                          // A last status of 1 shows the level-up panel the
                                                                                                                          // same way as the single path, without the delayed
                                                                                                                          // floatExpOne popup.
                                                                                                                          var type = currentTech.techType;
                                                                                                                          success.SetActive(true);
                                                                                                                          upfx.Play(null);
                                                                                                                          upfromLevel.text = currentTech.level.ToString();
                                                                                                                          var showpercent = LegionTechTbl.getShowPercent(type);
                                                                                                                          upfromAddVal.text = !showpercent ? Math.Round(currentTech.addVal, 1) + string.Empty : Math.Round(currentTech.addVal * 100, 1) + "%";
                                                                                                                          if (currentTech.level >= currentTech.maxLevel)
                                                                                                                          {
                                                                                                                              upfromObj.SetActive(true);
                                                                                                                              uptoObj.SetActive(false);
                                                                                                                              upfromObj.transform.localPosition = new Vector3(-15, 0, 0);
                                                                                                                          }
                                                                                                                          else
                                                                                                                          {
                                                                                                                              upfromObj.SetActive(true);
                                                                                                                              uptoObj.SetActive(true);
                                                                                                                              upfromObj.transform.localPosition = new Vector3(-105, 0, 0);
                                                                                                                              uptoLevel.text = (currentTech.level + 1).ToString();
                                                                                                                              uptoAddVal.text = !showpercent ? Math.Round(currentTech.nextAddVal, 1) + string.Empty : Math.Round(currentTech.nextAddVal * 100, 1) + "%";
                                                                                                                          }
		                                                                                                                  StartCoroutine(CloseSuccess());
                                                                                                                      }
		                                                                                                              else
		                                                                                                              {
		                                                                                                                  // Any other last status shows the message keyed by
		                                                                                                                  // that status number.
		                                                                                                                  SingletonBehaviour<FloatView>.instance.Show(
		                                                                                                                                                              loc.Get("legiontech_" + resp.results[num-1].status),
		                                                                                                                                                              2, 0.5f);
		                                                                                                              }
		                                                                                                          }, null);
		}
	}

    /// <summary>
    /// Shows results 0 through num one at a time, 0.3 seconds of real time apart, so timeScale does
    /// not affect the spacing; the wait ends early once the component is disabled. Slot i % 7 is
    /// reused from the eighth result on, e.g. num 8 shows nine popups and the last one lands in
    /// slot 1.
    /// </summary>
    private IEnumerator floatExp(int num, List<LegionResearchResult> results)
    {
        var floatTime = 0.3f;
        var lastTime = Time.realtimeSinceStartup;
        for (int i = 0; i <= num; i++)
        {
            // The first popup also waits, because lastTime starts at the moment the coroutine
            // starts.
            while (Time.realtimeSinceStartup < lastTime + floatTime && this.enabled)
            {
                yield return null;
            }
            lastTime = Time.realtimeSinceStartup;
            expList[i % 7].gameObject.SetActive(true);
            expList[i % 7].BindValue(results[i].addExp, results[i].multiple);
        }
        yield return new WaitForSeconds(1.5f);
    }

    /// <summary>
    /// Waits 1.5 seconds of scaled time, then fills the next slot in the seven-slot rotation and
    /// advances floatIndex, wrapping from 6 back to 0.
    /// </summary>
    private IEnumerator floatExpOne(LegionResearchResult result)
    {
        yield return new WaitForSeconds(1.5f);
        expList[floatIndex].gameObject.SetActive(true);
        expList[floatIndex].BindValue(result.addExp, result.multiple);
        floatIndex++;
        if (floatIndex == 7) floatIndex = 0;
    }

    /// <summary>
    /// Waits two seconds of scaled time, then stops the level-up effect and hides the panel.
    /// </summary>
    private IEnumerator CloseSuccess()
    {
        yield return new WaitForSeconds(2f);
        upfx.Stop();
        success.SetActive(false);
    }

	/// <summary>
	/// Single research of type 0; OnyuanbaoClick and OnlingpaiClick do the same for types 1 and 2.
	/// </summary>
	private void OngongxianClick(GameObject sender)
	{
		Research(0, 1);
	}

    private void OnyuanbaoClick(GameObject sender)
	{
		Research(1, 1);
	}

    private void OnlingpaiClick(GameObject sender)
	{
	    Research(2, 1);
	}
    /// <summary>
    /// Researches type 1 as many times as its remaining count; a remaining count of 1 goes through
    /// the single request in DoResearch, larger counts through the batched one.
    /// </summary>
    private void OnyuanbaotenClick(GameObject sender)
    {
        var localization = Localization.instance;
        var researchInfo = currentTech.researchs.Find(r => r.researchType == 1);
        Research(1, researchInfo.leaveCount);
    }

    /// <summary>
    /// Same as OnyuanbaotenClick, for type 0.
    /// </summary>
    private void OngongxiantenClick(GameObject sender)
    {
        var researchInfo = currentTech.researchs.Find(r => r.researchType == 0);
        Research(0, researchInfo.leaveCount);
    }

    /// <summary>
    /// Opens or closes the popup of fixed counts for type 2. It opens only when the player holds at
    /// least one of the package item looked up by this id, then styles each of the 10, 20 and 50
    /// buttons as enabled when the item count covers it and the tech passes the legion level and
    /// cap checks that Research also makes.
    /// </summary>
    private void OnlingpaitenClick(GameObject sender)
    {
        if (lingpaiBtns.active)
        {
            lingpaiBtns.SetActive(false);
        }
        else
        {
            var researchInfo = currentTech.researchs.Find(r => r.researchType == 2);
            var item = SingletonBehaviour<HttpWrapper>.instance.GetPackageItem("item_xiaohao_lingpaiyanjiu");
            if (item != null && item.count > 0)
            {
                lingpaiBtns.SetActive(true);
                // Styling only changes a sprite and a label colour; a click still goes to
                // Research, which repeats its own checks.
                setTenBtnEnable(lingpaibtn1, item.count >= 10 && researchInfo.leaveCount > 0 && legionInfo.level >= currentTech.needLegionLevel && currentTech.level < currentTech.currentLegionMaxTechLevel && currentTech.level < currentTech.maxLevel);
                setTenBtnEnable(lingpaibtn2, item.count >= 20 && researchInfo.leaveCount > 0 && legionInfo.level >= currentTech.needLegionLevel && currentTech.level < currentTech.currentLegionMaxTechLevel && currentTech.level < currentTech.maxLevel);
                setTenBtnEnable(lingpaibtn3, item.count >= 50 && researchInfo.leaveCount > 0 && legionInfo.level >= currentTech.needLegionLevel && currentTech.level < currentTech.currentLegionMaxTechLevel && currentTech.level < currentTech.maxLevel);
            }
            else
            {
                // With none of the item, the type 2 cost message is shown instead of the popup.
                var localization = Localization.instance;
                SingletonBehaviour<FloatView>.instance.Show(
                    string.Format(localization.Get("legiontech_" + 7),
                                  localization.Get("legiontech_researchtype_" + 2)), 2, 0.5f);
            }
        }
    }

    /// <summary>
    /// The three popup buttons research type 2 with fixed counts of 10, 20 and 50.
    /// </summary>
    private void Onlingpaibtn1Click(GameObject sender)
    {
        Research(2, 10);
    }

    private void Onlingpaibtn2Click(GameObject sender)
    {
        Research(2, 20);
    }

    private void Onlingpaibtn3Click(GameObject sender)
    {
        Research(2, 50);
    }

    /// <summary>
    /// Asset group name that DoInitShow passes to CacheAssets.
    /// </summary>
    protected override string groupName
	{
		get { return "legiontech"; }
	}

    /// <summary>
    /// Hides the level-up panel at once; the effect keeps playing until CloseSuccess stops it.
    /// </summary>
    private void OnsuccessstretchClick(GameObject sender)
    {
        success.SetActive(false);
    }

    /// <summary>
    /// Closes the type 2 count popup.
    /// </summary>
    private void OnlinpaistretchClick(GameObject sender)
    {
        lingpaiBtns.SetActive(false);
    }

    /// <summary>
    /// Applies one of two sprite names and one of two label colours to the first UISprite and the
    /// first UILabel found under the button, inactive children included; a button without one of
    /// them keeps its current look for that part.
    /// </summary>
    private void setTenBtnEnable(GameObject btn, bool isenable)
    {
        var enableSprite = "ui_com_tishi3";
        var unableSprite = "ui_com_moshui3";
        // Colours are given as 0 to 255 channel values divided by 255 to fit Unity's 0 to 1 range.
        var enableColor = new Color(0x1f / 255f, 0x3c / 255f, 0x3b / 255f, 1);
        var unableColor = new Color(0xac / 255f, 0xe3 / 255f, 0xb9 / 255f, 1);
        var btnSprites = btn.GetComponentsInChildren<UISprite>(true);
        if(btnSprites.Length > 0)
        {
            btnSprites[0].spriteName = isenable ? enableSprite : unableSprite;
        }
        var btnLabels = btn.GetComponentsInChildren<UILabel>(true);
        if (btnLabels.Length > 0)
        {
            btnLabels[0].color = isenable ? enableColor : unableColor;
        }
    }

    /// <summary>
    /// These public widget fields are filled from the containers in InitOther.
    /// </summary>
    public UILabel techName;
    public UILabel desc;
    public UILabel exp;
    public UILabel level;
    public UILabel fromLevel;
    public UILabel fromAddVal;
    public UILabel toLevel;
    public UILabel toAddVal;
    public UILabel upfromLevel;
    public UILabel upfromAddVal;
    public UILabel uptoLevel;
    public UILabel uptoAddVal;

    public UISprite icon;
    public UISprite frame;
    public UISprite upIcon;
    public UISprite expIcon;

    public LegionTechList techList;
    public GameObject fromObj;
    public GameObject toObj;
	public LegionTechResearch gongxian;
	public LegionTechResearch yuanbao;
    public LegionTechResearch lingpai;
    public GameObject maxLevel;
    public GameObject success;
    public GameObject upfromObj;
    public GameObject uptoObj;
    public UILabel currentMoney;

    public UI3DFX upfx;
    public GameObject lingpaiBtns;
    public GameObject lingpaibtn1;
    public GameObject lingpaibtn2;
    public GameObject lingpaibtn3;

    /// <summary>
    /// legionTech holds every tech and takes server updates through UpdateTech; currentTech is the
    /// entry selected in the list.
    /// </summary>
    private LegionTechResp legionTech;
	private LegionTech currentTech;
    private LegionInfo legionInfo;
	/// <summary>
	/// Callback supplied by the caller and run by UpdateValue after each finished animation.
	/// </summary>
	private Action onUpdate;
    private List<getexpresultProp> expList;
    /// <summary>
    /// Next popup slot for floatExpOne, kept in the range 0 to 6.
    /// </summary>
    private int floatIndex;
}
