/*
 * Plays the HengSao battle end screen. DoInitShow builds a HengSaoEndPB from each player's kills
 * and sends it. The reply goes to LoadValue, which caches assets, fills the wuJiang and item lists
 * and starts ShowKillFx. ShowKillFx animates the zhan textures, starts ShowKillLabel to count
 * kills up and reveal the rank, and finally shows the confirm button. Its loops time themselves
 * with realtimeSinceStartup and stop early once the component is disabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using LocalUtils.Animations;
using System;

public sealed class hengsaobattleendUIManager : UIManager
{
    public GameObject zhanObj;
    public UITexture zhanTop;
    public UITexture zhanBottom;
    public GameObject sureBtn;
    public GameObject rankObj;
    public UILabel rank;
    public GameObject activityObj;

    UILabel killLabel;

    BattleEndItemList itemList;
    BattleEndPVEWuJiangList wujiangList;

    UI3DFX winFx1;
    UI3DFX winFx2;
    public UI3DFX killFx;
    public UI3DFX smokeFx;

    protected override string groupName
    {
        get
        {
            return "hengsaoBattleEnd";
        }
    }

    /// <summary>
    /// Widgets come from container components by fixed index, so prefab order matters: ui3dFx 0–3
    /// are winFx1, winFx2, killFx and smokeFx, and pars 0–5 are the two lists, zhan, the sure
    /// button, rank and activity objects.
    /// </summary>
    protected override void InitOther()
    {
        hideTopWindow = true;

        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        List<UI3DFX> ui3dFxs = GetComponent<UI3DFxContainer>().ui3dFx;
        List<UITexture> textures = GetComponent<UITextureContainer>().textures;

        winFx1 = ui3dFxs[0];
        winFx2 = ui3dFxs[1];
        killFx = ui3dFxs[2];
        wujiangList = pars[0].AddComponent<BattleEndPVEWuJiangList>();
        itemList = pars[1].AddComponent<BattleEndItemList>();
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        killLabel = labels[0];
        smokeFx = ui3dFxs[3];

        zhanObj = pars[2];
        zhanTop = textures[0];
        zhanBottom = textures[1];
        sureBtn = pars[3];
        rankObj = pars[4];
        rank = labels[1];
        activityObj = pars[5];
    }

    protected override void DoInitShow(object[] pars, Action onFinished)
    { 
        // Zhan, the confirm button and rank start hidden, and the coroutines reveal them later in
        // sequence.
        zhanObj.SetActive(false);
        sureBtn.SetActive(false);
        rankObj.SetActive(false);
        // pars[0] must be a BattleEndInfo whose info is a StartHengSaoReq, or these casts throw
        // InvalidCastException.
        BattleEndInfo info = (BattleEndInfo) pars[0];
        StartHengSaoReq req = (StartHengSaoReq) info.info;
        HengSaoEndPB reqInfo = new HengSaoEndPB();
        reqInfo.daguanID = req.daGuanId;
        reqInfo.xiaoguanID = req.xiaoGuanId;
        // killCount starts at 0 and adds each player's kills; for example, kills of 5, 7 and 0
        // give three killItems and a killCount of 12.
        reqInfo.killCount = 0;
        foreach (PlayerInfoOnBattleEnd p in info.playerInfo)
        {
            KillWuJiangItem item = new KillWuJiangItem();
            item.wuJiang = p.name;
            item.killCount = p.killCnt;
            reqInfo.killCount += p.killCnt;
            reqInfo.killItems.Add(item);
        }
        SingletonBehaviour<HttpWrapper>.instance.HengSaoBattleEnd(reqInfo, resp =>
        {
            // onFinished is passed through, so the caller is notified only after the server reply
            // and the asset caching callback.
            LoadValue(resp, onFinished);
        }, null);
    }

    void LoadValue(HengSaoBattleEnd battleEnd, Action onFinished)
    {
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
        {
            activityObj.SetActive(SingletonBehaviour<HttpWrapper>.instance.ShowHengSaoActivity);
            killLabel.text = "0";
            StartCoroutine(ShowKillFx(battleEnd));
            wujiangList.UpdateList(battleEnd.wuJiangs, 0);
            wujiangList.Reposition();

            Vector3 originWuJiangListPos = wujiangList.transform.localPosition;
            // Shifts the list left by half the span between the first and last cells to centre it:
            // a cellWidth of 120 with 3 wuJiangs gives offsetX = -60 × 2 = -120, and a single
            // wuJiang gives 0.
            float offsetX = -(wujiangList.grid.cellWidth / 2.0f) * (battleEnd.wuJiangs.Count - 1);

            wujiangList.transform.localPosition = new Vector3(
                    offsetX, 
                    originWuJiangListPos.y, 
                    originWuJiangListPos.z);

            itemList.UpdateList(battleEnd.items, 0);
            itemList.Reposition();
            winFx1.Play();
            if (onFinished != null)
            {
                onFinished();
            }
        },
            "ui_win_battleend_pvewujiangContent",
            "ui_win_battleend_itemContent");

    }

    IEnumerator ShowKillFx(HengSaoBattleEnd battleEnd)
    {
        Vector3 topFrom = new Vector3(-145, 81, 0);
        Vector3 bottomFrom = new Vector3(80, 85, 0);
        Vector3 topEnd = new Vector3(600, 500, 0);
        Vector3 bottomEnd = new Vector3(-600, -500, 0);
        Vector3 originZhanScale = Vector3.one;
        zhanTop.transform.localPosition = topFrom;
        zhanBottom.transform.localPosition = bottomFrom;
        zhanTop.transform.localScale = zhanBottom.transform.localScale = Vector3.one;
        zhanBottom.alpha = zhanTop.alpha = 1;

        zhanObj.SetActive(true);

        // Time.realtimeSinceStartup ignores Time.timeScale, while the WaitForSeconds pauses here
        // follow scaled time.
        float scaleBeginTime = Time.realtimeSinceStartup;
        // Springs the zhan scale from 3 toward 1 over 0.2 s. The scale is set to exactly 1
        // afterwards because the last frame rarely lands on the end time.
        while (Time.realtimeSinceStartup < scaleBeginTime + 0.2f && enabled)
        {
            float time = (Time.realtimeSinceStartup - scaleBeginTime) / 0.2f;
            float progress = MyTween.Spring(3, 1, time);
            zhanObj.transform.localScale = new Vector3(progress, progress, progress);

            yield return null;
        }

        smokeFx.Play();
        zhanObj.transform.localScale = originZhanScale;
        yield return new WaitForSeconds(0.5f);

        // After the hit effect and sound, the scale squashes toward 0.8 and eases back, then is
        // reset to 1.
        killFx.Play();
        SingletonBehaviour<AudioManager>.instance.PlayUI("sound_zhan");
        float endScaleBeginTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < endScaleBeginTime + 0.15f && enabled)
        {
            float time = (Time.realtimeSinceStartup - endScaleBeginTime) / 0.2f;
            float progress = MyTween.EaseOutQuart(1, 0.8f, time);
            zhanObj.transform.localScale = new Vector3(progress, progress, progress);

            yield return null;
        }

        endScaleBeginTime = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup < endScaleBeginTime + 0.15f && enabled)
        {
            float time = (Time.realtimeSinceStartup - endScaleBeginTime) / 0.2f;
            float progress = MyTween.EaseInQuart(0.8f, 1, time);
            zhanObj.transform.localScale = new Vector3(progress, progress, progress);

            yield return null;
        }

        zhanObj.transform.localScale = Vector3.one;

        wujiangList.playFx();

        // ShowKillLabel runs as its own coroutine, so the kill count climbs while the textures fly
        // apart and fade.
        StartCoroutine(ShowKillLabel(battleEnd));
        float tweenTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < tweenTime + 0.6f && enabled)
        {
            float time = (Time.realtimeSinceStartup - tweenTime) / 0.15f;
            zhanTop.transform.localPosition = Lerp(topFrom, topEnd, time, MyTween.TweenType.Linear);
            zhanBottom.transform.localPosition = Lerp(bottomFrom, bottomEnd, time, MyTween.TweenType.Linear);

            float origionScale = MyTween.Linear(1, 0.5f, time);

            zhanBottom.transform.localScale = zhanTop.transform.localScale = new Vector3(origionScale, origionScale, origionScale);

            float a = MyTween.Linear(1, 0, time);
            zhanBottom.alpha = zhanTop.alpha = a;

            yield return null;
        }
        // Positions are pinned to their end points because the loop ends on whichever frame passes
        // 0.6 s, or earlier when disabled.
        zhanTop.transform.localPosition = topEnd;
        zhanBottom.transform.localPosition = bottomEnd;
        yield return new WaitForSeconds(1.0f);

        winFx2.Play();
        sureBtn.SetActive(true);
    }

    /// <summary>
    /// Counts killLabel up from 0 to killCount over two seconds, truncating to whole numbers; for
    /// example, a killCount of 120 shows 30 after 0.5 s. This loop does not check enabled.
    /// Afterwards the exact count is written and the rank is revealed.
    /// </summary>
    IEnumerator ShowKillLabel(HengSaoBattleEnd battleEnd)
    {
        killFx.Play();
        yield return new WaitForSeconds(0.2f);

        float timer = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - timer < 2.0f)
        {
            float progress = (Time.realtimeSinceStartup - timer) / 2.0f;
            float counter = MyTween.Linear(0, battleEnd.killCount, Mathf.Clamp01(progress));
            if (counter < 0)
            {
                counter = 0;
            }
            killLabel.text = ((long)counter).ToString();
            yield return null;
        }

        killLabel.text = battleEnd.killCount.ToString();
        rankObj.SetActive(true);
        rank.text = battleEnd.rank.ToString();
    }

    /// <summary>
    /// Tweens each axis separately with MyTween.Tween. The EaseOutQuint default applies only when
    /// no type is passed, and the calls here pass Linear.
    /// </summary>
    Vector3 Lerp(Vector3 from, Vector3 to, float time, MyTween.TweenType tweenType = MyTween.TweenType.EaseOutQuint)
    {
        Vector3 result;
        result.x = MyTween.Tween(tweenType, from.x, to.x, time);
        result.y = MyTween.Tween(tweenType, from.y, to.y, time);
        result.z = MyTween.Tween(tweenType, from.z, to.z, time);
        return result;
    }

    /// <summary>
    /// On deactivation this calls BattleCamera's E and broadcasts Messages.PVE_KILL_NOTICE with a
    /// null payload.
    /// </summary>
    protected override void DeActive()
    {
        SingletonBehaviour<BattleCamera>.instance.E();
        MsgCenterT<int>.instance.Broadcast(Messages.PVE_KILL_NOTICE, null);
    }

    protected void OnSureClick(GameObject sender)
    {
        ReturnBack(gameObject, 3);
    }
}
