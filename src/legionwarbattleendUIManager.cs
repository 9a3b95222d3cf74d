/*
 * Shows the legion war battle result screen. InitOther first takes widgets from container
 * components by index. DoInitShow then receives the hurt records and the LegionWarBattleEndResp,
 * and LoadValue picks the win or lose window, starts its effects and logo coroutines, and binds
 * five generals per side. Confirming returns to the previous screen and reloads the legion war
 * select screen. Deactivating ends the special battle camera and broadcasts a kill notice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LocalUtils.Animations;
/// <summary>
/// 军团战战斗结束界面
/// </summary>
public sealed class legionwarbattleendUIManager : UIManager
{
    public GameObject winWindow;
    public GameObject loseWindow;
    /// <summary>
    /// 我方武将
    /// </summary>
    public List<LegionWarBattleWuJiangProp> wuJiangs;
    /// <summary>
    /// 敌人武将
    /// </summary>
    public List<LegionWarBattleWuJiangProp> enemyWuJiangs;

    public List<GameObject> winLogos;       //胜利logo

    public UI3DFX winFx1;                   //胜利特效1
    public UI3DFX winFx2;                   //胜利特效2
    public GameObject loseLogo;             //失败logo
    public UI3DFX loseFx;                   //失败特效
    /// <summary>
    /// Replaced by the list passed to DoInitShow and handed on to the hurt info window.
    /// </summary>
    protected List<HurtRecord> hurtRecords = new List<HurtRecord>();
    private bool isWin;

    protected override void InitOther()
    {
        var fxs = GetComponent<UI3DFxContainer>().ui3dFx;
        var gameObjects = GetComponent<GameObjectContainer>().pars;
        // Container order is fixed: 0 is the win window, 1 the lose window, 2 to 6 our generals, 7
        // to 11 the enemies, 12 to 15 the win logos and 16 the lose logo.
        winWindow = gameObjects[0];
        loseWindow = gameObjects[1];
        // AddComponent attaches a new prop component to each slot object.
        wuJiangs = new List<LegionWarBattleWuJiangProp>() 
        {  
            gameObjects[2].AddComponent<LegionWarBattleWuJiangProp>(),
            gameObjects[3].AddComponent<LegionWarBattleWuJiangProp>(),
            gameObjects[4].AddComponent<LegionWarBattleWuJiangProp>(),
            gameObjects[5].AddComponent<LegionWarBattleWuJiangProp>(),
            gameObjects[6].AddComponent<LegionWarBattleWuJiangProp>(),
        };
        enemyWuJiangs = new List<LegionWarBattleWuJiangProp>()
        {
            gameObjects[7].AddComponent<LegionWarBattleWuJiangProp>(),
            gameObjects[8].AddComponent<LegionWarBattleWuJiangProp>(),
            gameObjects[9].AddComponent<LegionWarBattleWuJiangProp>(),
            gameObjects[10].AddComponent<LegionWarBattleWuJiangProp>(),
            gameObjects[11].AddComponent<LegionWarBattleWuJiangProp>(),
        };
        // GetRange(12, 4) takes the four objects at indices 12 through 15.
        winLogos = gameObjects.GetRange(12, 4);
        loseLogo = gameObjects[16];

        // Effect order: 0 and 1 are win effects, 2 is the lose effect.
        winFx1 = fxs[0];
        winFx2 = fxs[1];
        loseFx = fxs[2];
    }

    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        // pars must hold the hurt records first and the result response second; the casts throw if
        // the types differ.
        hurtRecords = (List<HurtRecord>)pars[0];
        var resultResp = (LegionWarBattleEndResp)pars[1];
        LoadValue(resultResp);
        // onFinished runs at once, while the logo coroutines may still be animating.
        onFinished();
    }

    protected override void DeActive()
    {
        SingletonBehaviour<BattleCamera>.instance.EndPVEBattleCameraSpecial();
        MsgCenterT<int>.instance.Broadcast(Messages.PVE_KILL_NOTICE, null);
    }

    private void LoadValue(LegionWarBattleEndResp resp)
    {
        if (resp.isWin)
        {
            winWindow.SetActive(true);
            loseWindow.SetActive(false);

            winFx1.Play(null);
            PlayYanHuaFx();
            StartCoroutine(this.winLogoEffect());
        }
        else
        {
            winWindow.SetActive(false);
            loseWindow.SetActive(true);

            StartCoroutine(loseLogoEffect());
            loseFx.Play(null);
        }

        // Both loops cover the five fixed slots, so resp.wuJiangs and resp.enemies need at least
        // five entries each or indexing throws.
        for (Int32 i = 0; i < wuJiangs.Count; ++i)
        {
            wuJiangs[i].BindValue(resp.wuJiangs[i], true);
        }
        for (Int32 i = 0; i < enemyWuJiangs.Count; ++i)
        {
            enemyWuJiangs[i].BindValue(resp.enemies[i], true);
        }
    }

    private IEnumerator winLogoEffect()
    {
        // All logos are hidden first so each appears only when its turn comes.
        foreach (var logo in winLogos)
            logo.SetActive(false);
        // Each logo in turn flies in from local (0, 50, 0) to its layout position while shrinking
        // from 3x to normal size, taking 0.2 s each.
        var from = new Vector3(0, 50);
        for (Int32 i = 0; i < winLogos.Count; ++i)
        {
            var to = winLogos[i].transform.localPosition;
            var fromScale = Vector3.one;
            var toScale = new Vector3(3, 3, 3);
            NGUITools.SetActive(winLogos[i], true);
            // Real time is used, so the animation does not depend on Time.timeScale.
            var time = Time.realtimeSinceStartup;
            // The loop stops early if the component is disabled; the lines after it still snap the
            // logo to its end state.
            while (Time.realtimeSinceStartup < time + 0.2f && enabled)
            {
                // Progress runs from 0 to 1 over 0.2 s; for example, 0.1 s in gives 0.5.
                var deltaValue = (Time.realtimeSinceStartup - time) / 0.2f;
                winLogos[i].transform.localPosition = Lerp(from, to, deltaValue, MyTween.TweenType.EaseOutQuint);
                winLogos[i].transform.localScale = Lerp(toScale, fromScale, deltaValue);
                yield return null;
            }
            // Snaps to exact final values, since the last frame usually stops short of progress 1.
            winLogos[i].transform.localPosition = to;
            winLogos[i].transform.localScale = fromScale;
        }
    }

    /// <summary>
    /// Tweens each axis separately with MyTween.Tween; time is the 0 to 1 progress.
    /// </summary>
    private Vector3 Lerp(Vector3 from, Vector3 to, float time, MyTween.TweenType tweenType = MyTween.TweenType.EaseOutQuint)
    {
        var result = Vector3.zero;
        result.x = MyTween.Tween(tweenType, from.x, to.x, time);
        result.y = MyTween.Tween(tweenType, from.y, to.y, time);
        result.z = MyTween.Tween(tweenType, from.z, to.z, time);
        return result;
    }

    private IEnumerator loseLogoEffect()
    {
        this.loseLogo.SetActive(true);
        // Each nested coroutine is waited on in turn, so the logo tilts about X from 0 to 90
        // degrees and back, twice, at 0.2 s per half.
        yield return StartCoroutine(loseLogoEffect(0, 90));
        yield return StartCoroutine(loseLogoEffect(90, 0));
        yield return StartCoroutine(loseLogoEffect(0, 90));
        yield return StartCoroutine(loseLogoEffect(90, 0));
        // Resets rotation, since each half's last frame stops short of its target angle.
        this.loseLogo.transform.localRotation = Quaternion.Euler(0, 0, 0);
    }
    /// <summary>
    /// This overload has no final snap; the caller resets rotation afterward.
    /// </summary>
    private IEnumerator loseLogoEffect(Single from, Single to)
    {
        var time = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < time + 0.2f && enabled)
        {
            var deltaValue = (Time.realtimeSinceStartup - time) / 0.2f;
            var value = MyTween.EaseInQuint(from, to, deltaValue);
            this.loseLogo.transform.localRotation = Quaternion.Euler(value, 0, 0);
            yield return null;
        }
    }

    private void PlayYanHuaFx()
    {
        // winFx2 is skipped when the memory-saving flag is set.
        if (SingletonBehaviour<InitBehaviour>.instance.NeedSaveMem)
            return;
        this.winFx2.Play(null);
    }

    private void OnHurtInfoBtnClick(GameObject sender)
    {
        // Opens the hurt info window over this one with the records from DoInitShow.
        ShowWindow(gameObject, "ui_win_hurtinfo", new object[] { hurtRecords }, true, null);
    }

    private void OnSureClick(GameObject sender)
    {
        // ReturnBack is called with 3, then ReloadValue runs on the current uiManager; it must be
        // a legionwarselectUIManager at that point, because the as-cast gives null otherwise.
        ReturnBack(gameObject, 3, () =>
            {
                (SingletonBehaviour<UIController>.instance.uiManager as legionwarselectUIManager).ReloadValue();
            });
    }
}
