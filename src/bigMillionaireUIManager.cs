/*
 * Drives a dice board-game window with 15 squares: it fetches the activity state, shows rank,
 * total steps, gold progress toward the next throw and the item on each square, then animates
 * throws. Opening caches assets, then InitValue requests a DiceResp, stores it in curResp and
 * LoadValue renders it. A throw click checks level and remaining throws, requests a throw, plays a
 * dice effect, may show a six-roll reward view, and then PlayerMoving walks the avatar square by
 * square. When the walk ends, curResp is replaced with the new state and the won items are shown.
 * curResp is the state every handler reads, and lap-box claims re-fetch it once their reward view
 * closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LocalUtils.Animations;

internal sealed class bigMillionaireUIManager : UIManager
{
    public UILabel myRank;
    public UILabel curMySteps;
    public UILabel activitTime;
    public UILabel goldPrograssbar;
    public UILabel curCanThrowTimes;
    public UILabel tips;
    public UISprite prograssbar;
    public UISprite playerPic;
    /// <summary>
    /// Fifteen board squares, filled in InitOther from pars[1] through pars[15]; LoadValue binds
    /// square i to the item whose id mod 15 is i+1, and square 14 to id mod 15 of 0.
    /// </summary>
    public List<BigMillionaireItemProp> items = new List<BigMillionaireItemProp>();

    public BoxRewardProp boxReward;

    /// <summary>
    /// Starts as an empty instance and is replaced by each InitValue reply and at the end of each
    /// throw animation.
    /// </summary>
    private DiceResp curResp = new DiceResp();

    /// <summary>
    /// Refreshed from HttpWrapper just before each claim or throw request, and handed to
    /// ReceivedItemView when results are shown.
    /// </summary>
    private List<string> allWuJiangNames = new List<string>();

    /// <summary>
    /// View instances cached for reuse: each is passed into the view helper, and the helper's
    /// callback stores the object it returns back into the field.
    /// </summary>
    private UnityEngine.GameObject viewObj;
    private UnityEngine.GameObject sixRewardViewObj;
    private UnityEngine.GameObject ruleObj;

    private UISprite headPic;

    public GameObject startFirstPos;
    public GameObject stretch;
    public GameObject throwBtnGo;
    public UI3DFX shaizi;
    public UI3DFX sixBox;

    /// <summary>
    /// Container slots are read by fixed index, so the prefab's order must match: pars[0] is the
    /// start, pars[1..15] are the squares, pars[16] is the lap box, pars[18] is stretch and
    /// pars[19] is the throw button.
    /// </summary>
    protected override void InitOther()
    {
        ShowShadow = true;
        resetTopWindow = true;

        var pars = gameObject.GetComponent<GameObjectContainer>().pars;
        var labels = gameObject.GetComponent<UILabelContainer>().labels;
        var sprites = gameObject.GetComponent<UISpriteContainer>().sprites;
        var ui3dFx = gameObject.GetComponent<UI3DFxContainer>().ui3dFx;

        startFirstPos = pars[0];
        items = new List<BigMillionaireItemProp>() {
            pars[1].AddComponent<BigMillionaireItemProp>(),
            pars[2].AddComponent<BigMillionaireItemProp>(),
            pars[3].AddComponent<BigMillionaireItemProp>(),
            pars[4].AddComponent<BigMillionaireItemProp>(),
            pars[5].AddComponent<BigMillionaireItemProp>(),
            pars[6].AddComponent<BigMillionaireItemProp>(),
            pars[7].AddComponent<BigMillionaireItemProp>(),
            pars[8].AddComponent<BigMillionaireItemProp>(),
            pars[9].AddComponent<BigMillionaireItemProp>(),
            pars[10].AddComponent<BigMillionaireItemProp>(),
            pars[11].AddComponent<BigMillionaireItemProp>(),
            pars[12].AddComponent<BigMillionaireItemProp>(),
            pars[13].AddComponent<BigMillionaireItemProp>(),
            pars[14].AddComponent<BigMillionaireItemProp>(),
            pars[15].AddComponent<BigMillionaireItemProp>()
        };
        boxReward = pars[16].AddComponent<BoxRewardProp>();
        stretch = pars[18];
        throwBtnGo = pars[19];

        myRank = labels[0];
        curMySteps = labels[1];
        goldPrograssbar = labels[2];
        activitTime = labels[3];
        curCanThrowTimes = labels[4];
        tips = labels[5];

        prograssbar = sprites[0];
        playerPic = sprites[1];
        // The avatar picture must have a child named "head"; that child is the sprite that
        // receives the player's head image.
        headPic = playerPic.transform.FindChild("head").GetComponent<UISprite>();
        shaizi = ui3dFx[0];
        sixBox = ui3dFx[1];
    }

    /// <summary>
    /// onFinished runs before InitValue, so the window finishes opening while the board request is
    /// still in flight.
    /// </summary>
    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, delegate ()
        {
            onFinished();
            InitValue();
        }, "ui_item_pointrank");
    }

    /// <summary>
    /// A reload always re-fetches from the server rather than re-rendering the cached curResp.
    /// </summary>
    public override void AfterReloadValue()
    {
        InitValue();
    }


    private void InitValue()
    {
        SingletonBehaviour<HttpWrapper>.instance.InitBigMillionaire(delegate (DiceResp resp)
        {
            curResp = resp;
            LoadValue();
        });
    }

    /// <summary>
    /// Renders the whole window from curResp and is also called after a throw animation; it hides
    /// stretch, which the throw and claim handlers show again while their results play.
    /// </summary>
    private void LoadValue()
    {
        SingletonBehaviour<TopWindowContent>.instance.UpdateValue();

        stretch.SetActive(false);
        var loc = Localization.instance;
        // A rank of zero or below shows the localized "unladder" text instead of a number.
        myRank.text = curResp.myRank <= 0 ? Localization.instance.Get("unladder") : curResp.myRank.ToString();
        // Total steps is laps times the 15 squares plus the current position, e.g. laps 2 and pos
        // 4 show 34.
        curMySteps.text = (curResp.laps * 15 + curResp.pos).ToString();
        activitTime.text = curResp.startTimeString + "-" + curResp.endTimeString;

        // Shows gold toward the next throw, e.g. useGold 250 and diceNeedGold 100 show "50/100";
        // diceNeedGold must be nonzero for these integer divisions.
        goldPrograssbar.text = (curResp.useGold % curResp.diceNeedGold).ToString()
            + "/"
            + curResp.diceNeedGold.ToString();

        // Throws left equals throws earned minus throws used, e.g. 250/100 = 2 earned, minus
        // diceCount 1, leaves 1.
        int throwCount = curResp.useGold / curResp.diceNeedGold - curResp.diceCount;

        curCanThrowTimes.text = throwCount.ToString();
        tips.text = string.Format(Localization.instance.Get("bigmillionare_getThrowCountTips"), curResp.diceNeedGold);

        // The cast to float keeps the fraction, e.g. 50/100 gives 0.5 rather than integer 0.
        var amout = (float)(curResp.useGold % curResp.diceNeedGold) / curResp.diceNeedGold;
        prograssbar.fillAmount = amout;

        var playerInfo = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
        // An empty head texture falls back to a fixed NPC head sprite.
        AtlasHelper.BindHeadCircle(headPic, string.IsNullOrEmpty(playerInfo.headTexture) ? "ui_head_npc54" : playerInfo.headTexture, true);

        // At laps 0 and pos 0 the avatar keeps its prefab start position; otherwise pos is
        // one-based, so pos 1 maps to square 0 and pos 0, after a lap, maps to square 14.
        if (!(curResp.laps == 0 && curResp.pos == 0)) {
            var pos = curResp.pos - 1;
            if (pos == -1) {
                pos = 14;
            }

            playerPic.transform.position = items[pos].transform.position;
        }

        // List.Find returns null when no item matches, and that null is what BindValue receives
        // for the square.
        for (var i = 0; i < items.Count; i++)
        {
            if (i == 14)
            {
                items[14].BindValue(curResp.items.Find(t => t.id % 15 == 0));
            }
            else
            {
                // Find runs immediately, so the lambda sees the current value of i rather than the
                // loop's final value.
                items[i].BindValue(curResp.items.Find(t => t.id % 15 == i + 1));
            }
        }


        boxReward.BindValue(0, curResp.lapRewardItem, OnBigMillionaireBoxRewardClick);
        // The button is enabled only when the player level reaches unlockLevel and at least one
        // throw remains; the two sprite names are its enabled and disabled looks.
        ButtonHelper.SetButtonEnabled(throwBtnGo, SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level >= curResp.unlockLevel && throwCount > 0, "ui_com_anniu1", "ui_com_anniu12", true);
    }

    /// <summary>
    /// Only a box with status 1 is claimable; its reward list is copied before the request so the
    /// result view can show it.
    /// </summary>
    private void OnBigMillionaireBoxRewardClick(BoxRewardItem val)
    {
        if (val.status == 1)
        {

            var rewardItems = new List<RewardItem>();
            rewardItems.AddRange(val.rewardItems);
            allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
            SingletonBehaviour<HttpWrapper>.instance.BoxRewardBigMillionaire(val.count, delegate (RewardDiceResp resp)
            {
                if (resp.success)
                {
                    stretch.SetActive(true);
                    SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
                    // Closing the reward view calls InitValue, which re-fetches and re-renders the
                    // board.
                    ReceivedItemView.ShowRecivedItemViewAndSetBtnEvent(gameObject, viewObj, rewardItems, allWuJiangNames, delegate (GameObject obj) { viewObj = obj; }, delegate ()
                    {
                        InitValue();
                    }, null, true);

                }
            });
        }
    }

    private void OnRankBtnClick(GameObject sender)
    {
        // The rank window receives the player list already held in curResp, not a fresh request.
        ShowWindow(gameObject, "ui_win_singlerank", new object[] { RankType.BigMillionaire, curResp.singleRankResp.players, Localization.instance.Get("bigMillionaireRankFormat") }, true, null);
    }

    private void OnRewardBtnClick(GameObject sender)
    {
        // The rank-reward window opens only after the CheckRankReward reply arrives, and it
        // receives that reply.
        SingletonBehaviour<HttpWrapper>.instance.CheckRankReward(3, delegate (CheckRewardResp resp)
        {
            ShowWindow(gameObject, "ui_win_rankreward", new object[] { resp }, true, null);
        });
    }

    /// <summary>
    /// Repeats LoadValue's throws-left formula, then checks level first and throws left second,
    /// each failure showing a floating message instead of sending a request.
    /// </summary>
    private void OnthrowBtnClick(GameObject sender)
    {
        var loc = Localization.instance;

        int throwCount = curResp.useGold / curResp.diceNeedGold - curResp.diceCount;
        int level = curResp.unlockLevel;
        if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level >= level)
        {
            if (throwCount > 0)
            {
                allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
                SingletonBehaviour<HttpWrapper>.instance.startThrowBigMillionaire(delegate (StartDiceResp resp)
                {
                    if (resp.success)
                    {
                        stretch.SetActive(true);

                        var fxName = string.Empty;
                        // Steps 1 to 6 select a dice effect; any other value leaves fxName empty.
                        switch (resp.steps)
                        {
                            case 1: fxName = "fx_shaizi1"; break;
                            case 2: fxName = "fx_shaizi2"; break;
                            case 3: fxName = "fx_shaizi3"; break;
                            case 4: fxName = "fx_shaizi4"; break;
                            case 5: fxName = "fx_shaizi5"; break;
                            case 6: fxName = "fx_shaizi6"; break;
                        }

                        StartCoroutine(OnThrowedAction(fxName, resp));
                    }
                });
            }
            else
            {
                SingletonBehaviour<FloatView>.instance.Show(loc.Get("bigmillionaire_NoThrowCount"), 2, 0.5f);
            }
        }
        else
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(loc.Get("bigmillionaire_levelNotEnounghTips"), level), 2, 0.5f);
        }
    }

    /// <summary>
    /// Plays the dice effect for 2 seconds. A six while sixCount is at most sixRewardMaxCount adds
    /// a tip, a 1-second box effect and a reward view, and movement starts only when that view
    /// closes; otherwise movement starts at once.
    /// </summary>
    private System.Collections.IEnumerator OnThrowedAction(string fxName, StartDiceResp resp)
    {
        var loc = Localization.instance;
        var steps = resp.steps;
        shaizi.Play(fxName);
        yield return new WaitForSeconds(2f);
        shaizi.Stop();
        if (steps.Equals(6) && resp.resp.sixCount <= resp.resp.sixRewardMaxCount)
        {
            SingletonBehaviour<FloatView>.instance.Show(loc.Get("bigmillionaire_getSixRewardTips"), 2, 0.5f);
            sixBox.Play();
            yield return new WaitForSeconds(1f);
            sixBox.Stop();
            ReceivedItemView.ShowRecivedItemViewAndSetBtnEvent(gameObject, sixRewardViewObj, resp.sixRewardItems, allWuJiangNames, delegate (GameObject obj) { sixRewardViewObj = obj; }, delegate ()
            {
                GetWayReward(resp);
            }, null, false);
        }
        else
        {
            GetWayReward(resp);
        }
    }

    /// <summary>
    /// Public entry that starts the PlayerMoving coroutine for a throw reply.
    /// </summary>
    public void GetWayReward( StartDiceResp resp)
    {
        StartCoroutine(PlayerMoving(resp));
    }

    /// <summary>
    /// Walks the avatar one square per step using the curResp position from before the throw,
    /// tweening over 0.5 seconds of real time so it also runs when the time scale is 0.
    /// </summary>
    private System.Collections.IEnumerator PlayerMoving(StartDiceResp resp)
    {
        var loc = Localization.instance;
        var steps = resp.steps;
        var diceItems = resp.resp.items;
        for (var i = 0; i < steps; i++)
        {
            // Square index for position curResp.pos + i, wrapping into 0–14, e.g. pos 14 and 3
            // steps give squares 13→14, 14→0, 0→1.
            var curPost = curResp.pos + i - 1 == -1 ? 14 : (curResp.pos + i - 1) % 15;
            var nextPost = (curPost + 1) % 15;

            var currentRealtime = Time.realtimeSinceStartup;
            var tweenTime = 0.5f;

            var startPos = playerPic.transform.position;
            var endPos = items[nextPost].transform.position;

            float progress;
            float newX, newY, newZ;

            // Linear interpolation on each axis; the last frame's progress is below 1, so the
            // position is snapped to the square after the loop.
            while (Time.realtimeSinceStartup < currentRealtime + tweenTime)
            {
                progress = (Time.realtimeSinceStartup - currentRealtime) / tweenTime;
                newX = LocalUtils.Animations.MyTween.Tween(LocalUtils.Animations.MyTween.TweenType.Linear, startPos.x, endPos.x, progress);
                newY = LocalUtils.Animations.MyTween.Tween(LocalUtils.Animations.MyTween.TweenType.Linear, startPos.y, endPos.y, progress);
                newZ = LocalUtils.Animations.MyTween.Tween(LocalUtils.Animations.MyTween.TweenType.Linear, startPos.z, endPos.z, progress);
                playerPic.transform.position = new Vector3(newX, newY, newZ);

                yield return null;
            }

            // Reaching square 14 completes a lap, so the lap tip is shown and the lap box is
            // rebound from the new reply.
            if (nextPost == 14)
            {
                SingletonBehaviour<FloatView>.instance.Show(loc.Get("bigmillionaire_finishOneLapTip"), 2, 0.5f);
                boxReward.BindValue(0, resp.resp.lapRewardItem, OnBigMillionaireBoxRewardClick);
            }
            playerPic.transform.position = items[nextPost].transform.position;
            // From the second step on, the square just left gets a new item from the end of the
            // reply's item list, e.g. 15 items and 3 steps give index 12 at i=1 and 13 at i=2; the
            // starting square is not rebound.
            if (i != 0)
            {
                items[curPost].BindValue(diceItems[diceItems.Count - steps + i - 1]);
            }
        }

        // The new state must be stored before LoadValue so the labels and squares match the
        // finished move; LoadValue hides stretch, so it is shown again afterwards.
        curResp = resp.resp;
        LoadValue();
        stretch.SetActive(true);
        yield return new WaitForSeconds(1f);

        // Result items are shown after a 1-second pause, and closing the view re-renders from
        // curResp.
        ReceivedItemView.ShowRecivedItemViewAndSetBtnEvent(gameObject, viewObj, getRewardItems(resp.resultItems), allWuJiangNames, delegate (GameObject obj) { viewObj = obj; }, delegate ()
        {
            LoadValue();
        }, null, true
        );


    }

    /// <summary>
    /// Copies only item name and count into RewardItem; an empty input gives an empty list.
    /// </summary>
    private List<RewardItem> getRewardItems(List<DiceItem> diceItems)
    {
        var rewardItems = new List<RewardItem>();
        foreach (var item in diceItems)
        {
            rewardItems.Add(new RewardItem
            {
                itemName = item.itemName,
                count = item.count
            });
        }
        return rewardItems;
    }

    private void OnruleBtnClick(GameObject sender)
    {
        RuleView.ShowRuleView(gameObject, ruleObj, ERuleType.BigMillionaire, delegate (GameObject obj) { ruleObj = obj; });
    }


    private void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(gameObject, null);
    }

    /// <summary>
    /// Asset group name that DoInitShow caches before the window shows.
    /// </summary>
    protected override string groupName
    {
        get
        {
            return "BigMillionaire";
        }
    }
}
